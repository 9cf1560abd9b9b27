using System;
using System.Data;
using Xunit;

public class ModelTests
{
    [Fact]
    public void SessionGivesBackTheStoredAccountAndSettingAfterReopening()
    {
        using (CallSession session = new CallSession())
        {
            ConnectionInfo info = session.gws();
            info.UserName = "alice";
            info.Server = "sip.example.org";
            info.Password = "secret";
            info.Port = 5070;
            session.gws(info);
            session.doe(CallSession.po.dzm, "7");
        }
        using (CallSession session = new CallSession())
        {
            ConnectionInfo info = session.gws();
            Assert.Equal("alice", info.UserName);
            Assert.Equal("sip.example.org", info.Server);
            Assert.Equal("secret", info.Password);
            Assert.Equal(5070, info.Port);
            Assert.Equal("7", session.doe(CallSession.po.dzm));
        }
    }

    [Fact]
    public void FinishedCallIsSavedToTheCallLog()
    {
        using (CallSession session = new CallSession())
        {
            // As MainForm2 does: an incoming call that never connected ends as missed.
            CallRecord record = new CallRecord(3, "5550123", br.Incoming, session);
            if (!record.fzx() && record.fzq() == br.Incoming)
                record.acl(br.Missed);
            record.fzv();

            IDbCommand sql = session.gwr().CreateCommand();
            sql.CommandText = "SELECT Number, Kind, Duration FROM Calls ORDER BY Id DESC LIMIT 1";
            using (IDataReader reader = sql.ExecuteReader())
            {
                Assert.True(reader.Read());
                Assert.Equal("5550123", reader.GetString(0));
                Assert.Equal((int)br.Missed, reader.GetInt32(1));
                Assert.Equal(0, reader.GetInt32(2));
            }
        }
    }
}

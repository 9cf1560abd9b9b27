using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Xunit;

public class ModelTests
{
    [Fact]
    public void SessionGivesBackTheStoredAccountAndSettingAfterReopening()
    {
        using (CallSession session = new CallSession())
        {
            ConnectionInfo info = session.GetAccount();
            info.UserName = "alice";
            info.Server = "sip.example.org";
            info.Password = "secret";
            info.Port = 5070;
            session.SetAccount(info);
            session.SetSetting(CallSession.Setting.dzm, "7");
        }
        using (CallSession session = new CallSession())
        {
            ConnectionInfo info = session.GetAccount();
            Assert.Equal("alice", info.UserName);
            Assert.Equal("sip.example.org", info.Server);
            Assert.Equal("secret", info.Password);
            Assert.Equal(5070, info.Port);
            Assert.Equal("7", session.GetSetting(CallSession.Setting.dzm));
        }
    }

    [Fact]
    public void FinishedCallIsSavedToTheCallLog()
    {
        using (CallSession session = new CallSession())
        {
            // As MainForm2 does: an incoming call that never connected ends as missed.
            CallRecord record = new CallRecord(3, "5550123", CallKind.Incoming, session);
            if (!record.GetConnected() && record.GetKind() == CallKind.Incoming)
                record.SetKind(CallKind.Missed);
            record.Save();

            IDbCommand sql = session.GetConnection().CreateCommand();
            sql.CommandText = "SELECT Number, Kind, Duration FROM Calls ORDER BY Id DESC LIMIT 1";
            using (IDataReader reader = sql.ExecuteReader())
            {
                Assert.True(reader.Read());
                Assert.Equal("5550123", reader.GetString(0));
                Assert.Equal((int)CallKind.Missed, reader.GetInt32(1));
                Assert.Equal(0, reader.GetInt32(2));
            }
        }
    }

    [Fact]
    public void EmptyStoreGivesAnEmptyAccountTheAccountCheckCanTrim()
    {
        using (CallSession session = new CallSession())
        {
            IDbCommand sql = session.GetConnection().CreateCommand();
            sql.CommandText = "DELETE FROM Account";
            sql.ExecuteNonQuery();

            ConnectionInfo info = session.GetAccount();
            Assert.True(string.IsNullOrEmpty(info.Server.Trim()) && string.IsNullOrEmpty(info.UserName.Trim()) && string.IsNullOrEmpty(info.Password.Trim()));
        }
    }

    [Fact]
    public void ContactIsFoundByNumberOrNotFound()
    {
        string file = Path.Combine(Path.GetDirectoryName(typeof(Contact).Assembly.Location), "contacts.txt");
        File.WriteAllText(file, "Bob\t\t+1 (555) 0123\t\n");
        try
        {
            Contact contact;
            ContactLookup contacts = new ContactLookup();
            Assert.Equal(0, contacts.FindContact("15550123", out contact));
            Assert.Equal("Bob", contact.FileAs);
            Assert.Equal(-1, contacts.FindContact("5550199", out contact));
            Assert.Null(contact);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void TalkAndEndKeysReachTheHookHandler()
    {
        List<string> seen = new List<string>();
        using (MessageHook hook = new MessageHook())
        {
            // As MainForm2.OnHookEvent: Talk/End key-down stops chaining to the system, other keys chain.
            hook.AddHookHandler(delegate(HookEventKind kind, HookEventData data)
            {
                seen.Add(kind + " " + (KeyCode)data.GetVirtualKey());
                if (data.GetVirtualKey() != 114 && data.GetVirtualKey() != 115)
                    hook.SetCanChain(true);
                else if (kind == HookEventKind.KEYDOWN)
                    hook.SetCanChain(false);
            });
            hook.SetInstalled(true);

            IMessageFilter filter = hook;
            Message down = Message.Create(IntPtr.Zero, 0x100, new IntPtr(114), IntPtr.Zero);
            Message up = Message.Create(IntPtr.Zero, 0x101, new IntPtr(115), IntPtr.Zero);
            Message other = Message.Create(IntPtr.Zero, 0x100, new IntPtr(65), IntPtr.Zero);
            Assert.True(filter.PreFilterMessage(ref down));
            Assert.True(filter.PreFilterMessage(ref up));
            Assert.False(filter.PreFilterMessage(ref other));
        }
        Assert.Equal(new[] { "KEYDOWN Talk", "KEYUP End", "KEYDOWN 65" }, seen);
    }

    [Fact]
    public void LicenceCheckReportsUnlicensedWithoutTheLicenceServer()
    {
        Assert.False(LicenseChecker.IsLicensed());
    }
}

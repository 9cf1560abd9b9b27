using System;
using System.Data;

/// <summary>
/// A sent or received message; gqn stores it in the session's database.
/// </summary>
internal sealed class SmsSender
{
    private string text;
    private string number;
    private ServiceKind kind;
    private bool unread = true;
    private CallSession session;

    /// <summary>
    /// number is the sender of a received message and the recipient of a sent one.
    /// </summary>
    public SmsSender(string text, string number, ServiceKind kind)
    {
        this.text = text;
        this.number = number;
        this.kind = kind;
    }

    public void SetUnread(bool unread)
    {
        this.unread = unread;
    }

    public void SetSession(CallSession session)
    {
        this.session = session;
    }

    public void Save()
    {
        using (IDbCommand sql = session.GetConnection().CreateCommand())
        {
            sql.CommandText = "INSERT INTO Messages (Time, Sender, Recipient, Text, Kind, Unread) VALUES (@time, @sender, @recipient, @text, @kind, @unread)";
            CallSession.AddParameter(sql, "@time", DateTime.Now);
            CallSession.AddParameter(sql, "@sender", kind == ServiceKind.Incoming ? number : string.Empty);
            CallSession.AddParameter(sql, "@recipient", kind == ServiceKind.Outgoing ? number : string.Empty);
            CallSession.AddParameter(sql, "@text", text);
            CallSession.AddParameter(sql, "@kind", (int)kind);
            CallSession.AddParameter(sql, "@unread", unread ? 1 : 0);
            sql.ExecuteNonQuery();
        }
    }
}

/// <summary>
/// Whether a message was received or sent.
/// </summary>
internal enum ServiceKind
{
    Incoming,
    Outgoing
}

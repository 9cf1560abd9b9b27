using System;
using System.Data;

/// <summary>
/// One call while it is in progress: its engine call id, number, kind, times and state. fzv saves
/// it to the call log of the session's database.
/// </summary>
public sealed class CallRecord
{
    private int callId;
    private string number;
    private CallKind kind;
    private CallSession session;
    private DateTime start = DateTime.Now;
    private DateTime end = DateTime.Now;
    private bool connected = false;
    private bool held = false;
    private CallState state = CallState.Null;

    public CallRecord(int callId, string number, CallKind kind, CallSession session)
    {
        this.callId = callId;
        this.number = number;
        this.kind = kind;
        this.session = session;
    }

    /// <summary>
    /// The engine's call id; -1 once the call has ended.
    /// </summary>
    public int GetCallId()
    {
        return callId;
    }

    public void SetCallId(int callId)
    {
        this.callId = callId;
    }

    public void SetKind(CallKind kind)
    {
        this.kind = kind;
    }

    internal void SetState(CallState state)
    {
        this.state = state;
    }

    /// <summary>
    /// The time the call connected. Until then the time the record was made.
    /// </summary>
    public void SetStartTime(DateTime start)
    {
        this.start = start;
    }

    public void SetEndTime(DateTime end)
    {
        this.end = end;
    }

    public void SetConnected(bool connected)
    {
        this.connected = connected;
    }

    public bool GetHeld()
    {
        return held;
    }

    public void SetHeld(bool held)
    {
        this.held = held;
    }

    public string GetNumber()
    {
        return number;
    }

    public CallKind GetKind()
    {
        return kind;
    }

    public DateTime GetStartTime()
    {
        return start;
    }

    public bool GetConnected()
    {
        return connected;
    }

    /// <summary>
    /// Adds the call to the call log: start, end, duration in seconds, number and kind.
    /// </summary>
    public void Save()
    {
        using (IDbCommand sql = session.GetConnection().CreateCommand())
        {
            sql.CommandText = "INSERT INTO Calls (StartTime, EndTime, Duration, Number, Kind) VALUES (@start, @end, @duration, @number, @kind)";
            CallSession.AddParameter(sql, "@start", start);
            CallSession.AddParameter(sql, "@end", end);
            CallSession.AddParameter(sql, "@duration", (int)(end - start).TotalSeconds);
            CallSession.AddParameter(sql, "@number", number);
            CallSession.AddParameter(sql, "@kind", (int)kind);
            sql.ExecuteNonQuery();
        }
    }
}

/// <summary>
/// The kind of a call in the call log; stored as its number.
/// </summary>
public enum CallKind
{
    Outgoing,
    Incoming,
    Missed
}

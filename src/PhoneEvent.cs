using System;

/// <summary>
/// One call on a TAPI line, under the handle the line gave this application.
/// </summary>
public sealed class PhoneEvent : IDisposable
{
    public delegate void CallInfoHandler(PhoneEvent call, CallInfo changed, RawMessage info);

    private const int LineErrStructureTooSmall = unchecked((int)0x8000004D);

    private IntPtr m_hCall;
    private CallInfoBuffer callInfo;
    private CallState2 callState;
    private string dialedNumber = string.Empty;
    private CallInfoHandler m_OnCallInfoDelegate;

    public int Hcall;
    public CallSession2 Line;

    public PhoneEvent(IntPtr hCall)
    {
        m_hCall = hCall;
    }

    public IntPtr GetHandle()
    {
        return m_hCall;
    }

    /// <summary>
    /// The call's LINECALLINFO, read from the line once and kept until invalidated.
    /// </summary>
    public CallInfoBuffer GetCallInfo()
    {
        if (callInfo == null)
        {
            CallInfoBuffer info = new CallInfoBuffer(1024);
            int ret = LineApi.LineGetCallInfo(m_hCall, info.Get());
            if (ret == LineErrStructureTooSmall || (ret == 0 && info.NeededSize > info.Get().Length))
            {
                info = new CallInfoBuffer(info.NeededSize);
                ret = LineApi.LineGetCallInfo(m_hCall, info.Get());
            }
            if (ret != 0)
                throw new TapiException(ret);
            info.Dealloc();
            callInfo = info;
        }
        return callInfo;
    }

    public void InvalidateCallInfo()
    {
        callInfo = null;
    }

    public void InvalidateCallState()
    {
        callState = 0;
    }

    /// <summary>
    /// LINE_CALLINFO: dwParam1 holds the LINECALLINFOSTATE flags of what changed.
    /// </summary>
    public void PassLINECALLINFO(LineMessage msg)
    {
        InvalidateCallInfo();
        if (m_OnCallInfoDelegate != null)
            m_OnCallInfoDelegate(this, (CallInfo)msg.dwParam1.ToInt32(), GetCallInfo().Message);
    }

    /// <summary>
    /// LINE_CALLSTATE: dwParam1 holds the new LINECALLSTATE.
    /// </summary>
    public void PassLINECALLSTATE(LineMessage msg)
    {
        callState = (CallState2)msg.dwParam1.ToInt32();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddCallInfoHandler(CallInfoHandler handler)
    {
        this.m_OnCallInfoDelegate += handler;
    }

    public string GetDialedNumber()
    {
        return dialedNumber;
    }

    public void SetDialedNumber(string number)
    {
        dialedNumber = number;
    }

    /// <summary>
    /// Drops the call on the line; the line answers with LINE_REPLY and the idle call state.
    /// </summary>
    public int Drop()
    {
        return LineApi.LineDrop(m_hCall, null, 0);
    }

    public void Dispose()
    {
        LineApi.LineDeallocateCall(m_hCall);
    }
}

/// <summary>
/// A call's LINECALLINFO: dwLineDeviceID @16, dwOrigin @80, dwCalledIDSize @132,
/// dwCalledIDOffset @136 (the called number, UTF-16 with its terminating NUL).
/// </summary>
public sealed class CallInfoBuffer : ByteBuffer
{
    public int dwLineDeviceID;
    public CallOrigin dwOrigin;
    public RawMessage Message;

    public CallInfoBuffer(int size) : base(size)
    {
    }

    public override void Dealloc()
    {
        dwLineDeviceID = BitConverter.ToInt32(buffer, 16);
        dwOrigin = (CallOrigin)BitConverter.ToInt32(buffer, 80);
        Message.dwCalledIDSize = BitConverter.ToInt32(buffer, 132);
        Message.dwCalledIDOffset = BitConverter.ToInt32(buffer, 136);
    }
}

/// <summary>
/// Where the called number stands in the call's LINECALLINFO buffer.
/// </summary>
public struct RawMessage
{
    public int dwCalledIDSize;
    public int dwCalledIDOffset;
}

/// <summary>
/// Where a call started (LINECALLORIGIN_*).
/// </summary>
public enum CallOrigin
{
    Outbound = 1
}

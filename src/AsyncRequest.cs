using System;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// An asynchronous TAPI request (lineMakeCall): done when the line's LINE_REPLY with its request
/// id arrives.
/// </summary>
internal sealed class AsyncRequest : IAsyncResult
{
    public IntPtr m_hCall;

    private int asyncReqID;
    private readonly AsyncCallback asyncCallback;
    private readonly object state;
    private readonly ManualResetEvent completed = new ManualResetEvent(false);

    public AsyncRequest(int asyncReqID, AsyncCallback asyncCallback, object state)
    {
        this.asyncReqID = asyncReqID;
        this.asyncCallback = asyncCallback;
        this.state = state;
    }

    public void SetAsyncReqID(int id)
    {
        asyncReqID = id;
    }

    public AsyncCallback GetInternalAsyncCallback()
    {
        return asyncCallback;
    }

    public object AsyncState
    {
        get { return state; }
    }

    public WaitHandle AsyncWaitHandle
    {
        get { return completed; }
    }

    public bool CompletedSynchronously
    {
        get { return false; }
    }

    public bool IsCompleted
    {
        get { return completed.WaitOne(0, false); }
    }
}

/// <summary>
/// Writes a structure's native bytes into a TAPI buffer.
/// </summary>
internal static class StructMarshaler
{
    public static void PackStructIntoBufferPtr(object structure, ref int offset, byte[] buffer)
    {
        int size = Marshal.SizeOf(structure);
        IntPtr native = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.StructureToPtr(structure, native, false);
            Marshal.Copy(native, buffer, offset, size);
        }
        finally
        {
            Marshal.FreeHGlobal(native);
        }
        offset += size;
    }
}

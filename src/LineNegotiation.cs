/*
 * Wraps a TAPI line application. LineManager initializes it, opens lines, and runs a background
 * loop that pulls line messages and routes them into three shared tables: open lines (m_Lines,
 * keyed by line handle), calls (calls) and outstanding asynchronous requests (pendingRequests,
 * keyed by request ID). CallSession2 represents one open line. Its BeginMakeCall registers a
 * request that the loop's LINE_REPLY handling completes, and EndMakeCall or MakeCallAndWait then
 * fetch the matching PhoneEvent. Initialize must run before OpenLine, GetDeviceCaps or
 * NegotiateApiVersion, because they all use the application handle it stores. The file also holds
 * HTTP helpers that fill URL templates and extract fields from the reply, a license check that
 * compares a server reply with a salted SHA-1 digest of the device ID, and WindowHelper, which
 * wraps native window calls for one stored window handle.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TapiWrapper;

/// <summary>
/// Owns the TAPI application handle and the three Hashtables shared with CallSession2. The dispatch
/// thread writes these tables while caller threads read them, and calls and pendingRequests are
/// locked on their SyncRoot wherever entries are checked and added.
/// </summary>
public sealed class LineManager
{
    public delegate void ShutdownHandler();
    public delegate void LineEventHandler(LineMessage message);

    /// <summary>
    /// The result is compared after a cast to uint because this code is above int.MaxValue, so it
    /// arrives from the native call as a negative int.
    /// </summary>
    private const uint LineErrStructureTooSmall = 0x8000004D;

    /// <summary>
    /// Filled by LineInitializeEx in Initialize and IntPtr.Zero until then; every other native call
    /// here passes it.
    /// </summary>
    private IntPtr m_pApplication;
    private int m_DevicesCount;
    /// <summary>
    /// Runs DispatchLoop; each call to Initialize starts a new one.
    /// </summary>
    private Thread m_Thread;

    /// <summary>
    /// Open lines keyed by the handle LineOpen returned. CallSession2.Dispose removes its own
    /// entry.
    /// </summary>
    internal Hashtable m_Lines;
    /// <summary>
    /// Calls keyed by call handle. An entry is created by whichever message handler, or
    /// EndMakeCall, sees that handle first.
    /// </summary>
    internal Hashtable calls;
    /// <summary>
    /// Outstanding requests keyed by the positive int ID that LineMakeCall returned. An entry is
    /// removed when the matching LINE_REPLY arrives.
    /// </summary>
    internal Hashtable pendingRequests;

    private ShutdownHandler m_OnShutdownDelegate;
    private LineEventHandler m_OnLineEventDelegate;

    /// <summary>
    /// Stops DispatchLoop. CloseAllLines sets it, and ResetLines clears it again before
    /// re-initializing. It is tested only after each LineGetMessage call returns.
    /// </summary>
    private bool m_Done;

    private IntPtr m_hEvent = IntPtr.Zero;

    /// <summary>
    /// Lower and upper bounds passed to LineNegotiateAPIVersion for every device. They are public,
    /// so the accepted range can be changed before lines are opened.
    /// </summary>
    public int ApiLowVersion = 65540;
    public int ApiHighVersion = 131072;

    public LineManager()
    {
        m_Lines = new Hashtable();
        calls = new Hashtable();
        pendingRequests = new Hashtable();
    }

    public int GetDeviceCount()
    {
        return m_DevicesCount;
    }

    public IntPtr GetLineHandle()
    {
        return m_pApplication;
    }

    /// <summary>
    /// Synchronized locks on this instance, so concurrent add and remove calls cannot lose part of
    /// the combined delegate.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddShutdownHandler(ShutdownHandler handler)
    {
        this.m_OnShutdownDelegate += handler;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveShutdownHandler(ShutdownHandler handler)
    {
        this.m_OnShutdownDelegate -= handler;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddLineEventHandler(LineEventHandler handler)
    {
        this.m_OnLineEventDelegate += handler;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveLineEventHandler(LineEventHandler handler)
    {
        this.m_OnLineEventDelegate -= handler;
    }

    /// <summary>
    /// Initializes the TAPI application and starts the message thread.
    /// </summary>
    public int Initialize()
    {
        // Requested version, passed by ref. Whatever the call writes back is not kept.
        int nApiVersion = 131072;
        TapiWrapper.LINEINITIALIZEEXPARAMS InitializeExParams = new LINEINITIALIZEEXPARAMS(m_hEvent);
        int ret;

        // On success this fills m_pApplication and m_DevicesCount, which later calls depend on. A
        // nonzero result is thrown as TapiException before any thread is started.
        ret = LineApi.LineInitializeEx(out this.m_pApplication, IntPtr.Zero, IntPtr.Zero, ResourceStrings.GetString(410337190), out this.m_DevicesCount, ref nApiVersion, InitializeExParams);
        if (ret != 0)
        {
            throw new TapiException(ret);
        }
        // The dispatch thread starts only after the handle is valid, because DispatchLoop passes
        // m_pApplication to LineGetMessage. The method always returns 0, since failures throw.
        m_Thread = new Thread(new ThreadStart(DispatchLoop));
        m_Thread.Start();
        return ret;
    }

    /// <summary>
    /// Disposes every call and line, stops the loop and shuts the application down. The values are
    /// copied into arrays first because CallSession2.Dispose removes its entry from m_Lines, and a
    /// live Hashtable enumeration would be invalidated by that change.
    /// </summary>
    public void CloseAllLines()
    {
        // Iterate over calls
        Object[] objCollection = new Object[this.calls.Values.Count];
        this.calls.Values.CopyTo(objCollection, 0);
        foreach (PhoneEvent obj in objCollection)
        {
            obj.Dispose();
        }

        // Iterate over lines
        objCollection = new Object[this.m_Lines.Values.Count];
        this.m_Lines.Values.CopyTo(objCollection, 0);
        foreach (CallSession2 obj in objCollection)
        {
            obj.Dispose();
        }

        // Set before LineShutdown, so the loop ends once the LineGetMessage call it is waiting in
        // returns and its message has been handled.
        this.m_Done = true;

        LineApi.LineShutdown(this.m_pApplication);
    }

    /// <summary>
    /// Negotiates the device's API version, opens the line with the given media mode and callback,
    /// and registers the wrapper in m_Lines under its handle. Hashtable.Add throws if that handle
    /// is already present. The DeviceID is stored so that messages carrying only a device ID can be
    /// matched by FindLineByDeviceID.
    /// </summary>
    public CallSession2 OpenLine(int DeviceID, TapiWrapper.LINEMEDIAMODE mediaMode, LineCallback cb)
    {
        IntPtr hLine;

        int ret = LineApi.LineOpen(this.m_pApplication, DeviceID, out hLine, NegotiateApiVersion(DeviceID), 0, IntPtr.Zero, cb, mediaMode, IntPtr.Zero);
        if (ret != 0)
            throw new TapiException(ret);

        CallSession2 pLine = new CallSession2(this, hLine);
        pLine.m_DeviceID = DeviceID;
        this.m_Lines.Add(hLine, pLine);

        return pLine;
    }

    /// <summary>
    /// Queries in two passes. The first uses a 1024-byte buffer; if that returns the too-small
    /// error, the query is repeated with a buffer sized from the NeededSize the first pass
    /// reported. For example, a device needing 1500 bytes fails the first pass and is queried again
    /// with 1500 bytes. The raw result is returned as ResultCode rather than thrown, but
    /// NegotiateApiVersion can still throw.
    /// </summary>
    public ResultCode GetDeviceCaps(int dwDeviceID, out ByteBuffer p)
    {
        p = new ByteBuffer(1024);
        p.Alloc();

        int ret = LineApi.LineGetDevCaps(this.m_pApplication, dwDeviceID, NegotiateApiVersion(dwDeviceID), 0, p.Get());
        p.Dealloc();

        if (unchecked((uint)ret) == LineErrStructureTooSmall)
        {
            p = new ByteBuffer(p.NeededSize);
            ret = LineApi.LineGetDevCaps(this.m_pApplication, dwDeviceID, this.NegotiateApiVersion(dwDeviceID), 0, p.Get());
            p.Dealloc();
        }
        return (ResultCode)unchecked((uint)ret);
    }

    /// <summary>
    /// Negotiates the API version of the specified line device.
    /// </summary>
    /// <param name="DeviceID">The device id, zero based.</param>
    /// <returns>int, the negotiated API version.</returns>
    public int NegotiateApiVersion(int DeviceID)
    {
        int dwAPIVersion;
        ApiVersion ExtensionID;

        // Negotiates afresh on every call, bounded by ApiLowVersion and ApiHighVersion, and
        // discards the extension ID output. OpenLine and GetDeviceCaps both call this, so a device
        // outside the range makes them throw.
        int ret = LineApi.LineNegotiateAPIVersion(this.m_pApplication, DeviceID, ApiLowVersion, ApiHighVersion, out dwAPIVersion, out ExtensionID);

        if (ret != 0)
        {
            throw new TapiException(ret);
        }
        return dwAPIVersion;
    }

    /// <summary>
    /// Runs on the dispatch thread for each received message, before LineManager updates its own
    /// tables, so subscribers see a message before lines and calls reflect it.
    /// </summary>
    protected void RaiseLineEvent(LineMessage message)
    {
        if (this.m_OnLineEventDelegate != null)
            this.m_OnLineEventDelegate(message);
    }

    /// <summary>
    /// Restarts fully. It closes everything, empties all three tables and clears m_Done so the new
    /// loop will run. It then calls Initialize for a new application handle and dispatch thread,
    /// and only after that notifies the shutdown subscribers. If Initialize throws, the subscribers
    /// are not notified.
    /// </summary>
    protected void ResetLines()
    {
        CloseAllLines();

        this.m_Lines.Clear();
        this.calls.Clear();
        this.pendingRequests.Clear();

        this.m_Done = false;
        Initialize();

        if (m_OnShutdownDelegate != null)
            this.m_OnShutdownDelegate();
    }

    /// <summary>
    /// LINE_CLOSE carries the line handle in hDevice. Disposing the wrapper closes the line and
    /// removes it from m_Lines; unknown handles are ignored.
    /// </summary>
    protected void HandleLineClose(LineMessage MessagePtr)
    {
        IntPtr hLine = MessagePtr.hDevice;

        CallSession2 pLine = this.m_Lines[hLine] as CallSession2;
        if (pLine != null)
            pLine.Dispose();
    }

    /// <summary>
    /// Completes the request whose ID is in dwParam1. It takes the pendingRequests lock that
    /// BeginMakeCall holds while calling LineMakeCall and registering the ID, so a reply that
    /// arrives early waits until the entry exists. The wait handle is set before the callback runs.
    /// The entry is removed even when it is not an AsyncRequest, and replies for unknown IDs are
    /// dropped.
    /// </summary>
    protected void HandleReply(LineMessage MessagePtr)
    {
        Monitor.Enter(this.pendingRequests.SyncRoot);
        try
        {
            // The ID is converted through IntPtr to int so that the boxed key equals the int key
            // added in BeginMakeCall.
            object obj = pendingRequests[(int)(IntPtr)MessagePtr.dwParam1];
            if (obj != null)
            {
                if (obj is AsyncRequest)
                {
                    (((AsyncRequest)obj).AsyncWaitHandle as System.Threading.ManualResetEvent).Set();
                    if (((AsyncRequest)obj).GetInternalAsyncCallback() != null)
                        ((AsyncRequest)obj).GetInternalAsyncCallback()((IAsyncResult)obj);
                }
                pendingRequests.Remove((int)(IntPtr)MessagePtr.dwParam1);
            }
        }
        finally
        {
            Monitor.Exit(this.pendingRequests.SyncRoot);
        }
    }

    /// <summary>
    /// Dispatch thread body. Each received message is raised to subscribers first and then routed
    /// to one of the five handlers; other message IDs are only raised. A nonzero LineGetMessage
    /// result skips to the next iteration.
    /// </summary>
    private void DispatchLoop()
    {
        while (!this.m_Done)
        {
            LineMessage msg;
            if (LineApi.LineGetMessage(this.m_pApplication, out msg, -1) == 0)
            {
                this.RaiseLineEvent(msg);

                switch (msg.dwMessageID)
                {
                    case LineEventType.LINE_CLOSE:
                        HandleLineClose(msg);
                        break;
                    case LineEventType.LINE_CALLINFO:
                        this.HandleCallInfo(msg);
                        break;
                    case LineEventType.LINE_CALLSTATE:
                        this.HandleCallState(msg);
                        break;
                    case LineEventType.LINE_REPLY:
                        this.HandleReply(msg);
                        break;
                    case LineEventType.LINE_APPNEWCALL:
                        this.HandleAppNewCall(msg);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Scans a snapshot of m_Lines and returns the first line opened on that device ID, or null if
    /// none matches.
    /// </summary>
    private CallSession2 FindLineByDeviceID(int deviceID)
    {
        Object[] objCollection = new Object[this.m_Lines.Values.Count];
        this.m_Lines.Values.CopyTo(objCollection, 0);
        foreach (CallSession2 obj in objCollection)
        {
            if (obj.m_DeviceID == deviceID)
                return obj;
        }
        return null;
    }

    /// <summary>
    /// LINE_APPNEWCALL gives the new call handle in dwParam2 and the line handle in hDevice, so the
    /// call is keyed by dwParam2 and its line is found directly in m_Lines. The check-and-add runs
    /// under the lock so two threads cannot insert the same key. newCall records whether this
    /// thread created the entry, so OnCallCreated fires at most once per call.
    /// </summary>
    private void HandleAppNewCall(LineMessage msg)
    {
        bool newCall = false;

        lock (calls.SyncRoot)
        {
            if (!calls.Contains(msg.dwParam2))
            {
                calls.Add(msg.dwParam2, new PhoneEvent(msg.dwParam2));
                newCall = true;
            }
        }

        if (calls.Contains(msg.dwParam2))
        {
            PhoneEvent pCall = calls[msg.dwParam2] as PhoneEvent;
            // Hcall is assigned on every LINE_APPNEWCALL, including for an entry that already
            // existed.
            pCall.Hcall = ((IntPtr)msg.dwParam2).ToInt32();

            if (pCall.Line == null)
            {
                CallSession2 pLine = m_Lines[msg.hDevice] as CallSession2;

                pCall.Line = pLine;

                if (newCall && pLine != null)
                {
                    pLine.OnCallCreated(pCall);
                }
            }
        }
    }

    /// <summary>
    /// LINE_CALLINFO keys the call by hDevice. The message is passed to the call before its line is
    /// resolved, because the line is looked up by the dwLineDeviceID read back from GetCallInfo.
    /// </summary>
    private void HandleCallInfo(LineMessage msg)
    {
        bool newCall = false;

        lock (calls.SyncRoot)
        {
            if (!calls.Contains(msg.hDevice))
            {
                calls.Add(msg.hDevice, new PhoneEvent(msg.hDevice));
                newCall = true;
            }
        }

        if (calls.Contains(msg.hDevice))
        {
            PhoneEvent pCall = calls[msg.hDevice] as PhoneEvent;

            pCall.PassLINECALLINFO(msg);

            if (pCall.Line == null)
            {
                CallSession2 pLine = FindLineByDeviceID((int)pCall.GetCallInfo().dwLineDeviceID);

                pCall.Line = pLine;

                if (newCall && pLine != null)
                {
                    pLine.OnCallCreated(pCall);
                }
            }
        }
    }

    /// <summary>
    /// LINE_CALLSTATE also keys the call by hDevice. For a newly created entry, the cached call
    /// info is invalidated before dwLineDeviceID is read, and Line is assigned even when
    /// FindLineByDeviceID returns null. Existing calls keep their current line.
    /// </summary>
    private void HandleCallState(LineMessage msg)
    {
        bool newCall = false;

        lock (calls.SyncRoot)
        {
            if (!calls.Contains(msg.hDevice))
            {
                calls.Add(msg.hDevice, new PhoneEvent(msg.hDevice));
                newCall = true;
            }
        }

        if (calls.Contains(msg.hDevice))
        {
            PhoneEvent pCall = calls[msg.hDevice] as PhoneEvent;

            pCall.PassLINECALLSTATE(msg);

            if (newCall)
            {
                pCall.InvalidateCallInfo();

                CallSession2 pLine = FindLineByDeviceID((int)pCall.GetCallInfo().dwLineDeviceID);

                pCall.Line = pLine;

                if (pLine != null)
                {
                    pLine.OnCallCreated(pCall);
                }
            }
        }
    }
}

/// <summary>
/// Static HTTP helpers. Each fills placeholders in a configured URL, downloads the reply and pulls
/// one or two fields out of it by lining the reply up with a configured tag template.
/// </summary>
public sealed class WebLookup
{
    public WebLookup()
    {
    }

    /// <summary>
    /// Builds the URL from two configured parts, substitutes number and refr for their placeholders
    /// when present, and GETs it. Any exception is logged and string.Empty is returned, so a failed
    /// request looks the same as a reply without the field.
    /// </summary>
    public static string FetchPage(string number, string refr)
    {
        try
        {
            string url = AppState.PhoneBookCalcHashURLOld + AppState.PhoneBookCalcHashURLOld_EXT;

            if (url.Contains(ResourceStrings.GetString(410337194)))
            {
                url = url.Replace(ResourceStrings.GetString(410337194), number);
            }

            if (url.Contains(ResourceStrings.GetString(410337177)))
            {
                url = url.Replace(ResourceStrings.GetString(410337177), refr);
            }

            System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
            System.Net.HttpWebResponse res = (System.Net.HttpWebResponse)req.GetResponse();

            Stream Answer = res.GetResponseStream();
            StreamReader _Answer = new StreamReader(Answer);

            string replyString = _Answer.ReadToEnd();
            _Answer.Close();

            // key_01 is the template with its marker replaced by the separator resource. Splitting
            // it on '~' yields the template's literal fragments.
            string key_01 = AppState.PhoneBookCustumXMLTagOLD.Replace(ResourceStrings.GetString(410337164), ResourceStrings.GetString(410336892));
            char[] toks = { '~' };
            string[] kalk_01 = key_01.Split(toks);

            string key_02 = AppState.PhoneBookCustumXMLTagOLD;
            // Empty fragments are skipped because String.Replace throws ArgumentException when the
            // old value is empty.
            foreach (string tok in kalk_01)
            {
                if (!string.IsNullOrEmpty(tok))
                {
                    // Replacing every literal fragment leaves only the marker between separators,
                    // so kalk_02 holds the marker at the field's position.
                    key_02 = key_02.Replace(tok, ResourceStrings.GetString(410336892));
                }
            }
            string key_03 = key_02;
            string[] kalk_02 = key_03.Split(toks);

            // The same fragments are stripped from the reply, so the reply's variable text falls
            // at the same split positions as the template's marker.
            foreach (string tok in kalk_01)
            {
                if (!string.IsNullOrEmpty(tok))
                {
                    replyString = replyString.Replace(tok, ResourceStrings.GetString(410336892));
                }
            }

            string key_04 = replyString;
            string[] kalk_03 = key_04.Split(toks);

            string hash = string.Empty;
            // Alignment is by position and stops at the shorter array. If the marker matches at
            // several indices the last one wins, and with no match hash stays empty.
            for (int i = 0; i < kalk_02.Length && i < kalk_03.Length; i++)
            {
                if (kalk_02[i].Equals(ResourceStrings.GetString(410337164)))
                {
                    hash = kalk_03[i];
                }
            }

            // Logs the final URL, the reply after fragment replacement, and the extracted value.
            string seis = string.Format(ResourceStrings.GetString(410336868), url, replyString, hash);

            Logger2.WriteEntry(seis);

            return hash;
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410336822), ex);
        }
        return string.Empty;
    }

    /// <summary>
    /// Follows the same steps as FetchPage, with a second configured URL and a third placeholder
    /// for ctag. The template here marks two fields with different markers.
    /// </summary>
    public static string FetchPageWithParams(string number, string refr, string ctag)
    {
        try
        {
            string url = AppState.PhoneBookCalcHashURL + AppState.PhoneBookCalcHashURL_EXT;

            if (url.Contains(ResourceStrings.GetString(410337194)))
            {
                url = url.Replace(ResourceStrings.GetString(410337194), number);
            }

            if (url.Contains(ResourceStrings.GetString(410337177)))
            {
                url = url.Replace(ResourceStrings.GetString(410337177), refr);
            }

            if (url.Contains(ResourceStrings.GetString(410336783)))
            {
                url = url.Replace(ResourceStrings.GetString(410336783), ctag);
            }

            System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
            System.Net.HttpWebResponse res = (System.Net.HttpWebResponse)req.GetResponse();

            Stream Answer = res.GetResponseStream();
            StreamReader _Answer = new StreamReader(Answer);

            string replyString = _Answer.ReadToEnd();
            _Answer.Close();

            // Both markers are turned into the separator before splitting, so neither is taken for
            // a literal fragment.
            string key_01 = AppState.PhoneBookLicenseTAG.Replace(ResourceStrings.GetString(410337020), ResourceStrings.GetString(410336892)).Replace(ResourceStrings.GetString(410337000), ResourceStrings.GetString(410336892));
            char[] toks = { '~' };
            string[] kalk_01 = key_01.Split(toks);

            string key_02 = AppState.PhoneBookLicenseTAG;
            foreach (string tok in kalk_01)
            {
                if (!string.IsNullOrEmpty(tok))
                {
                    key_02 = key_02.Replace(tok, ResourceStrings.GetString(410336892));
                }
            }
            string key_03 = key_02;
            string[] kalk_02 = key_03.Split(toks);

            foreach (string tok in kalk_01)
            {
                if (!string.IsNullOrEmpty(tok))
                {
                    replyString = replyString.Replace(tok, ResourceStrings.GetString(410336892));
                }
            }

            string key_04 = replyString;
            string[] kalk_03 = key_04.Split(toks);
            string hash_SN = string.Empty;
            string hash_EXT = string.Empty;
            // Each match gets its own resource prefix, and a later match of the same marker
            // overwrites an earlier one.
            for (int i = 0; i < kalk_02.Length && i < kalk_03.Length; i++)
            {
                if (kalk_02[i].Equals(ResourceStrings.GetString(410337020)))
                {
                    hash_SN = ResourceStrings.GetString(410336991) + kalk_03[i];
                }
                else if (kalk_02[i].Equals(ResourceStrings.GetString(410337000)))
                {
                    hash_EXT = ResourceStrings.GetString(410336971) + kalk_03[i];
                }
            }

            // A separator resource is appended only when the first part exists. For example, if
            // only the second field is found, hash is just its prefixed value; if only the first
            // is found, hash ends with the separator.
            string hash = string.Empty;
            if (!string.IsNullOrEmpty(hash_SN))
            {
                hash = hash + hash_SN + ResourceStrings.GetString(410336958);
            }
            if (!string.IsNullOrEmpty(hash_EXT))
            {
                hash = hash + hash_EXT;
            }

            Logger2.WriteEntry(string.Format(ResourceStrings.GetString(410336934), url, replyString, hash));

            return hash;
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410335614), ex);
        }
        return string.Empty;
    }
}

internal sealed partial class LicenseChecker
{
    /// <summary>
    /// Stands in for the key arguments in the log entry, so they are not written out.
    /// </summary>
    private const string MaskedValue = "***";

    public LicenseChecker()
    {
    }

    /// <summary>
    /// Builds a license URL, GETs it and maps the reply to one of four result strings. One is
    /// returned when the reply equals ComputeDeviceHash(device_id) ignoring case, one for a
    /// specific reply string, one for any other reply, and one when anything throws.
    /// </summary>
    public static string CheckLicense(string keyt, string refr)
    {
        try
        {
            string returnItem;
            // The URL prefix depends on both configuration state strings; the else branch covers
            // every other combination.
            if (AppState.PhoneBookCustumXMLState.Equals(ResourceStrings.GetString(410335537)) && !AppState.PhoneBookReverseState.Equals(ResourceStrings.GetString(410323568)))
            {
                returnItem = ResourceStrings.GetString(410335547);
            }
            else
            {
                returnItem = ResourceStrings.GetString(410335503);
            }

            // A missing or empty device ID, or any exception while reading it, falls back to the
            // same default resource string, so a URL is always built.
            string device_id;
            try
            {
                DeviceInfo deviceID = new DeviceInfo();
                device_id = deviceID.GetDeviceId();
                if (string.IsNullOrEmpty(device_id))
                {
                    device_id = ResourceStrings.GetString(410335705);
                }
            }
            catch (Exception)
            {
                device_id = ResourceStrings.GetString(410335705);
            }

            string Msg = string.Empty;
            // Four format variants. PhoneBookMDStamped adds refr as a fourth argument, and
            // PhoneBookMD5 sends a digest of device ID plus extension key in place of keyt.
            if (!AppState.PhoneBookMDStamped)
            {
                if (!AppState.PhoneBookMD5)
                {
                    Msg = string.Format(returnItem + ResourceStrings.GetString(410335671), device_id, AppState.PhoneBookEXTKey, keyt);
                }
                else
                {
                    Msg = string.Format(returnItem + ResourceStrings.GetString(410335359), device_id, AppState.PhoneBookEXTKey, ComputeDeviceHash(device_id + AppState.PhoneBookEXTKey));
                }
            }
            else
            {
                if (!AppState.PhoneBookMD5)
                {
                    Msg = string.Format(returnItem + ResourceStrings.GetString(410335270), device_id, AppState.PhoneBookEXTKey, keyt, refr);
                }
                else
                {
                    Msg = string.Format(returnItem + ResourceStrings.GetString(410335440), device_id, AppState.PhoneBookEXTKey, ComputeDeviceHash(device_id + AppState.PhoneBookEXTKey), refr);
                }
            }

            // The log gets the device ID and refr, with MaskedValue in place of the key arguments.
            Logger2.WriteEntry(string.Format(ResourceStrings.GetString(410335373), device_id, MaskedValue, MaskedValue, refr, MaskedValue));

            System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(Msg);
            System.Net.HttpWebResponse res = (System.Net.HttpWebResponse)req.GetResponse();
            StreamReader _Answer = new StreamReader(res.GetResponseStream());

            string replyString = _Answer.ReadToEnd();
            // HttpWebResponse.Close also closes the response stream that the reader wraps.
            res.Close();

            // The expected reply is computed locally from device_id alone, without the extension
            // key that the MD5 URL variants include.
            if (replyString.ToLower().Equals(ComputeDeviceHash(device_id).ToLower()))
            {
                return ResourceStrings.GetString(410321594);
            }

            if (replyString.Equals(ResourceStrings.GetString(410336072)))
            {
                return ResourceStrings.GetString(410336051);
            }

            return ResourceStrings.GetString(410336019);
        }
        catch (Exception)
        {
            return ResourceStrings.GetString(410336217);
        }
    }

    /// <summary>
    /// Appends a resource salt to the input, SHA-1 hashes its ASCII bytes (non-ASCII characters
    /// become '?'), and renders the 20 bytes with BitConverter.ToString after removing a resource
    /// string. It then returns 8 lower-case characters. The start offset is the digit at input[14]:
    /// for '7' the result is characters 7 to 14. If the input is shorter than 15, that character is
    /// not a digit, or the range overruns, offset 0 is used.
    /// </summary>
    private static string ComputeDeviceHash(string input)
    {
        byte[] resultByteArray = Encoding.ASCII.GetBytes(input + ResourceStrings.GetString(410336174));

        // SHA-1 hash of the salted input
        System.Security.Cryptography.SHA1CryptoServiceProvider cryptHandler = new System.Security.Cryptography.SHA1CryptoServiceProvider();
        string cryptedString = BitConverter.ToString(cryptHandler.ComputeHash(resultByteArray)).Replace(ResourceStrings.GetString(410335863), string.Empty);
        string ret = string.Empty;

        //Extract hash string
        try
        {
            ret = cryptedString.Substring(int.Parse(input[14].ToString()), 8).ToLower();
        }
        catch (Exception)
        {
            ret = cryptedString.Substring(0, 8).ToLower();
        }

        return ret;
    }

    private sealed partial class DeviceInfo
    {
        private string valueapp;
        private string valuevalue;
        private string valueinput;
        private string valueupdatenote;
        private string valueusernote;

        /// <summary>
        /// Runs ValidateDevice during construction, so creating a DeviceInfo in CheckLicense can
        /// throw. CheckLicense catches that and uses its default ID.
        /// </summary>
        public DeviceInfo()
        {
            ValidateDevice();
        }

        /// <summary>
        /// P/Invoke declarations for line functions exported by coredll, plus lineGetGeneralInfo
        /// from cellcore. Variable-size results are received into byte arrays.
        /// </summary>
        internal sealed class LineNativeMethods
        {
            [System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "lineClose")]
            public static extern int LineClose(IntPtr hLine);

            [System.Runtime.InteropServices.DllImport("cellcore", EntryPoint = "lineGetGeneralInfo")]
            public static extern int LineGetGeneralInfo(IntPtr hLine, byte[] pGeneralInfo);

            [System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "lineGetAddressCaps")]
            public static extern int LineGetAddressCaps(IntPtr hLineApp, int dwDeviceID, int dwAddressID, int dwAPIVersion, int dwExtVersion, byte[] pAddressCaps);

            [System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "lineInitializeEx")]
            public static extern int LineInitializeEx(out IntPtr phLineApp, IntPtr hInstance, IntPtr lpfnCallback, string lpszAppName,
                out int lpdwNumDevs, ref int lpdwAPIVersion, ref LineInitParams lpLineInitializeExParams);

            [System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "lineNegotiateAPIVersion")]
            public static extern int LineNegotiateApiVersion(IntPtr hLineApp, int dwDeviceID, int dwAPILowVersion, int dwAPIHighVersion, out int lpdwAPIVersion, out LineVersionInfo ExtensionID);

            [System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "lineOpen")]
            public static extern int LineOpen(IntPtr hLineApp, int dwDeviceID, out IntPtr phLine, int dwAPIVersion, int dwExtVersion, IntPtr dwCallbackInstance,
                int dwPrivileges, int dwMediaModes, IntPtr lpCallParams);

            [System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "lineShutdown")]
            public static extern int LineShutdown(IntPtr hLineApp);

            public LineNativeMethods()
            {
            }
        }

        /// <summary>
        /// Receives the ExtensionID output of lineNegotiateAPIVersion. Structs marshal their fields
        /// in declaration order, so this order must match the native layout.
        /// </summary>
        internal struct LineVersionInfo
        {
            public IntPtr VersionLow;
            public IntPtr VersionHigh;
            public IntPtr ExtLow;
            public IntPtr ExtHigh;
        }

        /// <summary>
        /// Passed by ref to lineInitializeEx. The first three fields form the size header of the
        /// native structure, so the field order and types must not change.
        /// </summary>
        internal struct LineInitParams
        {
            public uint TotalSize;
            public uint NeededSize;
            public uint UsedSize;
            public uint Options;
            public IntPtr EventHandle;
            public IntPtr CompletionPort;
            public uint CompletionKey;
        }

        /// <summary>
        /// Leading fixed fields of a device capabilities block. Each Size and Offset pair locates a
        /// variable-length part measured from the start of the block.
        /// </summary>
        internal struct LineDeviceCaps
        {
            public int TotalSize;
            public int NeededSize;
            public int UsedSize;
            public int ProviderInfoSize;
            public int ProviderInfoOffset;
            public int SwitchInfoSize;
            public int SwitchInfoOffset;
            public int PermanentLineId;
            public int LineNameSize;
            public int LineNameOffset;
            public int StringFormat;
            public int AddressModes;
            public int NumAddresses;
        }
    }
}

/// <summary>
/// Wraps one open line handle for its LineManager. It places calls through the manager's
/// pendingRequests table and forwards new-call notifications to its own subscribers unless a
/// MakeCallAndWait is in progress.
/// </summary>
public sealed class CallSession2 : IDisposable
{
    public delegate void CallEventHandler(PhoneEvent Call);

    private LineManager m_pApp;
    private IntPtr m_hLine;
    /// <summary>
    /// True while MakeCallAndWait is waiting; OnCallCreated suppresses the call event during that
    /// time.
    /// </summary>
    private bool m_Sync;
    /// <summary>
    /// Stays -1 until OpenLine assigns the device ID.
    /// </summary>
    internal int m_DeviceID = -1;
    private CallEventHandler m_OnCallReceivedDelegate;

    internal CallSession2(LineManager pApp, IntPtr hLine)
    {
        this.m_pApp = pApp;
        this.m_hLine = hLine;
    }

    public IntPtr GetHandle()
    {
        return m_hLine;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddCallHandler(CallEventHandler handler)
    {
        this.m_OnCallReceivedDelegate += handler;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveCallHandler(CallEventHandler handler)
    {
        this.m_OnCallReceivedDelegate -= handler;
    }

    /// <summary>
    /// Calls LineMakeCall and registers the request under the returned ID while holding the
    /// pendingRequests lock, so HandleReply cannot look the ID up before it is added. Only positive
    /// IDs are registered; a zero or negative result is stored on the request but is never matched
    /// by a reply.
    /// </summary>
    public IAsyncResult BeginMakeCall(string destAddress, int countryCode, byte[] CallParams, AsyncCallback asyncCallback, object state)
    {
        this.m_Sync = false;

        AsyncRequest iAsync = new AsyncRequest(0, asyncCallback, state);

        Monitor.Enter(this.m_pApp.pendingRequests.SyncRoot);
        try
        {
            int AsyncReqID = LineApi.LineMakeCall(m_hLine, out iAsync.m_hCall, destAddress, countryCode, CallParams);
            iAsync.SetAsyncReqID(AsyncReqID);

            if (AsyncReqID > 0)
            {
                this.m_pApp.pendingRequests.Add(AsyncReqID, iAsync);
            }
        }
        finally
        {
            Monitor.Exit(this.m_pApp.pendingRequests.SyncRoot);
        }

        return iAsync;
    }

    /// <summary>
    /// Blocks on the wait handle until HandleReply sets it, then returns the PhoneEvent for the
    /// handle that LineMakeCall wrote. If no message has created that entry yet, one is created
    /// here with its cached info and state invalidated, under the same lock the handlers use.
    /// Passing anything other than an AsyncRequest throws ArgumentException.
    /// </summary>
    public PhoneEvent EndMakeCall(IAsyncResult asyncResult)
    {
        AsyncRequest AsyncResult = asyncResult as AsyncRequest;
        if (AsyncResult == null)
            throw new ArgumentException(ResourceStrings.GetString(410342057), ResourceStrings.GetString(410342017));

        if (!AsyncResult.IsCompleted)
            AsyncResult.AsyncWaitHandle.WaitOne();

        lock (m_pApp.calls.SyncRoot)
        {
            PhoneEvent pCall = m_pApp.calls[AsyncResult.m_hCall] as PhoneEvent;
            if (pCall == null)
            {
                pCall = new PhoneEvent(AsyncResult.m_hCall);
                m_pApp.calls.Add(AsyncResult.m_hCall, pCall);
                pCall.InvalidateCallInfo();
                pCall.InvalidateCallState();
            }

            return pCall;
        }
    }

    /// <summary>
    /// Without blockCallerID the call is made with null parameters. Otherwise one buffer holds the
    /// LINECALLPARAMS header followed directly by a device-specific block whose caller-ID option is
    /// BLOCK. dwDevSpecificOffset is set to the header size and dwDevSpecificSize to the block
    /// size.
    /// </summary>
    public PhoneEvent MakeCall(string destAddress, int countryCode, bool blockCallerID)
    {
        byte[] CallParamsBuffer = null;

        if (blockCallerID)
        {
            LINECALLPARAMS Params = new LINECALLPARAMS(Marshal.SizeOf(typeof(LINECALLPARAMS)) + Marshal.SizeOf(typeof(TapiWrapper.LINECALLPARAMSDEVSPECIFIC)));

            Params.dwDevSpecificOffset = Marshal.SizeOf(typeof(LINECALLPARAMS));
            Params.dwDevSpecificSize = Marshal.SizeOf(typeof(TapiWrapper.LINECALLPARAMSDEVSPECIFIC));

            Params.Alloc();
            TapiWrapper.LINECALLPARAMSDEVSPECIFIC DevSpecific = default(TapiWrapper.LINECALLPARAMSDEVSPECIFIC);
            DevSpecific.cidoOptions = TapiWrapper.CALLER_ID_OPTIONS.BLOCK;

            int argOffset = Params.dwDevSpecificOffset;
            StructMarshaler.PackStructIntoBufferPtr(DevSpecific, ref argOffset, Params.Get());

            CallParamsBuffer = Params.Get();
        }

        return MakeCallAndWait(destAddress, countryCode, CallParamsBuffer);
    }

    /// <summary>
    /// Begins the call, sets m_Sync, then polls IsCompleted under the request's monitor while
    /// Application.DoEvents pumps Windows messages, so a UI thread keeps processing input. m_Sync
    /// is set after BeginMakeCall because BeginMakeCall clears it.
    /// </summary>
    public PhoneEvent MakeCallAndWait(string destAddress, int countryCode, byte[] CallParams)
    {
        IAsyncResult iAsync = BeginMakeCall(destAddress, countryCode, CallParams, null, null);
        this.m_Sync = true;

        object syncLock = iAsync;
        bool completed = false;
        while (!completed)
        {
            Monitor.Enter(syncLock);
            if (((AsyncRequest)iAsync).IsCompleted)
                completed = true;
            Monitor.Exit(syncLock);
            Application.DoEvents();
        }

        PhoneEvent pCall = EndMakeCall(iAsync);
        this.m_Sync = false;

        return pCall;
    }

    internal void OnAsyncComplete(IAsyncResult iAsync)
    {
    }

    /// <summary>
    /// Raises the call event only when there are subscribers and no synchronous call is waiting.
    /// </summary>
    protected internal void OnCallCreated(PhoneEvent Call)
    {
        if (this.m_OnCallReceivedDelegate != null && !this.m_Sync)
            this.m_OnCallReceivedDelegate(Call);
    }

    /// <summary>
    /// Closes the native line and removes this wrapper from the manager's table. CloseAllLines and
    /// HandleLineClose both rely on this removal.
    /// </summary>
    public void Dispose()
    {
        LineApi.LineClose(GetHandle());
        if (m_pApp.m_Lines.Contains(GetHandle()))
        {
            this.m_pApp.m_Lines.Remove(GetHandle());
        }
    }
}

/// <summary>
/// Holds one window handle, taken from the capture window or a FindWindow lookup. It wraps native
/// calls that move, show, focus or order that window, plus an ExtEscape call that toggles the
/// taskbar.
/// </summary>
public sealed class WindowHelper
{
    protected string windowTitle;
    protected string windowClass;

    #region windows/extfunc proto
    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    public static extern IntPtr GetDesktopWindow();

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    public static extern int GetSystemMetrics(int nIndex);

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    public static extern IntPtr GetWindowDC(int wndId);

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    internal static extern IntPtr GetDC(IntPtr hwnd);

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    internal static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    internal static extern bool BringWindowToTop(IntPtr hWnd);

    [System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "ExtEscape")]
    private static extern int ExtEscape(IntPtr hDc, uint nEscape, uint cbInput, byte[] lpszInData, int cbOutput, IntPtr lpszOutData);

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    private static extern IntPtr GetCapture();

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    public static extern IntPtr SetFocus(IntPtr hwnd);

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    private static extern bool SetForegroundWindow(IntPtr hwnd);

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    public static extern IntPtr FindWindow(string classname, string windowname);

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    public static extern bool MoveWindow(IntPtr wnd, int x, int y, int width, int height, bool repaint);

    [System.Runtime.InteropServices.DllImport("coredll.dll")]
    public static extern bool ShowWindow(IntPtr wnd, int cmdShow);

    [System.Runtime.InteropServices.DllImport("aygshell.dll")]
    public static extern bool SHFullScreen(IntPtr wnd, uint dwState);
    #endregion

    /// <summary>
    /// Insert-after handles for SetWindowPos; SetTopmost uses HwndTopmost.
    /// </summary>
    public IntPtr HwndTopmost = new IntPtr(-1);
    public IntPtr HwndNoTopmost = new IntPtr(-2);

    /// <summary>
    /// Records the last requested taskbar state, updated without checking the ExtEscape result.
    /// </summary>
    protected bool taskbarVisible = true;

    protected IntPtr windowHandle = IntPtr.Zero;

    /// <summary>
    /// Uses whichever window currently has mouse capture, which is IntPtr.Zero when none does.
    /// </summary>
    public WindowHelper()
    {
        this.windowHandle = GetCapture();
    }

    /// <summary>
    /// FindWindow with a null class matches by title only and gives IntPtr.Zero when no window
    /// matches.
    /// </summary>
    public WindowHelper(string windowname)
    {
        this.windowHandle = FindWindow(null, windowname);
    }

    public IntPtr GetWindowHandle()
    {
        return this.windowHandle;
    }

    public void SetWindowHandle(IntPtr hwnd)
    {
        this.windowHandle = hwnd;
    }

    public void FindByTitle(string name)
    {
        this.windowTitle = name;
        this.windowHandle = FindWindow(null, this.windowTitle);
    }

    public string GetTitle()
    {
        return this.windowTitle;
    }

    /// <summary>
    /// A null title makes FindWindow match by class name only.
    /// </summary>
    public void FindByClass(string name)
    {
        this.windowClass = name;
        this.windowHandle = FindWindow(this.windowClass, null);
    }

    public string GetClass()
    {
        return this.windowClass;
    }

    public bool MoveTo(int x, int y, int width, int height, bool repaint)
    {
        return MoveWindow(this.windowHandle, x, y, width, height, repaint);
    }

    /// <summary>
    /// Width and height come from system metric indices 0 and 1. The height gets 26 extra pixels
    /// and the window is placed at the origin; for example, metrics of 240 by 320 give a 240 by 346
    /// window at (0, 0).
    /// </summary>
    public bool FillScreen()
    {
        int width = GetSystemMetrics(0);
        int height = GetSystemMetrics(1) + 26;
        return MoveWindow(this.windowHandle, 0, 0, width, height, true);
    }

    /// <summary>
    /// Uses the same metrics placed 26 pixels down, giving 240 by 320 at (0, 26) for the example
    /// above. This method and the one above call MoveWindow without checking for a zero handle.
    /// </summary>
    public bool FillScreenBelowTaskbar()
    {
        return MoveWindow(this.windowHandle, 0, 26, GetSystemMetrics(0), GetSystemMetrics(1), true);
    }

    public IntPtr Focus()
    {
        if (this.windowHandle != IntPtr.Zero)
            return SetFocus(this.windowHandle);
        else
            return IntPtr.Zero;
    }

    public bool SetTopmost()
    {
        // The && short-circuits, so a zero handle returns false without calling SetWindowPos.
        // Position and size are passed as zero.
        return (this.windowHandle != IntPtr.Zero && SetWindowPos(this.windowHandle, this.HwndTopmost, 0, 0, 0, 0, 0x0040));
    }

    public bool Show(int cmdShow)
    {
        return (this.windowHandle != IntPtr.Zero && ShowWindow(this.windowHandle, cmdShow));
    }

    public bool BringToFront()
    {
        return (this.windowHandle != IntPtr.Zero && SetForegroundWindow(this.windowHandle));
    }

    public bool SetFullScreen(uint showcmd)
    {
        return (this.windowHandle != IntPtr.Zero && SHFullScreen(this.windowHandle, showcmd));
    }

    public bool BringToTop()
    {
        return (this.windowHandle != IntPtr.Zero && BringWindowToTop(this.windowHandle));
    }

    public bool IsTaskbarVisible()
    {
        return this.taskbarVisible;
    }

    /// <summary>
    /// Builds a 12-byte input of three 32-bit values in platform byte order: the buffer size 12,
    /// then 1, then 4. It sends this through ExtEscape on the screen DC obtained with
    /// GetDC(IntPtr.Zero).
    /// </summary>
    public void HideTaskbar()
    {
        IntPtr hDc = GetDC(IntPtr.Zero);

        uint usize = (uint)12;
        byte[] loc3 = new byte[(int)usize];

        BitConverter.GetBytes(usize).CopyTo(loc3, 0);
        BitConverter.GetBytes(1).CopyTo(loc3, 4);
        BitConverter.GetBytes(4u).CopyTo(loc3, 8);

        ExtEscape(hDc, 0x1803, usize, loc3, 0, IntPtr.Zero);
        this.taskbarVisible = false;
    }

    /// <summary>
    /// Identical to HideTaskbar except that the third value is 1 instead of 4.
    /// </summary>
    public void ShowTaskbar()
    {
        IntPtr hDc = GetDC(IntPtr.Zero);

        uint usize = (uint)12;
        byte[] loc3 = new byte[(int)usize];

        BitConverter.GetBytes(usize).CopyTo(loc3, 0);
        BitConverter.GetBytes(1).CopyTo(loc3, 4);
        BitConverter.GetBytes(1u).CopyTo(loc3, 8);

        ExtEscape(hDc, 0x1803, usize, loc3, 0, IntPtr.Zero);
        this.taskbarVisible = true;
    }
}

using System;
using System.Runtime.InteropServices;

/// <summary>
/// A TAPI LINEMESSAGE as lineGetMessage fills it: the device (line or call handle), the message
/// and its three parameters.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct LineMessage
{
    public IntPtr hDevice;
    public LineEventType dwMessageID;
    public IntPtr dwCallbackInstance;
    public IntPtr dwParam1;
    public IntPtr dwParam2;
    public IntPtr dwParam3;
}

/// <summary>
/// TAPI line message numbers (LINE_*).
/// </summary>
public enum LineEventType
{
    LINE_CALLINFO = 1,
    LINE_CALLSTATE = 2,
    LINE_CLOSE = 3,
    LINE_REPLY = 12,
    LINE_APPNEWCALL = 23
}

/// <summary>
/// The privileges a line is opened with (LINECALLPRIVILEGE_*).
/// </summary>
[Flags]
public enum LineCallback
{
    Monitor = 2,
    Owner = 4
}

/// <summary>
/// The privilege lineSetCallPrivilege gives this application on a call (LINECALLPRIVILEGE_*).
/// </summary>
public enum CallPrivilege
{
    Owner = 4
}

/// <summary>
/// A TAPI result: 0 or a LINEERR_* code.
/// </summary>
public enum ResultCode : uint
{
}

/// <summary>
/// The LINEEXTENSIONID lineNegotiateAPIVersion fills.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct ApiVersion
{
    public int dwExtensionID0;
    public int dwExtensionID1;
    public int dwExtensionID2;
    public int dwExtensionID3;
}

/// <summary>
/// A TAPI request failed with the LINEERR_* code given.
/// </summary>
public sealed class TapiException : Exception
{
    public TapiException(int error) : base(unchecked((uint)error).ToString("X8"))
    {
    }
}

/// <summary>
/// The digit modes lineMonitorDigits watches for (LINEDIGITMODE_*).
/// </summary>
[Flags]
public enum MonitorDigitsParams
{
}

/// <summary>
/// Which calls or devices a request selects (LINECALLSELECT_*).
/// </summary>
public enum DeviceClass
{
}

/// <summary>
/// The line-device states lineSetStatusMessages reports (LINEDEVSTATE_*).
/// </summary>
[Flags]
public enum DeviceStateFlags
{
}

/// <summary>
/// The address states lineSetStatusMessages reports (LINEADDRESSSTATE_*).
/// </summary>
[Flags]
public enum AddressStateFlags
{
}

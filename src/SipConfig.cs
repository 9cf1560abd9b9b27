/*
 * Holds the engine settings as one shared object whose sequential field layout is marshaled to
 * native code by PhoneService's DllSetSipConfig. Field order and the MarshalAs attributes define
 * the native layout: bools travel as single bytes, strings inline in 255-character buffers, and
 * the static instance field is not marshaled. Reordering or retyping fields changes what the
 * engine reads.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential)]
internal sealed class SipConfig {
    private static SipConfig instance;

    public int Port = 5060;

    [MarshalAs(UnmanagedType.I1)] public bool UseTcp = false;

    [MarshalAs(UnmanagedType.I1)] public bool KeepAlive = true;

    /// <summary>
    /// ByValTStr keeps at most 254 characters plus a terminator; longer strings are truncated.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)] public string Proxy = null;

    [MarshalAs(UnmanagedType.I1)] public bool EnableTurn = false;

    public int RegistrationExpiry = 3600;

    [MarshalAs(UnmanagedType.I1)] public bool Verbose = true;

    public int MaxConnections = 200;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)] public string UserAgent = null;

    [MarshalAs(UnmanagedType.I1)] public bool EnableVideo = false;

    public int Transport;

    [MarshalAs(UnmanagedType.I1)] public bool EnableNat = false;

    [MarshalAs(UnmanagedType.I1)] public bool EnableEncryption = false;

    [MarshalAs(UnmanagedType.I1)] public bool UseTunnel = false;

    public SipConfig() {
    }

    static SipConfig() {
    }

    public static SipConfig GetInstance() {
        if (instance == null) {
            instance = new SipConfig();
        }
        return instance;
    }
}

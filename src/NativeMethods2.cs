/*
 * Declares Windows CE native calls from coredll.dll for windows and messages, and decides once at
 * type load whether the device matches a platform type named in resources. SetNativeFlags and
 * GetNativeFlags send messages to a control's handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

#pragma warning disable 1591 // Missing XML comments

internal sealed partial class NativeMethods2
{
    private static bool isWindowsCE;

    [DllImport("coredll.dll", EntryPoint = "SystemParametersInfoW", CharSet = CharSet.Unicode)]
    internal static extern int SystemParametersInfoW(uint action, uint param, StringBuilder buffer, uint winIni);

    [DllImport("coredll.dll", EntryPoint = "GetLastError")]
    internal static extern int GetLastError();

    [DllImport("coredll.dll", EntryPoint = "SetWindowLong")]
    internal static extern IntPtr SetWindowLong(IntPtr hWnd, int index, IntPtr newLong);

    [DllImport("coredll.dll", EntryPoint = "CallWindowProc")]
    internal static extern int CallWindowProc(IntPtr prevProc, IntPtr hWnd, int msg, int wParam, int lParam);

    [DllImport("coredll.dll", EntryPoint = "SetWindowPos")]
    internal static extern int SetWindowPos(IntPtr hWnd, IntPtr insertAfter, int x, int y, int cx, int cy, int flags);

    [DllImport("coredll.dll", EntryPoint = "GetParent")]
    internal static extern IntPtr GetParent(IntPtr hWnd);

    [DllImport("coredll.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int SendMessageW(IntPtr hWnd, uint msg, uint wParam, uint lParam);

    [DllImport("coredll.dll", EntryPoint = "GetCapture", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern IntPtr GetCapture();

    /// <summary>
    /// Off Windows CE the flag is set false without any native call; on Windows CE it is computed
    /// once and cached.
    /// </summary>
    static NativeMethods2()
    {
        if (Environment.OSVersion.Platform == PlatformID.WinCE)
        {
            isWindowsCE = CheckPlatformType();
            return;
        }
        isWindowsCE = false;
    }

    internal static bool IsWindowsCE()
    {
        return isWindowsCE;
    }

    internal static bool CheckPlatformType()
    {
        StringBuilder platform = new StringBuilder(50);
        // Fills a 50-character buffer from a system parameter; the lower-cased result is compared
        // with a resource string.
        SystemParametersInfoW(257u, (uint)platform.Capacity, platform, 0u);
        return platform.ToString().ToLower() == ResourceStrings.GetString(410353506);
    }

    internal static int GetNativeFlags(Control control)
    {
        // Reading Handle creates the window handle if it does not exist yet; the message result is
        // returned unchanged.
        return SendMessageW(control.Handle, 221u, 0u, 0u);
    }

    internal static void SetNativeFlags(Control control, ControlState state)
    {
        // Any exception from the send is swallowed, so a failed call leaves the control unchanged
        // without reporting an error.
        try
        {
            SendMessageW(control.Handle, 222u, 0u, (uint)(int)state);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Matches the signature of a native window procedure taking a window, a message and two
    /// parameters.
    /// </summary>
    internal delegate int MessageHandler(IntPtr hWnd, int msg, int wParam, int lParam);
}

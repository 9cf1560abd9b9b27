using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Each public method sends the same 12-byte packet to the screen device context using escape code
/// 6147. The methods differ only in the last four bytes, which carry 4, 1, 2 or 3.
/// </summary>
public sealed class EscapeSender
{
	[DllImport("coredll")]
	private static extern int ExtEscape(IntPtr hdc, uint escape, uint inputSize, byte[] inputData, int outputSize, IntPtr outputData);
	[DllImport("coredll")]
	private static extern System.IntPtr GetDC(IntPtr hWnd);
	public EscapeSender()
	{
	}

	/// <summary>
	/// Sends the packet with a last field of 4.
	/// </summary>
	public static void SetEscapeValue4()
	{
		IntPtr dc = GetDC(IntPtr.Zero);
		// The buffer length is also written as the packet's first field, so bytes 0 to 3 hold 12.
		uint pWrk = 12;
		byte[] pIn = new byte[pWrk];
		BitConverter.GetBytes(pWrk).CopyTo(pIn, 0);
		BitConverter.GetBytes(1).CopyTo(pIn, 4);
		BitConverter.GetBytes(4u).CopyTo(pIn, 8);
		// Passing an output size of 0 with a null pointer requests no reply, and the return value
		// is ignored.
		ExtEscape(dc, 6147u, pWrk, pIn, 0, IntPtr.Zero);
	}

	/// <summary>
	/// Sends the packet with a last field of 1.
	/// </summary>
	public static void SetEscapeValue1()
	{
		IntPtr dc = GetDC(IntPtr.Zero);
		uint pWrk = 12;
		byte[] pIn = new byte[pWrk];
		BitConverter.GetBytes(pWrk).CopyTo(pIn, 0);
		BitConverter.GetBytes(1).CopyTo(pIn, 4);
		BitConverter.GetBytes(1u).CopyTo(pIn, 8);
		ExtEscape(dc, 6147u, pWrk, pIn, 0, IntPtr.Zero);
	}

	/// <summary>
	/// Sends the packet with a last field of 2.
	/// </summary>
	public static void SetEscapeValue2()
	{
		IntPtr dc = GetDC(IntPtr.Zero);
		uint pWrk = 12;
		byte[] pIn = new byte[pWrk];
		BitConverter.GetBytes(pWrk).CopyTo(pIn, 0);
		BitConverter.GetBytes(1).CopyTo(pIn, 4);
		BitConverter.GetBytes(2u).CopyTo(pIn, 8);
		ExtEscape(dc, 6147u, pWrk, pIn, 0, IntPtr.Zero);
	}

	/// <summary>
	/// Sends the packet with a last field of 3.
	/// </summary>
	public static void SetEscapeValue3()
	{
		IntPtr dc = GetDC(IntPtr.Zero);
		uint pWrk = 12;
		byte[] pIn = new byte[pWrk];
		BitConverter.GetBytes(pWrk).CopyTo(pIn, 0);
		BitConverter.GetBytes(1).CopyTo(pIn, 4);
		BitConverter.GetBytes(3u).CopyTo(pIn, 8);
		ExtEscape(dc, 6147u, pWrk, pIn, 0, IntPtr.Zero);
	}
}

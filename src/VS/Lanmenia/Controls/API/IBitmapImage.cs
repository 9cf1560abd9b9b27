/*
 * COM interface over a native bitmap, bound by its GUID and called through IUnknown. PreserveSig
 * on every method makes each return the raw HRESULT as a uint rather than throw, so callers must
 * check it. LockBits fills a BitmapData, which is later passed back to UnlockBits.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Drawing;

namespace VS.Lanmenia.Controls.API
{
	/// <summary>
	/// Exposes methods for manipulating bitmaps.
	/// </summary>
	[ComVisible(true), ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E")]
    internal interface IBitmapImage
    {
		[PreserveSig]
		uint GetSize(out Size size);

		[PreserveSig]
		uint GetPixelFormatID(out System.Drawing.Imaging.PixelFormat pixelFormat);
		
		[PreserveSig]
		uint LockBits(ref Rectangle rect, uint flags, System.Drawing.Imaging.PixelFormat pixelFormat, out BitmapData lockedBitmapData);
		
		[PreserveSig]
		uint UnlockBits(ref BitmapData lockedBitmapData);
		
		[PreserveSig]
		uint GetPalette();
		
		[PreserveSig]
		uint SetPalette();
    }
}

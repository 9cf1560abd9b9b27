/*
 * COM interface over a native image, bound by its GUID through IUnknown. PreserveSig makes each
 * method return its HRESULT as a uint instead of throwing. GetImageInfo fills a FrameInfo, Draw
 * renders into a device context handle, and GetThumbnail yields another IImage.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Drawing;

namespace VS.Lanmenia.Controls.API
{
	/// <summary>
	/// Encapsulates an image that can be measured, drawn and thumbnailed.
	/// </summary>
	[ComVisible(true), ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[GuidAttribute("327ABDA9-072B-11D3-9D7B-0000F81EF32E")]
    internal interface IImage
    {
		[PreserveSig]
        uint GetPhysicalDimension(out Size size);
        
		[PreserveSig]
		uint GetImageInfo(out FrameInfo info);
        
		[PreserveSig]
		uint SetImageFlags(uint flags);
        
		[PreserveSig]
		uint Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr NULL);
        
		[PreserveSig]
		uint PushIntoSink();
        
		[PreserveSig]
		uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
    }
}

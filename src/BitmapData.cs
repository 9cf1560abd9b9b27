using System;

/// <summary>
/// Represents a bitmap data structure.
/// </summary>
internal struct BitmapData
{
	/// <summary>
	/// Field order and types must match what LockBits fills through COM; reordering breaks
	/// marshaling.
	/// </summary>
	public uint Width; // Width of the rectangle, in pixels
	public uint Height; // Height of the rectangle, in pixels
	public int Stride; // Byte offset between the beginning of a scan line and the beginning of the next. 
	public System.Drawing.Imaging.PixelFormat PixelFormat; // Pixel format of the locked region. 
	public IntPtr Scan0; // Pointer to the upper-left pixel of the locked rectangle.
	public IntPtr Reserved; // This member is reserved for internal use.
}

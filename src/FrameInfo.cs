/// <summary>
/// Frame description filled by IImage.GetImageInfo: bounds, pixel format, stride, size, depth and
/// scale factors.
/// </summary>
internal struct FrameInfo
{
	public uint Left;
	public uint Top;
	public uint Right;
	public uint Bottom;
	public System.Drawing.Imaging.PixelFormat Format;
	public uint Stride;
	public uint Width;
	public uint Height;
	public uint Depth;
	public double ScaleX;
	public double ScaleY;
	public uint Reserved;
}

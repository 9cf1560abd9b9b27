using System.Drawing;

/// <summary>
/// A form that gives its background picture.
/// </summary>
public interface IBitmapProvider
{
	Image BackgroundBitmap { get; }
}

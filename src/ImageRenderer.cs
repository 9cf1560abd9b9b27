/*
 * Draws bitmaps onto a Graphics with one opacity for the whole image through native blend calls,
 * using the coredll AlphaBlend on Windows CE and gdi32 GdiAlphaBlend elsewhere. It also offers
 * small helpers to measure text, resize bitmaps and block-copy between device contexts.
 * DrawBitmapWithOpacity is the dispatching entry point and falls through to DrawBitmapAlpha off
 * Windows CE. BlendFunction is the four-byte value both blend imports take.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal static class ImageRenderer
{
	[DllImport("coredll.dll", EntryPoint = "AlphaBlend")]
	private static extern int AlphaBlend(IntPtr destDc, int destX, int destY, int destWidth, int destHeight, IntPtr sourceDc, int sourceX, int sourceY, int sourceWidth, int sourceHeight, ImageRenderer.BlendFunction blend);

	[DllImport("coredll.dll", EntryPoint = "BitBlt")]
	public static extern int BitBlt(IntPtr destDc, int destX, int destY, int width, int height, IntPtr sourceDc, int sourceX, int sourceY, uint rasterOperation);

	[DllImport("gdi32.dll", EntryPoint = "GdiAlphaBlend")]
	public static extern bool GdiAlphaBlend(IntPtr destDc, int destX, int destY, int destWidth, int destHeight, IntPtr sourceDc, int sourceX, int sourceY, int sourceWidth, int sourceHeight, ImageRenderer.BlendFunction blend);

	[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", SetLastError = true)]
	private static extern IntPtr CreateCompatibleDC(IntPtr dc);

	[DllImport("gdi32.dll", EntryPoint = "DeleteDC", SetLastError = true)]
	private static extern bool DeleteDC(IntPtr dc);

	[DllImport("gdi32.dll", EntryPoint = "SelectObject", SetLastError = true)]
	private static extern IntPtr SelectObject(IntPtr dc, IntPtr gdiObject);

	[DllImport("gdi32.dll", EntryPoint = "DeleteObject", SetLastError = true)]
	private static extern bool DeleteObject(IntPtr gdiObject);

	public static void AlphaBlendCe(IntPtr destDc, int destX, int destY, int destWidth, int destHeight, IntPtr sourceDc, int sourceX, int sourceY, int sourceWidth, int sourceHeight, ImageRenderer.BlendFunction blend)
	{
		// Off Windows CE the call does nothing, and the native return value is discarded either
		// way.
		if (Environment.OSVersion.Platform == PlatformID.WinCE)
		{
			ImageRenderer.AlphaBlend(destDc, destX, destY, destWidth, destHeight, sourceDc, sourceX, sourceY, sourceWidth, sourceHeight, blend);
		}
	}

	public static void DrawBitmapAlpha(Graphics graphics, Bitmap bitmap, int x, int y, byte alpha)
	{
		// The order matters. The Graphics handle stays locked until ReleaseHdc. A GDI bitmap made
		// from the Bitmap is selected into a compatible memory DC and blended 1:1 at x, y with
		// alpha as constant opacity. The previous object is then selected back so the GDI bitmap
		// is no longer selected when deleted, and the memory DC is deleted last.
		IntPtr destDc = graphics.GetHdc();
		IntPtr memoryDc = ImageRenderer.CreateCompatibleDC(destDc);
		IntPtr previousBitmap = ImageRenderer.SelectObject(memoryDc, bitmap.GetHbitmap());
		ImageRenderer.GdiAlphaBlend(destDc, x, y, bitmap.Width, bitmap.Height, memoryDc, 0, 0, bitmap.Width, bitmap.Height, new ImageRenderer.BlendFunction(0, 0, alpha, 0));
		IntPtr selectedBitmap = ImageRenderer.SelectObject(memoryDc, previousBitmap);
		ImageRenderer.DeleteObject(selectedBitmap);
		ImageRenderer.DeleteDC(memoryDc);
		graphics.ReleaseHdc(destDc);
	}

	public static void DrawBitmapWithOpacity(Graphics graphics, Bitmap bitmap, byte alpha, int x, int y)
	{
		if (Environment.OSVersion.Platform == PlatformID.WinCE)
		{
			// On Windows CE the source DC comes from a Graphics over the bitmap itself instead of
			// a memory DC; the finally disposes that Graphics, including after the early return.
			Graphics sourceGraphics = Graphics.FromImage(bitmap);
			try
			{
				IntPtr destDc = graphics.GetHdc();
				IntPtr sourceDc = sourceGraphics.GetHdc();
				ImageRenderer.BlendFunction blend = new ImageRenderer.BlendFunction(0, 0, alpha, 0);
				ImageRenderer.AlphaBlendCe(destDc, x, y, bitmap.Width, bitmap.Height, sourceDc, 0, 0, bitmap.Width, bitmap.Height, blend);
				graphics.ReleaseHdc(destDc);
				sourceGraphics.ReleaseHdc(sourceDc);
				return;
			}
			finally
			{
				if (sourceGraphics != null)
				{
					sourceGraphics.Dispose();
				}
			}
		}
		ImageRenderer.DrawBitmapAlpha(graphics, bitmap, x, y, alpha);
	}

	public static Size MeasureTextSize(Form form, string text, Font font)
	{
		Graphics graphics = form.CreateGraphics();
		Size result;
		try
		{
			try
			{
				SizeF sizeF = graphics.MeasureString(text, font);
				// Sizes are truncated, not rounded, so 57.8 by 14.9 becomes 57 by 14. Any failure
				// yields 20 by 20, and the Graphics is disposed either way.
				int width = (int)sizeF.Width;
				SizeF sizeF2 = graphics.MeasureString(text, font);
				result = new Size(width, (int)sizeF2.Height);
			}
			catch
			{
				result = new Size(20, 20);
			}
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}
		return result;
	}

	public static Bitmap ResizeBitmap(Bitmap source, Size size)
	{
		// Returns the source instance itself when the size already matches, so the caller may
		// receive its own bitmap rather than a new one; otherwise the whole source is stretched
		// over the whole target.
		if (source.Width == size.Width && source.Height == size.Height)
		{
			return source;
		}
		Bitmap bitmap = new Bitmap(size.Width, size.Height);
		Graphics graphics = Graphics.FromImage(bitmap);
		graphics.DrawImage(source, new Rectangle(0, 0, size.Width, size.Height), new Rectangle(0, 0, source.Width, source.Height), GraphicsUnit.Pixel);
		graphics.Dispose();
		return bitmap;
	}

	public static int CopyBitmapToDevice(IntPtr destDc, int width, int height, IntPtr sourceDc)
	{
		return ImageRenderer.BitBlt(destDc, 0, 0, width, height, sourceDc, 0, 0, 13369376u);
	}

	public struct BlendFunction
	{
		/// <summary>
		/// Field order and byte width follow the native blend structure, since the struct is passed
		/// by value to both blend imports; reordering would change what the native code reads.
		/// </summary>
		private byte blendOp;

		private byte blendFlags;

		private byte sourceConstantAlpha;

		private byte alphaFormat;

		public BlendFunction(byte blendOp, byte blendFlags, byte sourceConstantAlpha, byte alphaFormat)
		{
			this.blendOp = blendOp;
			this.blendFlags = blendFlags;
			this.sourceConstantAlpha = sourceConstantAlpha;
			this.alphaFormat = alphaFormat;
		}
	}
}

/*
 * A form that builds its background once, in the constructor, by stretching a picture from a
 * resource assembly to the client area. OnPaint then copies that bitmap to the screen, and
 * BackgroundBitmap exposes it to other code. If any loading step throws, a blank bitmap of the
 * same size is used instead.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// A form that paints a stretched background picture taken from a resource assembly.
/// </summary>
public sealed class BackgroundForm : Form, IBitmapProvider
{
	/// <summary>
	/// A 1x1 placeholder, so the field is never null even before the constructor replaces it.
	/// </summary>
	private Bitmap background = new Bitmap(1, 1);

	public BackgroundForm()
	{
		try
		{
			string applicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
			Assembly resourceAssembly = Assembly.LoadFrom(Path.Combine(applicationPath, ResourceStrings.GetString(410333155)));
			Bitmap source = new Bitmap(resourceAssembly.GetManifestResourceStream(ResourceStrings.GetString(410333151)));

			// The bitmap is sized to ClientSize at construction time, so a later resize is not
			// reflected in it.
			background = new Bitmap(ClientSize.Width, ClientSize.Height, PixelFormat.Format32bppRgb);
			using (Graphics graphics = Graphics.FromImage(background))
			{
				graphics.DrawImage(source, ClientRectangle,
					new Rectangle(0, 0, source.Width, source.Height), GraphicsUnit.Pixel);
			}
		}
		catch (Exception)
		{
			background = new Bitmap(ClientSize.Width, ClientSize.Height, PixelFormat.Format32bppRgb);
		}
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		// The bitmap is drawn unscaled at the origin, because it was already stretched when it was
		// built.
		e.Graphics.DrawImage(background, 0, 0);
	}

	public Image BackgroundBitmap
	{
		get
		{
			return background;
		}
	}
}

using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

/// <summary>
/// List cell that draws one image of one of the list's image lists, centred in the cell. With the
/// colour key on, the colour of the image's top-left pixel is drawn transparent.
/// </summary>
public sealed class ImageCell : CellBase
{
	private int imageIndex = -1;
	private int imageListIndex;
	private bool useColorKey;

	public ImageCell()
	{
	}

	public ImageCell(ImageCell source) : base(source)
	{
		imageIndex = source.imageIndex;
		imageListIndex = source.imageListIndex;
		useColorKey = source.useColorKey;
	}

	public override CellBase Clone()
	{
		return new ImageCell(this);
	}

	public void SetImageIndex(int value)
	{
		imageIndex = value;
		RaiseChanged(this, ChangeKind.Repaint, null);
	}

	public void SetImageListIndex(int value)
	{
		imageListIndex = value;
		RaiseChanged(this, ChangeKind.Repaint, null);
	}

	public void SetUseColorKey(bool value)
	{
		useColorKey = value;
		RaiseChanged(this, ChangeKind.Repaint, null);
	}

	protected override void PaintContent(Graphics g, Rectangle rect, object value)
	{
		if (GetHost() == null)
			return;
		ArrayList lists = GetHost().GetImageLists();
		if (imageListIndex < 0 || imageListIndex >= lists.Count)
			return;
		ImageList list = (ImageList)lists[imageListIndex];
		if (imageIndex < 0 || imageIndex >= list.Images.Count)
			return;
		using (Image image = list.Images[imageIndex])
		using (ImageAttributes attributes = new ImageAttributes())
		{
			if (useColorKey)
			{
				Color key = ((Bitmap)image).GetPixel(0, 0);
				attributes.SetColorKey(key, key);
			}
			int x = rect.X + (rect.Width - image.Width) / 2;
			int y = rect.Y + (rect.Height - image.Height) / 2;
			g.DrawImage(image, new Rectangle(x, y, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
		}
	}
}

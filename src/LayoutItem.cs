/*
 * Holds the look and state of one drawable item: text, colours, font, images, alignments, border
 * and underline flags, bounds and a tag. Most appearance setters call NotifyChanged, which raises
 * changedHandler with this item in the event arguments, so a listener such as LayoutItemCollection
 * hears about it. Enabled, hover, Key, AlternateImage, Bounds, Dimensions, ImageScaling and Tag
 * change silently. The ShouldSerialize methods report whether a property differs from the default
 * set in the constructor, and TextAlignment keeps stringFormat in step through UpdateStringFormat.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal sealed class LayoutItem
{
	private ItemsChangedHandler changedHandler;

	private bool hovered;

	private string key;

	private bool visible;

	private bool enabled;

	private string text;

	private Color foreColor;

	private Color backColor;

	private Color borderColor;

	private Bitmap image;

	private Bitmap alternateImage;

	private bool showBorder;

	private bool underline;

	private bool transparent;

	private Font font;

	private StringFormat stringFormat;

	private Alignment2 textAlignment;

	private Alignment2 imageAlignment;

	private Rectangle bounds;

	private Size dimensions;

	private ImageLayout imagePlacement;

	private ItemKind imageScaling;

	private object tag;

	internal static int NextId = 1;

	public LayoutItem()
	{
		visible = true;
		enabled = true;
		hovered = false;
		key = string.Empty;
		text = string.Empty;
		Tag(null);
		// stringFormat starts centred in both directions to match the MiddleCenter default, which
		// is assigned directly rather than through UpdateStringFormat, so the two must stay in
		// step.
		font = new Font(ResourceStrings.GetString(410348817), 10f, FontStyle.Regular);
		stringFormat = new StringFormat();
		stringFormat.Alignment = StringAlignment.Center;
		stringFormat.LineAlignment = StringAlignment.Center;
		textAlignment = Alignment2.MiddleCenter;
		imageAlignment = Alignment2.MiddleCenter;
		foreColor = Color.Black;
		backColor = Color.White;
		borderColor = Color.Black;
		showBorder = false;
		underline = false;
		// Button is the kind ShouldSerializeImageScaling treats as the default, and it is not the
		// Label kind that blocks hovering.
		imageScaling = ItemKind.Button;
	}

	public LayoutItem(string key) : this()
	{
		this.key = key;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddChangedHandler(ItemsChangedHandler handler)
	{
		changedHandler = (ItemsChangedHandler)Delegate.Combine(changedHandler, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveChangedHandler(ItemsChangedHandler handler)
	{
		changedHandler = (ItemsChangedHandler)Delegate.Remove(changedHandler, handler);
	}

	protected void RaiseChanged()
	{
		if (changedHandler != null)
		{
			// Handlers receive the item both as sender and inside the event arguments, so a
			// forwarding collection that substitutes itself as sender still passes the item on.
			changedHandler(this, new ItemsChangedEventArgs(this));
		}
	}

	public bool Visible()
	{
		return visible;
	}

	public void Visible(bool value)
	{
		if (visible != value)
		{
			visible = value;
			NotifyChanged();
		}
	}

	public bool Enabled()
	{
		return enabled;
	}

	public void Enabled(bool value)
	{
		if (enabled != value)
		{
			enabled = value;
		}
	}

	public string Text()
	{
		return text;
	}

	public void Text(string value)
	{
		// Compares by string value, so assigning equal text raises nothing.
		if (text != value)
		{
			text = value;
			NotifyChanged();
		}
	}

	protected bool HasText()
	{
		// A null text counts as having text, because only the empty string compares equal here.
		return !string.Empty.Equals(text);
	}

	internal bool IsHovered()
	{
		return hovered;
	}

	internal void SetHovered(bool value)
	{
		// Hover changes are ignored for Label items and while disabled, so a disabled item keeps
		// whatever hover state it had.
		if (hovered != value && imageScaling != ItemKind.Label && enabled)
		{
			hovered = value;
		}
	}

	public string Key()
	{
		return key;
	}

	public void Key(string value)
	{
		key = value;
	}

	public Color ForeColor()
	{
		return foreColor;
	}

	public void ForeColor(Color value)
	{
		// Colour, font, image and placement setters notify on every call, even when the value is
		// unchanged.
		foreColor = value;
		NotifyChanged();
	}

	protected bool ShouldSerializeForeColor()
	{
		return !foreColor.Equals(Color.Black);
	}

	public Color BackColor()
	{
		return backColor;
	}

	public void BackColor(Color value)
	{
		backColor = value;
		NotifyChanged();
	}

	protected bool ShouldSerializeBackColor()
	{
		return !backColor.Equals(Color.White);
	}

	public Color BorderColor()
	{
		return borderColor;
	}

	public void BorderColor(Color value)
	{
		borderColor = value;
		NotifyChanged();
	}

	protected bool ShouldSerializeBorderColor()
	{
		return !borderColor.Equals(Color.Black);
	}

	public Font Font()
	{
		return font;
	}

	public void Font(Font value)
	{
		font = value;
		NotifyChanged();
	}

	public Alignment2 TextAlignment()
	{
		return textAlignment;
	}

	public void TextAlignment(Alignment2 value)
	{
		if (textAlignment != value)
		{
			textAlignment = value;
			UpdateStringFormat();
			NotifyChanged();
		}
	}

	/// <summary>
	/// Splits the alignment into a vertical part for LineAlignment and a horizontal part for
	/// Alignment: Top or Left become Near, Middle or Center become Center, and Bottom or Right
	/// become Far. TopRight gives Near lines and Far text. A value not listed leaves the format as
	/// it was.
	/// </summary>
	private void UpdateStringFormat()
	{
		switch (textAlignment)
		{
		default:
			return;
		case Alignment2.TopLeft:
			stringFormat.LineAlignment = StringAlignment.Near;
			stringFormat.Alignment = StringAlignment.Near;
			return;
		case Alignment2.TopCenter:
			stringFormat.LineAlignment = StringAlignment.Near;
			stringFormat.Alignment = StringAlignment.Center;
			return;
		case Alignment2.TopRight:
			stringFormat.LineAlignment = StringAlignment.Near;
			stringFormat.Alignment = StringAlignment.Far;
			return;
		case Alignment2.MiddleLeft:
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Alignment = StringAlignment.Near;
			return;
		case Alignment2.MiddleCenter:
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Alignment = StringAlignment.Center;
			return;
		case Alignment2.MiddleRight:
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Alignment = StringAlignment.Far;
			return;
		case Alignment2.BottomLeft:
			stringFormat.LineAlignment = StringAlignment.Far;
			stringFormat.Alignment = StringAlignment.Near;
			return;
		case Alignment2.BottomCenter:
			stringFormat.LineAlignment = StringAlignment.Far;
			stringFormat.Alignment = StringAlignment.Center;
			return;
		case Alignment2.BottomRight:
			stringFormat.LineAlignment = StringAlignment.Far;
			stringFormat.Alignment = StringAlignment.Far;
			return;
		}
	}

	protected bool ShouldSerializeTextAlignment()
	{
		return !(textAlignment == Alignment2.MiddleCenter);
	}

	public bool ShowBorder()
	{
		return showBorder;
	}

	public void ShowBorder(bool value)
	{
		if (showBorder != value)
		{
			showBorder = value;
			NotifyChanged();
		}
	}

	public bool Underline()
	{
		return underline;
	}

	public void Underline(bool value)
	{
		if (underline != value)
		{
			underline = value;
			NotifyChanged();
		}
	}

	/// <summary>
	/// A transparent item's image is drawn with its top-left pixel colour keyed out.
	/// </summary>
	public bool IsTransparent()
	{
		return transparent;
	}

	protected bool IsUnderlineEnabled()
	{
		// Reads the same flag as Underline.
		return underline;
	}

	public Alignment2 ImageAlignment()
	{
		return imageAlignment;
	}

	public void ImageAlignment(Alignment2 value)
	{
		if (imageAlignment != value)
		{
			imageAlignment = value;
			NotifyChanged();
		}
	}

	protected bool ShouldSerializeImageAlignment()
	{
		return !(imageAlignment == Alignment2.MiddleCenter);
	}

	public Bitmap Image()
	{
		return image;
	}

	public void Image(Bitmap value)
	{
		image = value;
		NotifyChanged();
	}

	protected bool ShouldSerializeImage()
	{
		return !(image == null);
	}

	public Bitmap AlternateImage()
	{
		return alternateImage;
	}

	public void AlternateImage(Bitmap value)
	{
		alternateImage = value;
	}

	protected bool ShouldSerializeAlternateImage()
	{
		return !(alternateImage == null);
	}

	internal Rectangle Bounds()
	{
		return bounds;
	}

	internal void Bounds(Rectangle value)
	{
		// Bounds and Dimensions are stored without notifying, so layout updates do not raise
		// change events.
		bounds = value;
	}

	public Size Dimensions()
	{
		return dimensions;
	}

	public void Dimensions(Size value)
	{
		dimensions = value;
	}

	public ImageLayout ImagePlacement()
	{
		return imagePlacement;
	}

	public void ImagePlacement(ImageLayout value)
	{
		imagePlacement = value;
		NotifyChanged();
	}

	protected bool ShouldSerializeImagePlacement()
	{
		return !(imagePlacement == ImageLayout.None);
	}

	public ItemKind ImageScaling()
	{
		return imageScaling;
	}

	public void ImageScaling(ItemKind value)
	{
		// Also decides hovering, since SetHovered ignores Label items; changing it raises no
		// event.
		imageScaling = value;
	}

	protected bool ShouldSerializeImageScaling()
	{
		return !(imageScaling == ItemKind.Button);
	}

	public object Tag()
	{
		return tag;
	}

	public void Tag(object value)
	{
		tag = value;
	}

	protected bool ShouldSerializeTag()
	{
		return !(tag == null);
	}

	private void NotifyChanged()
	{
		RaiseChanged();
	}
}

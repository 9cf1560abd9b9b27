/*
 * Makes a list item that draws a check box to the left of its text and keeps its check state in
 * the base item's value: null means Indeterminate, and true or false mean Checked or Unchecked.
 * Taps and arrow keys move the state through a cycle, and the Indeterminate step is skipped unless
 * three-state mode is on. Painting shifts the text bounds right to make room for the box. It then
 * draws the box frame and overlays a check image, chosen by state, through a colour key that makes
 * the image's background transparent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// 有check状态的列表项。
/// 当绘制时，文本偏移图标设定的宽度，再绘制。
/// </summary>
internal sealed class CheckBox : BarItem
{
    /// <summary>
    /// These are static, so changing them moves the box and text of every instance. The image is
    /// still sampled from a fixed 15x15 source region, which is then scaled to this size.
    /// </summary>
    static public int BoxWidth = 15;
    static public int BoxHeight = 15;

    // 表示此控件是否选中
    private bool _isSelected;

    // 状态控件是否为三态
    private bool _threeState = true;

    /// <summary>
    /// Read and written through Armed(). When true, a tap changes the state even if the item was
    /// not already selected.
    /// </summary>
    private bool _canAutoShowResult = false;

    /// <summary>
    /// The colour key turns one colour of the check image transparent, so only the glyph lands on
    /// the box.
    /// </summary>
    private ImageAttributes imgAttr;

    // 状态控件构造函数默认不选中
    public CheckBox()
    {
        // The default constructor keys out white. The other constructors key out the colour of the
        // expand image's top-left pixel.
        imgAttr = new ImageAttributes();
        Color clr = Color.White;
        imgAttr.SetColorKey(clr, clr);
    }
    // 状态控件构造函数
    public CheckBox(String text)
    {
        this._threeState = true;
        this.SetName(text);

        imgAttr = new ImageAttributes();
        // GetPixel needs a Bitmap, so the expand image must really be one, or the cast throws.
        Color clr = ((Bitmap)GroupedListControl.GetExpandImage()).GetPixel(0, 0);
        imgAttr.SetColorKey(clr, clr);
    }
    // 通过另一个项的属性赋值来构建新的状态控件
    public CheckBox(BarItem value)
        : base(value)
    {
        this._threeState = true;
        if (value is CheckBox)
        {
            // ThreeState is copied before CheckState, so a source in Indeterminate state keeps
            // null only if three-state is also being copied as true.
            this.ThreeState(((CheckBox)value).ThreeState());
            this.CheckState(((CheckBox)value).CheckState());
            this.Armed(((CheckBox)value).Armed());
        }
        // DisplayText is copied from any BarItem, but the three-state, check and armed settings are
        // copied only from another CheckBox.
        this.DisplayText = value.GetText();

        imgAttr = new ImageAttributes();
        Color clr = ((Bitmap)GroupedListControl.GetExpandImage()).GetPixel(0, 0);
        imgAttr.SetColorKey(clr, clr);
    }

    /// <summary>
    /// PaintContent may reset _appearance to Normal after drawing the highlight. Restoring it here
    /// keeps a highlighted item highlighted for the next paint.
    /// </summary>
    protected internal override void Paint(Graphics graphic, int x, int y)
    {
        ButtonAppearance appearance = _appearance;
        base.Paint(graphic, x, y);
        if (appearance == ButtonAppearance.Highlighted)
        {
            _appearance = ButtonAppearance.Highlighted;
        }
    }

    protected override void PaintContent(Graphics graphic, ref Rectangle bounds)
    {
        // The box sits ItemMargin left of the content bounds, and the text starts BoxWidth + 2
        // further right. For example, if bounds.X is 10 and ItemMargin is 4, the box is at 6 and
        // the text at 23.
        int selX = bounds.X - DisplaySettings.ItemMargin;
        int selY = bounds.Y;
        bounds.X = selX + BoxWidth + 2;
        bounds.Width -= BoxWidth + 2;
        base.PaintContent(graphic, ref bounds);
        if (_isSelected)
        {
            graphic.FillRectangle(new SolidBrush(Color.White), selX, selY, BoxWidth, BoxHeight);
            graphic.DrawRectangle(new Pen(Color.Black), selX, selY, BoxWidth, BoxHeight);
        }
        // An unselected highlighted item gets only an outline: the selected back colour in touch
        // highlight mode, otherwise gray.
        if (GetStyle() == ButtonAppearance.Highlighted)
        {
            if (!_isSelected)
            {
                graphic.DrawRectangle(new Pen(
                    _isTouchMode && GetColorMode() == ColorMode.Highlight ? GetSelectedBackColor() : Color.Gray),
                    selX, selY, BoxWidth, BoxHeight);
            }
            _appearance = ButtonAppearance.Normal;
        }
        Image checkImage = GetCheckImage();
        if (checkImage != null)
        {
            // A fixed 15x15 pixel source area is stretched into the BoxWidth x BoxHeight box.
            graphic.DrawImage(checkImage, new Rectangle(selX, selY, BoxWidth, BoxHeight),
                              0, 0, 15, 15, GraphicsUnit.Pixel, imgAttr);
        }
    }

    protected override int GetTextWidth()
    {
        // With the default BoxWidth of 15, this is the base width minus 13.
        return base.GetTextWidth() - BoxWidth + 2;
    }

    protected override int GetBoxSpacing()
    {
        return BoxWidth + 1;
    }

    /// <summary>
    /// Indeterminate uses the collapse image and Checked the expand image. Unchecked returns null,
    /// so only the frame is drawn.
    /// </summary>
    private Image GetCheckImage()
    {
        switch (CheckState())
        {
            case System.Windows.Forms.CheckState.Indeterminate:
                return GroupedListControl.GetCollapseImage();
            case System.Windows.Forms.CheckState.Checked:
                return GroupedListControl.GetExpandImage();
            default:
                return null;
        }
    }

    protected override void SetPosition(int x, int y, bool bHit)
    {
        // The hit flag passed in is ignored; false is always forwarded.
        base.SetPosition(x, y, false);
    }

    protected internal override void HandleTap(int x, int y)
    {
        ((Control)GetOwner()).Focus();
        if (IsEnabled())
        {
            // The first tap on an unselected item raises Selected. The state changes on that same
            // tap only if the item is armed, so an unarmed item needs a second tap to toggle.
            if (!this._isSelected)
            {
                RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
                ((Control)GetOwner()).Invalidate();
            }
            if (_isSelected || Armed())
            {
                // The tap cycle is Indeterminate to Unchecked, Unchecked to Checked, and Checked
                // to Indeterminate, or to Unchecked when three-state is off.
                switch (CheckState())
                {
                    case System.Windows.Forms.CheckState.Indeterminate:
                        SetValue(false);
                        break;

                    case System.Windows.Forms.CheckState.Unchecked:
                        SetValue(true);
                        break;

                    case System.Windows.Forms.CheckState.Checked:
                        // The cast to object gives both branches of the conditional a common type.
                        SetValue(_threeState ? null : (object)false);
                        break;

                    default:
                        break;
                }
            }
            this._isSelected = true;
            RaiseClick(this, new ItemChangedEventArgs(this, 0, GetName()));
            base.HandleTap(x, y);
        }
    }

    /// <summary>
    /// Focus is just the selected flag: set by a tap and cleared by Deactivate.
    /// </summary>
    internal override bool HasFocus()
    {
        return this._isSelected;
    }

    public override string ToString()
    {
        if (GetName() == string.Empty || GetName() == null)
        {
            // With no name, a designer-sited component shows its site name; otherwise a resource
            // string is used.
            if (Site != null)
            {
                return Site.Name;
            }
            return ResourceStrings.GetString(410352753);
        }
        return GetName();
    }

    protected internal override void Deactivate()
    {
        this._isSelected = false;
        base.Deactivate();
    }

    protected internal override bool ProcessKey(Keys key)
    {
        bool isNext;

        // Right and Enter step forward and Left steps back. Any other key returns false so the
        // caller can handle it.
        if (key == Keys.Right || key == Keys.Enter)
        {
            isNext = true;
        }
        else if (key == Keys.Left)
        {
            isNext = false;
        }
        else
        {
            return false;
        }

        // Forward goes Unchecked, Checked, Indeterminate, Unchecked, and backward reverses this.
        // Without three-state, both directions just toggle, and an Indeterminate value moves to
        // Unchecked going forward or Checked going back.
        switch (CheckState())
        {
            case System.Windows.Forms.CheckState.Indeterminate:
                SetValue(!isNext);
                break;

            case System.Windows.Forms.CheckState.Unchecked:
                if (_threeState && isNext == false)
                {
                    SetValue(null);
                }
                else
                {
                    SetValue(true);
                }
                break;

            case System.Windows.Forms.CheckState.Checked:
                if (_threeState && isNext)
                {
                    SetValue(null);
                }
                else
                {
                    SetValue(false);
                }
                break;
        }
        return true;
    }

    public override void ClearValue()
    {
        // Clearing stores null, which CheckState reports as Indeterminate whatever the three-state
        // setting.
        ChangeValue(null, true);
    }

    /// 获取菜单的状态
    public CheckState CheckState()
    {
        if (GetValue() == null)
            return System.Windows.Forms.CheckState.Indeterminate;
        // Any non-null value goes through Convert.ToBoolean, so a value it cannot convert throws
        // here.
        return Convert.ToBoolean(base.GetValue()) ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
    }

    /// 设置菜单的状态
    public void CheckState(CheckState value)
    {
        switch (value)
        {
            case System.Windows.Forms.CheckState.Indeterminate:
                SetValue(null);
                break;

            case System.Windows.Forms.CheckState.Checked:
                SetValue(true);
                break;

            case System.Windows.Forms.CheckState.Unchecked:
                SetValue(false);
                break;

            default:
                break;
        }
    }

    /// 获取三态属性
    public bool ThreeState()
    {
        return this._threeState;
    }

    /// 设置状态三态属性
    public void ThreeState(bool value)
    {
        this._threeState = value;
        // Turning three-state off while the value is null forces Unchecked, so the item does not
        // stay Indeterminate.
        if (!value && GetValue() == null)
        {
            SetValue(false);
        }
    }

    /// 状态是否可以改变
    public bool Armed()
    {
        return this._canAutoShowResult;
    }

    /// 状态是否可以改变
    public void Armed(bool value)
    {
        this._canAutoShowResult = value;
    }

    /// 获取当前菜单的布尔类型的结果。
    public bool Checked()
    {
        // Convert.ToBoolean(null) returns false, so an Indeterminate item reads as false here.
        return Convert.ToBoolean(base.GetValue());
    }

    /// 设置当前菜单的布尔类型结果.
    public void Checked(bool value)
    {
        base.SetValue(value);
    }

    public override string GetText()
    {
        return DisplayText;
    }

    public override void SetText(string value)
    {
        // UpdateDisplayText runs only when the text actually changes.
        if (DisplayText != value)
        {
            DisplayText = value;
            UpdateDisplayText();
        }
    }

    protected override string FormatValue(object value)
    {
        // The value is ignored: the formatted text is always the label. ParseValue likewise
        // ignores its input, so text never changes the check state.
        return GetText();
    }

    protected override object ParseValue(string value)
    {
        return GetValue();
    }

    public override BarItem Clone()
    {
        CheckBox copyItem = new CheckBox(this);
        // The constructor copies the state through CheckState, normalised to true, false or null.
        // This then copies the raw stored value as well.
        copyItem.SetValue(GetValue());
        return copyItem;
    }
}

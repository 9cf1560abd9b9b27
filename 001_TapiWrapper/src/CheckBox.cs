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
    /// Both the box size and the 15 x 15 source rectangle of the check image rely on these values.
    /// </summary>
    static public int BoxWidth = 15;
    static public int BoxHeight = 15;

    // 表示此控件是否选中
    private bool _isSelected;

    // 状态控件是否为三态
    private bool _threeState = true;

    private bool _canAutoShowResult = false;

    private ImageAttributes imgAttr;

    // 状态控件构造函数默认不选中
    public CheckBox()
    {
        // White pixels of the check image are drawn transparent.
        imgAttr = new ImageAttributes();
        Color clr = Color.White;
        imgAttr.SetColorKey(clr, clr);
    }
    // 状态控件构造函数
    public CheckBox(String text)
    {
        this._threeState = true;
        this.Caption(text);

        imgAttr = new ImageAttributes();
        // The colour of the expand image's top-left pixel becomes the transparent key.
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
            this.ThreeState(((CheckBox)value).ThreeState());
            this.CheckState(((CheckBox)value).CheckState());
            this.Armed(((CheckBox)value).Armed());
        }
        // strTagText is copied from any BarItem, but the three-state, check and armed settings are
        // copied only from another CheckBox.
        this.strTagText = value.Text();

        imgAttr = new ImageAttributes();
        Color clr = ((Bitmap)GroupedListControl.GetExpandImage()).GetPixel(0, 0);
        imgAttr.SetColorKey(clr, clr);
    }

    protected override void DrawFrame(Graphics graphic, int x, int y)
    {
        // base.DrawFrame may change _appearance. A Highlighted state is put back so PaintCheckBox
        // can still see it.
        ButtonAppearance appearance = _appearance;
        base.DrawFrame(graphic, x, y);
        if (appearance == ButtonAppearance.Highlighted)
        {
            _appearance = ButtonAppearance.Highlighted;
        }
    }

    protected override void PaintCheckBox(Graphics graphic, ref Rectangle bounds)
    {
        // The box is drawn inside the item margin, and the text bounds are moved right past the
        // box plus a 2-pixel gap.
        int selX = bounds.X - DisplaySettings.ItemMargin;
        int selY = bounds.Y;
        bounds.X = selX + BoxWidth + 2;
        bounds.Width -= BoxWidth + 2;
        base.PaintCheckBox(graphic, ref bounds);
        if (_isSelected)
        {
            graphic.FillRectangle(new SolidBrush(Color.White), selX, selY, BoxWidth, BoxHeight);
            graphic.DrawRectangle(new Pen(Color.Black), selX, selY, BoxWidth, BoxHeight);
        }
        if (Appearance() == ButtonAppearance.Highlighted)
        {
            if (!_isSelected)
            {
                graphic.DrawRectangle(new Pen(
                    _isTouchMode && GetColorMode() == ColorMode.Highlight ? SelectedBackColor() : Color.Gray),
                    selX, selY, BoxWidth, BoxHeight);
            }
            // The highlight is consumed by this paint, and DrawFrame restores it before the next
            // paint.
            _appearance = ButtonAppearance.Normal;
        }
        // Unchecked has no image, so only the outline drawn above shows.
        Image checkImage = GetCheckImage();
        if (checkImage != null)
        {
            graphic.DrawImage(checkImage, new Rectangle(selX, selY, BoxWidth, BoxHeight),
                              0, 0, 15, 15, GraphicsUnit.Pixel, imgAttr);
        }
    }

    protected override int GetContentWidth()
    {
        return base.GetContentWidth() - BoxWidth + 2;
    }

    protected override int GetBoxSpacing()
    {
        return BoxWidth + 1;
    }

    private Image GetCheckImage()
    {
        switch (CheckState())
        {
            case System.Windows.Forms.CheckState.Indeterminate:
                return GroupedListControl.GetIndeterminateImage();
            case System.Windows.Forms.CheckState.Checked:
                return GroupedListControl.GetExpandImage();
            default:
                return null;
        }
    }

    protected override void SetPosition(int x, int y, bool bHit)
    {
        // Hit state is never passed on.
        base.SetPosition(x, y, false);
    }

    protected override void HandleClick(int x, int y)
    {
        ((Control)HostControl()).Focus();
        // The first tap on an unselected, unarmed item only selects it. Later taps, or any tap
        // when Armed, cycle Unchecked to Checked, then to Indeterminate in three-state mode or to
        // Unchecked otherwise, and back to Unchecked.
        if (IsClickable())
        {
            if (!this._isSelected)
            {
                OnItemSelected(this, new ItemChangedEventArgs(this, 0, Caption()));
                ((Control)HostControl()).Invalidate();
            }
            if (_isSelected || Armed())
            {
                switch (CheckState())
                {
                    case System.Windows.Forms.CheckState.Indeterminate:
                        Value(false);
                        break;

                    case System.Windows.Forms.CheckState.Unchecked:
                        Value(true);
                        break;

                    case System.Windows.Forms.CheckState.Checked:
                        Value(_threeState ? null : (object)false);
                        break;

                    default:
                        break;
                }
            }
            this._isSelected = true;
            OnItemClicked(this, new ItemChangedEventArgs(this, 0, Caption()));
            base.HandleClick(x, y);
        }
    }

    internal override bool Selected()
    {
        return this._isSelected;
    }

    public override string ToString()
    {
        if (Caption() == string.Empty || Caption() == null)
        {
            if (Site != null)
            {
                return Site.Name;
            }
            return ResourceStrings.GetString(410352753);
        }
        return Caption();
    }

    protected override void UnSelected()
    {
        this._isSelected = false;
        base.UnSelected();
    }

    /// <summary>
    /// Right and Enter step forward, Left steps back through the same cycle. Other keys return
    /// false so the host can handle them.
    /// </summary>
    protected internal override bool ProcessKey(Keys key)
    {
        bool isNext;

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

        switch (CheckState())
        {
            case System.Windows.Forms.CheckState.Indeterminate:
                // From Indeterminate, forward goes to Unchecked and back goes to Checked.
                Value(!isNext);
                break;

            case System.Windows.Forms.CheckState.Unchecked:
                if (_threeState && isNext == false)
                {
                    Value(null);
                }
                else
                {
                    Value(true);
                }
                break;

            case System.Windows.Forms.CheckState.Checked:
                if (_threeState && isNext)
                {
                    Value(null);
                }
                else
                {
                    Value(false);
                }
                break;
        }
        return true;
    }

    public override void ClearValue()
    {
        Value(null, true);
    }

    /// 获取菜单的状态
    public CheckState CheckState()
    {
        // A null value is what Indeterminate means. Any non-null value goes through
        // Convert.ToBoolean.
        if (Value() == null)
            return System.Windows.Forms.CheckState.Indeterminate;
        return Convert.ToBoolean(base.Value()) ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
    }

    /// 设置菜单的状态
    public void CheckState(CheckState value)
    {
        switch (value)
        {
            case System.Windows.Forms.CheckState.Indeterminate:
                Value(null);
                break;

            case System.Windows.Forms.CheckState.Checked:
                Value(true);
                break;

            case System.Windows.Forms.CheckState.Unchecked:
                Value(false);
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
        // Turning three-state off turns an Indeterminate value into Unchecked, so the two-state
        // item never holds null.
        if (!value && Value() == null)
        {
            Value(false);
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
        // Convert.ToBoolean of null is false, so Indeterminate reads as unchecked here.
        return Convert.ToBoolean(base.Value());
    }

    /// 设置当前菜单的布尔类型结果.
    public void Checked(bool value)
    {
        base.Value(value);
    }

    public override string Text()
    {
        return strTagText;
    }

    public override void Text(string value)
    {
        if (strTagText != value)
        {
            strTagText = value;
            RedrawMenu();
        }
    }

    /// <summary>
    /// The displayed text never reflects the value; parsing likewise keeps the current value.
    /// </summary>
    protected override string FormatValue(object value)
    {
        return Text();
    }

    protected override object ParseValue(string value)
    {
        return Value();
    }

    public override BarItem Clone()
    {
        // The copy constructor already copies the check state when the source is a CheckBox; the
        // value is set again here as well.
        CheckBox copyItem = new CheckBox(this);
        copyItem.Value(Value());
        return copyItem;
    }
}

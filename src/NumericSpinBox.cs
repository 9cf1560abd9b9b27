/*
 * Implements a numeric spin control that paints its formatted value itself and lays a borderless
 * TextBox over that text only while it has focus. Typing, Enter, focus loss, the spin buttons and
 * the arrow keys all go through ParseEditorText, which writes Value. Value's setter clamps the
 * number to the Minimum..Maximum range, rewrites the editor text and raises the ValueChanged
 * handlers. Format settings rebuild valueFormat and displayFormat through UpdateFormat. Layout
 * settings call Refresh, which places the editor and buttons in LayoutControls before repainting.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Renvaren.Controls.DetailView;

/// <summary>
/// Numeric up/down control with an inline editor and two spin buttons.
/// </summary>
internal sealed class NumericSpinBox : UserControl
{
	#region Fields

	private TextBox editor;
	private SpinButton upButton;
	private SpinButton downButton;
	private int buttonWidth;
	private SpinButtonLayout spinButtonLayout;
	private ButtonsSide buttonsSide;
	private HorizontalAlignment textAlign;
	/// <summary>
	/// When true, the control takes focus itself and the TextBox is never shown, so only the
	/// painted text is visible.
	/// </summary>
	private bool editorHidden;
	/// <summary>
	/// Default -1 selects the plain format in UpdateFormat. A value n of 0 or more appends a
	/// resource fragment n times when the decimal format is built.
	/// </summary>
	private int selectedIndex;
	private bool showPlusSign;
	/// <summary>
	/// Format used for the TextBox text, rebuilt by UpdateFormat.
	/// </summary>
	private string valueFormat;
	/// <summary>
	/// When not empty, the Text getter and the painted text use this format instead of
	/// displayFormat.
	/// </summary>
	private string customFormat;
	/// <summary>
	/// Copy of valueFormat spliced into the span between the first '{' and the first '}'. Only the
	/// Text getter and painting read it.
	/// </summary>
	private string displayFormat;
	private bool integerMode;
	private decimal value;
	private decimal increment;
	private decimal maximum;
	private decimal minimum;
	/// <summary>
	/// hasCustomText allows customText to be shown; showCustomText says it is currently shown
	/// instead of the number. showCustomText is kept false whenever hasCustomText is false.
	/// </summary>
	private bool hasCustomText;
	private string customText;
	private bool showCustomText;
	private BackgroundStyle backgroundStyle;
	private Color editorBackColor;
	private GradientSettings2 backgroundBrush;
	private EventHandler valueChanged;
	/// <summary>
	/// Gap in pixels between the editor and the control or button edges. ScaleControl enlarges it
	/// above 96 DPI.
	/// </summary>
	private int editorMargin = 2;

	#endregion // Fields

	#region Constructor

	/// <summary>
	/// Construct a new instance of this class.
	/// </summary>
	public NumericSpinBox()
	{
		buttonWidth = 12;
		spinButtonLayout = SpinButtonLayout.Right;
		buttonsSide = ButtonsSide.Normal;
		textAlign = HorizontalAlignment.Left;
		editorHidden = false;
		selectedIndex = -1;
		showPlusSign = false;
		valueFormat = ResourceStrings.GetString(410329787);
		customFormat = string.Empty;
		displayFormat = ResourceStrings.GetString(410329787);
		integerMode = false;
		value = new decimal(0);
		increment = new decimal(1);
		maximum = new decimal(100);
		minimum = new decimal(0);
		hasCustomText = false;
		customText = ResourceStrings.GetString(410352660);
		showCustomText = false;
		backgroundStyle = BackgroundStyle.OneState;
		editorBackColor = Color.Transparent;
		backgroundBrush = new GradientSettings2(Color.LightGray, Color.Black);
		// The handler repaints the control whenever the gradient settings change.
		backgroundBrush.AddChangedHandler(new EventHandler(OnBrushChanged));

		editor = new TextBox();
		editor.BorderStyle = BorderStyle.None;
		editor.Text = ResourceStrings.GetString(410328220);
		editor.KeyDown += new KeyEventHandler(OnEditorKeyDown);
		editor.KeyPress += new KeyPressEventHandler(OnEditorKeyPress);
		editor.KeyUp += new KeyEventHandler(OnEditorKeyUp);
		editor.LostFocus += new EventHandler(OnEditorLostFocus);
		// The editor starts hidden. ShowEditor makes it visible when the control gets focus or a
		// mouse press.
		editor.Visible = false;

		upButton = new SpinButton();
		upButton.TabStop = false;
		upButton.SetDirection(ArrowDirection.UP);
		upButton.SetBorderStyle(ArrowStyle.Right);
		upButton.AddClickHandler(new ButtonClickHandler(OnUpButtonClick));

		downButton = new SpinButton();
		downButton.TabStop = false;
		downButton.SetDirection(ArrowDirection.DOWN);
		downButton.SetBorderStyle(ArrowStyle.Right);
		downButton.AddClickHandler(new ButtonClickHandler(OnDownButtonClick));

		base.Controls.Add(upButton);
		base.Controls.Add(downButton);
		base.Controls.Add(editor);
		base.BorderStyle = BorderStyle.FixedSingle;
		base.BackColor = SystemColors.Window;
		base.Size = new Size(100, 22);
		// Refresh runs LayoutControls, so the children get their bounds for the initial 100x22
		// size.
		this.Refresh();
	}

	#endregion // Constructor

	#region Dispose

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (editor != null)
			{
				editor.Dispose();
			}
			// Fields are nulled so the null checks in LayoutControls and Focused skip the disposed
			// children.
			editor = null;
			if (upButton != null)
			{
				upButton.Dispose();
			}
			upButton = null;
			if (downButton != null)
			{
				downButton.Dispose();
			}
			downButton = null;
		}
		base.Dispose(disposing);
	}

	#endregion // Dispose

	#region Properties

	/// <summary>
	/// Number of decimal places shown; a negative value uses the default format.
	/// </summary>
	public int SelectedIndex
	{
		get { return selectedIndex; }
		set
		{
			// Only a real change rebuilds the format, so setting the same index does not rewrite
			// the editor text or reset its selection.
			if (selectedIndex != value)
			{
				selectedIndex = value;
				UpdateFormat();
			}
		}
	}

	public decimal Increment
	{
		get { return increment; }
		set { increment = value; }
	}

	public decimal Maximum
	{
		get { return maximum; }
		set
		{
			if (maximum != value)
			{
				// A maximum below the current minimum is raised to the minimum. For example, with
				// Minimum 0, setting -5 stores 0 and the value is clamped to 0.
				if (value < minimum)
				{
					value = minimum;
				}
				maximum = value;
				// ClampValue changes only the field, so the editor text is not rewritten here and
				// ValueChanged is not raised.
				ClampValue();
			}
		}
	}

	public decimal Minimum
	{
		get { return minimum; }
		set
		{
			if (minimum != value)
			{
				// This mirrors Maximum: a minimum above the current maximum is lowered to it
				// before clamping.
				if (value > maximum)
				{
					value = maximum;
				}
				minimum = value;
				ClampValue();
			}
		}
	}

	public bool ShowPlusSign
	{
		get { return showPlusSign; }
		set
		{
			if (showPlusSign != value)
			{
				showPlusSign = value;
				UpdateFormat();
			}
		}
	}

	public bool EditorHidden
	{
		get { return editorHidden; }
		set
		{
			if (editorHidden != value)
			{
				editorHidden = value;
				// Turning the flag on also commits any typed text and hides the TextBox. Turning
				// it off shows nothing until the next focus.
				if (editorHidden)
				{
					HideEditor();
				}
			}
		}
	}

	public bool HasCustomText
	{
		get { return hasCustomText; }
		set
		{
			if (hasCustomText != value)
			{
				hasCustomText = value;
				// Turning custom text off also stops showing it. Because the field is set
				// directly, ValueChanged is not raised.
				showCustomText = hasCustomText ? showCustomText : false;
				UpdateEditorText();
			}
		}
	}

	public string CustomText
	{
		get { return customText; }
		set
		{
			if (customText != value)
			{
				customText = value;
				UpdateEditorText();
			}
		}
	}

	public bool ShowCustomText
	{
		get { return showCustomText; }
		set
		{
			if (showCustomText != value)
			{
				// A request to show custom text is ignored (stays false) unless HasCustomText is
				// set. The event is raised because showing custom text changes what the control
				// reports.
				showCustomText = hasCustomText ? value : false;
				UpdateEditorText();
				RaiseValueChanged(EventArgs.Empty);
			}
		}
	}

	public string CustomFormat
	{
		get { return customFormat; }
		set
		{
			if (customFormat != value)
			{
				customFormat = value;
				UpdateFormat();
			}
		}
	}

	public bool IntegerMode
	{
		get { return integerMode; }
		set
		{
			if (integerMode != value)
			{
				integerMode = value;
				UpdateFormat();
			}
		}
	}

	public HorizontalAlignment TextAlign
	{
		get { return textAlign; }
		set
		{
			if (textAlign != value)
			{
				textAlign = value;
				base.Invalidate();
			}
		}
	}

	public SpinButtonLayout SpinButtonLayout
	{
		get { return spinButtonLayout; }
		set
		{
			if (spinButtonLayout != value)
			{
				spinButtonLayout = value;
				this.Refresh();
			}
		}
	}

	/// <summary>
	/// The designer writes the property only when it differs from the constructor default. The
	/// other ShouldSerialize methods follow the same rule.
	/// </summary>
	protected bool ShouldSerializeSpinButtonLayout()
	{
		return spinButtonLayout != SpinButtonLayout.Right;
	}

	public ButtonsSide ButtonsSide
	{
		get { return buttonsSide; }
		set
		{
			if (buttonsSide != value)
			{
				buttonsSide = value;
				this.Refresh();
			}
		}
	}

	protected bool ShouldSerializeButtonsSide()
	{
		return buttonsSide != ButtonsSide.Normal;
	}

	public decimal Value
	{
		get { return value; }
		set
		{
			// The comparison uses the unclamped input. With Maximum 100 and Value 100, setting 150
			// stores 150, clamps it back to 100 and still raises ValueChanged.
			if (this.value != value)
			{
				this.value = value;
				ClampValue();
				UpdateEditorText();
				RaiseValueChanged(EventArgs.Empty);
			}
		}
	}

	public override string Text
	{
		get
		{
			// An empty CustomFormat falls back to displayFormat. Custom text, when shown, takes
			// priority over both.
			string format = customFormat == string.Empty ? displayFormat : customFormat;
			if (showCustomText)
			{
				return customText;
			}
			if (integerMode)
			{
				// Convert.ToInt64 rounds a decimal to the nearest integer, with halves going to
				// even, so 2.5 is shown as 2.
				return string.Format(format, Convert.ToInt64(value));
			}
			return string.Format(format, value);
		}
		set
		{
		}
	}

	public override Font Font
	{
		get { return base.Font; }
		set
		{
			base.Font = value;
			editor.Font = value;
			base.Invalidate();
		}
	}

	public int ButtonWidth
	{
		get { return buttonWidth; }
		set
		{
			if (buttonWidth != value)
			{
				buttonWidth = value;
				this.Refresh();
			}
		}
	}

	public override bool Focused
	{
		get
		{
			// The control counts as focused while its own TextBox has focus, which
			// OnPaintBackground and the spin handlers rely on.
			return base.Focused | (editor != null ? editor.Focused : false);
		}
	}

	public override Color BackColor
	{
		get { return base.BackColor; }
		set
		{
			base.BackColor = value;
			// A Transparent EditorBackColor means the editor follows the control's BackColor.
			if (editorBackColor == Color.Transparent)
			{
				editor.BackColor = base.BackColor;
			}
		}
	}

	public Color EditorBackColor
	{
		get { return editorBackColor; }
		set
		{
			// Color.Empty is normalized to Transparent, so both mean "follow BackColor".
			if (value == Color.Empty)
			{
				value = Color.Transparent;
			}
			if (value != editorBackColor)
			{
				editorBackColor = value;
				editor.BackColor = editorBackColor == Color.Transparent ? this.BackColor : editorBackColor;
			}
		}
	}

	public SpinButton UpButton
	{
		get { return upButton; }
	}

	public SpinButton DownButton
	{
		get { return downButton; }
	}

	public BackgroundStyle BackgroundStyle
	{
		get { return backgroundStyle; }
		set
		{
			if (backgroundStyle != value)
			{
				backgroundStyle = value;
				base.Invalidate();
			}
		}
	}

	protected bool ShouldSerializeBackgroundStyle()
	{
		return backgroundStyle != BackgroundStyle.OneState;
	}

	public GradientSettings2 BackgroundBrush
	{
		get { return backgroundBrush; }
		set
		{
			if (backgroundBrush != value)
			{
				// The old brush is unhooked and the new one hooked, so only the current settings
				// trigger repaints.
				backgroundBrush.RemoveChangedHandler(new EventHandler(OnBrushChanged));
				backgroundBrush = null;
				backgroundBrush = value;
				backgroundBrush.AddChangedHandler(new EventHandler(OnBrushChanged));
				base.Invalidate();
			}
		}
	}

	protected bool ShouldSerializeBackgroundBrush()
	{
		// Serialized only when any of the three settings differ from the constructor's
		// LightGray-to-Black vertical default.
		return backgroundBrush.GetStartColor() != Color.LightGray
			|| backgroundBrush.GetEndColor() != Color.Black
			|| backgroundBrush.GetFillDirection() != FillDirection.Vertical;
	}

	#endregion // Properties

	#region Public methods

	public override void Refresh()
	{
		// Layout runs before the repaint, which is why layout-affecting setters call Refresh
		// rather than Invalidate.
		LayoutControls();
		base.Refresh();
	}

	/// <summary>
	/// Takes over the text typed in the editor and redraws the control.
	/// </summary>
	public void CommitAndRedraw()
	{
		// Passing false lets text that equals CustomText switch the control to showing custom
		// text.
		ParseEditorText(false);
		base.Invalidate();
	}

	/// <summary>
	/// Synchronized locks on the instance, so concurrent add and remove calls do not lose handlers.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddValueChanged(EventHandler handler)
	{
		valueChanged += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveValueChanged(EventHandler handler)
	{
		valueChanged -= handler;
	}

	#endregion // Public methods

	#region Private methods

	private void ClampValue()
	{
		if (value < minimum)
		{
			value = minimum;
		}
		// The getter returns the same field, so this compares the value already raised to minimum.
		if (Value > maximum)
		{
			value = maximum;
		}
	}

	private void UpdateFormat()
	{
		if (integerMode)
		{
			// Integer mode ignores SelectedIndex and ShowPlusSign.
			valueFormat = ResourceStrings.GetString(410354134);
		}
		else if (selectedIndex < 0)
		{
			if (showPlusSign)
			{
				valueFormat = ResourceStrings.GetString(410354138);
			}
			else
			{
				valueFormat = ResourceStrings.GetString(410329787);
			}
		}
		else
		{
			if (showPlusSign)
			{
				valueFormat = ResourceStrings.GetString(410354109);
			}
			else
			{
				valueFormat = ResourceStrings.GetString(410354083);
			}
			// The decimal-place count sets how many times the fragment is repeated. For example,
			// SelectedIndex 2 appends it twice before the closing fragment.
			for (int i = 0; i < selectedIndex; i++)
			{
				valueFormat += ResourceStrings.GetString(410328220);
			}
			valueFormat += ResourceStrings.GetString(410354071);
		}

		// This replaces the first {...} span in displayFormat with valueFormat. For "a{X}b", start
		// is 1 and end is 3, so three characters are removed and valueFormat is inserted at 1.
		// With no braces, the whole string is replaced.
		int start = displayFormat.IndexOf('{');
		if (start < 0)
		{
			start = 0;
		}
		int end = displayFormat.IndexOf('}');
		if (end < 0)
		{
			end = displayFormat.Length - 1;
		}
		displayFormat = displayFormat.Remove(start, end - start + 1);
		displayFormat = displayFormat.Insert(start, valueFormat);
		UpdateEditorText();
	}

	private void UpdateEditorText()
	{
		if (showCustomText)
		{
			editor.Text = customText;
		}
		else if (integerMode)
		{
			editor.Text = string.Format(valueFormat, Convert.ToInt64(value));
		}
		else
		{
			editor.Text = string.Format(valueFormat, value);
		}
		// The whole text is selected so that typing after a spin or focus replaces the number.
		editor.SelectionStart = 0;
		editor.SelectionLength = editor.Text.Length;
		base.Invalidate();
	}

	private void ParseEditorText(bool spinning)
	{
		try
		{
			if (integerMode)
			{
				// Integer-mode text is read as hexadecimal, matching the a-f letters that
				// OnEditorKeyPress allows only in this mode. A resource string is removed from the
				// text first.
				Value = (decimal)long.Parse(editor.Text.Replace(ResourceStrings.GetString(410326544), string.Empty), NumberStyles.HexNumber);
			}
			else
			{
				Value = decimal.Parse(editor.Text.Replace(ResourceStrings.GetString(410326544), string.Empty));
			}
			// A successful parse always switches back from custom text to the number.
			ShowCustomText = false;
		}
		catch
		{
			// An unparsable text shows CustomText if it is empty, or if it equals CustomText and
			// no spin is in progress. Otherwise the number is shown again. Either way,
			// UpdateEditorText then discards the bad input.
			if (HasCustomText && (editor.Text == string.Empty || (editor.Text == customText && !spinning)))
			{
				ShowCustomText = true;
			}
			else
			{
				ShowCustomText = false;
			}
			UpdateEditorText();
		}
	}

	private void LayoutControls()
	{
		Size size = base.ClientSize;
		bool buttonsVisible = true;
		Rectangle editorBounds;
		Rectangle firstBounds;
		Rectangle secondBounds;
		int offset;

		switch (spinButtonLayout)
		{
			case SpinButtonLayout.Left:
				// Both buttons sit side by side at the left edge, and the editor starts after them
				// plus the margin.
				editorBounds = new Rectangle(2 * ButtonWidth + editorMargin, (size.Height - editor.Height) / 2, size.Width - 2 * ButtonWidth - 2 * editorMargin, editor.Height);
				firstBounds = new Rectangle(0, 0, ButtonWidth, size.Height);
				secondBounds = new Rectangle(ButtonWidth, 0, ButtonWidth, size.Height);
				if (upButton != null)
				{
					upButton.SetBorderStyle(ArrowStyle.Left);
				}
				if (downButton != null)
				{
					downButton.SetBorderStyle(ArrowStyle.Left);
				}
				break;

			case SpinButtonLayout.Split:
				// The up position is at the left edge and the down position at the right, with the
				// editor between them.
				editorBounds = new Rectangle(ButtonWidth + editorMargin, (size.Height - editor.Height) / 2, size.Width - 2 * ButtonWidth - 2 * editorMargin, editor.Height);
				firstBounds = new Rectangle(0, 0, ButtonWidth, size.Height);
				secondBounds = new Rectangle(size.Width - ButtonWidth, 0, ButtonWidth, size.Height);
				if (upButton != null)
				{
					upButton.SetBorderStyle(ArrowStyle.Left);
				}
				if (downButton != null)
				{
					downButton.SetBorderStyle(ArrowStyle.Right);
				}
				break;

			case SpinButtonLayout.Top:
				// The buttons share the top strip in half-width cells. The editor is centered in
				// the height left below the strip, or placed right under it if there is no room.
				offset = (size.Height - ButtonWidth - editor.Height) / 2;
				editorBounds = new Rectangle(editorMargin, ButtonWidth + (offset > 0 ? offset : 0), size.Width - 2 * editorMargin, editor.Height);
				firstBounds = new Rectangle(0, 0, size.Width / 2, ButtonWidth);
				secondBounds = new Rectangle(size.Width / 2, 0, size.Width / 2, ButtonWidth);
				if (upButton != null)
				{
					upButton.SetBorderStyle(ArrowStyle.Top | ArrowStyle.Left);
				}
				if (downButton != null)
				{
					downButton.SetBorderStyle(ArrowStyle.Top);
				}
				break;

			case SpinButtonLayout.Bottom:
				offset = (size.Height - ButtonWidth - editor.Height) / 2;
				editorBounds = new Rectangle(editorMargin, offset > 0 ? offset : 2 * offset, size.Width - 2 * editorMargin, editor.Height);
				firstBounds = new Rectangle(0, size.Height - ButtonWidth, size.Width / 2, ButtonWidth);
				secondBounds = new Rectangle(size.Width / 2, size.Height - ButtonWidth, size.Width / 2, ButtonWidth);
				if (upButton != null)
				{
					upButton.SetBorderStyle(ArrowStyle.Bottom | ArrowStyle.Left);
				}
				if (downButton != null)
				{
					downButton.SetBorderStyle(ArrowStyle.Bottom);
				}
				break;

			case SpinButtonLayout.Vertical:
				editorBounds = new Rectangle(editorMargin, (size.Height - editor.Height) / 2, size.Width - 2 * editorMargin, editor.Height);
				firstBounds = new Rectangle(0, 0, size.Width, ButtonWidth);
				secondBounds = new Rectangle(0, size.Height - ButtonWidth, size.Width, ButtonWidth);
				if (upButton != null)
				{
					upButton.SetBorderStyle(ArrowStyle.Top);
				}
				if (downButton != null)
				{
					downButton.SetBorderStyle(ArrowStyle.Bottom);
				}
				break;

			case SpinButtonLayout.None:
				editorBounds = new Rectangle(editorMargin, (size.Height - editor.Height) / 2, size.Width - 2 * editorMargin, editor.Height);
				// With no buttons shown, they get placeholder 1x1 bounds and are hidden below.
				firstBounds = new Rectangle(0, 0, 1, 1);
				secondBounds = new Rectangle(0, 0, 1, 1);
				buttonsVisible = false;
				break;

			default:
				// Default right layout. For a 100-pixel client width, ButtonWidth 12 and margin 2,
				// the editor spans x 2 to 74, the first button sits at x 76 and the second at x
				// 88.
				editorBounds = new Rectangle(editorMargin, (size.Height - editor.Height) / 2, size.Width - 2 * ButtonWidth - 2 * editorMargin, editor.Height);
				firstBounds = new Rectangle(size.Width - 2 * ButtonWidth, 0, ButtonWidth, size.Height);
				secondBounds = new Rectangle(size.Width - ButtonWidth, 0, ButtonWidth, size.Height);
				if (upButton != null)
				{
					upButton.SetBorderStyle(ArrowStyle.Right);
				}
				if (downButton != null)
				{
					downButton.SetBorderStyle(ArrowStyle.Right);
				}
				break;
		}

		if (upButton != null)
		{
			upButton.Visible = buttonsVisible;
		}
		if (downButton != null)
		{
			downButton.Visible = buttonsVisible;
		}
		if (editor != null)
		{
			editor.Bounds = editorBounds;
		}

		if (buttonsSide == ButtonsSide.Normal)
		{
			if (upButton != null)
			{
				upButton.Bounds = firstBounds;
			}
			if (downButton != null)
			{
				downButton.Bounds = secondBounds;
			}
		}
		else
		{
			if (upButton != null)
			{
				upButton.Bounds = secondBounds;
			}
			if (downButton != null)
			{
				downButton.Bounds = firstBounds;
			}
			// Swapped sides exchange both positions and border styles, so each border style stays
			// with its position rather than its button.
			ArrowStyle upStyle = upButton.GetBorderStyle();
			if (upButton != null)
			{
				upButton.SetBorderStyle(downButton.GetBorderStyle());
			}
			if (downButton != null)
			{
				downButton.SetBorderStyle(upStyle);
			}
		}
		base.Invalidate();
	}

	private void ShowEditor()
	{
		// With the editor suppressed, focus goes to the control itself so key events still reach
		// it.
		if (!EditorHidden)
		{
			UpdateEditorText();
			editor.Show();
			editor.Focus();
			editor.SelectionStart = 0;
			editor.SelectionLength = editor.Text.Length;
		}
		else
		{
			base.Focus();
		}
		base.Invalidate();
		// GotFocus is raised here because the OnGotFocus override does not call the base method.
		base.OnGotFocus(EventArgs.Empty);
	}

	private void HideEditor()
	{
		// The typed text is committed before the editor disappears, so leaving the field applies
		// or reverts it.
		ParseEditorText(false);
		editor.Hide();
		base.Invalidate();
		base.OnLostFocus(EventArgs.Empty);
	}

	#endregion // Private methods

	#region Events

	protected void RaiseValueChanged(EventArgs e)
	{
		if (valueChanged != null)
		{
			valueChanged(this, EventArgs.Empty);
		}
	}

	#endregion // Events

	#region Base class overrides

	protected override void OnPaintBackground(PaintEventArgs e)
	{
		// While the editor is shown, the background matches its color so the TextBox blends in.
		if (this.Focused && !EditorHidden)
		{
			e.Graphics.Clear(editor.BackColor);
			return;
		}
		if (BackgroundStyle == BackgroundStyle.AutoGradient)
		{
			DirectionalGradientPainter.DrawDirectionalGradient(e.Graphics, this.BackColor, new Rectangle(0, 0, base.Width, base.Height), FillDirection.Vertical);
			return;
		}
		if (BackgroundStyle == BackgroundStyle.Gradient)
		{
			DirectionalGradientPainter.FillGradientRange(e.Graphics, base.ClientRectangle, base.ClientRectangle, backgroundBrush);
			return;
		}
		base.OnPaintBackground(e);
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		using (SolidBrush brush = new SolidBrush(this.ForeColor))
		{
			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			switch (textAlign)
			{
				case HorizontalAlignment.Center:
					format.Alignment = StringAlignment.Center;
					break;
				case HorizontalAlignment.Right:
					format.Alignment = StringAlignment.Far;
					break;
				default:
					format.Alignment = StringAlignment.Near;
					break;
			}
			// The text is drawn in the editor's bounds, so the painted value sits where the
			// TextBox would appear.
			e.Graphics.DrawString(this.Text, this.Font, brush, editor.Bounds, format);
		}
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		ShowEditor();
		base.OnMouseDown(e);
	}

	protected override void OnResize(EventArgs e)
	{
		LayoutControls();
		base.OnResize(e);
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		if (this.Site != null && this.Site.DesignMode)
		{
			// In the designer, the TextBox is removed so only the painted text shows and the
			// designer cannot focus it.
			base.Controls.Remove(editor);
		}
		base.OnHandleCreated(e);
	}

	protected override void OnGotFocus(EventArgs e)
	{
		ShowEditor();
	}

	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);
	}

	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		if (factor.Width != 1f)
		{
			// For example, a width factor of 1.5 turns a ButtonWidth of 12 into 18.
			buttonWidth = (int)(buttonWidth * factor.Width);
		}
		SizeF dimensions = base.CurrentAutoScaleDimensions;
		ContainerControl topLevel = base.TopLevelControl as ContainerControl;
		if (topLevel != null)
		{
			dimensions = topLevel.CurrentAutoScaleDimensions;
		}
		if (dimensions.Width > 96f)
		{
			// The margin grows with DPI. At 144 it becomes 3, and at 96 or below it keeps its
			// current value.
			editorMargin = (int)(2 * dimensions.Width / 96f);
		}
		base.ScaleControl(factor, specified);
	}

	#endregion // Base class overrides

	#region Event handlers

	private void OnEditorLostFocus(object sender, EventArgs e)
	{
		HideEditor();
	}

	private void OnEditorKeyDown(object sender, KeyEventArgs e)
	{
		// The control's own KeyDown handlers see the key first and can mark it handled to stop the
		// arrow-key spin.
		this.OnKeyDown(e);
		if (e.Handled)
		{
			return;
		}
		if (e.KeyCode == Keys.Up)
		{
			// One step gives a factor of 10^0, so an arrow key moves by exactly one Increment.
			OnUpButtonClick(this, new SpinEventArgs(1));
			e.Handled = true;
			return;
		}
		if (e.KeyCode == Keys.Down)
		{
			OnDownButtonClick(this, new SpinEventArgs(1));
			e.Handled = true;
		}
	}

	private void OnEditorKeyUp(object sender, KeyEventArgs e)
	{
		this.OnKeyUp(e);
	}

	private void OnEditorKeyPress(object sender, KeyPressEventArgs e)
	{
		string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
		bool isDigit = e.KeyChar >= '0' && e.KeyChar <= '9';
		bool isHexDigit = integerMode && ((e.KeyChar >= 'a' && e.KeyChar <= 'f') || (e.KeyChar >= 'A' && e.KeyChar <= 'F'));
		// The culture's decimal separator is accepted only outside integer mode and only if the
		// text has none yet.
		bool isSeparator = !integerMode && Convert.ToString(e.KeyChar) == separator && editor.Text.IndexOf(separator) < 0;
		// A minus sign is accepted only at the start of the text and never in integer mode.
		bool isMinus = !integerMode && e.KeyChar == '-' && editor.SelectionStart == 0;

		// Space and backspace pass through. Any other rejected key is swallowed, and Enter also
		// commits the text.
		if (!isDigit && !isHexDigit && !isSeparator && !isMinus && e.KeyChar != ' ' && e.KeyChar != '\b')
		{
			if (e.KeyChar == '\r')
			{
				ParseEditorText(false);
			}
			e.Handled = true;
		}

		if (!e.Handled)
		{
			this.OnKeyPress(e);
		}
	}

	private void OnUpButtonClick(object sender, SpinEventArgs e)
	{
		// Spinning an unfocused control first opens the editor so the result is visible and
		// selected.
		if (!this.Focused)
		{
			ShowEditor();
		}
		// Passing true means the text is not turned into CustomText just because it matches it.
		ParseEditorText(true);
		// The step is increment times 10^(GetSteps()-1). An GetSteps() of 1 gives one increment, and 2 gives
		// ten increments. Value's setter clamps the result and raises ValueChanged.
		Value = Value + increment * Convert.ToDecimal(Math.Pow(10d, (double)(e.GetSteps() - 1)));
	}

	private void OnDownButtonClick(object sender, SpinEventArgs e)
	{
		if (!this.Focused)
		{
			ShowEditor();
		}
		ParseEditorText(true);
		Value = Value - increment * Convert.ToDecimal(Math.Pow(10d, (double)(e.GetSteps() - 1)));
	}

	private void OnBrushChanged(object sender, EventArgs e)
	{
		// Repaints when the background gradient settings change.
		base.Invalidate();
	}

	#endregion // Event handlers
}

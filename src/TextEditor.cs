/*
 * Text item for a GroupedListControl that paints its own text and, on tap, borrows a
 * DisplaySettings text box from the owner to edit in place. textHost is set only between HandleTap
 * and Deactivate. While it is set, the setters and selection accessors go to the live text box,
 * and typed text flows back through HandleTextChanged. Without an editor, selection values live in
 * fields and are computed against GetText(). UpdateDisplayText builds the painted text from the
 * format, value and password character. When DrawText returns false, PaintContent draws a corner
 * triangle that HitTestArrow turns into a hint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal class TextEditor : BarItem {
	private System.Windows.Forms.ScrollBars scrollBars;

	/// <summary>
	/// Live editor, set by HandleTap and cleared by Deactivate.
	/// </summary>
	internal DisplaySettings textHost;

	private bool border;

	private int maxLength;

	private bool multiline;

	private char passwordChar;

	private bool wordWrap;

	private bool readOnly;

	private string selectedText;

	private int selectionLength;

	private int selectionStart;

	private bool markerVisible;

	/// <summary>
	/// Cached painted text, rebuilt by UpdateDisplayText.
	/// </summary>
	private string displayText = string.Empty;

	private string format = string.Empty;

	#region Constructors
	public TextEditor() {
		SetMaxLength(0);
		SetMultiline(false);
		SetPasswordChar('\0');
		SetWordWrap(false);
		SetReadOnly(false);
		selectedText = string.Empty;
		selectionLength = 0;
		// A start of -1 means no stored selection; HandleTap then puts the caret at the end of the
		// text.
		selectionStart = -1;
		SetBorder(false);
		markerVisible = false;
	}

	/// <summary>
	/// Each setter refreshes the display text only when its value changes.
	/// </summary>
	public TextEditor(string @value) {
		displayText = string.Empty;
		format = string.Empty;
		this.SetValue(@value);
		SetMaxLength(0);
		SetMultiline(false);
		SetPasswordChar('\0');
		SetWordWrap(false);
		SetReadOnly(false);
		selectedText = string.Empty;
		selectionLength = 0;
		selectionStart = -1;
		SetBorder(false);
	}

	/// <summary>
	/// Copies editing settings only from another TextEditor; the selection is always reset. Clone
	/// copies the value and text afterwards.
	/// </summary>
	public TextEditor(BarItem panelElement) : base(panelElement) {
		if (panelElement is TextEditor) {
			TextEditor panelTextElement = (TextEditor)panelElement;
			SetBorder(panelTextElement.GetBorder());
			SetMaxLength(panelTextElement.GetMaxLength());
			SetMultiline(panelTextElement.IsMultiline());
			SetPasswordChar(panelTextElement.GetPasswordChar());
			SetWordWrap(panelTextElement.GetWordWrap());
			SetReadOnly(panelTextElement.GetReadOnly());
			SetFormat(panelTextElement.GetFormat());
			SetScrollBars(panelTextElement.GetScrollBars());
		}
		selectedText = string.Empty;
		selectionLength = 0;
		selectionStart = -1;
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// The triangle is MarkerSize wide at the bottom-right corner. With Right 100, Bottom 20 and
	/// MarkerSize 6, its points are (100,14), (94,20) and (100,20). markerVisible records whether
	/// it was drawn, for HitTestArrow. Word wrap applies only to multiline items.
	/// </summary>
	protected override void PaintContent(System.Drawing.Graphics @is, ref System.Drawing.Rectangle rc) {
		/* Draw basic text first */
		if (!DrawText(@is, displayText, GetFont(), textBrush, rc, GetTextAlign(), multiline==true ? wordWrap : false) && GroupedListControl.AllowSelection==true) {
			int rightEdge=rc.Right;
			int bottomEdge=rc.Bottom;

			Point[] triangle = {
				new Point(rightEdge, bottomEdge - GroupedListControl.MarkerSize),
				new Point(rightEdge - GroupedListControl.MarkerSize, bottomEdge),
				new Point(rightEdge, bottomEdge)
			};

			@is.FillPolygon(textBrush, triangle);
			markerVisible = true;
		} else {
			markerVisible = false;
		}
	}

	protected virtual string GetDisplayText() {
		return displayText;
	}

	/// <summary>
	/// An empty format uses GetText(); otherwise the value is formatted, so "{0:N2}" with 3.5 gives
	/// "3.50" under a culture that uses a dot.
	/// </summary>
	protected override void UpdateDisplayText() {
		if (format == string.Empty) {
			/* No formatting, use as is */
			displayText = GetText();
		} else {
			displayText = string.Format(format, GetValue());
		}

		/* Sometimes there are some null strings !!!!! */
		if (displayText == null) {
			displayText = string.Empty;
		}

		// Single-line items with a password character paint one mask character for each character,
		// so "abc" with '*' paints "***".
		if (GetPasswordChar() != 0 && IsMultiline()==false) {
			displayText = new String(GetPasswordChar(), displayText.Length);
		}
		base.UpdateDisplayText();
	}

	public string GetFormat() {
		return format;
	}
	public void SetFormat(string value) {
		// Null is normalised to empty so the empty-format test in UpdateDisplayText holds; the
		// display is rebuilt only on change.
		if (value == null) value = string.Empty;
		if (format != value) {
			format = value;
			UpdateDisplayText();
		}
	}

	/// <summary>
	/// With an editor already open, the tap only refocuses it and raises Selected. Otherwise the
	/// owner's shared text box is configured from this item. Its bounds are set before Selected is
	/// raised with Updating cleared; it is then shown and focused. Click is raised after that.
	/// </summary>
	protected internal override void HandleTap(int x, int y) {
		if (IsEnabled()) {
			if (textHost != null) {
				textHost.FocusEditor();
				RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
			} else {
				Updating = true;
				GroupedListControl panel = GetOwner();
				DisplaySettings textBox = panel.GetOrCreateControl(typeof(DisplaySettings)) as DisplaySettings;
				if (textBox != null) {
					textBox.GetTextBox().Font = GetFont();
					textBox.GetTextBox().ReadOnly = GetReadOnly();
					textBox.GetTextBox().Text = GetText();
					textBox.GetTextBox().ScrollBars = GetScrollBars();
					if (textBox.GetTextBox().Multiline != IsMultiline()) {
						textBox.GetTextBox().Multiline = IsMultiline();
					}
					if (textBox.GetTextBox().TextAlign != GetTextAlign()) {
						textBox.GetTextBox().TextAlign = GetTextAlign();
					}
					textBox.ApplyStyle(GetStyle());
					textBox.GetTextBox().SetBorderStyle((GetBorder() == true) ? BorderStyle.FixedSingle : BorderStyle.None);
					textBox.GetTextBox().MaxLength = GetMaxLength();
					textBox.GetTextBox().PasswordChar = GetPasswordChar();
					if (textBox.GetTextBox().WordWrap != GetWordWrap()) {
						textBox.GetTextBox().WordWrap = GetWordWrap();
					}
					// A negative stored start puts the caret after the last character; otherwise
					// the stored selection is restored.
					if (GetSelectionStart() < 0) {
						textBox.GetTextBox().SelectionStart = textBox.Text.Length;
					} else {
						textBox.GetTextBox().SelectionStart = GetSelectionStart();
						textBox.GetTextBox().SelectionLength = GetSelectionLength();
					}
					textHost = textBox;
					textHost.AddTextChanged(new System.EventHandler(HandleTextChanged));
					this.textHost.Bounds = this.GetEditorBounds(x);
					Updating = false;
					RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
					Updating = true;
					if (textHost != null) {
						textHost.Show();
						textHost.FocusEditor();
					}
				}
				Updating = false;
				RaiseClick(this, new ItemChangedEventArgs(this, 0, GetName()));
				base.HandleTap(x, y);
			}
		}
	}

	/// <summary>
	/// Saves the edited text before detaching; textHost is cleared only after base.Deactivate, so
	/// that call still sees the editor.
	/// </summary>
	protected internal override void Deactivate() {
		if (textHost != null) {
			/* Saving current node */
			SetText(textHost.Text);
			textHost.RemoveTextChanged(new EventHandler(HandleTextChanged));
			textHost.Hide();
		}
		base.Deactivate();
		textHost = null;
	}

	/// <summary>
	/// Falls back from the item name to the site name, then to a resource string.
	/// </summary>
	public override string ToString() {
		if (GetName() == string.Empty || GetName() == null) {
			if (Site!=null) {
				return Site.Name;
			} else {
				return ResourceStrings.GetString(410352742);
			}
		} else {
			return GetName();
		}
	}

	/// <summary>
	/// Moves the live editor by dy so it stays over the item while the content scrolls.
	/// </summary>
	protected internal override void ScrollEditor(int dy) {
		if (textHost!=null) {

			textHost.Top = textHost.Top+dy;
		}
	}

	internal override bool HasFocus() {
		if (textHost != null) {
			return textHost.HasInputFocus();
		} else {
			return base.HasFocus();
		}
	}

	/// <summary>
	/// Pushes the item's text into the live editor, if one is open.
	/// </summary>
	protected internal override void ApplyValue(object value) {
		if (textHost != null) {
			textHost.Text = GetText();
		}
	}
	#endregion

	#region Public Override Methods
	/// <summary>
	/// Measures inside the groove: four grooves are removed with a border, two without, and the
	/// same amount is added back to the height. With a GrooveSize of 2, a border and a width of
	/// 100, text is measured at 92 and the height grows by 8.
	/// </summary>
	internal override Size MeasureSize(System.Drawing.Graphics @is, Font f, string text, int width, bool rtl, bool multiline) {

		/* Taking into account insentive area */
		if (border) {
			width-=DisplaySettings.GrooveSize*4;
		} else {
			width-=DisplaySettings.GrooveSize*2;
		}

		/* Do the calculation */
		Size size = MeasureText(@is, f, text, width, multiline || (this.multiline==true ? wordWrap : false));

		/* Adding the groove */
		if (border) {
			size.Height+=DisplaySettings.GrooveSize*4;
		} else {
			size.Height+=DisplaySettings.GrooveSize*2;
		}

		return size;
	}
	#endregion

	#region Public Properties
	public int GetMaxLength() {
		return maxLength;
	}
	/// <summary>
	/// Like the other property setters, this acts only on change, mirrors the value to the live
	/// text box and rebuilds the display text.
	/// </summary>
	public void SetMaxLength(int value) {
		if (maxLength != value) {

			maxLength = value;

			if (textHost != null) {
				textHost.GetTextBox().MaxLength = value;
			}

			UpdateDisplayText();
		}
	}

	public bool IsMultiline() {
		return multiline;
	}
	public void SetMultiline(bool value) {
		if (multiline != value) {
			multiline = value;

			if (textHost != null) {
				textHost.GetTextBox().Multiline = value;
			}

			UpdateDisplayText();
		}
	}

	public ScrollBars GetScrollBars() {
		return scrollBars;
	}
	/// <summary>
	/// Always applies the value and does not rebuild the display text, unlike the setters that act
	/// on change.
	/// </summary>
	public void SetScrollBars(ScrollBars value) {
		scrollBars = value;

		if (textHost != null) {
			textHost.GetTextBox().ScrollBars = value;
		}
	}

	public char GetPasswordChar() {
		return passwordChar;
	}
	public void SetPasswordChar(char value) {
		if (passwordChar != value) {
			passwordChar = value;
			if (textHost != null) {
				textHost.GetTextBox().PasswordChar = value;
			}
			UpdateDisplayText();
		}
	}

	protected virtual bool HasPasswordChar() {
		return (passwordChar == '\0') ? false : true;
	}

	public bool GetWordWrap() {
		return wordWrap;
	}
	public void SetWordWrap(bool value) {
		if (wordWrap != value) {
			wordWrap = value;

			if (textHost!=null) {
				textHost.GetTextBox().WordWrap = value;
			}

			UpdateDisplayText();
		}
	}

	public bool GetReadOnly() {
		return readOnly;
	}
	public void SetReadOnly(bool value) {
		if (readOnly != value) {
			readOnly = value;

			if (textHost!=null) {
				textHost.GetTextBox().ReadOnly = value;
			}

			UpdateDisplayText();
		}
	}

	/// <summary>
	/// The selection getters refresh the cached fields from the live text box when one is open.
	/// </summary>
	public string GetSelectedText() {
		if (textHost != null) {
			selectedText = textHost.GetTextBox().SelectedText;
		}
		return selectedText;
	}
	/// <summary>
	/// Without an editor, the start is the first occurrence of value in the text, or -1 if absent;
	/// "world" in "hello world" gives start 6 and length 5.
	/// </summary>
	public void SetSelectedText(string value) {
		if (textHost != null) {
			textHost.GetTextBox().SelectedText = value;
			selectionStart = textHost.GetTextBox().SelectionStart;
			selectionLength = textHost.GetTextBox().SelectionLength;
			textHost.GetTextBox().ScrollToCaret();
		} else {
			selectionStart = GetText().IndexOf(value);
			selectionLength = value.Length;
		}
		selectedText = value;
	}

	public int GetSelectionLength() {
		if (textHost != null) {
			selectionLength = textHost.GetTextBox().SelectionLength;
		}
		return selectionLength;
	}
	/// <summary>
	/// Without an editor, the length is clamped to the text end: a length of 10, start 7 and value
	/// 5 give 3.
	/// </summary>
	public void SetSelectionLength(int value) {
		if (textHost != null) {
			textHost.GetTextBox().SelectionLength = value;
			selectionStart = textHost.GetTextBox().SelectionStart;
			selectedText = textHost.GetTextBox().SelectedText;
			textHost.GetTextBox().ScrollToCaret();
		} else {
			if (selectionStart >= 0) {
				if (selectionStart + value > GetText().Length) {
					value = GetText().Length - selectionStart;
				}
				selectedText = GetText().Substring(selectionStart, value);
			}
		}
		selectionLength = value;
	}

	public int GetSelectionStart() {
		if (textHost != null) {
			selectionStart = textHost.GetTextBox().SelectionStart;
		}
		return selectionStart;
	}
	/// <summary>
	/// Without an editor, the stored length is clamped against the new start: a text length of 10,
	/// stored length 4 and new start 8 give length 2. This applies only while the old start is
	/// non-negative.
	/// </summary>
	public void SetSelectionStart(int value) {
		if (textHost != null) {
			textHost.GetTextBox().SelectionStart = value;
			selectionLength = textHost.GetTextBox().SelectionLength;
			selectedText = textHost.GetTextBox().SelectedText;
			textHost.GetTextBox().ScrollToCaret();
		} else {
			if (selectionStart >= 0) {
				if (selectionLength + value > GetText().Length) {
					selectionLength = GetText().Length - value;
				}
				selectedText = GetText().Substring(value, selectionLength);
			}
		}
		selectionStart = value;
	}

	public bool GetBorder() {
		return border;
	}
	public void SetBorder(bool value) {
		if (textHost!=null) {
			textHost.GetTextBox().SetBorderStyle((value == true) ? BorderStyle.FixedSingle : BorderStyle.None);
		}
		border = value;
	}
	#endregion

	#region Event Handling
	/// <summary>
	/// Keeps the item text in step with each edit in the live text box.
	/// </summary>
	internal void HandleTextChanged(object sender, EventArgs e) {
		if (textHost != null) {
			SetText(textHost.Text);
		}
	}
	#endregion

	#region Public Override Properties
	public override Control GetEditorControl()
	{
		return textHost;
	}
	#endregion

	#region Cloning
	public override BarItem Clone() {
		TextEditor panelTe = new TextEditor(this);
		panelTe.SetValue(GetValue());
		panelTe.SetText(GetText());
		return panelTe;
	}
	#endregion

	#region OnClick
	/// <summary>
	/// Up reports true when the first carriage return lies after index 0 and before the selection
	/// end. Down reports true when the last one lies past it. For "ab\r\ncd" with the caret at 4,
	/// Up is true; with the caret at 0, Down is true.
	/// </summary>
	protected internal override bool ProcessKey(Keys keyData) {
		if (keyData == Keys.Up && textHost != null) {
			int cr = textHost.Text.IndexOf(Convert.ToChar(13));
			if (cr > 0 && cr < textHost.GetTextBox().SelectionStart + textHost.GetTextBox().SelectionLength) {
				return true;
			}
		}

		if (keyData == Keys.Down && textHost != null) {
			int cr = textHost.Text.LastIndexOf(Convert.ToChar(13));
			if (cr > 0 && cr > textHost.GetTextBox().SelectionStart + textHost.GetTextBox().SelectionLength) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// After the base test fails, a drawn marker is hit when x falls within MarkerSize of the
	/// editor bounds' right edge, less two grooves; the hint then shows the whole display text.
	/// </summary>
	internal override bool HitTestArrow(int e, int a, int @do, int width, bool rtl) {
		if (base.HitTestArrow(e, a, @do, width, rtl)) {
			return true;
		}

		if (GetOwner() != null && markerVisible == true) {
			Rectangle marker = GetEditorBounds(0);

			marker.Width-=DisplaySettings.GrooveSize*2;

			if (e>marker.Right - GroupedListControl.MarkerSize && e < marker.Right) {

				GetOwner().ShowHint(displayText, e, a, rtl);
				return true;
			}
		}

		return false;
	}
	#endregion
}

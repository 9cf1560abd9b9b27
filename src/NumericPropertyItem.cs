/*
 * Numeric property item that holds a decimal value within a minimum and maximum, optionally null,
 * and shows it through a format string or the null text. A tap borrows a NumericSpinBox from the
 * owning list, copies range, increment, decimal places and button layout onto it and subscribes to
 * its value changes, which write back through SetValue; Deactivate commits the spinner, stores its
 * value, unsubscribes and hides it. While the spinner field is set, each range or layout setter
 * also updates the spinner, and Left and Right step the value directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
internal sealed class NumericPropertyItem : BarItem
{
	private NumericSpinBox spinner;

	private decimal minimum;

	private int decimalPlaces;

	private bool showArrows;

	private SpinButtonLayout spinnerBorder;

	/// <summary>
	/// Width handed to the spinner's buttons; ScaleTo scales it.
	/// </summary>
	private int interval;

	private bool allowNull;

	private string nullText;

	private string format = ResourceStrings.GetString(410329787);

	private decimal maximum = 100m;

	private decimal increment = 1m;

	public NumericPropertyItem()
	{
		// With the default range 0 to 100 this stores 0; allowNull is still false at this point.
		SetValue(0);
		showArrows = true;
		spinnerBorder = SpinButtonLayout.Right;
		interval = 12;
		allowNull = false;
		nullText = ResourceStrings.GetString(410352660);
	}

	public NumericPropertyItem(BarItem source)
		: base(source)
	{
		if (source is NumericPropertyItem)
		{
			SetDecimalPlaces(((NumericPropertyItem)source).GetDecimalPlaces());
			// Minimum is set before maximum, and each setter pulls the other along: copying a 200
			// to 300 range first raises maximum from 100 to 200 and lifts any lower value to 200,
			// then sets maximum to 300. The value itself is copied by Clone, not here.
			SetMinimum(((NumericPropertyItem)source).GetMinimum());
			SetMaximum(((NumericPropertyItem)source).GetMaximum());
			SetIncrement(((NumericPropertyItem)source).GetIncrement());
			SetFormat(((NumericPropertyItem)source).GetFormat());
			SetShowArrows(((NumericPropertyItem)source).GetShowArrows());
			SetSpinnerBorder(((NumericPropertyItem)source).GetSpinnerBorder());
			SetInterval(((NumericPropertyItem)source).GetInterval());
			SetNullText(((NumericPropertyItem)source).GetNullText());
			SetAllowNull(((NumericPropertyItem)source).GetAllowNull());
		}
	}

	protected internal override void HandleTap(int top, int left)
	{
		if (IsEnabled())
		{
			if (spinner != null)
			{
				spinner.Focus();
				RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
				return;
			}
			Updating = true;
			GroupedListControl owner = GetOwner();
			if (owner == null)
			{
				return;
			}
			NumericSpinBox spinBox = owner.GetOrCreateControl(typeof(NumericSpinBox)) as NumericSpinBox;
			if (spinBox != null)
			{
				spinBox.SelectedIndex = GetDecimalPlaces();
				spinBox.Font = GetFont();
				spinBox.Minimum = GetMinimum();
				spinBox.Maximum = GetMaximum();
				spinBox.Increment = GetIncrement();
				spinBox.TextAlign = GetTextAlign();
				spinBox.ButtonWidth = GetInterval();
				// Hidden arrows override the chosen layout with None.
				spinBox.SpinButtonLayout = (!GetShowArrows()) ? SpinButtonLayout.None : GetSpinnerBorder();
				spinBox.CustomText = GetNullText();
				spinBox.HasCustomText = GetAllowNull();
				if (GetValue() == null)
				{
					spinBox.ShowCustomText = true;
				}
				else
				{
					spinBox.ShowCustomText = false;
				}
				spinBox.Value = GetDecimalValue();
				spinBox.AddValueChanged(OnSpinnerValueChanged);
				spinner = spinBox;
				spinner.Bounds = GetEditorBounds(top);
				// Updating is cleared only around RaiseSelected; the spinner is tested again
				// because the Selected handlers run before it is shown.
				Updating = false;
				RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
				Updating = true;
				if (spinner != null)
				{
					spinner.BringToFront();
					spinner.Show();
					spinner.Focus();
				}
			}
			Updating = false;
			RaiseClick(this, new ItemChangedEventArgs(this, 0, GetName()));
			base.HandleTap(top, left);
		}
	}

	protected internal override void Deactivate()
	{
		if (spinner != null)
		{
			// Pending typed text is committed first so spinner.Value holds it; a spinner showing
			// its custom text stores null.
			spinner.CommitAndRedraw();
			if (spinner.ShowCustomText)
			{
				SetValue(null);
			}
			else
			{
				SetDecimalValue(spinner.Value);
			}
			spinner.RemoveValueChanged(OnSpinnerValueChanged);
			spinner.Visible = false;
		}
		base.Deactivate();
		spinner = null;
	}

	public override string ToString()
	{
		if (GetName() == string.Empty || GetName() == null)
		{
			if (base.Site != null)
			{
				return base.Site.Name;
			}
			return ResourceStrings.GetString(410352316);
		}
		return GetName();
	}

	protected internal override void ScrollEditor(int offset)
	{
		if (spinner != null)
		{
			spinner.Top = spinner.Top + offset;
		}
	}

	internal override bool HasFocus()
	{
		if (spinner != null)
		{
			return spinner.Focused;
		}
		return base.HasFocus();
	}

	protected internal override void ApplyValue(object value)
	{
		if (spinner != null)
		{
			if (GetValue() == null)
			{
				spinner.ShowCustomText = true;
			}
			else
			{
				spinner.ShowCustomText = false;
			}
			spinner.Value = GetDecimalValue();
		}
	}

	public override Control GetEditorControl()
	{
		return spinner;
	}

	public override string GetText()
	{
		if (GetValue() == null)
		{
			return nullText;
		}
		return string.Format(format, GetDecimalValue());
	}

	/// <summary>
	/// Text input is ignored; the value changes only through SetValue and the spinner.
	/// </summary>
	public override void SetText(string text)
	{
	}

	public string GetFormat()
	{
		return format;
	}

	public void SetFormat(string value)
	{
		if (value == null || value == string.Empty)
		{
			value = ResourceStrings.GetString(410329787);
		}
		if (format != value)
		{
			format = value;
			UpdateDisplayText();
		}
	}

	public decimal GetDecimalValue()
	{
		object rawValue = GetValue();
		// Null and values that Convert.ToDecimal rejects both read as 0.
		if (rawValue == null)
		{
			return 0m;
		}
		try
		{
			return Convert.ToDecimal(rawValue);
		}
		catch (Exception)
		{
			return 0m;
		}
	}

	public void SetDecimalValue(decimal value)
	{
		SetValue(value);
	}

	protected internal override bool ProcessKey(Keys key)
	{
		if (key == Keys.Left)
		{
			// Steps stop at the range instead of clamping: with value 99.5, increment 1 and
			// maximum 100 the value stays 99.5. The key is consumed either way.
			decimal lower = GetDecimalValue() - GetIncrement();
			if (lower >= GetMinimum())
			{
				SetDecimalValue(lower);
			}
			return true;
		}
		if (key == Keys.Right)
		{
			decimal higher = GetDecimalValue() + GetIncrement();
			if (higher <= GetMaximum())
			{
				SetDecimalValue(higher);
			}
			return true;
		}
		return base.ProcessKey(key);
	}

	public decimal GetMinimum()
	{
		return minimum;
	}

	public void SetMinimum(decimal value)
	{
		if (minimum != value)
		{
			minimum = value;
			if (spinner != null)
			{
				spinner.Minimum = minimum;
			}
			// SetMinimum(150) with maximum 100 raises maximum to 150 through SetMaximum, whose own
			// check then finds nothing to do, and a value below 150 becomes 150.
			if (GetMaximum() < minimum)
			{
				SetMaximum(minimum);
			}
			if (GetDecimalValue() < minimum)
			{
				SetDecimalValue(minimum);
			}
		}
	}

	public decimal GetMaximum()
	{
		return maximum;
	}

	public void SetMaximum(decimal value)
	{
		if (maximum != value)
		{
			maximum = value;
			if (spinner != null)
			{
				spinner.Maximum = maximum;
			}
			if (GetMinimum() > maximum)
			{
				SetMinimum(maximum);
			}
			if (GetDecimalValue() > maximum)
			{
				SetDecimalValue(maximum);
			}
		}
	}

	public decimal GetIncrement()
	{
		return increment;
	}

	public void SetIncrement(decimal value)
	{
		if (increment != value)
		{
			increment = value;
			if (spinner != null)
			{
				spinner.Increment = increment;
			}
		}
	}

	public int GetDecimalPlaces()
	{
		return decimalPlaces;
	}

	public void SetDecimalPlaces(int value)
	{
		if (decimalPlaces != value)
		{
			decimalPlaces = value;
			if (spinner != null)
			{
				spinner.SelectedIndex = decimalPlaces;
			}
		}
	}

	public override object GetValue()
	{
		return base.GetValue();
	}

	public override void SetValue(object value)
	{
		decimal newValue;
		// Null without allowNull becomes 0 when the range contains 0, otherwise the minimum: range
		// 10 to 20 stores 10. With allowNull the minimum is used only for the range check and null
		// is stored.
		if (value == null)
		{
			if (!allowNull)
			{
				if (GetMinimum() > 0m || GetMaximum() < 0m)
				{
					newValue = GetMinimum();
				}
				else
				{
					newValue = 0m;
				}
			}
			else
			{
				newValue = GetMinimum();
			}
		}
		else
		{
			newValue = Convert.ToDecimal(value);
		}
		// Out-of-range values throw rather than clamp, leaving the stored value unchanged.
		if (newValue < GetMinimum() || newValue > GetMaximum())
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(410352290));
		}
		if (allowNull && value == null)
		{
			base.SetValue(null);
		}
		else
		{
			base.SetValue(newValue);
		}
	}

	public bool GetShowArrows()
	{
		return showArrows;
	}

	public void SetShowArrows(bool value)
	{
		if (showArrows != value)
		{
			showArrows = value;
			if (spinner != null)
			{
				spinner.SpinButtonLayout = (!showArrows) ? SpinButtonLayout.None : spinnerBorder;
			}
			UpdateDisplayText();
		}
	}

	public SpinButtonLayout GetSpinnerBorder()
	{
		return spinnerBorder;
	}

	public void SetSpinnerBorder(SpinButtonLayout value)
	{
		if (spinnerBorder != value)
		{
			spinnerBorder = value;
			if (spinner != null)
			{
				spinner.SpinButtonLayout = (!showArrows) ? SpinButtonLayout.None : spinnerBorder;
			}
			UpdateDisplayText();
		}
	}

	protected bool HasSpinnerBorder()
	{
		return spinnerBorder != SpinButtonLayout.Right;
	}

	public int GetInterval()
	{
		return interval;
	}

	public void SetInterval(int value)
	{
		if (interval != value)
		{
			interval = value;
			if (spinner != null)
			{
				spinner.ButtonWidth = value;
			}
			UpdateDisplayText();
		}
	}

	public bool GetAllowNull()
	{
		return allowNull;
	}

	public void SetAllowNull(bool value)
	{
		if (allowNull != value)
		{
			allowNull = value;
			if (spinner != null)
			{
				spinner.HasCustomText = value;
			}
			// Turning null off resets the value to the minimum, whatever it was.
			if (!value)
			{
				SetValue(minimum);
			}
			UpdateDisplayText();
		}
	}

	public string GetNullText()
	{
		return nullText;
	}

	public void SetNullText(string value)
	{
		if (nullText != value)
		{
			nullText = value;
			UpdateDisplayText();
		}
	}

	protected override string FormatValue(object value)
	{
		return string.Format(format, value);
	}

	private void OnSpinnerValueChanged(object sender, EventArgs e)
	{
		if (spinner != null)
		{
			// Null is written back only when nulls are allowed and the spinner shows its custom
			// text.
			if (GetAllowNull() && spinner.ShowCustomText)
			{
				SetValue(null);
			}
			else
			{
				SetDecimalValue(spinner.Value);
			}
		}
	}

	protected internal override void ScaleTo(float scaleX, float scaleY)
	{
		base.ScaleTo(scaleX, scaleY);
		// Scales the button width, for example 12 at scale 1.5 gives 18, and the open editor's
		// button follows it.
		interval = (int)((float)interval * scaleX);
		SetReflectedProperty(ResourceStrings.GetString(410355063), interval);
	}

	public override BarItem Clone()
	{
		// The copy constructor copies settings only; the value follows and must fit the copied
		// range.
		NumericPropertyItem clone = new NumericPropertyItem(this);
		clone.SetValue(GetValue());
		return clone;
	}
}

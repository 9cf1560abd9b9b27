/*
 * Provides a list-lookup entry for a grouped list. It draws the item's text with a down arrow, and
 * on tap it borrows an editor control of a reflection-loaded type from its owner, copies its
 * settings into that control through reflected properties, and copies the chosen index and text
 * back when deactivated. Entries come either from a local item list or from a data source reached
 * through a CurrencyManager from the owner's BindingContext. A selected index of -1 means no entry
 * is chosen; the free text and value then live in DisplayText and CurrentValue, and otherwise both
 * are read from the selected entry through DisplayMember and ValueMember. The reflected types are
 * resolved once into static fields, and each constructor resolves them before anything else.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

internal sealed class ListLookupEditor : BarItem
{
	/// <summary>
	/// The borrowed editor control while the item is active, null otherwise; most setters push
	/// their value into it only when it is non-null.
	/// </summary>
	private Control selectyCtrl;
	/// <summary>
	/// Local entries used when no data source is set; GetDataSource then returns this list, so the
	/// binding manager wraps it.
	/// </summary>
	private ArrayList items;
	/// <summary>
	/// True when every stored local item is a string; Clone and GetStringItems use it to choose
	/// string or object copying.
	/// </summary>
	private bool foreKey;
	private object dataSource;
	/// <summary>
	/// Cached CurrencyManager for the current data source; SetDataSource resets it to null so
	/// GetBindingManager fetches it again.
	/// </summary>
	private CurrencyManager boundDataMonitor;
	/// <summary>
	/// Instance of the reflected properties type; it is handed to the editor control and cloned by
	/// the copy constructor.
	/// </summary>
	private IList listItems;
	private int borderWidth;
	private int paddingLeft;
	private int paddingTop;
	private bool showBorder;
	/// <summary>
	/// -1 means no entry is selected, and GetText and GetValue then fall back to DisplayText and
	/// CurrentValue.
	/// </summary>
	private int selectedIndex = -1;
	private string displayMember = string.Empty;
	private string valueMember = string.Empty;
	private int listWidth = -1;
	/// <summary>
	/// Width in pixels of the arrow strip; it is also reported as ButtonWidth, pushed to the editor
	/// and scaled by ScaleTo.
	/// </summary>
	private int mnArrowWidth = 13;

	/// <summary>
	/// Path given to Assembly.LoadFrom when Type.GetType cannot find the reflected types.
	/// </summary>
	private static string selectyAssemblyRef = ResourceStrings.GetString(410355217);
	private static Assembly selectyAssembly = null;

	/// <summary>
	/// Static, so the lookup is shared by all instances and done only while it is still null.
	/// </summary>
	private static Type InputSelectClass = null;

	private static Type InputSelectClassProperties = null;

	/// <summary>
	/// Height in pixels of the painted arrow triangle.
	/// </summary>
	internal static int arrowHeight = 4;

	#region Reflection Helper
	/// <summary>
	/// Support Method to retrieve information about internally used types and resources.
	/// This method checks whether the required classes were availiable. If not, it attempts
	/// to load the required assembly manually and extract the required classes and resources
	/// </summary>
	private void GetInputSelectClasses()
	{
		// is the InputSelectClass already loaded (or availiable)?
		if (InputSelectClass == null)
		{
			// try to determine whether the assembly class exists
			// otherwise, load it manually and attempt to extract the class
			InputSelectClass = Type.GetType(ResourceStrings.GetString(410355038));

			if (InputSelectClass == null)
			{
				selectyAssembly = Assembly.LoadFrom(selectyAssemblyRef);

				if (selectyAssembly != null)
				{
					InputSelectClass = selectyAssembly.GetType(ResourceStrings.GetString(410355038));
				}
				else
				{
					throw new MissingMethodException(ResourceStrings.GetString(410354967) + selectyAssemblyRef + ResourceStrings.GetString(410354956));
				}
			}

			// if the class was still not found
			if (InputSelectClass == null)
			{
				throw new MissingMethodException(ResourceStrings.GetString(410355198));
			}
		}

		// is the InputSelectClassProperties already loaded (or availiable)?
		if (InputSelectClassProperties == null)
		{
			// try to determine whether the assembly class exists
			// otherwise, load it manually and attempt to extract the class
			InputSelectClassProperties = Type.GetType(ResourceStrings.GetString(410354778));

			if (InputSelectClassProperties == null)
			{
				// The assembly loaded for the first type is reused here rather than loaded again.
				if (selectyAssembly == null)
					selectyAssembly = Assembly.LoadFrom(selectyAssemblyRef);

				if (selectyAssembly != null)
				{
					InputSelectClassProperties = selectyAssembly.GetType(ResourceStrings.GetString(410354778));
				}
				else
				{
					throw new MissingMethodException(ResourceStrings.GetString(410354967) + selectyAssemblyRef + ResourceStrings.GetString(410354956));
				}
			}

			// if the class was still not found
			if (InputSelectClassProperties == null)
			{
				throw new MissingMethodException(ResourceStrings.GetString(410354708));
			}
		}
	}
	#endregion

	/// <summary>
	/// The mandatory paramterless constructor for the item.
	/// </summary>
	public ListLookupEditor()
	{
		// Must run first, because InputSelectClassProperties is used on the next line.
		GetInputSelectClasses();

		// Looks for a public parameterless instance constructor; if the type has none, ci is null
		// and the next line throws.
		ConstructorInfo ci = InputSelectClassProperties.GetConstructor(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, null, new Type[0], null);

		listItems = (IList)ci.Invoke(new object[] {});

		items = new ArrayList();
	}

	/// <summary>
	/// The copy constructor for the item
	/// </summary>
	/// <param name="src">the item to copy</param>
	public ListLookupEditor(BarItem src)
		: base(src)
	{
		GetInputSelectClasses();

		// Only a source of this same type supplies layout settings and a cloned item list; for any
		// other source listItems stays null and the settings keep their field defaults.
		if (src is ListLookupEditor)
		{
			ListLookupEditor srcSel = (ListLookupEditor)src;

			// Setters are used so each copied value also goes through UpdateDisplayText; no editor
			// exists yet, so nothing is pushed to a control.
			this.PaddingLeftInternal(srcSel.PaddingLeft());

			this.ListWidth(srcSel.GetListWidth());

			this.BorderWidthInternal(srcSel.BorderWidth());

			this.PaddingTopInternal(srcSel.PaddingTop());

			this.ButtonWidthInternal(srcSel.ButtonWidth());

			// the select specific properties
			this.listItems = (IList)InvokeReflectedMethod(srcSel.ItemList(), ResourceStrings.GetString(410355050), new object[0]);
		}

		// Local items and selection start empty here; Clone copies them separately after
		// construction.
		items = new ArrayList();
		DisplayText = String.Empty;
	}

	/// <summary>
	/// Builds a BindableComboBox from this item, copies the local items as strings when all of them
	/// are strings and as objects otherwise, then carries over the selected index.
	/// </summary>
	public override BarItem Clone()
	{
		BindableComboBox clone = new BindableComboBox(this);

		if (foreKey)
		{
			clone.SetStringItems(GetStringItems());
		}
		else
		{
			clone.SetItemsArray(GetItemsArray());
		}

		clone.SetSelectedIndex(SelectedIndex());

		return clone;
	}

	protected override void PaintContent(Graphics g, ref Rectangle rBounds)
	{
		// Reserves mnArrowWidth pixels on the right so the base draws the content in the narrowed
		// rectangle, leaving a strip for the arrow.
		rBounds.Width -= mnArrowWidth;

		base.PaintContent(g, ref rBounds);

		int arrowSize = mnArrowWidth / 2;

		Rectangle arrowRect = new Rectangle(rBounds.Right + DisplaySettings.Spacing, rBounds.Y, mnArrowWidth, rBounds.Height);

		// Keeps the arrow base even: the default width 13 gives 13/2 = 6, which stays 6, while a
		// width of 14 gives 7, which becomes 8.
		if (arrowSize % 2 == 1) arrowSize++;

		// With width 13, arrowSize 6 and height 20, the triangle runs from left+3 to left+10 at
		// y+8, with its tip at left+6, y+12.
		Point[] foo = {
			new Point(arrowRect.Left + (mnArrowWidth - arrowSize) / 2, arrowRect.Y + (arrowRect.Height - arrowHeight) / 2),
			new Point(arrowRect.Left + mnArrowWidth / 2, arrowRect.Y + (arrowRect.Height + arrowHeight) / 2),
			new Point(arrowRect.Left + (mnArrowWidth + arrowSize) / 2 + 1, arrowRect.Y + (arrowRect.Height - arrowHeight) / 2) };

		g.FillPolygon(textBrush, foo);
	}

	protected internal override void HandleTap(int y, int x)
	{
		if (IsEnabled())
		{
			// An open editor is only refocused and reported as selected again, without being set
			// up anew.
			if (selectyCtrl != null) // reactivate
			{
				selectyCtrl.Focus();
				RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
				return;
			}

			Updating = true;

			GroupedListControl selectyery = GetOwner();

			Control selectyotron = selectyery.GetOrCreateControl(InputSelectClass);

			if (selectyotron != null)
			{
				// This reflected call and the matching one after the event hookup bracket all
				// property assignments; SelectItemByValue uses the same pair around setting the
				// index.
				InvokeReflectedMethod(selectyotron, ResourceStrings.GetString(410354831), new object[0]);

				selectyotron.Font = GetFont();

				selectyotron.ForeColor = GetForeColor();

				selectyotron.BackColor = GetBackColor();
				selectyotron.Enabled = true;

				SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355577), ButtonWidth());
				SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355541), ItemList());
				SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355525), GetListWidth());
				SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355512), PaddingLeft());
				SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355476), BorderWidth());
				SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355464), PaddingTop());
				SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355693), GetShowBorder());

				if (GetBindingManager() != null && GetBindingManager().Count == 0)
				{
					// control does not like being bound to empty sources
					SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355672), String.Empty);
					SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355658), String.Empty);
					SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355622), new Object[] {});
				}
				else
				{
					SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355672), ValueMember());
					SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355658), DisplayMember());
					SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355622), GetDataSource());
				}

				SetReflectedProperty(selectyotron, ResourceStrings.GetString(410355601), SelectedIndex());
				selectyotron.Text = this.GetText();
				// Edits in the control flow back through selectyotron_TextOrIndexChanged;
				// Deactivate removes this handler again.
				AddReflectedEvent(selectyotron, ResourceStrings.GetString(410355597), new EventHandler(selectyotron_TextOrIndexChanged));

				InvokeReflectedMethod(selectyotron, ResourceStrings.GetString(410355302), new object[0]);

				// Stored before RaiseSelected, so handlers already see this control through
				// GetEditorControl and HasFocus.
				selectyCtrl = selectyotron;

				selectyotron.Bounds = this.GetEditorBounds(y);

				Updating = false;

				RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));

				Updating = true;

				// Handlers of RaiseSelected may deactivate the item, which sets selectyCtrl back
				// to null, hence this check.
				if (selectyCtrl != null)
				{
					selectyCtrl.Show();

					// Opens the drop-down only when the owner's last mouse point lies inside the
					// arrow button rectangle.
					if (_ValidateClick(x, y))
					{
						SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355286), true);
					}
				}
			}

			Updating = false;

			RaiseClick(this, new ItemChangedEventArgs(this, 0, GetName()));

			base.HandleTap(y, x);
		}
	}

	protected internal override void Deactivate()
	{
		if (selectyCtrl != null)
		{
			// Unhooking comes first so that writing the index and text back below does not
			// re-enter the change handler.
			RemoveReflectedEvent(selectyCtrl, ResourceStrings.GetString(410355597), new EventHandler(selectyotron_TextOrIndexChanged));

			int idx = (int)GetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355601));
			string val = selectyCtrl.Text;

			SetSelectedIndexInternal(idx);

			SetText(val);

			base.Deactivate();
			selectyCtrl.Hide();

			// The data source is detached from the owner's control after hiding it; selectyCtrl is
			// then cleared for both branches.
			base.SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355622), null);
		}
		else
		{
			base.Deactivate();
		}

		selectyCtrl = null;
	}

	public void SetDropDownVisible(bool visible)
	{
		// Activate runs first, and the property is set only if an editor control exists
		// afterwards.
		Activate();

		if (selectyCtrl != null)
		{
			SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355286), visible);
		}
	}

	public override string ToString()
	{
		// Falls back to the designer site name, then to a fixed resource text, when the item has
		// no name.
		if (GetName() == String.Empty || GetName() == null)
		{
			if (Site != null)
			{
				return Site.Name;
			}

			return ResourceStrings.GetString(410355264);
		}

		return GetName();
	}

	/// <summary>
	/// Scans the bound list for the first item whose member value (or the item itself when member
	/// names no property) equals value, remembering the first case-insensitive string prefix match
	/// as a fallback. For entries "Apple" and "Banana" and value "ba", there is no exact match,
	/// selectedIndex becomes -1, and an open editor shows entry 1. partialIndex starts at -2
	/// without an editor, which turns off both the prefix search and the fallback. Without a
	/// binding manager the local list is searched with IndexOf.
	/// </summary>
	protected void SelectItemByValue(object value, string member)
	{
		CurrencyManager manager = GetBindingManager();
		int exactIndex = -1;
		int partialIndex = selectyCtrl != null ? -1 : -2;

		if (manager != null && value != null)
		{
			if (member == null)
				member = String.Empty;

			// Find ignores case; an empty member finds no property, so the list items themselves
			// are compared.
			PropertyDescriptor property = manager.GetItemProperties().Find(member, true);

			for (int i = 0; i < manager.List.Count; i++)
			{
				object itemValue;

				if (property != null)
					itemValue = property.GetValue(manager.List[i]);
				else
					itemValue = manager.List[i];

				if (value.Equals(itemValue))
				{
					exactIndex = i;
					break;
				}

				// Only the first prefix match is kept, because partialIndex stops being -1 once
				// set.
				if (partialIndex == -1 && value is string && itemValue is string &&
					((string)itemValue).ToUpper().StartsWith(((string)value).ToUpper()))
				{
					partialIndex = i;
				}
			}
		}

		if (manager == null)
			selectedIndex = items.IndexOf(value);
		else
			selectedIndex = exactIndex;

		if (manager != null)
		{
			// Moves the currency position to the match; the editor index is set only when its list
			// has entries and it currently shows no selection.
			if (exactIndex >= 0)
			{
				manager.Position = exactIndex;

				if (selectyCtrl != null &&
					((IList)GetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355257))).Count > 0 &&
					(int)GetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355601)) == -1)
				{
					SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355601), exactIndex);
					return;
				}
			}
			else if (partialIndex >= -1 && selectyCtrl != null)
			{
				// With no exact match the editor shows the prefix match, or no entry when
				// partialIndex is still -1, while selectedIndex stays -1.
				InvokeReflectedMethod(selectyCtrl, ResourceStrings.GetString(410354831), new object[0]);
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355601), partialIndex);
				InvokeReflectedMethod(selectyCtrl, ResourceStrings.GetString(410355302), new object[0]);
			}
		}
	}

	/// <summary>
	/// Performs the same exact-match scan as SelectItemByValue without touching any state; with a
	/// manager, a null value or no match returns -1.
	/// </summary>
	protected int FindItemIndex(object value, string member)
	{
		CurrencyManager manager = GetBindingManager();
		int n = -1;

		if (manager != null && value != null)
		{
			if (member == null)
				member = String.Empty;

			PropertyDescriptor property = manager.GetItemProperties().Find(member, true);

			for (int i = 0; i < manager.List.Count; i++)
			{
				object itemValue;

				if (property != null)
					itemValue = property.GetValue(manager.List[i]);
				else
					itemValue = manager.List[i];

				if (value.Equals(itemValue))
				{
					n = i;
					break;
				}
			}
		}

		if (manager == null)
			n = items.IndexOf(value);

		return n;
	}

	/// <summary>
	/// Unless silent, raises a cancelable changing event carrying the parsed value, stores the
	/// possibly replaced text, tries to select the matching entry by DisplayMember, and keeps the
	/// parsed value as CurrentValue only when nothing matched. Silent calls skip all of this and
	/// leave DisplayText unchanged; in both cases an open editor with no selection is given
	/// DisplayText.
	/// </summary>
	protected override void ChangeText(string text, bool silent)
	{
		if (DisplayText == text)
			return;

		if (!silent)
		{
			ValueChangingEventArgs args = new ValueChangingEventArgs(this, this.ParseValue(text), text, false);
			RaiseValueChanging(this, args);

			if (!args.Cancel)
			{
				DisplayText = args.NewText;
				SelectItemByValue(DisplayText, DisplayMember());

				if (SelectedIndex() == -1)
					CurrentValue = args.NewValue;

				if (GetOwner() != null)
					GetOwner().PushItemValue(this);

				if (GetOwner() != null && !IsSettingValues && GetOwner().IsEnabledState())
					GetOwner().Invalidate();

				RaiseValueChanged(this, new ItemChangedEventArgs());
			}
		}

		if (selectyCtrl != null && SelectedIndex() == -1 && selectyCtrl.Text != DisplayText)
			selectyCtrl.Text = DisplayText;
	}

	protected override void ChangeValue(object value, bool silent)
	{
		// Matches by reference or by Equals, so setting null over null or an equal value does
		// nothing.
		if (CurrentValue == value || CurrentValue != null && CurrentValue.Equals(value))
			return;

		if (!silent)
		{
			ValueChangingEventArgs args = new ValueChangingEventArgs(this, value, this.FormatValue(value), false);
			RaiseValueChanging(this, args);

			if (!args.Cancel)
			{
				CurrentValue = args.NewValue;
				SelectItemByValue(CurrentValue, ValueMember());

				// The formatted text is only kept as free text when no list entry matched the
				// value.
				if (SelectedIndex() == -1)
					DisplayText = args.NewText;

				if (GetOwner() != null)
					GetOwner().PushItemValue(this);

				if (GetOwner() != null && !IsSettingValues && GetOwner().IsEnabledState())
					GetOwner().Invalidate();

				RaiseValueChanged(this, new ItemChangedEventArgs());
			}
		}

		if (selectyCtrl != null && SelectedIndex() == -1 && selectyCtrl.Text != DisplayText)
			selectyCtrl.Text = DisplayText;
	}

	/// <summary>
	/// Rebuilds the arrow button rectangle from the tap coordinates for the current arrow placement
	/// and tests the owner's last mouse point against it; the height is one pixel less than the
	/// item height.
	/// </summary>
	private bool _ValidateClick(int x, int y)
	{
		Point mouse = GetOwner().GetLastMousePoint();
		Rectangle buttonRect = new Rectangle();

		switch (GetArrowPlacement())
		{
			case ArrowPlacement.Top:
				buttonRect.X = x - (ButtonWidth() + GroupedListControl.DefaultCellPadding);
				buttonRect.Y = y + GetLabelHeight();
				break;

			case ArrowPlacement.Right:
				buttonRect.X = x - (GetLabelWidth() + GetOwner().GetContentPadding()) - ButtonWidth();
				buttonRect.Y = y;
				break;

			default:
				buttonRect.X = x - (ButtonWidth() + GroupedListControl.DefaultCellPadding);
				buttonRect.Y = y;
				break;
		}

		buttonRect.Width = ButtonWidth();
		buttonRect.Height = GetHeight() - 1;

		return buttonRect.Contains(mouse.X, mouse.Y);
	}

	public override void ClearValue()
	{
		// The selection is cleared first so the following SetValue and SetText act on the free
		// value and text rather than on a list entry.
		SetSelectedIndexInternal(-1);

		SetValue(null);
		SetText(String.Empty);
	}

	public void ClearItems()
	{
		items.Clear();

		if (GetBindingManager() != null)
		{
			// Refresh makes a manager built over the local list pick up the removed entries.
			GetBindingManager().Refresh();
		}

		SetSelectedIndexInternal(-1);

		SetValue(null);
		SetText(String.Empty);
	}

	public int AddItem(object value)
	{
		// Returns the position given by ArrayList.Add, which is the new count minus one.
		int retVal = items.Add(value);

		if (GetBindingManager() != null)
			GetBindingManager().Refresh();

		return retVal;
	}

	public void InsertItem(int index, object value)
	{
		items.Insert(index, value);

		if (GetBindingManager() != null)
			GetBindingManager().Refresh();
	}

	public void RemoveItem(object value)
	{
		items.Remove(value);

		if (GetBindingManager() != null)
			GetBindingManager().Refresh();
	}

	public int IndexOfItem(object value)
	{
		return items.IndexOf(value);
	}

	/// <summary>
	/// Maps a value to its display text by finding the entry whose ValueMember equals val and
	/// returning its DisplayMember value, or the local item's string form; unmatched values use the
	/// base formatting.
	/// </summary>
	protected override string FormatValue(object val)
	{
		int n = FindItemIndex(val, ValueMember());

		if (n == -1)
		{
			return base.FormatValue(val);
		}

		if (GetBindingManager() != null)
		{
			return Convert.ToString(GroupedListControl.GetBoundValue(GetBindingManager(), GetBindingManager().List[n], DisplayMember()));
		}
		else
		{
			return Convert.ToString(items[n]);
		}
	}

	/// <summary>
	/// The reverse of FormatValue: it finds the entry whose DisplayMember equals the text and
	/// returns its ValueMember value or the local item, falling back to the base parsing.
	/// </summary>
	protected override object ParseValue(string val)
	{
		int n = FindItemIndex(val, DisplayMember());

		if (n == -1)
		{
			return base.ParseValue(val);
		}

		if (GetBindingManager() != null)
		{
			return GroupedListControl.GetBoundValue(GetBindingManager(), GetBindingManager().List[n], ValueMember());
		}
		else
		{
			return items[n];
		}
	}

	protected internal override bool ProcessKey(Keys k)
	{
		// Left and Right step the selection by one; with a binding manager, stepping from 0 to -1
		// or past the last entry leaves no entry selected.
		if (k == Keys.Left)
		{
			SetSelectedIndexInternal(SelectedIndex() - 1);
			return true;
		}

		if (k == Keys.Right)
		{
			SetSelectedIndexInternal(SelectedIndex() + 1);
			return true;
		}

		return false;
	}

	protected internal override bool ProcessKeyUp(Keys k)
	{
		// Enter opens a closed drop-down; the key counts as handled even when no editor is open
		// and nothing changes.
		if (k == Keys.Enter && !IsDropDownVisible())
		{
			DropDownVisible(true);
			return true;
		}

		return false;
	}

	protected internal override void ScrollEditor(int y)
	{
		// Keeps the open editor aligned with the item when the owner scrolls by y pixels.
		if (selectyCtrl != null && y != 0)
		{
			selectyCtrl.Top += y;
		}
	}

	override internal bool HasFocus()
	{
		if (selectyCtrl != null) return selectyCtrl.Focused;
		else return base.HasFocus();
	}

	public object[] GetItemsArray()
	{
		if (items != null)
			return items.ToArray(typeof(Object)) as object[];

		return null;
	}

	/// <summary>
	/// Null entries are skipped, and foreKey ends true only if every kept item is a string: {"a",
	/// 1} gives false and an empty array gives true. A null array clears the items but leaves
	/// foreKey as it was.
	/// </summary>
	public void SetItemsArray(object[] value)
	{
		items.Clear();

		if (value != null)
		{
			foreKey = true;

			foreach (Object o in value)
			{
				if (o != null)
				{
					items.Add(o);

					foreKey = foreKey && (o is string);
				}
			}
		}
	}

	public string[] GetStringItems()
	{
		// Returns null unless the items were marked as all strings.
		if (foreKey && items != null)
			return items.ToArray(typeof(String)) as string[];

		return null;
	}

	public void SetStringItems(string[] value)
	{
		// A null array sets foreKey to false but leaves the existing items in place.
		if (value != null)
		{
			items.Clear();

			foreach (Object o in value)
			{
				if (o != null)
					items.Add(o);
			}
			foreKey = true;
		}
		else
		{
			foreKey = false;
		}
	}

	protected bool HasStringItems()
	{
		return foreKey && items != null && items.Count > 0;
	}

	public object GetDataSource()
	{
		// Without an explicit source the local list acts as the data source.
		if (dataSource == null)
			return items;
		else
			return dataSource;
	}

	/// <summary>
	/// Captures the current value before switching, drops the cached manager, then restores the
	/// value against the new source: it sets the value again if reading it now gives a different
	/// reference, and otherwise reselects the matching entry by ValueMember.
	/// </summary>
	public void SetDataSource(object value)
	{
		if (dataSource != value)
		{
			CurrentValue = this.GetValue();

			dataSource = value;
			boundDataMonitor = null;

			if (selectyCtrl != null)
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355622), GetDataSource());

			if (value == null)
			{
				SetValue(null);
				DisplayText = String.Empty;
				return;
			}

			if (this.GetValue() != CurrentValue)
			{
				SetValue(CurrentValue);
				return;
			}

			SelectItemByValue(CurrentValue, valueMember);
		}
	}

	/// <summary>
	/// Fetches the manager lazily from the owner's BindingContext and carries an existing selection
	/// over to it; a selection beyond the list, such as 5 with 3 entries, is replaced by the
	/// manager's position.
	/// </summary>
	public CurrencyManager GetBindingManager()
	{
		if (boundDataMonitor == null && GetOwner() != null &&
			GetDataSource() != null && GetOwner().BindingContext != null)
		{
			boundDataMonitor = (CurrencyManager)GetOwner().BindingContext[GetDataSource()];

			if (selectedIndex != -1)
			{
				if (selectedIndex < boundDataMonitor.Count)
				{
					boundDataMonitor.Position = selectedIndex;
				}
				else
				{
					selectedIndex = boundDataMonitor.Position;
				}
			}
		}

		return boundDataMonitor;
	}

	public string DisplayMember()
	{
		return displayMember;
	}

	/// <summary>
	/// Saves the current text, switches the member, then sets the text again if reading it with the
	/// new member differs, and otherwise reselects the entry that matches the text.
	/// </summary>
	public void SetDisplayMemberInternal(string value)
	{
		if (value == null)
			value = String.Empty;

		if (value != displayMember)
		{
			DisplayText = this.GetText();
			displayMember = value;

			if (selectyCtrl != null)
			{
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355658), displayMember);
			}

			if (this.GetText() != DisplayText)
			{
				SetText(DisplayText);
				return;
			}

			SelectItemByValue(DisplayText, displayMember);
		}
	}

	public string ValueMember()
	{
		return valueMember;
	}

	public void SetValueMemberInternal(string value)
	{
		if (value == null)
			value = String.Empty;

		if (value != valueMember)
		{
			// The value is only captured when an entry is selected; free values are already in
			// CurrentValue.
			if (SelectedIndex() != -1)
			{
				CurrentValue = this.GetValue();
			}

			valueMember = value;

			if (selectyCtrl != null)
			{
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355672), valueMember);
			}

			// Compares by reference, so an equal but separately built value still goes through
			// SetValue.
			if (this.GetValue() != CurrentValue)
			{
				SetValue(CurrentValue);
				return;
			}

			SelectItemByValue(CurrentValue, valueMember);
		}
	}

	public int SelectedIndex()
	{
		return selectedIndex;
	}

	/// <summary>
	/// With a binding manager, out-of-range values become -1 (with 3 entries, 3 gives -1); valid
	/// ones also move the currency position. The owner is updated, an editor whose list has entries
	/// gets the index, and an editor with no selection shows DisplayText. No changing event is
	/// raised, so this change cannot be canceled.
	/// </summary>
	public void SetSelectedIndexInternal(int value)
	{
		if (value != selectedIndex)
		{
			CurrencyManager myBoundDataMonitor = GetBindingManager();

			if (myBoundDataMonitor == null)
			{
				selectedIndex = value;
			}
			else
			{
				if (value < 0 || value >= myBoundDataMonitor.Count)
				{
					selectedIndex = -1;
				}
				else
				{
					selectedIndex = value;

					myBoundDataMonitor.Position = value;
				}
			}

			if (GetOwner() != null)
			{
				GetOwner().PushItemValue(this);
			}

			if (selectyCtrl != null)
			{
				if (((IList)GetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355257))).Count > 0)
				{
					SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355601), selectedIndex);
				}

				if (selectedIndex == -1)
				{
					selectyCtrl.Text = DisplayText;
				}
			}

			RaiseValueChanged(this, new ItemChangedEventArgs());
		}
	}

	public object SelectedItem()
	{
		// Reads from the bound list when a manager exists, otherwise from the local items;
		// out-of-range indexes give null.
		if (SelectedIndex() < 0) return null;

		if (GetBindingManager() != null && SelectedIndex() < GetBindingManager().List.Count)
			return GetBindingManager().List[SelectedIndex()];

		if (SelectedIndex() >= 0 && SelectedIndex() < items.Count)
			return items[SelectedIndex()];

		return null;
	}

	public void SetDisplayedValue(object val)
	{
		// When a ValueMember is set and the manager has a position, val is treated as a list item
		// and its ValueMember value is stored instead.
		if (ValueMember() != String.Empty && GetBindingManager() != null && GetBindingManager().Position > -1)
		{
			SetValue(GroupedListControl.GetBoundValue(GetBindingManager(), val, ValueMember()));
			return;
		}

		SetValue(val);
	}

	public override string GetText()
	{
		if (SelectedIndex() == -1)
		{
			return DisplayText;
		}

		// Reads the manager's current item rather than indexing by selectedIndex, so both must
		// agree.
		if (GetBindingManager() != null && GetBindingManager().Position > -1)
		{
			return String.Format(ResourceStrings.GetString(410329787),
				GroupedListControl.GetBoundValue(GetBindingManager(), GetBindingManager().Current, DisplayMember()));
		}

		if (SelectedIndex() >= 0 && SelectedIndex() < items.Count)
		{
			return String.Format(ResourceStrings.GetString(410329787), items[SelectedIndex()]);
		}

		return String.Empty;
	}

	public override void SetText(string value)
	{
		// The old text is saved before the base call, so GetText() keeps returning it while no entry
		// is selected.
		DisplayText = GetText();
		base.SetText(value);
	}

	public override object GetValue()
	{
		if (SelectedIndex() == -1)
		{
			return CurrentValue;
		}

		if (GetBindingManager() != null && GetBindingManager().Position > -1)
		{
			return GroupedListControl.GetBoundValue(GetBindingManager(), GetBindingManager().Current, ValueMember());
		}

		if (SelectedIndex() >= 0 && SelectedIndex() < items.Count)
		{
			return items[SelectedIndex()];
		}

		return null;
	}

	public override void SetValue(object value)
	{
		// The old value is saved before the base call, so GetValue() keeps returning it while no
		// entry is selected.
		CurrentValue = GetValue();
		base.SetValue(value);
	}

	public override Control GetEditorControl()
	{
		return selectyCtrl;
	}

	public bool IsDropDownVisible()
	{
		return selectyCtrl != null && (bool)GetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355286));
	}

	public void DropDownVisible(bool value)
	{
		if (selectyCtrl != null) SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355286), value);
	}

	/// <summary>
	/// Like the other layout setters below, it ignores equal values and otherwise stores the value,
	/// pushes it to an open editor and calls UpdateDisplayText.
	/// </summary>
	public int GetListWidth()
	{
		return listWidth;
	}

	public void ListWidth(int value)
	{
		if (value != listWidth)
		{
			listWidth = value;

			if (selectyCtrl != null)
			{
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355525), listWidth);
			}

			UpdateDisplayText();
		}
	}

	public int BorderWidth()
	{
		return borderWidth;
	}

	public void BorderWidthInternal(int value)
	{
		if (value != borderWidth)
		{
			borderWidth = value;

			if (selectyCtrl != null)
			{
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355476), borderWidth);
			}

			UpdateDisplayText();
		}
	}

	public int PaddingLeft()
	{
		return paddingLeft;
	}

	public void PaddingLeftInternal(int value)
	{
		if (value != paddingLeft)
		{
			paddingLeft = value;

			if (selectyCtrl != null)
			{
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355512), paddingLeft);
			}

			UpdateDisplayText();
		}
	}

	public int PaddingTop()
	{
		return paddingTop;
	}

	public void PaddingTopInternal(int value)
	{
		if (value != paddingTop)
		{
			paddingTop = value;

			if (selectyCtrl != null)
			{
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355464), paddingTop);
			}

			UpdateDisplayText();
		}
	}

	public IList ItemList()
	{
		return listItems;
	}

	public int ButtonWidth()
	{
		return mnArrowWidth;
	}

	public void ButtonWidthInternal(int value)
	{
		if (value != mnArrowWidth)
		{
			mnArrowWidth = value;

			if (selectyCtrl != null)
			{
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355577), mnArrowWidth);
			}

			UpdateDisplayText();
		}
	}

	public bool GetShowBorder()
	{
		return showBorder;
	}

	public void ShowBorder(bool value)
	{
		if (value != showBorder)
		{
			showBorder = value;

			if (selectyCtrl != null)
			{
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355693), showBorder);
			}

			UpdateDisplayText();
		}
	}

	/// <summary>
	/// Reads the index and text from the editor; -1 means free text and goes through SetText, and
	/// any other index is applied as the selection.
	/// </summary>
	private void selectyotron_TextOrIndexChanged(object sender, EventArgs e)
	{
		int idx = (int)GetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355601));

		string val = selectyCtrl.Text;

		if (idx == -1)
		{
			SetText(val);
		}
		else
		{
			SetSelectedIndexInternal(idx);
		}

		// Handlers raised above may deactivate the item and clear selectyCtrl. The editor is
		// corrected when the index was turned down, for example turned into -1 as out of range, or
		// when its text differs from the item's.
		if (selectyCtrl != null)
		{
			if (SelectedIndex() != idx)
			{
				SetReflectedProperty(selectyCtrl, ResourceStrings.GetString(410355601), SelectedIndex());
			}

			if (this.GetText() != selectyCtrl.Text)
				selectyCtrl.Text = this.GetText();
		}
	}

	protected internal override void ScaleTo(float sx, float sy)
	{
		base.ScaleTo(sx, sy);

		// The mnArrowWidth field is scaled and the editor width property follows it.
		mnArrowWidth = (int)(mnArrowWidth * sx);
		SetReflectedProperty(ResourceStrings.GetString(410355577), mnArrowWidth);

		// Forwards both scale factors to the item list object through a reflected method.
		InvokeReflectedMethod(ItemList(), ResourceStrings.GetString(410355245), new object[] { sx, sy });
	}
}

/// <summary>
/// A scrollable list control that lays out a flat BarItemCollection, splitting it into sections at
/// each TabStrip2 item. Items are measured into a content height, and that height drives a
/// VScrollBar. Painting, mouse routing, HitTest and OnClick all offset positions by the scroll
/// value and by the top inset that is reserved for the section's tab row. Input comes from three
/// sources: mouse clicks, an optional kinetic drag whose fling a timer slows down, and arrow keys,
/// where key down picks a target and key up activates it. Editor controls are created once per
/// type, cached, and send their keys and focus loss back to the list. Layouts load from XML with
/// DPI rescaling into static metrics that every instance shares, and a data source's current record
/// is copied into and out of items by each item's DataMember.
/// </summary>
public sealed class GroupedListControl : System.Windows.Forms.UserControl {
    /// <summary>
    /// Thrown by RefreshBindings only after every bound item has been tried. Each failure wraps the
    /// one before it through PreviousException, so the thrown object is the last failure and the
    /// chain leads back to the first. The message is a resource string followed by the failing
    /// item's name.
    /// </summary>
    public sealed class ItemBindingException : System.Exception {
        /// <summary>
        /// The item whose SetValue threw.
        /// </summary>
        public BarItem FailedItem;

        /// <summary>
        /// The raw value read from the data source, before DBNull was mapped to null for SetValue.
        /// </summary>
        public object FailedValue;

        /// <summary>
        /// The failure recorded earlier in the same refresh, or null for the first one.
        /// </summary>
        public GroupedListControl.ItemBindingException PreviousException;

        internal ItemBindingException(BarItem item, object value, System.Exception innerException, GroupedListControl.ItemBindingException previous) : base(string.Concat(ResourceStrings.GetString(410354079), item.GetName()), innerException) {
            this.PreviousException = previous;
            this.FailedValue = value;
            this.FailedItem = item;
        }
    }

    /// <summary>
    /// One entry in the row that GetItemBounds builds: an item's index in the collection and its
    /// fixed width. A negative SlotSize means the item shares the row's leftover width with the
    /// other negative slots.
    /// </summary>
    internal sealed class ItemSlot {
        public int ItemIndex;

        public int SlotSize;

        public ItemSlot(int itemIndex, int slotSize) {
            this.ItemIndex = itemIndex;
            this.SlotSize = slotSize;
        }
    }

    /// <summary>
    /// Actions passed in the shown code: 4 with the control before reading starts, 3 to ask for a
    /// Size holding the layout DPI, 2 for each value the converter creates, and 1 for each item
    /// read. Only the result of action 3 is used.
    /// </summary>
    public delegate object XmlLoadCallback(int action, object target);

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// These static metrics are shared by every instance. UpdateMetrics multiplies several of them
    /// in place when the DPI differs from the one last seen, so after a control is created on a
    /// high-DPI screen they hold scaled pixel values.
    /// </summary>
    public static int DefaultRowHeight = 22;

    public static int DefaultIndent = 8;

    public static int DefaultSpacing = 8;

    public static int DefaultMinWidth = 50;

    public static int DefaultScrollBarWidth = 13;

    /// <summary>
    /// Top inset for the tab row in every layout except Large, unless an explicit row height is
    /// set; see GetTopInset.
    /// </summary>
    public static int HeaderHeight = 16;

    /// <summary>
    /// Top inset for the tab row when the layout is ItemLayout.Large.
    /// </summary>
    public static int FooterHeight = 24;

    public static int DefaultCellPadding = 8;

    public static int DefaultTextHeight = 26;

    public static bool AllowSelection = true;

    /// <summary>
    /// Lazily filled image slots: 0 to 15 hold the border images indexed by GetBorderImage's four
    /// flags, 16 holds the expand image, 17 the collapse image and 18 the drawn more-arrow. Entries
    /// are never cleared, so an image loaded at one DPI stays cached.
    /// </summary>
    public static System.Drawing.Image[] ImageCache = new System.Drawing.Image[19];

    /// <summary>
    /// Sixteen resource name suffixes, one for each flag combination GetBorderImage can form.
    /// </summary>
    private static string[] imageNames = new string[] {
        ResourceStrings.GetString(410353859),
        ResourceStrings.GetString(410353843),
        ResourceStrings.GetString(410353837),
        ResourceStrings.GetString(410353823),
        ResourceStrings.GetString(410353800),
        ResourceStrings.GetString(410354552),
        ResourceStrings.GetString(410354538),
        ResourceStrings.GetString(410354500),
        ResourceStrings.GetString(410354481),
        ResourceStrings.GetString(410354465),
        ResourceStrings.GetString(410354451),
        ResourceStrings.GetString(410354445),
        ResourceStrings.GetString(410354686),
        ResourceStrings.GetString(410354670),
        ResourceStrings.GetString(410354648),
        ResourceStrings.GetString(410354634)
    };

    public static System.Drawing.Size ArrowSize = new System.Drawing.Size(12, 12);

    public static System.Drawing.Size ToggleSize = new System.Drawing.Size(15, 15);

    /// <summary>
    /// Base length for the arrow geometry. At 96 DPI it is 4, which makes ArrowBounds (1, 8, 7, 4)
    /// and the more-arrow bitmap 7 by 4 pixels.
    /// </summary>
    internal static int BaseUnit = 4;

    /// <summary>
    /// Side of the triangle TextEditor draws when its text overflows.
    /// </summary>
    internal static int MarkerSize = 6;

    /// <summary>
    /// Computed once from BaseUnit when the type is initialised, and computed again by
    /// UpdateMetrics after BaseUnit is scaled.
    /// </summary>
    internal static System.Drawing.Rectangle ArrowBounds = new System.Drawing.Rectangle(BaseUnit / 4, BaseUnit * 2, 2 * BaseUnit - 1, BaseUnit);

    /// <summary>
    /// The DPI that the static metrics currently match. UpdateMetrics scales by the ratio from
    /// these values, then stores the new DPI.
    /// </summary>
    private static float currentDpiX = 96f;

    private static float currentDpiY = 96f;

    private SectionList sections;

    private bool keyboardEnabled;

    private bool suspendLayout;

    /// <summary>
    /// Tracks whether the scroll bar is shown. Width, offset and painting code read this flag
    /// rather than scrollBar.Visible, which is also false while the control itself is hidden.
    /// </summary>
    internal bool ScrollBarVisible;

    /// <summary>
    /// Nesting depth of SuspendUpdates. While it is above zero, painting, remeasuring and scroll
    /// bar updates from item changes are skipped.
    /// </summary>
    private int updateCount;

    /// <summary>
    /// Index of the item that OnKeyDown is scanning while it looks for the next item to move to.
    /// </summary>
    private int keyIndex;

    /// <summary>
    /// The target chosen on key down. It is applied on key up, and null there means no item should
    /// stay active.
    /// </summary>
    private BarItem pendingKeyItem;

    /// <summary>
    /// Set on key down when an Up or Down move was decided, so that the matching key up applies
    /// pendingKeyItem.
    /// </summary>
    private bool keyPending;

    /// <summary>
    /// Guards OnKeyUp against reentry. Editors forward their KeyUp back to it, and activating an
    /// item can run while a key up is still being handled.
    /// </summary>
    private bool inKeyUp;

    /// <summary>
    /// Number of TabStrip2 items in the collection, kept up to date by OnItemsChanged.
    /// HasPendingItems is true while it is positive, which reserves the tab row.
    /// </summary>
    private int tabCount;

    private bool stretchItems;

    private System.Drawing.Point lastMousePoint;

    private BarItemCollection items;

    internal BarItem ActiveItem;

    private bool enabledState;

    private int selectedSectionIndex;

    private ItemLayout itemLayout;

    private HighlightMode highlightMode;

    private bool showSeparators;

    private bool dragAllowed;

    private Orientation scrollBarAlignment;

    /// <summary>
    /// Clamped by GetSections when the section cache is rebuilt.
    /// </summary>
    internal int CurrentSectionIndex;

    internal bool IsEditing;

    private int contentMargin;

    private int contentPadding;

    private System.Drawing.SolidBrush backBrush;

    private GradientSettings2 background;

    private bool fillEnabled;

    /// <summary>
    /// Scratch list reused by each GetItemBounds call.
    /// </summary>
    private System.Collections.Generic.List<GroupedListControl.ItemSlot> slots;

    private System.Windows.Forms.VScrollBar scrollBar;

    /// <summary>
    /// Scroll value at the last change, so the active editor can be moved by exactly the
    /// difference.
    /// </summary>
    private int lastScrollValue;

    private int contentHeight;

    /// <summary>
    /// Millisecond tick when the current drag gesture started; OnMouseUp uses it to turn the drag
    /// distance into a fling speed.
    /// </summary>
    private uint scrollStartTicks;

    /// <summary>
    /// Millisecond tick of the last mouse move. A gap over 100 ms restarts the gesture in
    /// OnMouseMove and cancels the fling in OnMouseUp.
    /// </summary>
    private uint lastMoveTicks;

    private System.Windows.Forms.Timer scrollTimer;

    private bool isScrolling;

    private bool kineticScroll;

    /// <summary>
    /// Horizontal drag in pixels since the gesture started. Its sign picks the section direction of
    /// a swipe.
    /// </summary>
    private int moveDeltaX;

    /// <summary>
    /// Vertical drag in pixels since the gesture started. After release it becomes the per-tick
    /// fling speed that OnScrollTimerTick applies and decays.
    /// </summary>
    private int moveDeltaY;

    /// <summary>
    /// Pixels of movement, scaled by dpiScale, before a press turns into a scroll or swipe; 16 by
    /// default.
    /// </summary>
    private int dragThreshold;

    private bool horizontalGesture;

    /// <summary>
    /// When not Default, inverts vertical drag and fling scrolling.
    /// </summary>
    private ScrollDirection2 horizontalDirection;

    /// <summary>
    /// When not Default, inverts which way a horizontal swipe moves between sections.
    /// </summary>
    private ScrollDirection2 verticalDirection;

    private System.Windows.Forms.ContextMenu contextMenu;

    private GroupedListControl.XmlLoadCallback loadCallback;

    private ValueConverter converters;

    private BalloonControl hintPopup;

    private ValueChangedHandler itemPressed;

    private ValueChangedHandler itemReleased;

    private ValueChangedHandler itemDragged;

    private ValueChangedHandler itemLeft;

    private ValueChangedHandler itemActivated;

    private ItemPaintHandler itemPainting;

    private System.EventHandler selectionChanged;

    private System.EventHandler scrolled;

    private SelectionChangingHandler selectionChanging;

    private ItemClickHandler itemClicked;

    /// <summary>
    /// Static, so it is shared by all instances. It is set while the item pressed, released,
    /// dragged, left and painting relays run their handlers.
    /// </summary>
    internal static bool IsRaisingEvent = false;

    internal bool IsLoading;

    internal bool IsUpdating;

    private object dataSource;

    private System.Windows.Forms.BindingManagerBase bindingManager;

    private bool isBinding;

    /// <summary>
    /// The item that is currently writing its value or error into the data source. RefreshBindings
    /// skips it so the write is not copied straight back into it.
    /// </summary>
    internal BarItem syncingItem;

    /// <summary>
    /// -1 means the top inset follows the layout's default height; SetExplicitRowHeight turns a
    /// value equal to that default back into -1.
    /// </summary>
    private int explicitRowHeight = -1;

    /// <summary>
    /// While true, painting goes through ThemeManager's shared buffer and this control holds one
    /// ThemeManager reference; SetAutoSizeText and Dispose keep that count in step.
    /// </summary>
    private bool useBuffer = true;

    /// <summary>
    /// Screen DPI divided by 96, measured at construction. Only the drag threshold uses it.
    /// </summary>
    private System.Drawing.SizeF dpiScale = new System.Drawing.SizeF(1f, 1f);

    /// <summary>
    /// The factor from the last ScaleControl call, applied to each editor created afterwards so
    /// that it matches controls created earlier.
    /// </summary>
    private System.Drawing.SizeF scaleFactor = new System.Drawing.SizeF(1f, 1f);

    /// <summary>
    /// Scaled copy of DefaultScrollBarWidth; ScaleControl and ReadControlElement rescale it through
    /// SetScrollBarWidth.
    /// </summary>
    internal int ScrollBarWidth = 13;

    /// <summary>
    /// One editor control per Type, filled by GetOrCreateControl and disposed with the list.
    /// </summary>
    private System.Collections.Hashtable controlCache = new System.Collections.Hashtable(10);

    /// <summary>
    /// Millisecond tick counter from the platform library; GetTicks falls back to the system clock
    /// when this call throws.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint="GetTickCount")]
    private static extern uint GetTickCount();

    /// <summary>
    /// Builds the scroll bar and item collection first, because the DPI probe, the setters and the
    /// event wiring that follow all use them.
    /// </summary>
    public GroupedListControl() {
        this.scrollBar = new System.Windows.Forms.VScrollBar();
        this.items = new BarItemCollection();
        this.items.SetOwner(this);
        this.SetEnabledState(true);
        base.Tag = null;
        System.Drawing.Graphics g = null;
        try {
            try {
                // Any failure while creating the Graphics is swallowed, which leaves dpiScale at 1
                // and the static metrics unchanged.
                g = base.CreateGraphics();
                this.dpiScale = new System.Drawing.SizeF(g.DpiX / 96f, g.DpiY / 96f);
                // Static and idempotent. Only the first instance on a new DPI changes the shared
                // metrics; later instances on the same DPI return at once.
                GroupedListControl.UpdateMetrics(g.DpiX, g.DpiY);
            } catch {
            }
        } finally {
            if (g != null) {
                g.Dispose();
            }
            g = null;
        }
        this.lastMousePoint = new System.Drawing.Point(0, 0);
        this.selectedSectionIndex = 0;
        this.itemLayout = ItemLayout.Default;
        this.highlightMode = HighlightMode.None;
        this.dragAllowed = false;
        this.showSeparators = false;
        this.scrollBarAlignment = Orientation.Bottom;
        this.CurrentSectionIndex = 0;
        this.IsEditing = false;
        base.BackColor = System.Drawing.Color.White;
        this.contentMargin = DefaultMinWidth;
        this.contentPadding = DefaultSpacing;
        this.backBrush = new System.Drawing.SolidBrush(this.BackColor);
        this.background = new GradientSettings2();
        this.background.AddChangedHandler(new System.EventHandler(this.OnBackgroundChanged));
        this.fillEnabled = false;
        // Paired with the RemoveReference in Dispose, because useBuffer starts true.
        ThemeManager.AddReference();
        this.ScrollBarWidth = DefaultScrollBarWidth;
        // Placed against the right edge using the control's size at construction; OnResize and
        // UpdateScrollBar move it again later.
        this.scrollBar.Bounds = new System.Drawing.Rectangle(base.Width - this.ScrollBarWidth, 0, this.ScrollBarWidth, base.Height);
        this.scrollBar.Minimum = 0;
        this.scrollBar.Maximum = 0;
        this.contentHeight = 0;
        this.scrollBar.SmallChange = 20;
        // One page equals the whole control height, until UpdateScrollBar subtracts the tab row
        // inset.
        this.scrollBar.LargeChange = base.Height;
        this.scrollBar.Value = 0;
        this.scrollBar.Visible = false;
        this.lastScrollValue = 0;
        // ActiveItem is already null here, so this makes no call into any item.
        this.SetActiveItem(null);
        this.hintPopup = null;
        this.IsLoading = false;
        this.IsUpdating = false;
        this.scrollBar.ValueChanged += new System.EventHandler(this.OnScrollBarValueChanged);
        this.items.AddChangeHandler(new BarItemEventHandler(this.OnItemsChanged));
        // Creates and caches the ComboBoxHost editor ahead of time, so it is already a child
        // control when an item first asks for it.
        this.GetOrCreateControl(typeof(ComboBoxHost));
        this.scrollTimer = new System.Windows.Forms.Timer();
        this.scrollTimer.Enabled = false;
        // The 50 ms tick matches the 50 ms step that OnMouseUp divides the gesture duration by, so
        // the fling keeps the drag's speed.
        this.scrollTimer.Interval = 50;
        this.scrollTimer.Tick += new System.EventHandler(this.OnScrollTimerTick);
        this.isScrolling = false;
        this.kineticScroll = false;
        this.moveDeltaX = 0;
        this.moveDeltaY = 0;
        this.dragThreshold = 16;
        this.horizontalGesture = false;
        this.horizontalDirection = ScrollDirection2.Default;
        this.verticalDirection = ScrollDirection2.Default;
        this.InitializeComponent();
    }

    /// <summary>
    /// Raises updateCount first, so clearing the items cannot trigger remeasuring or painting while
    /// the state is torn down.
    /// </summary>
    protected override void Dispose(bool disposing) {
        this.SuspendUpdates();
        if (this.scrollTimer != null) {
            this.scrollTimer.Dispose();
        }
        this.scrollTimer = null;
        // Gives back the ThemeManager reference only if this instance still holds one;
        // SetAutoSizeText(false) has already released it otherwise.
        if (this.useBuffer) ThemeManager.RemoveReference();
        this.background = null;
        this.sections = null;
        if (this.items != null) {
            this.items.Clear();
        }
        this.items = null;
        if (this.slots != null) {
            this.slots.Clear();
        }
        this.slots = null;
        // Cached editors and the scroll bar are child controls; they are disposed only on an
        // explicit Dispose, not from a finalizer.
        if (disposing) {
            foreach (System.Windows.Forms.Control control in this.controlCache.Values) {
                control.Dispose();
            }
            this.controlCache.Clear();
            if (this.scrollBar != null) {
                this.scrollBar.Dispose();
            }
            this.scrollBar = null;
        }
        if (disposing && this.components != null) {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Inherit lets the parent container's automatic scaling reach this control through
    /// ScaleControl.
    /// </summary>
    private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
    }

    /// <summary>
    /// Rescales pixel settings by the factor. At a factor of 1.5, padding 8 becomes 12, margin 50
    /// becomes 75 and scroll bar width 13 becomes 19 after truncation. The row height changes only
    /// when it is explicit, because defaults come from the static metrics. Items are scaled and
    /// remeasured before base.ScaleControl runs, and the scroll bar is refreshed after it, with the
    /// new extent.
    /// </summary>
    protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified) {
        this.scaleFactor = factor;
        float xScale = factor.Width;
        float yScale = factor.Height;
        if (xScale != 1d) {
            this.SetContentPadding((int)(this.GetContentPadding() * xScale));
            this.SetContentMargin((int)(this.GetContentMargin() * xScale));
            this.SetScrollBarWidth((int)(this.GetScrollBarWidth() * xScale));
        }
        if (yScale != 1d && this.explicitRowHeight > 0) {
            this.explicitRowHeight = (int)(this.explicitRowHeight * yScale);
        }
        if (xScale != 1d || yScale != 1d) {
            foreach (BarItem item in this.items) {
                item.ScaleTo(xScale, yScale);
            }
            this.contentHeight = this.items.MeasureExtent();
        }
        base.ScaleControl(factor, specified);
        this.UpdateScrollBar(this.contentHeight);
    }

    /// <summary>
    /// The four flags form a 4-bit index: expanded is bit 0, showChildren bit 1, selected bit 2 and
    /// focused bit 3. For example, expanded and selected give 1 | 4 = 5. Each combination is loaded
    /// once and then served from ImageCache.
    /// </summary>
    internal static System.Drawing.Image GetBorderImage(bool expanded, bool showChildren, bool selected, bool focused) {
        int index = 0;
        if (expanded) index |= 1;
        if (showChildren) index |= 2;
        if (selected) index |= 4;
        if (focused) index |= 8;
        System.Drawing.Image img = GroupedListControl.ImageCache[index];
        if (img == null) {
            // The resource id is a shared prefix followed by the suffix for this combination.
            img = GroupedListControl.LoadBitmapResource(ResourceStrings.GetString(410353777) + GroupedListControl.imageNames[index]);
            GroupedListControl.ImageCache[index] = img;
        }
        return img;
    }

    internal static System.Drawing.Image GetExpandImage() {
        System.Drawing.Image img = GroupedListControl.ImageCache[16];
        if (img == null) {
            img = GroupedListControl.LoadBitmapResource(ResourceStrings.GetString(410353752));
            GroupedListControl.ImageCache[16] = img;
        }
        return img;
    }

    internal static System.Drawing.Image GetCollapseImage() {
        System.Drawing.Image img = GroupedListControl.ImageCache[17];
        if (img == null) {
            img = GroupedListControl.LoadBitmapResource(ResourceStrings.GetString(410353687));
            GroupedListControl.ImageCache[17] = img;
        }
        return img;
    }

    /// <summary>
    /// Draws a small filled downward triangle on white instead of loading a resource. At BaseUnit 4
    /// the bitmap is 7 by 4 pixels and the points are (0,0), (3,3) and (6,0). The image is cached
    /// after the first call, so a later BaseUnit change does not resize it.
    /// </summary>
    internal static System.Drawing.Image GetMoreArrowImage() {
        System.Drawing.Image img = GroupedListControl.ImageCache[18];
        if (img == null) {
            img = new System.Drawing.Bitmap((2 * GroupedListControl.BaseUnit - 1), GroupedListControl.BaseUnit);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img);
            g.Clear(System.Drawing.Color.White);
            System.Drawing.Graphics g2 = g;
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            System.Drawing.Point[] points = new System.Drawing.Point[3];
            points[0] = new System.Drawing.Point(0, 0);
            points[1] = new System.Drawing.Point((GroupedListControl.BaseUnit - 1), (GroupedListControl.BaseUnit - 1));
            points[2] = new System.Drawing.Point((2 * GroupedListControl.BaseUnit - 2), 0);
            g2.FillPolygon(brush, points);
            g.Dispose();
            GroupedListControl.ImageCache[18] = img;
        }
        return img;
    }

    private static System.Drawing.Bitmap LoadBitmapResource(string id) {
        System.IO.Stream stream = null;
        System.Drawing.Bitmap bitmap = null;
        System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
        // The hidden resource names read as "", which names no resource.
        stream = id.Length == 0 ? null : asm.GetManifestResourceStream(id);
        // The embedded bitmaps are not in the repo: a missing one is a blank (transparent)
        // placeholder of the toggle size.
        if (stream == null) {
            return new System.Drawing.Bitmap(GroupedListControl.ToggleSize.Width, GroupedListControl.ToggleSize.Height);
        }
        bitmap = new System.Drawing.Bitmap(stream);
        return bitmap;
    }

    /// <summary>
    /// Scales the static metrics by the ratio of the new DPI to the DPI they currently match, so
    /// successive calls build on each other instead of starting again from 96. Going from 96 to 192
    /// gives a ratio of 2: DefaultIndent 8 becomes 16, ArrowSize 12 by 12 becomes 24 by 24, and
    /// BaseUnit 4 becomes 8, which makes ArrowBounds (2, 16, 15, 8). Metrics owned by other item
    /// and editor classes are scaled here too.
    /// </summary>
    private static void UpdateMetrics(float dpiX, float dpiY) {
        if (dpiX == GroupedListControl.currentDpiX && dpiY == GroupedListControl.currentDpiY) {
            return ;
        }
        float scaleX = dpiX / GroupedListControl.currentDpiX;
        float scaleY = dpiY / GroupedListControl.currentDpiY;
        GroupedListControl.DefaultIndent = (int)(scaleX * GroupedListControl.DefaultIndent);
        GroupedListControl.DefaultCellPadding = (int)(scaleX * GroupedListControl.DefaultCellPadding);
        // Scaled by the horizontal ratio, as is arrowHeight below.
        GroupedListControl.DefaultTextHeight = (int)(scaleX * GroupedListControl.DefaultTextHeight);
        GroupedListControl.ArrowSize.Width = (int)(scaleX * GroupedListControl.ArrowSize.Width);
        GroupedListControl.ArrowSize.Height = (int)(scaleY * GroupedListControl.ArrowSize.Height);
        GroupedListControl.ToggleSize.Width = (int)(scaleX * GroupedListControl.ToggleSize.Width);
        GroupedListControl.ToggleSize.Height = (int)(scaleY * GroupedListControl.ToggleSize.Height);
        EllipsisPropertyItem.ButtonWidth = (int)(scaleX * EllipsisPropertyItem.ButtonWidth);
        CheckBox.BoxWidth = (int)(scaleX * CheckBox.BoxWidth);
        CheckBox.BoxHeight = (int)(scaleY * CheckBox.BoxHeight);
        // Set from a base of 90 times the ratio, not from its current value.
        DateTimeCell.defaultWidth = (int)(scaleX * 90f);
        ListLookupEditor.arrowHeight = (int)(scaleX * ListLookupEditor.arrowHeight);
        GroupedListControl.HeaderHeight = (int)(scaleY * GroupedListControl.HeaderHeight);
        GroupedListControl.FooterHeight = (int)(scaleY * GroupedListControl.FooterHeight);
        CalendarHost.CellMetrics.CellSpacing.Width = (int)(scaleX * CalendarHost.CellMetrics.CellSpacing.Width);
        CalendarHost.CellMetrics.CellSpacing.Height = (int)(scaleY * CalendarHost.CellMetrics.CellSpacing.Height);
        CalendarHost.CellMetrics.TitleWidth = (int)(scaleX * CalendarHost.CellMetrics.TitleWidth);
        // Lines are 2 pixels wide whenever the horizontal ratio grows, and 1 otherwise.
        if (scaleX > 1f) {
            DisplaySettings.LineWidth = 2;
        } else {
            DisplaySettings.LineWidth = 1;
        }
        GroupedListControl.BaseUnit = (int)(scaleX * GroupedListControl.BaseUnit);
        GroupedListControl.ArrowBounds = new System.Drawing.Rectangle(GroupedListControl.BaseUnit / 4, GroupedListControl.BaseUnit * 2, 2 * GroupedListControl.BaseUnit - 1, GroupedListControl.BaseUnit);
        // Recording the new DPI makes the next call with the same values return at once.
        GroupedListControl.currentDpiX = dpiX;
        GroupedListControl.currentDpiY = dpiY;
    }

    public BarItemCollection GetItems() {
        return this.items;
    }

    public int GetContentMargin() {
        return this.contentMargin;
    }

    /// <summary>
    /// Zero or negative values store 0. Update repaints at once rather than waiting for the queued
    /// paint.
    /// </summary>
    public void SetContentMargin(int value) {
        if (value > 0) {
            this.contentMargin = value;
        } else {
            this.contentMargin = 0;
        }
        base.Invalidate();
        base.Update();
    }

    public int GetContentPadding() {
        return this.contentPadding;
    }

    /// <summary>
    /// Stored without clamping, and repainted only when the queued paint runs.
    /// </summary>
    public void SetContentPadding(int value) {
        this.contentPadding = value;
        base.Invalidate();
    }

    public bool HasBorder() {
        return base.BorderStyle != System.Windows.Forms.BorderStyle.None;
    }

    public void SetBorder(bool value) {
        base.BorderStyle = value ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.None;
    }

    /// <summary>
    /// Replacing the colour rebuilds the background brush and pushes the colour to every item.
    /// Setting the same colour again does nothing.
    /// </summary>
    [System.ComponentModel.DefaultValue("White")]
    public override System.Drawing.Color BackColor {
        get {
            return base.BackColor;
        }
        set {
            if (value != base.BackColor) {
                this.backBrush = new System.Drawing.SolidBrush(value);
                base.BackColor = value;
                foreach (BarItem item in this.GetItems()) {
                    item.SetBackColor(value);
                }
            }
        }
    }

    /// <summary>
    /// Pushes a new text colour to every item; setting an equal colour does nothing.
    /// </summary>
    [System.ComponentModel.DefaultValue("ControlText")]
    public override System.Drawing.Color ForeColor {
        get {
            return base.ForeColor;
        }
        set {
            if (value != base.ForeColor) {
                base.ForeColor = value;
                foreach (BarItem item in this.GetItems()) {
                    item.SetForeColor(value);
                }
            }
        }
    }

    private void OnBackgroundChanged(object sender, System.EventArgs e) {
        base.Invalidate();
    }

    public GradientSettings2 GetBackground() {
        return this.background;
    }

    /// <summary>
    /// Moves the change handler from the old settings object to the new one, so only the current
    /// settings trigger repaints.
    /// </summary>
    public void SetBackground(GradientSettings2 value) {
        if (this.background != value) {
            this.background.RemoveChangedHandler(new System.EventHandler(this.OnBackgroundChanged));
            this.background = value;
            this.background.AddChangedHandler(new System.EventHandler(this.OnBackgroundChanged));
        }
        base.Invalidate();
    }

    /// <summary>
    /// Serialized only when the settings differ from white to white with a vertical fill. Colours
    /// are compared by ARGB value, so a named colour and an equal literal count as the same.
    /// </summary>
    protected bool ShouldSerializeBackground() {
        System.Drawing.Color startColor = this.background.GetStartColor();
        return startColor.ToArgb() != System.Drawing.Color.White.ToArgb() || this.background.GetEndColor().ToArgb() != System.Drawing.Color.White.ToArgb() || this.background.GetFillDirection() != Renvaren.Controls.DetailView.FillDirection.Vertical;
    }

    public bool IsFillEnabled() {
        return this.fillEnabled;
    }

    public void SetFillEnabled(bool value) {
        if (this.fillEnabled != value) {
            this.fillEnabled = value;
            base.Invalidate();
        }
    }

    public bool IsEnabledState() {
        return this.enabledState;
    }

    public void SetEnabledState(bool value) {
        this.enabledState = value;
    }

    /// <summary>
    /// Despite its name, it collects items whose error text is non-empty, into a new list on each
    /// call. It returns an empty list once the items have been released by Dispose.
    /// </summary>
    public System.Collections.IList GetVisibleItems() {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        if (this.GetItems() == null) {
            return list;
        }
        foreach (BarItem item in this.GetItems()) {
            if (item.GetErrorText() != null && item.GetErrorText() != string.Empty) {
                list.Add(item);
            }
        }
        return list;
    }

    public BarItem GetActiveItem() {
        return this.ActiveItem;
    }

    /// <summary>
    /// Deactivates the old item first. If its editor had the focus, the focus goes back to the list
    /// so that it does not stay in the deactivated editor. If the new item lies outside the current
    /// section, the section that contains it is selected. That selection can be cancelled by a
    /// SelectionChanging handler, and the item is activated either way.
    /// </summary>
    public void SetActiveItem(BarItem value) {
        if (this.ActiveItem != value) {
            if (this.ActiveItem != null) {
                bool focused = this.ActiveItem.HasFocus();
                this.ActiveItem.Deactivate();
                if (focused) {
                    base.Focus();
                }
                base.Invalidate();
            }
            this.ActiveItem = value;
            if (this.ActiveItem != null) {
                if (!this.GetCurrentSection().Contains(this.ActiveItem)) {
                    for (int count = this.GetSectionCount(), j = 0; j < count; j++) {
                        if (this.GetSections().GetAt(j).Contains(this.ActiveItem)) {
                            this.SelectSection(j);
                            break;
                        }
                    }
                }
                this.ActiveItem.Activate();
            }
        }
    }

    public int GetScrollBarWidth() {
        return this.ScrollBarWidth;
    }

    /// <summary>
    /// The scroll bar is moved as well as resized, so that it stays against the right edge.
    /// </summary>
    public void SetScrollBarWidth(int value) {
        if (this.ScrollBarWidth != value) {
            this.ScrollBarWidth = value;
            this.scrollBar.Width = value;
            this.scrollBar.Left = base.Width - value;
        }
    }

    /// <summary>
    /// Built lazily and cached until OnItemsChanged clears the cache on any add or remove. Each
    /// TabStrip2 at index i closes a section built from the current start and i, and the next
    /// section starts at i + 1. For items [A, B, T1, C, T2], that gives (0, 2) and (3, 4). With no
    /// TabStrip2 at all, a single (0, -1) section is used.
    /// </summary>
    public SectionList GetSections() {
        if (this.items == null) {
            return null;
        }
        if (this.sections == null) {
            int start = 0;
            int count = this.items.Count;
            System.Collections.ArrayList sectionList = new System.Collections.ArrayList();
            for (int i = 0; i < count; i++) {
                if (this.items.GetAt(i) is TabStrip2) {
                    sectionList.Add(new BarItemList(this, start, i));
                    start = i + 1;
                }
            }
            if (sectionList.Count < 1) {
                sectionList.Add(new BarItemList(this, 0, -1));
            }
            this.sections = new SectionList((BarItemList[])sectionList.ToArray(typeof(BarItemList)));
            // Clamps stored indices that now point past the rebuilt list. GetCurrentSection clamps
            // again on every read.
            if (this.GetSelectedSectionIndex() > this.sections.Count) {
                this.SelectSection(this.sections.Count - 1);
            }
            if (this.CurrentSectionIndex > this.sections.Count) {
                this.CurrentSectionIndex = this.sections.Count - 1;
            }
        }
        return this.sections;
    }

    /// <summary>
    /// Clamps the stored index into 0 to Count - 1 and writes it back directly, without raising any
    /// selection events.
    /// </summary>
    public BarItemList GetCurrentSection() {
        SectionList list = this.GetSections();
        if (list == null) {
            return null;
        }
        if (this.GetSelectedSectionIndex() < 0) {
            this.selectedSectionIndex = 0;
        } else if (this.GetSelectedSectionIndex() >= list.Count) {
            this.selectedSectionIndex = list.Count - 1;
        }
        return list.GetAt(this.GetSelectedSectionIndex());
    }

    public void SetCurrentSection(BarItemList value) {
        if (value != null) {
            this.SelectSection(value.GetIndex());
        }
    }

    public int GetSelectedSectionIndex() {
        return this.selectedSectionIndex;
    }

    /// <summary>
    /// Ignores the current index and anything outside 0 to GetSectionCount() - 1. Handlers can
    /// cancel the change through SelectionChanging. If the active item was the old section's tab
    /// strip, the new section's tab strip becomes active. The extent is then remeasured, because
    /// the content changes with the section.
    /// </summary>
    public void SelectSection(int value) {
        if (value != this.selectedSectionIndex && value >= 0 && value < this.GetSectionCount()) {
            IndexChangingEventArgs changing = new IndexChangingEventArgs(this.selectedSectionIndex, value);
            this.RaiseSelectionChanging(changing);
            if (!changing.Cancel) {
                bool followTab = this.GetActiveItem() == this.GetCurrentSection().GetSingle();
                this.selectedSectionIndex = value;
                if (followTab) {
                    this.SetActiveItem(this.GetCurrentSection().GetSingle());
                }
                this.contentHeight = this.items.MeasureExtent();
                this.UpdateScrollBar(this.contentHeight);
                base.Invalidate();
                this.RaiseSelectionChanged(System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Several sections are always counted. A single section counts only when it has a tab strip,
    /// so a list without tabs reports 0. Layout code uses that 0 to drop the top inset.
    /// </summary>
    public int GetSectionCount() {
        if (this.GetSections() == null) {
            return 0;
        }
        int sectionCount = this.GetSections().Count;
        if (sectionCount > 1) {
            return sectionCount;
        }
        if (this.GetSections().GetAt(0).GetSingle() == null) {
            return 0;
        }
        return sectionCount;
    }

    public ItemLayout GetItemLayout() {
        return this.itemLayout;
    }

    /// <summary>
    /// The active editor is closed because its geometry depends on the layout.
    /// </summary>
    public void SetItemLayout(ItemLayout value) {
        if (this.itemLayout != value) {
            this.itemLayout = value;
            this.ClearActiveItem();
            this.UpdateScrollBar(this.contentHeight);
            base.Invalidate();
        }
    }

    protected bool ShouldSerializeItemLayout() {
        return this.itemLayout != ItemLayout.Default;
    }

    public HighlightMode GetHighlightMode() {
        return this.highlightMode;
    }

    public void SetHighlightMode(HighlightMode value) {
        if (this.highlightMode != value) {
            this.highlightMode = value;
            base.Invalidate();
        }
    }

    protected bool ShouldSerializeHighlightMode() {
        return this.highlightMode != HighlightMode.None;
    }

    public Orientation GetScrollBarAlignment() {
        return this.scrollBarAlignment;
    }

    public void SetScrollBarAlignment(Orientation value) {
        if (this.scrollBarAlignment != value) {
            this.scrollBarAlignment = value;
            this.UpdateScrollBar(this.contentHeight);
            base.Invalidate();
        }
    }

    protected bool ShouldSerializeScrollBarAlignment() {
        return this.scrollBarAlignment != Orientation.Bottom;
    }

    public bool IsDragAllowed() {
        return this.dragAllowed;
    }

    public void SetDragAllowed(bool value) {
        if (value != this.dragAllowed) {
            this.dragAllowed = value;
            base.Invalidate();
        }
    }

    public bool GetShowSeparators() {
        return this.showSeparators;
    }

    public void SetShowSeparators(bool value) {
        if (value != this.showSeparators) {
            this.showSeparators = value;
            base.Invalidate();
        }
    }

    internal System.Drawing.Point GetLastMousePoint() {
        return this.lastMousePoint;
    }

    public bool GetKeyboardEnabled() {
        return this.keyboardEnabled;
    }

    public void SetKeyboardEnabled(bool value) {
        this.keyboardEnabled = value;
    }

    public bool IsSuspendLayout() {
        return this.suspendLayout;
    }

    public void SetSuspendLayout(bool value) {
        this.suspendLayout = value;
    }

    public bool GetAutoSizeText() {
        return this.useBuffer;
    }

    public void SetAutoSizeText(bool value) {
        if (this.useBuffer != value) {
            this.useBuffer = value;
            if (value) {
                ThemeManager.AddReference();
            } else {
                ThemeManager.RemoveReference();
            }
            base.Invalidate();
        }
    }

    public bool GetStretchItems() {
        return this.stretchItems;
    }

    public void SetStretchItems(bool value) {
        if (this.stretchItems != value) {
            this.stretchItems = value;
        }
    }

    public bool IsKineticScrollEnabled() {
        return this.kineticScroll;
    }

    public void SetKineticScrollEnabled(bool value) {
        this.kineticScroll = value;
    }

    public int GetDragThreshold() {
        return this.dragThreshold;
    }

    public void SetDragThreshold(int value) {
        this.dragThreshold = value;
    }

    public ScrollDirection2 GetHorizontalDirection() {
        return this.horizontalDirection;
    }

    public void SetHorizontalDirection(ScrollDirection2 value) {
        this.horizontalDirection = value;
    }

    protected bool ShouldSerializeHorizontalDirection() {
        return this.horizontalDirection != ScrollDirection2.Default;
    }

    public ScrollDirection2 GetVerticalDirection() {
        return this.verticalDirection;
    }

    public void SetVerticalDirection(ScrollDirection2 value) {
        this.verticalDirection = value;
    }

    protected bool ShouldSerializeVerticalDirection() {
        return this.verticalDirection != ScrollDirection2.Default;
    }

    /// <summary>
    /// Sets an absolute scroll position, clamped to 0 through Maximum - LargeChange, and returns
    /// how far the request was clipped. With Maximum 500 and LargeChange 200, ScrollBy(350) sets
    /// 300 and returns 50, and ScrollBy(-20) sets 0 and returns -20.
    /// </summary>
    public int ScrollBy(int nrOfPixels) {
        int tmp = nrOfPixels;
        if (nrOfPixels < 0) {
            nrOfPixels = 0;
        }
        if (nrOfPixels > this.scrollBar.Maximum - this.scrollBar.LargeChange) {
            nrOfPixels = this.scrollBar.Maximum - this.scrollBar.LargeChange;
        }
        this.scrollBar.Value = nrOfPixels;
        return tmp - nrOfPixels;
    }

    /// <summary>
    /// Reports 0 while the bar is hidden; UpdateScrollBar also resets the value to 0 when it hides
    /// the bar.
    /// </summary>
    public int GetScrollOffset() {
        if (!this.ScrollBarVisible) {
            return 0;
        }
        return this.scrollBar.Value;
    }

    /// <summary>
    /// Width that is left for items once a visible scroll bar is taken off the right edge.
    /// </summary>
    public int GetItemAreaWidth() {
        return base.Width - (this.ScrollBarVisible ? this.ScrollBarWidth : 0);
    }

    /// <summary>
    /// Height of the tab row. It is -1 when the current section has no tab strip, so callers guard
    /// with GetSectionCount or HasPendingItems before subtracting it. An explicit height wins;
    /// otherwise Large uses FooterHeight and every other layout uses HeaderHeight.
    /// </summary>
    public int GetTopInset() {
        if (this.GetCurrentSection() == null || this.GetCurrentSection().GetSingle() == null) {
            return -1;
        }
        if (this.explicitRowHeight >= 0) {
            return this.explicitRowHeight;
        }
        switch (this.itemLayout) {
            case ItemLayout.Large:
            return GroupedListControl.FooterHeight;
            default:
            return GroupedListControl.HeaderHeight;
        }
    }

    /// <summary>
    /// A value equal to the layout's default is stored as -1, so it keeps following the default and
    /// later DPI changes. With layout Large and FooterHeight 24, SetExplicitRowHeight(24) stores
    /// -1.
    /// </summary>
    public void SetExplicitRowHeight(int height) {
        if (height == GroupedListControl.FooterHeight && this.itemLayout == ItemLayout.Large) {
            height = -1;
        } else if (height == GroupedListControl.HeaderHeight) {
            if (this.itemLayout == ItemLayout.Default || this.itemLayout == ItemLayout.Compact) {
                height = -1;
            }
        }
        this.explicitRowHeight = height;
        this.ClearActiveItem();
        this.UpdateScrollBar(this.contentHeight);
        base.Invalidate();
    }

    internal bool HasExplicitRowHeight() {
        return this.explicitRowHeight >= 0;
    }

    public override System.Windows.Forms.ContextMenu ContextMenu {
        get {
            return this.contextMenu;
        }
        set {
            this.contextMenu = value;
        }
    }

    public void ClearActiveItem() {
        this.SetActiveItem(null);
    }

    /// <summary>
    /// Turns the enabled state off while the error texts are cleared, then restores its previous
    /// value.
    /// </summary>
    public void ResetItemText() {
        bool enabled = this.IsEnabledState();
        this.SetEnabledState(false);
        foreach (BarItem item in this.GetItems()) {
            item.SetErrorText(null);
        }
        this.SetEnabledState(enabled);
        base.Invalidate();
    }

    public void ResetItems() {
        this.ResetItemStates(false);
    }

    /// <summary>
    /// TabStrip2 items with no DataMember are skipped. For the rest, &amp;&amp; binds before ||, so
    /// an item is cleared when it has a DataMember, or when force is false and its exact type is
    /// not BarItem. With force true, only bound items are cleared; with force false, any BarItem
    /// subclass is cleared as well. The type checks are exact, so subclasses of TabStrip2 are not
    /// skipped.
    /// </summary>
    public void ResetItemStates(bool force) {
        this.SetActiveItem(null);
        foreach (BarItem item in this.items) {
            if (item.GetType() != typeof(TabStrip2) || item.GetDataMember() != string.Empty) {
                if (!force && item.GetType() != typeof(BarItem) || item.GetDataMember() != string.Empty) {
                    item.ClearValue();
                }
            }
        }
    }

    public bool IsScrollBarVisible() {
        return this.ScrollBarVisible;
    }

    /// <summary>
    /// Sizes the bar to the control height minus the tab row when tabs exist, and moves it below
    /// the row when tabs are aligned to the top. Maximum becomes the content extent and LargeChange
    /// the visible height. With height 300, inset 16 and extent 500, LargeChange is 284, the bar
    /// shows, and it scrolls from 0 to 216. Any exception is swallowed, so resize and item-change
    /// callers never fail here.
    /// </summary>
    internal void UpdateScrollBar(int extent) {
        try {
            this.scrollBar.Width = this.ScrollBarWidth;
            this.scrollBar.Height = base.Height - (this.GetSectionCount() == 0 ? 0 : this.GetTopInset());
            this.scrollBar.Left = base.Width - this.ScrollBarWidth;
            if (this.GetScrollBarAlignment() == Orientation.Top) {
                this.scrollBar.Top = this.GetTopInset();
            } else {
                this.scrollBar.Top = 0;
            }
            // Setting Maximum or LargeChange can clamp Value. The value is saved beforehand so
            // that a clamp still moves the editor and raises Scrolled.
            this.lastScrollValue = this.scrollBar.Value;
            this.scrollBar.Maximum = extent;
            this.scrollBar.SmallChange = 20;
            int visibleHeight = base.Height - (this.GetSectionCount() == 0 ? 0 : this.GetTopInset());
            this.scrollBar.LargeChange = visibleHeight > 0 ? visibleHeight : 0;
            // The bar is needed only when the content is taller than one page. Its visibility
            // changes the item width, so the active editor is resized.
            if (this.scrollBar.Maximum > this.scrollBar.LargeChange) {
                if (!this.ScrollBarVisible) {
                    this.ScrollBarVisible = true;
                    this.scrollBar.Show();
                    this.NotifyActiveItemScroll();
                }
                if (this.lastScrollValue != this.scrollBar.Value) {
                    this.OnScrollBarValueChanged(this, new System.EventArgs());
                }
            } else {
                if (this.ScrollBarVisible) {
                    this.ScrollBarVisible = false;
                    this.scrollBar.Hide();
                    this.NotifyActiveItemScroll();
                }
                // Content fits, so the view returns to the top, and the change handler runs even
                // if the value was already 0.
                this.scrollBar.Value = 0;
                this.OnScrollBarValueChanged(this, new System.EventArgs());
            }
        } catch (System.Exception) {
        }
    }

    /// <summary>
    /// Passes the current item area width to the active item's editor after the scroll bar appears
    /// or disappears.
    /// </summary>
    internal void NotifyActiveItemScroll() {
        if (this.ActiveItem != null) {
            this.ActiveItem.AdjustEditorSize(this.GetItemAreaWidth());
        }
    }

    /// <summary>
    /// A point in the tab row returns the section's tab strip: below bottom for Bottom alignment,
    /// or above the inset for Top. Otherwise the current section's active items are walked. A
    /// selectable item after the first starts a new row, lower by the tallest item of the previous
    /// row; non-selectable items share their row. GetItemBounds supplies the horizontal range. The
    /// walk stops once rows pass the bottom, and returns null when nothing matches.
    /// </summary>
    public ItemChangedEventArgs HitTest(System.Drawing.Point point) {
        int bottom = base.Height - this.GetTopInset();
        if (this.HasPendingItems()) {
            if (this.GetScrollBarAlignment() == Orientation.Bottom && point.Y > bottom || this.GetScrollBarAlignment() == Orientation.Top && point.Y < this.GetTopInset()) {
                return new ItemChangedEventArgs(this.GetCurrentSection().GetSingle(), this.GetCurrentSection().GetSingle().GetIndex(), this.GetCurrentSection().GetSingle().GetName());
            }
        }
        if (this.GetScrollBarAlignment() == Orientation.Top) {
            point.Y -= this.GetTopInset();
        }
        int y = -this.scrollBar.Value;
        int rowHeight = 0;
        for (int i = 0; i < this.GetCurrentSection().Count; i++) {
            BarItem item = this.GetCurrentSection().GetItem(i);
            if (item.IsActive()) {
                if (i != 0 && item.IsSelectable()) {
                    y += rowHeight;
                    rowHeight = 0;
                }
                rowHeight = System.Math.Max(rowHeight, item.GetHeight());
                if (y > bottom) {
                    break;
                }
                System.Drawing.Point bounds = this.GetItemBounds(item);
                if (y < point.Y && y + item.GetHeight() >= point.Y && point.X >= bounds.X && point.X < bounds.X + bounds.Y) {
                    return new ItemChangedEventArgs(item, item.GetIndex(), item.GetName());
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Moves to another section, skipping sections whose tab strip is inactive. It moves forward
    /// normally and backward when drag is allowed. At either end it leaves the selection unchanged.
    /// For sections 0 to 3, current 1, with section 2's tab inactive, it lands on 3.
    /// </summary>
    public void MoveToNextItem() {
        int id = this.GetCurrentSection().GetIndex();
        BarItemList section;
        do {
            section = null;
            id += this.IsDragAllowed() ? -1 : 1;
            if (id < 0 || id >= this.GetSections().Count) {
                break;
            }
            section = this.GetSections().GetAt(id);
        } while (section != null && (section.GetSingle() != null && !section.GetSingle().IsActive()));
        if (section != null) {
            this.ClearActiveItem();
            // Switches only if the active item was really released; SetActiveItem(null) can change
            // state through Deactivate.
            if (this.GetActiveItem() == null) {
                this.SetCurrentSection(section);
            }
        }
    }

    /// <summary>
    /// Mirror of MoveToNextItem: backward normally and forward when drag is allowed, skipping
    /// sections whose tab strip is inactive.
    /// </summary>
    public void MoveToPreviousItem() {
        int id = this.GetCurrentSection().GetIndex();
        BarItemList section;
        do {
            section = null;
            id += this.IsDragAllowed() ? 1 : -1;
            if (id < 0 || id >= this.GetSections().Count) {
                break;
            }
            section = this.GetSections().GetAt(id);
        } while (section != null && (section.GetSingle() != null && !section.GetSingle().IsActive()));
        if (section != null) {
            this.ClearActiveItem();
            if (this.GetActiveItem() == null) {
                this.SetCurrentSection(section);
            }
        }
    }

    /// <summary>
    /// The scroll bar joins Controls only when the list gets a parent, and keeps the visibility
    /// already decided for it.
    /// </summary>
    protected override void OnParentChanged(System.EventArgs e) {
        base.OnParentChanged(e);
        if (this.scrollBar != null && !base.Controls.Contains(this.scrollBar)) {
            this.scrollBar.Visible = this.ScrollBarVisible;
            base.Controls.Add(this.scrollBar);
        }
    }

    /// <summary>
    /// Calls nest: each SuspendUpdates needs one ResumeUpdates.
    /// </summary>
    public void SuspendUpdates() {
        this.updateCount++;
    }

    /// <summary>
    /// The counter never drops below zero. Every call that leaves it at zero remeasures and
    /// repaints, even without a matching suspend.
    /// </summary>
    public void ResumeUpdates() {
        if (this.updateCount > 0) {
            this.updateCount--;
        }
        if (this.updateCount <= 0) {
            this.UpdateLayout(true, 0);
        }
    }

    /// <summary>
    /// Nothing is drawn while updates are suspended. With useBuffer, the whole control is drawn
    /// into ThemeManager's shared buffer, sized to this control, and then copied in one step.
    /// </summary>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
        if (this.updateCount <= 0) {
            if (this.useBuffer) {
                this.DrawContent(ThemeManager.GetBufferGraphics(base.Width, base.Height));
                e.Graphics.DrawImage(ThemeManager.GetBufferImage(base.Width, base.Height), 0, 0);
                return;
            }
            this.DrawContent(e.Graphics);
        }
    }

    /// <summary>
    /// Fills the whole area with the back colour or the gradient, then paints the items shifted up
    /// by the scroll value. They are clipped to the width minus the scroll bar and the height minus
    /// the tab row.
    /// </summary>
    private void DrawContent(System.Drawing.Graphics dc) {
        int yOffset = -this.scrollBar.Value;
        int w = base.Width;
        int h = base.Height;
        if (!this.fillEnabled) {
            dc.FillRectangle(this.backBrush, 0, 0, w, h);
        } else {
            int y = 0;
            int height = h;
            // With tab strips present, the gradient leaves out the tab row, at the top or bottom
            // according to the alignment. The full bounds are still passed as the range the
            // gradient spans.
            if (this.HasPendingItems()) {
                if (this.GetScrollBarAlignment() == Orientation.Top) {
                    y = this.GetTopInset();
                }
                height -= this.GetTopInset();
            }
            System.Drawing.Rectangle rectFill = new System.Drawing.Rectangle(0, y, w, height);
            System.Drawing.Rectangle rectTest = new System.Drawing.Rectangle(0, 0, w, h);
            DirectionalGradientPainter.FillGradientRange(dc, rectFill, rectTest, this.background);
        }
        this.items.Paint(dc, yOffset, w - (this.ScrollBarVisible ? this.ScrollBarWidth : 0), h - (this.GetSectionCount() == 0 ? 0 : this.GetTopInset()));
    }

    /// <summary>
    /// Left empty so the background is not erased separately; DrawContent fills every pixel itself.
    /// </summary>
    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e) {
    }

    /// <summary>
    /// Lets other code feed a mouse press through the same path as a real one.
    /// </summary>
    public void RaiseMouseDown(System.Windows.Forms.MouseEventArgs e) {
        this.OnMouseDown(e);
    }

    /// <summary>
    /// Records the press point for OnClick and the drag code, and routes the press to the items.
    /// The vertical offset includes the tab row only when tabs are aligned to the top.
    /// </summary>
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
        base.OnMouseDown(e);
        this.lastMousePoint.X = e.X;
        this.lastMousePoint.Y = e.Y;
        int yOffset = -this.scrollBar.Value;
        yOffset += this.GetScrollBarAlignment() == Orientation.Bottom ? 0 : this.GetTopInset();
        int mouseDownHeight = base.Height - (this.GetSectionCount() == 0 || this.GetScrollBarAlignment() == Orientation.Top ? 0 : this.GetTopInset());
        this.items.RouteMouse(yOffset, e, this.GetItemAreaWidth(), mouseDownHeight, true);
        // A new press stops any running fling and starts timing a fresh gesture.
        if (this.kineticScroll) {
            this.scrollTimer.Enabled = false;
            this.moveDeltaX = 0;
            this.moveDeltaY = 0;
            this.horizontalGesture = false;
            this.scrollStartTicks = this.GetTicks();
            this.lastMoveTicks = this.scrollStartTicks;
        }
        // While a hint balloon is showing, no menu opens. A right click or a recognised
        // press-and-hold gesture opens the context menu; failures there are ignored.
        if (this.hintPopup == null || !this.hintPopup.Visible) {
            try {
                if (this.contextMenu != null) {
                    if (e.Button == System.Windows.Forms.MouseButtons.Right || GestureRecognizer.IsGesture(base.Handle, e.X, e.Y)) {
                        this.contextMenu.Show(this, this.lastMousePoint);
                    }
                }
            } catch {
            }
        }
    }

    /// <summary>
    /// A release first hides a visible hint and does nothing more for the gesture. Otherwise, a
    /// kinetic drag ends as a section swipe or a fling, and the release is then routed to the
    /// items. ObjectDisposedException is ignored because handlers can dispose the control.
    /// </summary>
    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) {
        base.OnMouseUp(e);
        try {
            this.lastMousePoint.X = e.X;
            this.lastMousePoint.Y = e.Y;
            if (this.hintPopup != null && this.hintPopup.Visible) {
                this.hintPopup.Visible = false;
            } else if (this.kineticScroll && this.isScrolling) {
                // A pause of over 100 ms before release means the finger stopped, so the fling
                // speed is dropped.
                if (this.GetTicks() - this.lastMoveTicks > 100u) {
                    this.moveDeltaY = 0;
                }
                if (this.horizontalGesture) {
                    this.horizontalGesture = false;
                    // A rightward swipe has a positive X drag. ItemClicked handlers get a
                    // ViewOptions and can claim the swipe. Otherwise the swipe goes to the
                    // previous section, or to the next one when verticalDirection is not Default.
                    if (this.moveDeltaX > 0) {
                        ViewOptions options = ViewOptions.CreateAlternate();
                        this.RaiseItemClicked(options);
                        if (!options.IsActive()) {
                            if (this.verticalDirection == ScrollDirection2.Default) {
                                this.MoveToPreviousItem();
                            } else {
                                this.MoveToNextItem();
                            }
                        }
                    } else {
                        ViewOptions options = ViewOptions.CreateAlternate();
                        this.RaiseItemClicked(options);
                        if (!options.IsActive()) {
                            if (this.verticalDirection == ScrollDirection2.Default) {
                                this.MoveToNextItem();
                            } else {
                                this.MoveToPreviousItem();
                            }
                        }
                    }
                } else {
                    // Converts the total drag into pixels per 50 ms timer tick. 300 pixels over
                    // 250 ms gives 5 steps and a speed of 60. A drag shorter than 50 ms keeps the
                    // whole distance as its speed.
                    uint steps = (this.GetTicks() - this.scrollStartTicks) / 50u;
                    if (steps > 0u) {
                        this.moveDeltaY /= (int)steps;
                    }
                    this.scrollTimer.Enabled = true;
                }
                this.isScrolling = false;
            }
            int yOffset = -this.scrollBar.Value;
            yOffset += this.GetScrollBarAlignment() == Orientation.Bottom ? 0 : this.GetTopInset();
            int mouseUpHeight = base.Height - (this.GetSectionCount() == 0 || this.GetScrollBarAlignment() == Orientation.Top ? 0 : this.GetTopInset());
            this.items.RouteMouse(yOffset, e, this.GetItemAreaWidth(), mouseUpHeight, false);
        } catch (System.ObjectDisposedException) {
        }
    }

    /// <summary>
    /// Only a kinetic list reacts, and not in the designer. Identical positions are skipped, and
    /// movement is ignored while a hint shows. The movement is added to the gesture totals. A pause
    /// of over 100 ms restarts the gesture, so only recent motion counts.
    /// </summary>
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
        base.OnMouseMove(e);
        if (this.kineticScroll) {
            if (this.Site == null || !this.Site.DesignMode) {
                if (e.Y == this.lastMousePoint.Y && e.X == this.lastMousePoint.X) {
                    return ;
                }
                int ydiff = e.Y - this.lastMousePoint.Y;
                int xdiff = e.X - this.lastMousePoint.X;
                this.lastMousePoint.X = e.X;
                this.lastMousePoint.Y = e.Y;
                if (this.hintPopup != null && this.hintPopup.Visible) {
                    return ;
                }
                this.moveDeltaY += ydiff;
                this.moveDeltaX += xdiff;
                if (this.GetTicks() - this.lastMoveTicks > 100u) {
                    this.moveDeltaX = 0;
                    this.moveDeltaY = 0;
                    this.scrollStartTicks = this.GetTicks();
                    this.lastMoveTicks = this.scrollStartTicks;
                } else {
                    this.lastMoveTicks = this.GetTicks();
                }
                float xScale = this.dpiScale.Width;
                float yScale = this.dpiScale.Height;
                // Below the scaled threshold on both axes nothing happens yet. Once scrolling has
                // started, it continues until mouse up.
                if (!this.isScrolling && System.Math.Abs(this.moveDeltaY) < (int)(this.dragThreshold * xScale) && System.Math.Abs(this.moveDeltaX) < (int)(this.dragThreshold * yScale)) {
                    return ;
                }
                // Whichever axis has the larger total decides the gesture again on each move; only
                // vertical gestures scroll.
                if (System.Math.Abs(this.moveDeltaX) > System.Math.Abs(this.moveDeltaY)) {
                    this.horizontalGesture = true;
                } else {
                    this.horizontalGesture = false;
                }
                this.isScrolling = true;
                if (this.scrollBar != null && !this.horizontalGesture) {
                    // Content follows the finger, so dragging down 10 pixels from value 100 gives
                    // 90. The value is clamped to Minimum through Maximum - LargeChange.
                    int scrollValue = this.scrollBar.Value - (this.horizontalDirection == ScrollDirection2.Default ? ydiff : -ydiff);
                    this.scrollBar.Value = System.Math.Max(System.Math.Min(scrollValue, this.scrollBar.Maximum - this.scrollBar.LargeChange), this.scrollBar.Minimum);
                }
            }
        }
    }

    /// <summary>
    /// Ignored after a drag or while a hint is showing. A click in the tab row releases the active
    /// item and passes the X position to the tab strip. Otherwise the current section is walked row
    /// by row from the scroll offset, and the click is matched against each item's label and
    /// content areas.
    /// </summary>
    protected override void OnClick(System.EventArgs e) {
        base.OnClick(e);
        if (this.isScrolling) {
            return ;
        }
        if (this.hintPopup != null && this.hintPopup.Visible) {
            return ;
        }
        int yOffset = -this.scrollBar.Value;
        int width = this.GetItemAreaWidth();
        int bottom = base.Height - this.GetTopInset();
        int clickX = this.GetLastMousePoint().X;
        int clickY = this.GetLastMousePoint().Y;
        if (this.GetScrollBarAlignment() == Orientation.Top && clickY < this.GetTopInset()) {
            this.SetActiveItem(null);
            if (clickY >= 0) {
                this.GetCurrentSection().GetSingle().HandleTap(clickX, width);
            }
            return ;
        }
        if (this.GetScrollBarAlignment() == Orientation.Bottom && clickY > bottom) {
            this.SetActiveItem(null);
            if (clickY < base.Height) {
                this.GetCurrentSection().GetSingle().HandleTap(clickX, width);
            }
            return ;
        }
        int y = yOffset;
        y += this.GetScrollBarAlignment() == Orientation.Bottom ? 0 : this.GetTopInset();
        bool itemFound = false;
        int rowHeight = 0;
        for (int i = 0; i < this.GetCurrentSection().Count; i++) {
            BarItem item = this.GetCurrentSection().GetItem(i);
            if (item.IsActive()) {
                // The first item and each selectable item start a row at their own height;
                // following items can make it taller.
                int itemHeight = item.GetHeight();
                if (i == 0 || item.IsSelectable()) {
                    rowHeight = itemHeight;
                }
                System.Drawing.Point itemRect = this.GetItemBounds(item);
                // The label width is capped at the item's width from GetItemBounds.
                int labelWidth = itemRect.Y < item.GetLabelWidth() ? itemRect.Y : item.GetLabelWidth();
                // With the arrow on top, the label is a strip above the content. A click inside
                // the content selects the item, and a click inside the label raises ItemActivated
                // instead.
                if (item.GetArrowPlacement() == ArrowPlacement.Top) {
                    if (y + item.GetLabelHeight() < clickY && y + item.GetContentHeight() + item.GetLabelHeight() > clickY && itemRect.X < clickX && itemRect.X + itemRect.Y > clickX) {
                        itemFound = true;
                    } else if (y < clickY && y + item.GetLabelHeight() > clickY && itemRect.X < clickX && itemRect.X + itemRect.Y > clickX) {
                        this.RaiseItemActivated(item, new ItemChangedEventArgs(item, this.GetItems().IndexOf(item), item.GetName()));
                        break;
                    }
                } else if (item.GetArrowPlacement() == ArrowPlacement.Right) {
                    if (y < clickY && y + item.GetContentHeight() > clickY && itemRect.X < clickX && itemRect.X + itemRect.Y - labelWidth > clickX) {
                        itemFound = true;
                    } else if (y < clickY && y + item.GetContentHeight() > clickY && itemRect.X + itemRect.Y > clickX && itemRect.X + itemRect.Y - labelWidth < clickX) {
                        this.RaiseItemActivated(item, new ItemChangedEventArgs(item, this.GetItems().IndexOf(item), item.GetName()));
                        break;
                    }
                } else {
                    if (y < clickY && y + item.GetContentHeight() > clickY && itemRect.X + labelWidth < clickX && itemRect.X + itemRect.Y > clickX) {
                        itemFound = true;
                    } else if (y < clickY && y + item.GetContentHeight() > clickY && itemRect.X < clickX && itemRect.X + labelWidth > clickX) {
                        this.RaiseItemActivated(item, new ItemChangedEventArgs(item, this.GetItems().IndexOf(item), item.GetName()));
                        break;
                    }
                }
                if (itemFound) {
                    // A click on the item's arrow is left to the item and does not change the
                    // active item.
                    if (item.HitTestArrow(clickX, clickY, itemRect.X, itemRect.Y, false)) {
                        break;
                    }
                    int oldScrollBarValue = -1;
                    int newScrollBarValue = -1;
                    // The scroll value is recorded around SetActiveItem(null) because deactivating
                    // can scroll. ActiveItem is then set directly, so Activate is not called here
                    // and the tap handles the item.
                    if (this.ActiveItem != item) {
                        oldScrollBarValue = this.scrollBar.Value;
                        this.SetActiveItem(null);
                        newScrollBarValue = this.scrollBar.Value;
                        this.ActiveItem = item;
                    }
                    item.HandleTap(y, width);
                    if (this.GetActiveItem() == null || oldScrollBarValue <= -1) {
                        break;
                    }
                    // Moves the new editor by any scroll that happened while the old item was
                    // released.
                    this.GetActiveItem().ScrollEditor(oldScrollBarValue - newScrollBarValue);
                    break;
                }
                if (itemHeight > rowHeight) {
                    rowHeight = itemHeight;
                }
                // The row advances only when the next item starts a new row or this is the last
                // item. The walk then stops once rows pass the click.
                if (i == this.GetCurrentSection().Count - 1 || this.GetCurrentSection().GetItem(i + 1).IsSelectable()) {
                    y += rowHeight;
                }
                if (y > clickY) {
                    break;
                }
            }
        }
        // A click that hit no item's content area closes the active editor.
        if (!itemFound) {
            this.SetActiveItem(null);
        }
    }

    /// <summary>
    /// Keeps the bar against the right edge and below a top tab row, recomputes the page size,
    /// resizes the active editor, and scrolls so the active item stays in view with its bottom
    /// aligned. ObjectDisposedException is ignored.
    /// </summary>
    protected override void OnResize(System.EventArgs e) {
        base.OnResize(e);
        try {
            int top = this.GetScrollBarAlignment() == Orientation.Bottom ? 0 : this.GetTopInset();
            if (this.scrollBar != null) {
                this.scrollBar.Bounds = new System.Drawing.Rectangle(base.Width - this.ScrollBarWidth, top, this.ScrollBarWidth, base.Height);
            }
            this.UpdateScrollBar(this.contentHeight);
            this.NotifyActiveItemScroll();
            this.EnsureItemVisible(this.GetActiveItem(), false);
        } catch (System.ObjectDisposedException) {
        }
        base.Invalidate();
    }

    /// <summary>
    /// Moves the active editor opposite to the scroll change: going from 40 to 60 calls
    /// ScrollEditor(-20). It then repaints and raises Scrolled.
    /// </summary>
    private void OnScrollBarValueChanged(object sender, System.EventArgs e) {
        if (this.GetActiveItem() != null) {
            this.GetActiveItem().ScrollEditor(this.lastScrollValue - this.scrollBar.Value);
        }
        base.Invalidate();
        this.lastScrollValue = this.scrollBar.Value;
        if (this.scrolled != null) {
            this.scrolled(this, e);
        }
    }

    /// <summary>
    /// Arrow keys are taken as input, so they reach OnKeyDown instead of moving focus to another
    /// control.
    /// </summary>
    protected override bool IsInputKey(System.Windows.Forms.Keys keyData) {
        return keyData == System.Windows.Forms.Keys.Up || keyData == System.Windows.Forms.Keys.Down || keyData == System.Windows.Forms.Keys.Left || keyData == System.Windows.Forms.Keys.Right || base.IsInputKey(keyData);
    }

    /// <summary>
    /// Works only with the keyboard enabled and an active item, and the item can consume the key
    /// first. Up or Down then chooses the next item but does not activate it; OnKeyUp applies the
    /// choice.
    /// </summary>
    protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e) {
        if (this.GetKeyboardEnabled() && this.GetActiveItem() != null && this.items.Count > 0) {
            if (this.ActiveItem != null && this.ActiveItem.ProcessKey(e.KeyCode)) {
                return ;
            }
            int delta = 0;
            if (e.KeyCode == System.Windows.Forms.Keys.Up) {
                delta = -1;
            } else if (e.KeyCode == System.Windows.Forms.Keys.Down) {
                delta = 1;
            }
            if (delta != 0) {
                e.Handled = true;
                this.keyIndex = this.ActiveItem.GetIndex();
                this.keyIndex += delta;
                bool sectionChecked = false;
                while (this.keyIndex >= 0 && this.keyIndex < this.items.Count) {
                    BarItem item = this.items.GetAt(this.keyIndex);
                    BarItemList section = this.GetSections().GetSectionOf(item);
                    // The first step only: if the neighbour is in another section, the scan wraps
                    // to the far end of the current section. Pressing Down on the last item of
                    // section 0 jumps to section 0's first item.
                    if (!sectionChecked && section != null && section != this.GetCurrentSection()) {
                        section = this.GetCurrentSection();
                        item = delta > 0 ? section.GetItem(0) : section.GetItem(section.Count - 1);
                        this.keyIndex = item.GetIndex();
                    }
                    sectionChecked = true;
                    // Candidates are enabled, active items of any type except plain BarItem and
                    // TabStrip2, in a section whose tab strip is active or absent.
                    if (item.GetType() != typeof(BarItem) && item.IsEnabled() && item.IsActive() && item.GetType() != typeof(TabStrip2) && section != null) {
                        if ((section.GetSingle() != null) ? section.GetSingle().IsActive() : true) {
                            this.pendingKeyItem = item;
                            this.keyPending = true;
                            return ;
                        }
                    }
                    this.keyIndex += delta;
                }
                // No candidate in range: the key up will clear the active item.
                this.pendingKeyItem = null;
                this.keyPending = true;
                return ;
            }
        }
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Releases from the item's own key handling first. With no active item, Up activates the last
    /// candidate searching backward from the end of the current section, Down activates the first
    /// searching forward from its start, and Left and Right change sections. Otherwise it applies
    /// the target that OnKeyDown chose.
    /// </summary>
    protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e) {
        if (this.inKeyUp) {
            return;
        }
        this.inKeyUp = true;
        if (this.GetKeyboardEnabled() && this.items.Count > 0) {
            if (this.ActiveItem != null && this.ActiveItem.ProcessKeyUp(e.KeyCode)) {
                this.inKeyUp = false;
                return ;
            }
            if (this.GetActiveItem() == null) {
                if (e.KeyCode == System.Windows.Forms.Keys.Up) {
                    // The backward scan can go past the section start into earlier items, and
                    // SetActiveItem then switches to their section.
                    for (int i = this.GetCurrentSection().GetItem(this.GetCurrentSection().Count - 1).GetIndex(); i >= 0 && i < this.items.Count; i--) {
                        BarItem item = this.items.GetAt(i);
                        BarItemList section = this.GetSections().GetSectionOf(item);
                        if (item.GetType() != typeof(BarItem) && item.IsEnabled() && item.IsActive() && item.GetType() != typeof(TabStrip2) && section != null) {
                            if ((section.GetSingle() != null) ? section.GetSingle().IsActive() : true) {
                                this.SetActiveItem(item);
                                break;
                            }
                        }
                    }
                    this.inKeyUp = false;
                    return ;
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Down) {
                    for (int i = this.GetCurrentSection().GetItem(0).GetIndex(); i >= 0 && i < this.items.Count; i++) {
                        BarItem item = this.items.GetAt(i);
                        BarItemList section = this.GetSections().GetSectionOf(item);
                        if (item.GetType() != typeof(BarItem) && item.IsEnabled() && item.IsActive() && item.GetType() != typeof(TabStrip2) && section != null) {
                            if ((section.GetSingle() != null) ? section.GetSingle().IsActive() : true) {
                                this.SetActiveItem(item);
                                break;
                            }
                        }
                    }
                    this.inKeyUp = false;
                    return ;
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Left) {
                    this.MoveToPreviousItem();
                    this.inKeyUp = false;
                    return ;
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Right) {
                    this.MoveToNextItem();
                    this.inKeyUp = false;
                    return ;
                }
            }
            // Only an Up or Down release applies the stored target; other keys keep it pending.
            if (this.keyPending) {
                if (e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Down) {
                    this.keyPending = false;
                    this.SetActiveItem(this.pendingKeyItem);
                    if (this.pendingKeyItem != null) {
                        this.inKeyUp = false;
                        return ;
                    }
                    this.inKeyUp = false;
                }
            }
        }
        this.inKeyUp = false;
        base.OnKeyUp(e);
    }

    protected void RaiseItemClicked(ViewOptions e) {
        if (this.itemClicked != null) {
            this.itemClicked(this, e);
        }
    }

    protected void RaiseSelectionChanging(IndexChangingEventArgs e) {
        if (this.selectionChanging != null) {
            this.selectionChanging(this, e);
        }
    }

    protected void RaiseSelectionChanged(System.EventArgs e) {
        if (this.selectionChanged != null) {
            this.selectionChanged(this, e);
        }
    }

    /// <summary>
    /// Editor keys are fed into the list's own handlers, so arrow navigation keeps working while an
    /// editor has the focus.
    /// </summary>
    private void OnChildKeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
        this.OnKeyDown(e);
    }

    private void OnChildKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
        this.OnKeyPress(e);
    }

    private void OnChildKeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
        this.OnKeyUp(e);
    }

    /// <summary>
    /// Losing focus to something outside the list and its editor closes the editor and is reported
    /// as the list losing focus. Focus moves an item makes while it sets up its editor (Updating)
    /// are not losses.
    /// </summary>
    private void OnChildLostFocus(object sender, System.EventArgs e) {
        if (this.ActiveItem != null && this.ActiveItem.Updating) {
            return;
        }
        // Mono marks the control that takes the focus only after this event, so where the focus
        // went is asked once it has moved, and only while the item that lost it is still active.
        BarItem item = this.ActiveItem;
        // The posted check compares the captured item, so if another item is activated before the
        // message runs, the new item is left alone.
        this.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate {
            if (this.ActiveItem == item && !this.HasFocusWithin()) {
                this.SetActiveItem(null);
                this.OnLostFocus(e);
            }
        });
    }

    /// <summary>
    /// True when the list itself or the active item's editor has the focus.
    /// </summary>
    public bool HasFocusWithin() {
        if (base.Focused) {
            return true;
        }
        return this.GetActiveItem() != null && this.GetActiveItem().HasFocus();
    }

    /// <summary>
    /// Scrolls the current section so the item is in view and returns its top relative to the view,
    /// or -1. A tab strip activates its own section instead. An item outside the current section
    /// activates the last section starting at or before it, and returns -1 if that section does not
    /// become current. The offset adds the heights of earlier items in the section. With items 30
    /// high, index 5 and a page of 100, the bottom-aligned value is 80 and the result is 70.
    /// </summary>
    public int EnsureItemVisible(BarItem item, bool topAligned) {
        if (item == null) {
            return -1;
        }
        if (item is TabStrip2) {
            foreach (BarItemList section in this.GetSections()) {
                if (section.GetSingle() == item) {
                    section.Activate();
                    break;
                }
            }
            return -1;
        }
        int index = this.items.IndexOf(item);
        if (this.GetCurrentSection().GetStartIndex() > index || index - this.GetCurrentSection().GetStartIndex() >= this.GetCurrentSection().Count) {
            for (int i = this.GetSectionCount() - 1; i >= 0; i--) {
                if (this.GetSections().GetAt(i).GetStartIndex() <= index) {
                    this.GetSections().GetAt(i).Activate();
                    if (this.GetSections().GetAt(i) == this.GetCurrentSection()) {
                        break;
                    }
                    return -1;
                }
            }
        }
        int total = 0;
        for (int i = this.GetCurrentSection().GetStartIndex(); i < index; i++) {
            total += this.items.GetAt(i).GetHeight();
        }
        if (total < this.scrollBar.Value) {
            this.scrollBar.Value = total;
        } else if (total + item.GetHeight() > base.Height - this.GetTopInset()) {
            if (topAligned) {
                this.scrollBar.Value = System.Math.Min(total, this.scrollBar.Maximum - this.scrollBar.LargeChange);
            } else {
                this.scrollBar.Value = System.Math.Min(total + item.GetHeight() - this.scrollBar.LargeChange, this.scrollBar.Maximum - this.scrollBar.LargeChange);
            }
        }
        return total - this.scrollBar.Value;
    }

    /// <summary>
    /// True while any TabStrip2 exists, which reserves the tab row in layout, painting and hit
    /// testing.
    /// </summary>
    public bool HasPendingItems() {
        return this.tabCount > 0;
    }

    /// <summary>
    /// Any add or remove drops the section cache. Non-tab items get their pressed, released,
    /// dragged, left and painting events relayed, and the extent is remeasured unless updates are
    /// suspended. Tab strips are only counted. Removal builds new delegates, which compare equal by
    /// target and method, so the same handlers are detached.
    /// </summary>
    private void OnItemsChanged(object sender, BarItemAction action, object argument) {
        switch (action) {
            case BarItemAction.Added:
            this.sections = null;
            if (!(sender is TabStrip2)) {
                ((BarItem)sender).AddLeftHandler(new ValueChangedHandler(this.RaiseItemLeft));
                ((BarItem)sender).AddPressedHandler(new ValueChangedHandler(this.RaiseItemPressed));
                ((BarItem)sender).AddReleasedHandler(new ValueChangedHandler(this.RaiseItemReleased));
                ((BarItem)sender).AddDraggedHandler(new ValueChangedHandler(this.RaiseItemDragged));
                ((BarItem)sender).AddPaintingHandler(new ItemPaintHandler(this.RaiseItemPainting));
                if (this.updateCount <= 0) {
                    this.contentHeight = this.items.MeasureExtent();
                    this.UpdateScrollBar(this.contentHeight);
                }
            } else {
                this.tabCount++;
            }
            break;
            case BarItemAction.Removed:
            this.sections = null;
            if (!(sender is TabStrip2)) {
                ((BarItem)sender).RemoveLeftHandler(new ValueChangedHandler(this.RaiseItemLeft));
                ((BarItem)sender).RemovePressedHandler(new ValueChangedHandler(this.RaiseItemPressed));
                ((BarItem)sender).RemoveReleasedHandler(new ValueChangedHandler(this.RaiseItemReleased));
                ((BarItem)sender).RemoveDraggedHandler(new ValueChangedHandler(this.RaiseItemDragged));
                ((BarItem)sender).RemovePaintingHandler(new ItemPaintHandler(this.RaiseItemPainting));
                if (this.updateCount <= 0) {
                    this.contentHeight = this.items.MeasureExtent();
                    this.UpdateScrollBar(this.contentHeight);
                }
            } else {
                this.tabCount--;
            }
            break;
        }
        if (this.updateCount <= 0) {
            base.Invalidate();
        }
    }

    internal void UpdateItemCount(int count) {
        this.UpdateLayout(true, count);
    }

    /// <summary>
    /// Remeasures the items and refreshes the scroll bar unless updates are suspended.
    /// </summary>
    internal void UpdateLayout(bool invalidate, int count) {
        if (this.updateCount <= 0) {
            this.contentHeight = this.items.MeasureExtent();
            this.UpdateScrollBar(this.contentHeight);
            if (invalidate) {
                base.Invalidate();
            }
        }
    }

    /// <summary>
    /// Replaces the event's index with the item's position in the whole collection before passing
    /// it on; the item relays below do the same.
    /// </summary>
    protected void RaiseItemPressed(object sender, ItemChangedEventArgs e) {
        GroupedListControl.IsRaisingEvent = true;
        e.Index = this.GetItems().IndexOf(e.Source);
        if (this.itemPressed != null) {
            this.itemPressed(this, e);
        }
        GroupedListControl.IsRaisingEvent = false;
    }

    protected void RaiseItemReleased(object sender, ItemChangedEventArgs e) {
        GroupedListControl.IsRaisingEvent = true;
        e.Index = this.GetItems().IndexOf(e.Source);
        if (this.itemReleased != null) {
            this.itemReleased(this, e);
        }
        GroupedListControl.IsRaisingEvent = false;
    }

    protected void RaiseItemDragged(object sender, ItemChangedEventArgs e) {
        GroupedListControl.IsRaisingEvent = true;
        e.Index = this.GetItems().IndexOf(e.Source);
        if (this.itemDragged != null) {
            this.itemDragged(this, e);
        }
        GroupedListControl.IsRaisingEvent = false;
    }

    protected void RaiseItemLeft(object sender, ItemChangedEventArgs e) {
        GroupedListControl.IsRaisingEvent = true;
        e.Index = this.GetItems().IndexOf(e.Source);
        if (this.itemLeft != null) {
            this.itemLeft(this, e);
        }
        GroupedListControl.IsRaisingEvent = false;
    }

    protected void RaiseItemActivated(object sender, ItemChangedEventArgs e) {
        if (this.itemActivated != null) {
            this.itemActivated(this, e);
        }
    }

    protected void RaiseItemPainting(object sender, ValueChangingEventArgs e) {
        GroupedListControl.IsRaisingEvent = true;
        if (this.itemPainting != null) {
            this.itemPainting(this, e);
        }
        GroupedListControl.IsRaisingEvent = false;
    }

    /// <summary>
    /// Applies the fling speed each tick, then shrinks it by a tenth plus 1 towards zero: 60, 53,
    /// 47, 42 and so on. The timer stops when the speed crosses zero, reaches zero, or the view
    /// hits the top or the bottom page limit.
    /// </summary>
    private void OnScrollTimerTick(object sender, System.EventArgs e) {
        if (this.scrollBar != null) {
            this.scrollBar.Value = System.Math.Max(System.Math.Min(this.scrollBar.Value - (this.horizontalDirection == ScrollDirection2.Default ? this.moveDeltaY : -this.moveDeltaY), this.scrollBar.Maximum), this.scrollBar.Minimum);
        }
        if (this.moveDeltaY < 0) {
            this.moveDeltaY += System.Math.Abs(this.moveDeltaY) / 10 + 1;
            if (this.moveDeltaY > 0 || this.scrollBar.Value > this.scrollBar.Maximum - this.scrollBar.LargeChange) {
                this.moveDeltaY = 0;
                this.scrollTimer.Enabled = false;
            }
        } else if (this.moveDeltaY > 0) {
            this.moveDeltaY -= System.Math.Abs(this.moveDeltaY) / 10 + 1;
            if (this.moveDeltaY < 0 || this.scrollBar.Value <= this.scrollBar.Minimum) {
                this.moveDeltaY = 0;
                this.scrollTimer.Enabled = false;
            }
        } else {
            this.moveDeltaY = 0;
            this.scrollTimer.Enabled = false;
        }
    }

    /// <summary>
    /// Milliseconds from the platform tick counter. If that call throws, DateTime ticks of 100 ns
    /// divided by 10000 give milliseconds. The fallback counts from a different origin, but only
    /// differences between calls are used.
    /// </summary>
    private uint GetTicks() {
        try {
            return GroupedListControl.GetTickCount();
        } catch {
            return (uint)(System.DateTime.Now.Ticks / 10000L);
        }
    }

    /// <summary>
    /// Editors are created once per type with a non-public parameterless constructor, then cached;
    /// a cached editor that was disposed (DateField disposes its picker) is created anew.
    /// They start hidden, forward keys and focus loss to the list, and take the current scale.
    /// </summary>
    public System.Windows.Forms.Control GetOrCreateControl(System.Type controlType) {
        System.Windows.Forms.Control c = this.controlCache[controlType] as System.Windows.Forms.Control;
        if (c != null && !c.IsDisposed) {
            return c;
        }
        try {
            // Non-public constructors are included, so editor types can keep their parameterless
            // constructor hidden.
            System.Reflection.ConstructorInfo ctor = controlType.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new System.Type[0], null);
            if (ctor != null) {
                c = (System.Windows.Forms.Control)ctor.Invoke(new object[0]);
            }
            if (c == null) {
                return null;
            }
            c.Visible = false;
            c.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnChildKeyDown);
            c.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChildKeyPress);
            c.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnChildKeyUp);
            c.LostFocus += new System.EventHandler(this.OnChildLostFocus);
            // Added as a child so the editor can appear over the list. It is cached only after it
            // is fully wired; a failure returns null and caches nothing.
            base.Controls.Add(c);
            this.controlCache[controlType] = c;
            c.Scale(this.scaleFactor);
            return c;
        } catch (System.Exception) {
            return null;
        }
    }

    /// <summary>
    /// The balloon is created on the first request to show it. Calls with show false only update
    /// the text.
    /// </summary>
    internal void ShowHint(string text, int x, int y, bool show) {
        if (show && this.hintPopup == null) {
            this.hintPopup = this.GetOrCreateControl(typeof(BalloonControl)) as BalloonControl;
        }
        if (this.hintPopup != null) {
            this.hintPopup.Text = text;
            if (show) {
                this.hintPopup.ShowAt(new System.Drawing.Point(x, y));
            }
        }
    }

    /// <summary>
    /// MethodImplOptions.Synchronized locks the instance for each add or remove, so concurrent
    /// subscriptions cannot lose each other's updates. The Raise methods read the fields without
    /// this lock.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddItemPressed(ValueChangedHandler value) {
        this.itemPressed += value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveItemPressed(ValueChangedHandler value) {
        this.itemPressed -= value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddItemReleased(ValueChangedHandler value) {
        this.itemReleased += value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveItemReleased(ValueChangedHandler value) {
        this.itemReleased -= value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddItemDragged(ValueChangedHandler value) {
        this.itemDragged += value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveItemDragged(ValueChangedHandler value) {
        this.itemDragged -= value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddItemLeft(ValueChangedHandler value) {
        this.itemLeft += value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveItemLeft(ValueChangedHandler value) {
        this.itemLeft -= value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddItemActivated(ValueChangedHandler value) {
        this.itemActivated += value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveItemActivated(ValueChangedHandler value) {
        this.itemActivated -= value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddItemPainting(ItemPaintHandler value) {
        this.itemPainting += value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveItemPainting(ItemPaintHandler value) {
        this.itemPainting -= value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddSelectionChanged(System.EventHandler value) {
        this.selectionChanged += value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveSelectionChanged(System.EventHandler value) {
        this.selectionChanged -= value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddScrolled(System.EventHandler value) {
        this.scrolled += value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveScrolled(System.EventHandler value) {
        this.scrolled -= value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddSelectionChanging(SelectionChangingHandler value) {
        this.selectionChanging += value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveSelectionChanging(SelectionChangingHandler value) {
        this.selectionChanging -= value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddItemClicked(ItemClickHandler value) {
        this.itemClicked += value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveItemClicked(ItemClickHandler value) {
        this.itemClicked -= value;
    }

    public void SaveLayoutToFile(string path) {
        LayoutSerializer.Save(path, this);
    }

    public void WriteLayout(System.Xml.XmlWriter writer) {
        LayoutSerializer.Save(writer, this);
    }

    /// <summary>
    /// A null XmlResolver keeps the reader from resolving external DTDs or entities, and skipping
    /// whitespace nodes leaves only elements and text for ReadLayout. The reader is closed even if
    /// reading throws.
    /// </summary>
    public void LoadLayout(string path) {
        System.Xml.XmlTextReader xmlReader = null;
        try {
            xmlReader = new System.Xml.XmlTextReader(path);
            xmlReader.XmlResolver = null;
            xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
            this.ReadLayout(xmlReader);
        } finally {
            if (xmlReader != null) {
                xmlReader.Close();
            }
            xmlReader = null;
        }
    }

    /// <summary>
    /// The callback gets action 4 before the file is opened. It is cleared in finally, so later
    /// loads without a callback never call it.
    /// </summary>
    public void LoadLayoutWithCallback(string layoutFile, GroupedListControl.XmlLoadCallback callback) {
        System.Xml.XmlTextReader reader = null;
        this.loadCallback = callback;
        if (this.loadCallback != null) {
            this.loadCallback(4, this);
        }
        try {
            reader = new System.Xml.XmlTextReader(layoutFile);
            reader.XmlResolver = null;
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
            this.ReadLayout(reader);
        } finally {
            if (reader != null) {
                reader.Close();
            }
            reader = null;
            this.loadCallback = null;
        }
    }

    /// <summary>
    /// Handles every control element the reader meets. The converter and the static CreatedCallback
    /// live only for this read; the callback is static, so it affects every instance while the read
    /// runs.
    /// </summary>
    public void ReadLayout(System.Xml.XmlReader reader) {
        try {
            this.converters = new ValueConverter();
            ValueConverter.CreatedCallback = this.loadCallback == null ? null : new CallList.CreatedHandler(this.OnValueCreated);
            base.SuspendLayout();
            while (reader.Read()) {
                string name = reader.Name;
                if (name != null && name == ResourceStrings.GetString(410354022)) {
                    this.ReadControlElement(reader);
                }
            }
        } finally {
            base.ResumeLayout();
            this.converters = null;
            ValueConverter.CreatedCallback = null;
        }
    }

    /// <summary>
    /// Hands each font or binding the converter makes while a layout loads to the load callback,
    /// as action 2.
    /// </summary>
    private void OnValueCreated(object created, object argument) {
        this.loadCallback(2, created);
    }

    /// <summary>
    /// Takes the DPI from the screen, or from the callback's Size under action 3. Current pixel
    /// settings are divided back to 96-DPI units before the file's values apply: at 192 DPI,
    /// padding 16 becomes 8. The items are replaced by those read from the element. The closing
    /// control element rescales everything by screen DPI over file DPI, and failures on single
    /// attributes or elements are skipped.
    /// </summary>
    private void ReadControlElement(System.Xml.XmlReader reader) {
        this.SuspendUpdates();
        if (this.scrollBar != null) {
            this.scrollBar.Visible = false;
        }
        System.Drawing.Graphics cg = base.CreateGraphics();
        float dpiX = cg.DpiX;
        float dpiY = cg.DpiY;
        if (this.loadCallback != null) {
            System.Drawing.Size size = (System.Drawing.Size)this.loadCallback(3, null);
            dpiX = size.Width;
            dpiY = size.Height;
        }
        // Defaults to the screen DPI, so a file that names no DPI gets a closing scale of 1.
        int layoutDpiX = (int)dpiX;
        int layoutDpiY = (int)dpiY;
        cg.Dispose();
        cg = null;
        try {
            System.Drawing.SizeF factors = new System.Drawing.SizeF(dpiX / 96f, dpiY / 96f);
            if (factors.Width != 1f) {
                this.SetContentPadding((int)(this.GetContentPadding() / factors.Width));
                this.SetContentMargin((int)(this.GetContentMargin() / factors.Width));
                this.SetScrollBarWidth((int)(this.GetScrollBarWidth() / factors.Width));
            }
            if (factors.Height != 1f && this.GetTopInset() >= 0) {
                this.SetExplicitRowHeight((int)(this.GetTopInset() / factors.Height));
            }
            if (reader.HasAttributes) {
                while (reader.MoveToNextAttribute()) {
                    try {
                        if (reader.Name.ToLower() == ResourceStrings.GetString(410354599)) {
                            layoutDpiX = System.Convert.ToInt32(reader.Value);
                        }
                        if (reader.Name.ToLower() == ResourceStrings.GetString(410354600)) {
                            layoutDpiY = System.Convert.ToInt32(reader.Value);
                        } else {
                            this.converters.ApplyProperty(this, reader.Name, reader.Value);
                        }
                    } catch {
                    }
                }
                reader.MoveToElement();
            }
            // Existing items are cleared before reading even an empty element, so loading always
            // replaces the list.
            this.GetItems().Clear();
            if (reader.IsEmptyElement) {
                this.ResumeUpdates();
                return;
            }
            while (reader.Read()) {
                try {
                    string name = reader.Name;
                    if (name != null && name != string.Empty) {
                        if (name == ResourceStrings.GetString(410353059)) {
                            BarItem item = this.ReadItem(reader);
                            if (item != null) {
                                this.GetItems().Add(item);
                            }
                        } else if (name == ResourceStrings.GetString(410354022)) {
                            // A file saved at 96 DPI and loaded at 192 gives a factor of 2.
                            // base.Scale runs ScaleControl, which doubles the padding, margin,
                            // scroll bar width and items.
                            System.Drawing.SizeF layoutScale = new System.Drawing.SizeF(dpiX / layoutDpiX, dpiY / layoutDpiY);
                            base.Scale(layoutScale);
                            base.Invalidate();
                            this.ResumeUpdates();
                            this.UpdateScrollBar(this.contentHeight);
                            return;
                        } else if (name == ResourceStrings.GetString(410345033)) {
                            this.converters.ApplyProperty(this, reader[ResourceStrings.GetString(410343078)], reader[ResourceStrings.GetString(410345022)]);
                        } else {
                            this.converters.ApplyProperty(this, reader.Name, reader.ReadString());
                        }
                    }
                } catch (System.Exception) {
                }
            }
        } catch (System.Exception) {
        }
        this.ResumeUpdates();
    }

    /// <summary>
    /// The item type comes from an attribute, with a default when it is missing, and some type
    /// names get an extra namespace segment before their last dot. The item is built through its
    /// parameterless constructor, and property elements are applied until the next item tag ends
    /// it. If the type cannot be resolved or built, the reader skips to the next item tag and a
    /// plain BarItem takes its place, so the rest of the layout still loads.
    /// </summary>
    private BarItem ReadItem(System.Xml.XmlReader reader) {
        BarItem item = null;
        try {
            string name = reader[ResourceStrings.GetString(410343078)];
            string typeName = reader[ResourceStrings.GetString(410322898)];
            if (typeName == null) {
                typeName = ResourceStrings.GetString(410354589);
            }
            if (!typeName.StartsWith(ResourceStrings.GetString(410354296)) && typeName.StartsWith(ResourceStrings.GetString(410345122))) {
                typeName = typeName.Insert(typeName.LastIndexOf('.'), ResourceStrings.GetString(410354267));
            }
            System.Reflection.ConstructorInfo ctor = System.Type.GetType(typeName).GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new System.Type[0], null);
            if (ctor != null) {
                item = (BarItem)ctor.Invoke(new object[0]);
            }
            item.SetName(name);
            if (reader.IsEmptyElement) {
                return item;
            }
            while (reader.Read()) {
                try {
                    string elementName = reader.Name;
                    if (elementName != null && elementName != string.Empty) {
                        if (elementName == ResourceStrings.GetString(410353059)) {
                            if (this.loadCallback != null) {
                                this.loadCallback(1, item);
                            }
                            return item;
                        }
                        if (elementName == ResourceStrings.GetString(410345033)) {
                            this.converters.ApplyProperty(item, reader[ResourceStrings.GetString(410343078)], reader[ResourceStrings.GetString(410345022)]);
                        }
                    }
                } catch {
                }
            }
        } catch {
            try {
                if (reader.Name == ResourceStrings.GetString(410353059) && reader.IsStartElement() && !reader.IsEmptyElement) {
                    while (reader.Read()) {
                        if (reader.Name == ResourceStrings.GetString(410353059)) {
                            break;
                        }
                    }
                }
            } catch {
            }
        }
        item = item == null ? new BarItem() : item;
        if (this.loadCallback != null) {
            this.loadCallback(1, item);
        }
        return item;
    }

    /// <summary>
    /// Finds the field by case-insensitive name, through the binding manager's item properties or
    /// else the object's own descriptors. When no property matches or reading fails, the object
    /// itself comes back unchanged.
    /// </summary>
    internal static object GetBoundValue(System.Windows.Forms.BindingManagerBase manager, object @object, string fieldName) {
        if (@object != null && fieldName != null && fieldName.Length > 0) {
            try {
                System.ComponentModel.PropertyDescriptor prop;
                if (manager != null) {
                    prop = manager.GetItemProperties().Find(fieldName, true);
                } else {
                    prop = System.ComponentModel.TypeDescriptor.GetProperties(@object).Find(fieldName, true);
                }
                if (prop != null) {
                    @object = prop.GetValue(@object);
                }
            } catch (System.Exception) {
            }
        }
        return @object;
    }

    /// <summary>
    /// Converts the value for Nullable property types and writes it. If that throws, it retries
    /// once through IConvertible.ToType with the current culture; a second failure is ignored. For
    /// example, the string "42" written to an int? property goes through ChangeType and stores 42.
    /// </summary>
    internal static void SetBoundValue(System.Windows.Forms.BindingManagerBase manager, object @object, string fieldName, object value) {
        System.ComponentModel.PropertyDescriptor prop = null;
        if (@object != null && fieldName != null && fieldName.Length > 0) {
            try {
                if (manager != null) {
                    prop = manager.GetItemProperties().Find(fieldName, true);
                } else {
                    prop = System.ComponentModel.TypeDescriptor.GetProperties(@object).Find(fieldName, true);
                }
                if (prop != null) {
                    prop.SetValue(@object, ConvertValue(value, prop.PropertyType));
                }
            } catch (System.Exception) {
                try {
                    System.IConvertible conv = value as System.IConvertible;
                    if (conv != null && prop != null) {
                        prop.SetValue(@object, conv.ToType(prop.PropertyType, System.Globalization.CultureInfo.CurrentCulture));
                    }
                } catch (System.Exception) {
                }
            }
        }
    }

    private static bool IsNullableType(System.Type type) {
        if (!type.IsGenericType) return false;

        System.Type gtd = type.GetGenericTypeDefinition();
        return gtd.Equals(typeof(System.Nullable<>));

    }

    /// <summary>
    /// Only Nullable targets are converted: null stays null, a value already of the underlying type
    /// passes through, and anything else goes through ChangeType. The current culture is tried
    /// first and the invariant culture is the fallback.
    /// </summary>
    private static object ConvertValue(object value, System.Type endType) {
        if (!IsNullableType(endType)) return value;

        if (value == null) {
            return null;
        }
        System.Type targetType = System.Nullable.GetUnderlyingType(endType);
        if (value.GetType() == targetType) {
            return value;
        }
        try {
            return System.Convert.ChangeType(value, targetType, System.Globalization.CultureInfo.CurrentCulture);
        } catch {
            return System.Convert.ChangeType(value, targetType, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public object GetDataSource() {
        return this.dataSource;
    }

    /// <summary>
    /// Setting null detaches from the binding manager and clears the bound items. A new source with
    /// a BindingContext gets its manager, listening for both position and item changes. Either way
    /// the items are then refreshed from the current record.
    /// </summary>
    public void SetDataSource(object value) {
        if (this.dataSource != value) {
            if (value == null) {
                if (this.bindingManager != null) {
                    this.bindingManager.CurrentChanged -= new System.EventHandler(this.OnBindingCurrentChanged);
                    this.bindingManager.CurrentItemChanged -= new System.EventHandler(this.OnBindingCurrentChanged);
                    this.bindingManager = null;
                }
                this.ResetItemStates(true);
            } else if (this.BindingContext != null) {
                this.bindingManager = this.BindingContext[value];
                this.bindingManager.CurrentChanged += new System.EventHandler(this.OnBindingCurrentChanged);
                this.bindingManager.CurrentItemChanged += new System.EventHandler(this.OnBindingCurrentChanged);
            }
            this.dataSource = value;
            this.RefreshBindings();
        }
    }

    /// <summary>
    /// A new BindingContext has its own managers, so the manager is fetched again for the current
    /// source.
    /// </summary>
    protected override void OnBindingContextChanged(System.EventArgs e) {
        if (this.BindingContext != null && this.GetDataSource() != null) {
            this.bindingManager = this.BindingContext[this.GetDataSource()];
            this.bindingManager.CurrentChanged += new System.EventHandler(this.OnBindingCurrentChanged);
        }
        base.OnBindingContextChanged(e);
    }

    /// <summary>
    /// Returns a row only when the current record is a DataRowView, which holds for DataTable and
    /// DataView sources.
    /// </summary>
    public System.Data.DataRow GetCurrentDataRow() {
        if (this.bindingManager != null && this.bindingManager.Position >= 0 && this.bindingManager.Current is System.Data.DataRowView) {
            return ((System.Data.DataRowView)this.bindingManager.Current).Row;
        }
        return null;
    }

    public System.Data.DataTable GetDataTable() {
        if (this.dataSource is System.Data.DataTable) {
            return (System.Data.DataTable)this.dataSource;
        }
        if (this.dataSource is System.Data.DataView) {
            return ((System.Data.DataView)this.dataSource).Table;
        }
        return null;
    }

    /// <summary>
    /// Returns typeof(object) when the column name, manager or current record is missing, or when
    /// no property matches.
    /// </summary>
    internal System.Type GetBoundPropertyType(string columnName) {
        if (columnName == null || columnName.Length == 0 || this.bindingManager == null || this.bindingManager.Position < 0 || null == this.bindingManager.Current) {
            return typeof(object);
        }
        try {
            System.ComponentModel.PropertyDescriptor prop = this.bindingManager.GetItemProperties().Find(columnName, true);
            if (prop != null) {
                return prop.PropertyType;
            }
        } catch (System.Exception) {
        }
        return typeof(object);
    }

    /// <summary>
    /// Copies each bound item's value from the current record, mapping DBNull to null. The item
    /// that is writing back is skipped, and isBinding stops reentry from item change notifications.
    /// When the row has column errors, matching items also get the error text; texts are only set
    /// here, never cleared. Every item is tried before the chain of failures is thrown, and the
    /// control repaints either way.
    /// </summary>
    public void RefreshBindings() {
        if (this.isBinding) {
            return;
        }
        // With no manager or no current record, the bound items are cleared.
        if (this.bindingManager == null || this.bindingManager.Position < 0) {
            this.ResetItemStates(true);
            return;
        }
        this.isBinding = true;
        GroupedListControl.ItemBindingException exception = null;
        try {
            object obj = this.bindingManager.Current;
            int errorCount = 0;
            System.Data.DataRow dataRow = null;
            System.Data.DataColumn[] columns = null;
            if (obj is System.Data.DataRowView) {
                dataRow = ((System.Data.DataRowView)obj).Row;
                columns = dataRow.GetColumnsInError();
                errorCount = columns.Length;
            }
            if (errorCount > 0) {
                foreach (BarItem item in this.GetItems()) {
                    if (this.syncingItem != item) {
                        string name = item.GetDataMember();
                        if (name.Length != 0) {
                            object value = GetBoundValue(this.bindingManager, obj, name);
                            try {
                                item.SetValue(value == System.DBNull.Value ? null : value);
                            } catch (System.Exception e) {
                                exception = new GroupedListControl.ItemBindingException(item, value, e, exception);
                            }
                            for (int i = 0; i < errorCount; i++) {
                                if (columns[i].ColumnName == name) {
                                    item.SetErrorText(dataRow.GetColumnError(columns[i]));
                                }
                            }
                        }
                    }
                }
            } else {
                foreach (BarItem item in this.GetItems()) {
                    if (this.syncingItem != item) {
                        string name = item.GetDataMember();
                        if (name.Length != 0) {
                            object value = GetBoundValue(this.bindingManager, obj, name);
                            try {
                                item.SetValue(value == System.DBNull.Value ? null : value);
                            } catch (System.Exception e) {
                                exception = new GroupedListControl.ItemBindingException(item, value, e, exception);
                            }
                        }
                    }
                }
            }
            if (exception != null) {
                throw exception;
            }
        } finally {
            this.isBinding = false;
            base.Invalidate();
        }
    }

    /// <summary>
    /// Writes one item's value into the current record. Nothing is written during a refresh, for an
    /// item already writing, without a current record, or for an unbound item. For DataTable and
    /// DataView sources null becomes DBNull, which columns accept. Marking the item as syncing
    /// keeps the refresh that the write triggers from overwriting it.
    /// </summary>
    internal void PushItemValue(BarItem item) {
        if (this.isBinding || this.syncingItem == item) {
            return;
        }
        if (this.bindingManager == null || this.bindingManager.Position < 0) {
            return;
        }
        if (item.GetDataMember() == string.Empty) {
            return;
        }
        this.syncingItem = item;
        try {
            object value = item.GetValue();
            if (value == null && this.GetDataTable() != null) {
                value = System.DBNull.Value;
            }
            SetBoundValue(this.bindingManager, this.bindingManager.Current, item.GetDataMember(), value);
        } finally {
            this.syncingItem = null;
        }
    }

    /// <summary>
    /// Copies the item's error text into the current row's column error. It needs a DataRowView
    /// record from a DataTable or DataView source, and a column named by the item's DataMember.
    /// </summary>
    internal void PushItemError(BarItem item) {
        if (this.syncingItem == item) {
            return;
        }
        System.Data.DataRow row = this.GetCurrentDataRow();
        if (row == null) {
            return;
        }
        System.Data.DataTable table = this.GetDataTable();
        if (table == null) {
            return;
        }
        if (this.bindingManager == null || this.bindingManager.Position < 0) {
            return;
        }
        int columnIndex = table.Columns.IndexOf(item.GetDataMember());
        if (columnIndex >= 0) {
            this.syncingItem = item;
            try {
                string error = item.GetErrorText();
                row.SetColumnError(columnIndex, error);
            } finally {
                this.syncingItem = null;
            }
        }
    }

    /// <summary>
    /// Raised for both position and item changes of the bound source.
    /// </summary>
    private void OnBindingCurrentChanged(object sender, System.EventArgs e) {
        this.RefreshBindings();
    }

    /// <summary>
    /// Returns the item's horizontal placement in its row as a Point: X is the left edge and Y is
    /// the width. It walks back to the row's starting item, stopping at index 0 or just after a
    /// TabStrip2. That item and the non-selectable ones after it form the row. Fixed widths are
    /// summed, and negative widths share the rest equally. With an area of 300 and a row of A fixed
    /// at 100 and flexible B and C, each flexible item gets 100, so C gets (200, 100).
    /// </summary>
    internal System.Drawing.Point GetItemBounds(BarItem item) {
        if (this.slots == null) {
            this.slots = new System.Collections.Generic.List<GroupedListControl.ItemSlot>();
        }
        this.slots.Clear();
        int index = this.GetItems().IndexOf(item);
        int left = 0;
        int width = 0;
        int fixedTotal = 0;
        int flexCount = 0;
        BarItem current = item;
        int i = index;
        for (; i > 0 && !current.IsSelectable(); i--, current = this.GetItems().GetAt(i)) {
            if (this.GetItems().GetAt(i - 1) is TabStrip2) {
                break;
            }
        }
        int size = current.GetFixedWidth();
        this.slots.Add(new GroupedListControl.ItemSlot(i, size));
        if (size < 0) {
            flexCount++;
        } else {
            fixedTotal += size;
        }
        i++;
        while (i < this.GetItems().Count && !(current = this.GetItems().GetAt(i)).IsSelectable()) {
            size = current.GetFixedWidth();
            this.slots.Add(new GroupedListControl.ItemSlot(i, size));
            if (size < 0) {
                flexCount++;
            } else {
                fixedTotal += size;
            }
            i++;
        }
        // A row with no flexible items gives them width 0; the integer division drops the
        // remainder pixels.
        int flexWidth = flexCount == 0 ? 0 : (this.GetItemAreaWidth() - fixedTotal) / flexCount;
        foreach (GroupedListControl.ItemSlot slot in this.slots) {
            width = slot.SlotSize < 0 ? flexWidth : slot.SlotSize;
            if (slot.ItemIndex == index) {
                break;
            }
            left += width;
        }
        // An item that would run past the item area is cut off at its right edge.
        if (left + width > this.GetItemAreaWidth()) {
            width = this.GetItemAreaWidth() - left;
        }
        return new System.Drawing.Point(left, width);
    }
}

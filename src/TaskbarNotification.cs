/*
 * Supporting types for a forms UI: small event-argument holders, a divider cell that draws a
 * centred line, a per-ImageList image cache, a window-procedure hook that turns one native message
 * into zoom callbacks, GDI gradient structures, a panel, two collections that pass their items'
 * events upward, lazy resource lookup, and a key-code table built by reflection. The collections
 * attach their own handlers to an item when it is added or replaced, and detach them when it is
 * removed. An item's events are then re-raised as the collection's own. Disposing WndProcHook puts
 * back the previous window procedure and closes the navigation API. ImageListCache and
 * ResourceAccessor keep process-wide state in static fields.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal sealed partial class StateEventArgs : EventArgs
{
  /// <summary>
  /// The initializer is always overwritten by the only constructor, so Active never survives
  /// construction.
  /// </summary>
  private StateEventArgs.StateKind state = StateEventArgs.StateKind.Active;

  public StateEventArgs(StateEventArgs.StateKind state)
  {
    this.state = state;
  }

  public StateEventArgs.StateKind GetState()
  {
    return state;
  }
}

internal sealed class DividerGlyph : CellBase
{
  /// <summary>
  /// Defaults to Vertical in the parameterless constructor and is copied in the copy constructor;
  /// None suppresses drawing entirely.
  /// </summary>
  private DividerOrientation orientation;

  public DividerGlyph()
  {
    orientation = DividerOrientation.Vertical;
    // SetBorderMode is overridden below to do nothing, so this call has no effect; the border
    // stays None through GetBorderMode.
    SetBorderMode(BorderMode.None);
  }

  public DividerGlyph(DividerGlyph source) : base(source)
  {
    orientation = source.orientation;
    SetBorderMode(BorderMode.None);
  }

  public override CellBase Clone()
  {
    return new DividerGlyph(this);
  }

  /// <summary>
  /// Draws a single line in the foreground colour through the middle of the bounds, with any other
  /// orientation value leaving all four coordinates at zero.
  /// </summary>
  protected override void PaintContent(Graphics g, Rectangle bounds, object value)
  {
    if (orientation != DividerOrientation.None)
    {
      int x1 = 0;
      int y1 = 0;
      int x2 = 0;
      int y2 = 0;
      Pen pen = CallList.GetPen(GetColor(ColorRole.Fore));
      switch (orientation)
      {
        case DividerOrientation.Vertical:
          // Integer division picks the centre column, for example Left 10 and Width 7 give x = 13.
          x1 = bounds.Left + bounds.Width / 2;
          x2 = x1;
          y1 = bounds.Top;
          y2 = bounds.Bottom;
          break;
        case DividerOrientation.Horizontal:
          x1 = bounds.Left;
          x2 = bounds.Right;
          y1 = bounds.Top + bounds.Height / 2;
          y2 = y1;
          break;
      }
      g.DrawLine(pen, x1, y1, x2, y2);
    }
  }

  public DividerOrientation GetOrientation()
  {
    return orientation;
  }

  public void SetOrientation(DividerOrientation value)
  {
    // Skipping equal values avoids raising a repaint change when nothing moved.
    if (orientation != value)
    {
      orientation = value;
      RaiseChanged(this, ChangeKind.Repaint, null);
    }
  }

  protected bool IsNotVertical()
  {
    return orientation != DividerOrientation.Vertical;
  }

  public override BorderMode GetBorderMode()
  {
    return BorderMode.None;
  }

  public override void SetBorderMode(BorderMode value)
  {
  }

  public CellBinding GetInnerValue()
  {
    return GetBinding();
  }

  public void SetInnerValue(CellBinding value)
  {
  }
}

[DefaultMember("Item")]
internal sealed class ImageListCache
{
  /// <summary>
  /// Maps each ImageList to its own Hashtable, which is keyed by a boxed image index and holds the
  /// fetched Image.
  /// </summary>
  private Hashtable cache;

  public ImageListCache()
  {
    cache = new Hashtable();
  }

  /// <summary>
  /// Shared process-wide instance returned by GetInstance; separately constructed instances keep
  /// their own caches.
  /// </summary>
  private static ImageListCache instance = new ImageListCache();

  /// <summary>
  /// Disposes every cached image of every list before dropping the tables, so callers must not keep
  /// using images obtained from GetImage.
  /// </summary>
  public void ClearAll()
  {
    foreach (Hashtable images in cache.Values)
    {
      foreach (Image image in images.Values)
      {
        image.Dispose();
      }
      images.Clear();
    }
    cache.Clear();
  }

  /// <summary>
  /// Unknown lists are ignored; a known list has its images disposed and its entry removed, so the
  /// next GetImage fetches afresh.
  /// </summary>
  public void Clear(ImageList imageList)
  {
    if (cache.Contains(imageList))
    {
      Hashtable images = (Hashtable)cache[imageList];
      foreach (Image image in images.Values)
      {
        image.Dispose();
      }
      images.Clear();
      cache.Remove(imageList);
    }
  }

  /// <summary>
  /// On a miss the image is read from imageList.Images[index] and stored. The inner table is
  /// created on first use, sized to the list's image count. A second call for the same list and
  /// index returns the same stored object.
  /// </summary>
  public Image GetImage(ImageList imageList, int index)
  {
    Hashtable images = null;
    Image image = null;
    images = cache[imageList] as Hashtable;
    if (images != null)
    {
      image = images[index] as Image;
    }
    if (image == null)
    {
      image = imageList.Images[index];
      if (images == null)
      {
        images = new Hashtable(imageList.Images.Count);
        cache.Add(imageList, images);
      }
      images.Add(index, image);
    }
    return image;
  }

  public static ImageListCache GetInstance()
  {
    return instance;
  }
}

internal sealed partial class WndProcHook : IDisposable
{
  /// <summary>
  /// Tick count of the previous gesture message, used to measure the interval between messages; it
  /// starts at zero.
  /// </summary>
  private int lastTick;
  /// <summary>
  /// Held in a field so the delegate stays reachable while native code holds the function pointer
  /// made from it; a collected delegate would leave the window calling freed code.
  /// </summary>
  private WndProcHook.WndProcDelegate wndProcDelegate;
  private Control control;
  private IntPtr oldWndProc;
  private ZoomHandler zoomHandlers;

  [DllImport("coredll", EntryPoint = "SetWindowLong")]
  private static extern IntPtr SetWindowLong(IntPtr hWnd, WndProcHook.WindowLongIndex index, IntPtr newLong);

  [DllImport("coredll", EntryPoint = "CallWindowProc")]
  private static extern int CallWindowProc(IntPtr prevWndProc, IntPtr hWnd, int msg, int wParam, int lParam);

  [DllImport("HTCAPI", EntryPoint = "HTCNavOpen")]
  private static extern int HTCNavOpen(IntPtr hWnd, int api);

  [DllImport("HTCAPI", EntryPoint = "HTCNavSetMode")]
  private static extern int HTCNavSetMode(IntPtr hWnd, WndProcHook.NavMode mode);

  [DllImport("HTCAPI", EntryPoint = "HTCNavClose")]
  private static extern int HTCNavClose(int mode);

  /// <summary>
  /// Order matters: the navigation API is opened and put in gesture mode on the handle, then the
  /// window procedure is replaced, and the old one is kept for chaining and for Dispose.
  /// </summary>
  public WndProcHook(Control control)
  {
    wndProcDelegate = new WndProcHook.WndProcDelegate(WndProc);
    this.control = control;
    HTCNavOpen(control.Handle, 1);
    HTCNavSetMode(control.Handle, WndProcHook.NavMode.Gesture);
    oldWndProc = SetWindowLong(control.Handle, WndProcHook.WindowLongIndex.WndProc, Marshal.GetFunctionPointerForDelegate(wndProcDelegate));
  }

  /// <summary>
  /// Handles only message 1224 and passes every message, handled or not, to the previous window
  /// procedure.
  /// </summary>
  private int WndProc(IntPtr hWnd, int msg, int wParam, int lParam)
  {
    try
    {
      if (msg == 1224)
      {
        // An interval longer than 1500 ms, including the first message after construction when
        // lastTick is zero, is reset to 0, so that message yields zero distance.
        int elapsed = Environment.TickCount - lastTick;
        lastTick = Environment.TickCount;
        int maxInterval = 1500;
        if (elapsed > maxInterval)
        {
          elapsed = 0;
        }
        // Bit 256 of wParam gives the direction and the low eight bits the step count. For example
        // wParam 261 means reverse with 5 steps: speed is about -0.1946, and after 200 ms the
        // distance is about -0.0389.
        bool forward = (wParam & 256) == 0;
        int steps = wParam & 255;
        double speed = steps * 0.038910505836575876;
        if (!forward)
        {
          speed = -speed;
        }
        double distance = speed * elapsed / 1000d;
        if (zoomHandlers != null)
        {
          zoomHandlers.Invoke(speed, distance);
        }
      }
    }
    catch (Exception)
    {
    }
    return CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
  }

  /// <summary>
  /// Restores the saved window procedure only once, since oldWndProc is zeroed afterwards, then
  /// closes navigation and drops the control and handlers.
  /// </summary>
  public void Dispose()
  {
    if (oldWndProc != IntPtr.Zero && control != null)
    {
      SetWindowLong(control.Handle, WndProcHook.WindowLongIndex.WndProc, oldWndProc);
      oldWndProc = IntPtr.Zero;
    }
    HTCNavClose(1);
    control = null;
    zoomHandlers = null;
  }

  /// <summary>
  /// Synchronized so concurrent add and remove calls do not lose delegates when combining the
  /// multicast chain.
  /// </summary>
  [MethodImpl(MethodImplOptions.Synchronized)]
  public void AddHandler(ZoomHandler handler)
  {
    zoomHandlers += handler;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public void RemoveHandler(ZoomHandler handler)
  {
    zoomHandlers -= handler;
  }

  private delegate int WndProcDelegate(IntPtr hWnd, int msg, int wParam, int lParam);
}

public sealed class PanEventArgs : EventArgs
{
  private double deltaX;
  private double deltaY;

  public PanEventArgs(double deltaX, double deltaY)
  {
    this.deltaX = deltaX;
    this.deltaY = deltaY;
  }

  public double GetDeltaX()
  {
    return deltaX;
  }

  internal void SetDeltaX(double value)
  {
    deltaX = value;
  }

  public double GetDeltaY()
  {
    return deltaY;
  }

  internal void SetDeltaY(double value)
  {
    deltaY = value;
  }
}

internal sealed class GdiNative
{
  /// <summary>
  /// Win32 GradientFill over the given vertices, with rects listing vertex index pairs and mode
  /// choosing the fill style; SetLastError lets callers read the failure code.
  /// </summary>
  [DllImport("coredll.dll", EntryPoint = "GradientFill", SetLastError = true)]
  public static extern bool GradientFill(IntPtr hdc, GdiNative.GdiVertex[] vertices, uint vertexCount, GdiNative.GdiRect[] rects, uint rectCount, uint mode);

  public GdiNative()
  {
  }

  public struct GdiVertex
  {
    public int X;
    public int Y;
    public ushort Red;
    public ushort Green;
    public ushort Blue;
    public ushort Alpha;

    public GdiVertex(int x, int y, Color color)
      : this(x, y, color.R, color.G, color.B, color.A)
    {
    }

    /// <summary>
    /// Shifting each 8-bit channel left by 8 gives the 16-bit form GDI expects, for example 255
    /// becomes 65280 and 0 stays 0.
    /// </summary>
    public GdiVertex(int x, int y, ushort red, ushort green, ushort blue, ushort alpha)
    {
      X = x;
      Y = y;
      Red = (ushort)(red << 8);
      Green = (ushort)(green << 8);
      Blue = (ushort)(blue << 8);
      Alpha = (ushort)(alpha << 8);
    }
  }

  /// <summary>
  /// Pairs the indices of two entries in the vertex array that form opposite corners of one
  /// gradient rectangle.
  /// </summary>
  public struct GdiRect
  {
    public uint Vertex1;
    public uint Vertex2;

    public GdiRect(uint vertex1, uint vertex2)
    {
      Vertex1 = vertex1;
      Vertex2 = vertex2;
    }
  }
}

internal sealed class ContainerPanel : Panel
{
  private LayoutItem options;

  public ContainerPanel()
  {
    Text = string.Empty;
    options = new LayoutItem();
  }

  public LayoutItem GetOptions()
  {
    return options;
  }

  public void SetOptions(LayoutItem value)
  {
    options = value;
  }

  /// <summary>
  /// Returns null when the panel has no parent or the parent is not a PanelHost.
  /// </summary>
  public PanelHost GetParentContainer()
  {
    return Parent as PanelHost;
  }

  public bool GetLocked()
  {
    return options.Enabled();
  }

  /// <summary>
  /// Writes the flag into the shared options object and always hides the panel, whatever value is
  /// passed.
  /// </summary>
  public void SetLocked(bool value)
  {
    options.Enabled(value);
    SetShown(false);
  }

  internal bool IsShown()
  {
    return Visible;
  }

  internal void SetShown(bool value)
  {
    Visible = value;
  }
}

[DefaultMember("Item")]
internal sealed class ComponentCollection : CollectionBase
{
  private ItemChangedHandler changed;

  public ComponentCollection()
  {
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  internal void AddChangedHandler(ItemChangedHandler handler)
  {
    changed += handler;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  internal void RemoveChangedHandler(ItemChangedHandler handler)
  {
    changed -= handler;
  }

  protected void OnChanged(ItemChangedEventArgs e)
  {
    if (changed != null)
    {
      changed.Invoke(this, e);
    }
  }

  /// <summary>
  /// Each item added here gets this collection's change handler, so its changes are raised through
  /// OnChanged.
  /// </summary>
  public void Add(PanelComponent item)
  {
    item.AddChangedHandler(new ItemChangedHandler(HandleItemChanged));
    List.Add(item);
  }

  private void HandleItemChanged(object sender, ItemChangedEventArgs e)
  {
    OnChanged(e);
  }

  /// <summary>
  /// Indices outside 0 to Count - 1 throw before any change. The handler is detached before
  /// removal, and a fresh delegate works because delegates compare by target and method.
  /// </summary>
  public void RemoveItemAt(int index)
  {
    if (index > Count - 1 || index < 0)
      throw new IndexOutOfRangeException();
    if (List[index] != null && List[index] is PanelComponent)
    {
      PanelComponent item = List[index] as PanelComponent;
      if (item != null)
        item.RemoveChangedHandler(new ItemChangedHandler(HandleItemChanged));
    }
    List.RemoveAt(index);
  }

  public PanelComponent GetItem(int index)
  {
    return (PanelComponent)List[index];
  }

  /// <summary>
  /// Swaps handlers from the old item to the new one before storing it, so only the item in the
  /// slot forwards changes.
  /// </summary>
  public void SetItem(int index, PanelComponent item)
  {
    ((PanelComponent)List[index]).RemoveChangedHandler(new ItemChangedHandler(HandleItemChanged));
    item.AddChangedHandler(new ItemChangedHandler(HandleItemChanged));
    List[index] = item;
  }
}

[DebuggerNonUserCode]
internal sealed class ResourceAccessor
{
  private static ResourceManager resourceManager;
  private static CultureInfo resourceCulture;

  internal ResourceAccessor()
  {
  }

  /// <summary>
  /// Builds the manager on first call from a base name looked up in ResourceStrings and this
  /// assembly, then reuses it.
  /// </summary>
  internal static ResourceManager GetResourceManager()
  {
    if (object.ReferenceEquals(resourceManager, null))
    {
      ResourceManager temp = new ResourceManager(ResourceStrings.GetString(410348955), typeof(ResourceAccessor).Assembly);
      resourceManager = temp;
    }
    return resourceManager;
  }

  /// <summary>
  /// Null until SetResourceCulture is called.
  /// </summary>
  internal static CultureInfo GetResourceCulture()
  {
    return resourceCulture;
  }

  internal static void SetResourceCulture(CultureInfo culture)
  {
    resourceCulture = culture;
  }
}

[DefaultMember("Item")]
internal sealed class PanelItemCollection : CollectionBase
{
  private ItemChangedHandler changed;
  private EventHandler countChanged;
  private EventHandler selectionChanged;
  /// <summary>
  /// Index of the item used for painting and mouse lookup. It defaults to 0, and the setter does
  /// not check it; the readers below check the range instead.
  /// </summary>
  private int selectedIndex;

  public PanelItemCollection()
  {
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  internal void AddChangedHandler(ItemChangedHandler handler)
  {
    changed += handler;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  internal void RemoveChangedHandler(ItemChangedHandler handler)
  {
    changed -= handler;
  }

  protected void OnChanged(ItemChangedEventArgs e)
  {
    if (changed != null)
      changed.Invoke(this, e);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  internal void AddCountChangedHandler(EventHandler handler)
  {
    countChanged += handler;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  internal void RemoveCountChangedHandler(EventHandler handler)
  {
    countChanged -= handler;
  }

  protected void OnCountChanged()
  {
    if (countChanged != null)
      countChanged.Invoke(this, EventArgs.Empty);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  internal void AddSelectionChangedHandler(EventHandler handler)
  {
    selectionChanged += handler;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  internal void RemoveSelectionChangedHandler(EventHandler handler)
  {
    selectionChanged -= handler;
  }

  protected void OnSelectionChanged()
  {
    if (selectionChanged != null)
      selectionChanged.Invoke(this, EventArgs.Empty);
  }

  internal int GetSelectedIndex()
  {
    return selectedIndex;
  }

  internal void SetSelectedIndex(int index)
  {
    selectedIndex = index;
  }

  public PanelItem GetItem(int index)
  {
    if (index >= 0 && index < List.Count)
      return (PanelItem)List[index];
    throw new ArgumentOutOfRangeException();
  }

  /// <summary>
  /// Out-of-range indices throw; otherwise the old item is detached before the new one is attached
  /// and stored.
  /// </summary>
  public void SetItem(int index, PanelItem item)
  {
    if (index >= 0 && index < List.Count)
    {
      Detach((PanelItem)List[index]);
      Attach(item);
      List[index] = item;
      return;
    }
    throw new ArgumentOutOfRangeException();
  }

  /// <summary>
  /// Paints only the selected item; an index out of range or a non-PanelItem entry makes this a
  /// no-op.
  /// </summary>
  internal void PaintSelected(Graphics g, Rectangle bounds)
  {
    if (selectedIndex < 0 || selectedIndex >= List.Count)
      return;
    PanelItem item = List[selectedIndex] as PanelItem;
    if (item == null)
      return;
    item.Paint(g, bounds);
  }

  /// <summary>
  /// Delegates hit-testing to the selected item and returns null when there is no valid selection.
  /// </summary>
  internal PanelComponent GetMouseItem(MouseEventArgs e)
  {
    if (selectedIndex < 0 || selectedIndex >= List.Count)
      return null;
    PanelItem item = List[selectedIndex] as PanelItem;
    if (item == null)
      return null;
    return item.GetMouseItem(e);
  }

  internal PanelComponent GetMouseItemUp(MouseEventArgs e)
  {
    if (selectedIndex < 0 || selectedIndex >= List.Count)
      return null;
    PanelItem item = List[selectedIndex] as PanelItem;
    if (item == null)
      return null;
    return item.GetMouseItemUp(e);
  }

  /// <summary>
  /// Subscribes to the item's count, change and selection events so each is re-raised by this
  /// collection; Detach must mirror it exactly.
  /// </summary>
  private void Attach(PanelItem item)
  {
    item.AddCountChangedHandler(new EventHandler(HandleItemCountChanged));
    item.AddChangedHandler(new ItemChangedHandler(HandleItemChanged));
    item.AddSelectionChangedHandler(new EventHandler(HandleItemSelectionChanged));
  }

  private void Detach(PanelItem item)
  {
    item.RemoveCountChangedHandler(new EventHandler(HandleItemCountChanged));
    item.RemoveChangedHandler(new ItemChangedHandler(HandleItemChanged));
    item.RemoveSelectionChangedHandler(new EventHandler(HandleItemSelectionChanged));
  }

  private void HandleItemSelectionChanged(object sender, EventArgs e)
  {
    OnSelectionChanged();
  }

  private void HandleItemChanged(object sender, ItemChangedEventArgs e)
  {
    OnChanged(e);
  }

  private void HandleItemCountChanged(object sender, EventArgs e)
  {
    OnCountChanged();
  }

  public void Add(PanelItem item)
  {
    Attach(item);
    List.Add(item);
  }

  public int IndexOf(PanelItem item)
  {
    return List.IndexOf(item);
  }

  public void Insert(int index, PanelItem item)
  {
    Attach(item);
    List.Insert(index, item);
  }

  /// <summary>
  /// Detaches even when the item is not in the list, and List.Remove then leaves the list
  /// unchanged.
  /// </summary>
  public void Remove(PanelItem item)
  {
    Detach(item);
    List.Remove(item);
  }

  public bool Contains(PanelItem item)
  {
    return List.Contains(item);
  }

  /// <summary>
  /// Rejects anything that is not a PanelItem, including values inserted through the untyped IList
  /// interface, with a localized message.
  /// </summary>
  protected override void OnInsert(int index, object value)
  {
    if (!typeof(PanelItem).IsInstanceOfType(value))
      throw new ArgumentException(ResourceStrings.GetString(410348628));
    base.OnInsert(index, value);
  }

  protected override void OnValidate(object value)
  {
    if (!typeof(PanelItem).IsInstanceOfType(value))
      throw new ArgumentException(ResourceStrings.GetString(410348628));
    base.OnValidate(value);
  }
}

internal sealed class KeyCodeTable
{
  internal static uint[] keyCodes;

  /// <summary>
  /// Collects the numeric value of every public enum member, in the order reflection returns them.
  /// Aliases such as Capital and CapsLock are separate fields, so the value 20 appears twice.
  /// </summary>
  static KeyCodeTable()
  {
    Type keysType = typeof(KeyCodeTable.FnKeys);
    FieldInfo[] fields = keysType.GetFields(BindingFlags.Static | BindingFlags.Public);
    keyCodes = new uint[fields.Length];
    for (int i = 0; i < fields.Length; i++)
    {
      int code = Convert.ToInt32(fields[i].GetValue(null));
      keyCodes[i] = (uint)code;
    }
  }

  public KeyCodeTable()
  {
  }

  /// <summary>
  /// Key codes with modifier bits, where Shift, Control and Alt sit above the KeyCode mask of
  /// 65535.
  /// </summary>
  [Flags]
  public enum FnKeys
  {
    None = 0,
    LButton = 1,
    RButton = 2,
    Cancel = 3,
    MButton = 4,
    XButton1 = 5,
    XButton2 = 6,
    Back = 8,
    Tab = 9,
    LineFeed = 10,
    Clear = 12,
    ShiftKey = 16,
    ControlKey = 17,
    Menu = 18,
    Pause = 19,
    Capital = 20,
    CapsLock = 20,
    Escape = 27,
    Prior = 33,
    PageUp = 33,
    PageDown = 34,
    Next = 34,
    End = 35,
    Home = 36,
    Left = 37,
    Up = 38,
    Right = 39,
    Down = 40,
    Select = 41,
    Print = 42,
    Execute = 43,
    Snapshot = 44,
    PrintScreen = 44,
    Insert = 45,
    Delete = 46,
    Help = 47,
    LWin = 91,
    RWin = 92,
    Apps = 93,
    Separator = 108,
    Decimal = 110,
    F1 = 112,
    F2 = 113,
    F3 = 114,
    F4 = 115,
    F5 = 116,
    F6 = 117,
    F7 = 118,
    F8 = 119,
    F9 = 120,
    F10 = 121,
    F11 = 122,
    F12 = 123,
    F13 = 124,
    F14 = 125,
    F15 = 126,
    F16 = 127,
    F17 = 128,
    F18 = 129,
    F19 = 130,
    F20 = 131,
    F21 = 132,
    F22 = 133,
    F23 = 134,
    F24 = 135,
    NumLock = 144,
    Scroll = 145,
    LShiftKey = 160,
    RShiftKey = 161,
    LControlKey = 162,
    RControlKey = 163,
    LMenu = 164,
    RMenu = 165,
    ProcessKey = 229,
    Attn = 246,
    Crsel = 247,
    Exsel = 248,
    EraseEof = 249,
    Play = 250,
    Zoom = 251,
    NoName = 252,
    Pa1 = 253,
    OemClear = 254,
    KeyCode = 65535,
    Shift = 65536,
    Control = 131072,
    Alt = 262144,
  }
}

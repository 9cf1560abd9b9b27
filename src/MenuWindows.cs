/*
 * Builds a connection-check screen and a scrollable, image-based item view for a Windows Forms app
 * that also runs on Windows CE, plus a tap-and-hold gesture helper and a static set of strings.
 * The check form fills a stored URL template with the session's account and the typed text,
 * fetches the result over HTTP, and shows one of two result texts. The scrolling view loads its
 * items and settings from XML and draws everything through an off-screen bitmap. Mouse, drag and
 * arrow-key input become selection and activation events. Each paint runs the layout strategy,
 * which stores the content size. That stored size later clamps the scroll offset and decides
 * whether a drag scrolls, so sizes are only current after a paint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

/// <summary> 接続確認画面 </summary>
public sealed class ConnectionTestForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Supplies the account whose user name and password are put into the test URL each time the
    /// button is pressed.
    /// </summary>
    private CallSession session;
    /// <summary> 必須のデザイナ変数です。 </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.MainMenu mainMenu;
    private System.Windows.Forms.MenuItem menuItemBack;
    private System.Windows.Forms.TextBox textBoxInput;
    private System.Windows.Forms.Label labelInput;
    private System.Windows.Forms.Button buttonTest;
    /// <summary>
    /// Stays hidden until a test finishes, then shows either the success text or the failure text.
    /// </summary>
    private System.Windows.Forms.Label labelResult;

    /// <summary> コンストラクタ </summary>
    /// <param name="session"> 接続情報を持つセッション </param>
    public ConnectionTestForm(CallSession session)
    {
        this.session = session;
        this.InitializeComponent();
    }

    /// <summary> 画面を閉じる </summary>
    private void menuItemBack_Click(object sender, System.EventArgs e)
    {
        // The form is built with ControlBox turned off, so this Back menu item gives the user a
        // way to leave the screen.
        this.Close();
    }

    /// <summary> 接続確認の実行 </summary>
    private void buttonTest_Click(object sender, System.EventArgs e)
    {
        try
        {
            // Hides the previous outcome first, so an old result is not left on screen while the
            // blocking request runs.
            this.labelResult.Visible = false;
            ConnectionInfo info = this.session.GetAccount();
            // Replace swaps every occurrence of each placeholder, and each value goes in exactly
            // as given. The user name is filled first, then the password, then the text typed into
            // the box.
            string url = AppState.ConnectionTestUrl.Replace(ResourceStrings.GetString(410338197), info.UserName);
            url = url.Replace(ResourceStrings.GetString(410338200), info.Password);
            url = url.Replace(ResourceStrings.GetString(410342024), this.textBoxInput.Text);
            // WebRequest.Create returns an HttpWebRequest for http and https URLs. For any other
            // scheme the cast throws, and the catch below shows the failure text.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // GetResponse blocks the UI thread until the server answers. An HTTP error status
            // throws WebException, which also ends in the catch block.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream stream = response.GetResponseStream();
            StreamReader reader = new StreamReader(stream);
            // Reads the whole reply body into one string. Only this text decides the outcome, not
            // the status code of a successful response.
            string result = reader.ReadToEnd();
            // The reply is lower-cased and trimmed before the exact comparison, so letter case and
            // surrounding whitespace or newlines don't change the result. Any other reply,
            // including an empty body, shows the failure text.
            if (result.ToLower().Trim().Equals(ResourceStrings.GetString(410344828)))
            {
                this.labelResult.Text = ResourceStrings.GetString(410344807);
            }
            else
            {
                this.labelResult.Text = ResourceStrings.GetString(410344789);
            }
            this.labelResult.Visible = true;
            // The log line joins five parts in order: a fixed text, the full URL that was
            // requested, a fixed text, the raw reply, and a closing fixed text.
            string[] message = new string[5];
            message[0] = ResourceStrings.GetString(410344792);
            message[1] = url;
            message[2] = ResourceStrings.GetString(410344780);
            message[3] = result;
            message[4] = ResourceStrings.GetString(410344761);
            Logger2.WriteEntry(string.Concat(message));
            response.Close();
        }
        catch (System.Exception ex)
        {
            // Any exception, whether from building the URL, the network, an HTTP error status or
            // reading the body, is logged and shown with the same failure text as a reply that did
            // not match.
            Logger2.WriteException(ResourceStrings.GetString(410344737), ex);
            this.labelResult.Text = ResourceStrings.GetString(410344789);
            this.labelResult.Visible = true;
        }
    }

    /// <summary> 使用中のリソースをすべてクリーンアップします。 </summary>
    protected override void Dispose(bool disposing)
    {
        // Disposes designer components only on an explicit Dispose call, not during finalization,
        // then lets the base form release its own handles.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Positions and sizes are in pixels for a 96-DPI layout, and AutoScaleMode.Dpi rescales them
    /// on other screens. SuspendLayout and ResumeLayout(false) hold back layout passes while the
    /// controls are being added.
    /// </summary>
    private void InitializeComponent()
    {
        this.mainMenu = new System.Windows.Forms.MainMenu();
        this.menuItemBack = new System.Windows.Forms.MenuItem();
        this.textBoxInput = new System.Windows.Forms.TextBox();
        this.labelInput = new System.Windows.Forms.Label();
        this.buttonTest = new System.Windows.Forms.Button();
        this.labelResult = new System.Windows.Forms.Label();
        this.SuspendLayout();
        this.mainMenu.MenuItems.Add(this.menuItemBack);
        this.menuItemBack.Text = ResourceStrings.GetString(410332552);
        this.menuItemBack.Click += new System.EventHandler(this.menuItemBack_Click);
        this.textBoxInput.Location = new System.Drawing.Point(71, 44);
        this.textBoxInput.Name = ResourceStrings.GetString(410344712);
        this.textBoxInput.Size = new System.Drawing.Size(139, 21);
        this.textBoxInput.TabIndex = 0;
        this.labelInput.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 10f, System.Drawing.FontStyle.Bold);
        this.labelInput.Location = new System.Drawing.Point(24, 45);
        this.labelInput.Name = ResourceStrings.GetString(410322150);
        this.labelInput.Size = new System.Drawing.Size(41, 20);
        this.labelInput.Text = ResourceStrings.GetString(410344953);
        this.buttonTest.Location = new System.Drawing.Point(95, 75);
        this.buttonTest.Name = ResourceStrings.GetString(410344930);
        this.buttonTest.Size = new System.Drawing.Size(91, 23);
        this.buttonTest.TabIndex = 2;
        this.buttonTest.Text = ResourceStrings.GetString(410344912);
        this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
        this.labelResult.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 12f, System.Drawing.FontStyle.Bold);
        this.labelResult.Location = new System.Drawing.Point(45, 152);
        this.labelResult.Name = ResourceStrings.GetString(410344897);
        this.labelResult.Size = new System.Drawing.Size(141, 20);
        this.labelResult.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoScroll = true;
        this.ClientSize = new System.Drawing.Size(240, 268);
        this.ControlBox = false;
        this.Controls.Add(this.labelResult);
        this.Controls.Add(this.buttonTest);
        this.Controls.Add(this.labelInput);
        this.Controls.Add(this.textBoxInput);
        this.Menu = this.mainMenu;
        this.MinimizeBox = false;
        this.Name = ResourceStrings.GetString(410344883);
        this.Text = ResourceStrings.GetString(410323933);
        this.ResumeLayout(false);
    }
}

/// <summary> タップ＆ホールドのジェスチャ認識 </summary>
internal sealed class GestureRecognizer2
{
    /// <summary>
    /// Calls SHRecognizeGesture in aygshell.dll. The info struct is passed by reference, so the
    /// native side reads the fields filled in below.
    /// </summary>
    [DllImport("aygshell.dll", EntryPoint = "SHRecognizeGesture")]
    internal static extern int SHRecognizeGesture(ref GestureRecognizer2.GestureInfo info);

    /// <summary> 指定座標でジェスチャを認識する </summary>
    /// <param name="handle"> 対象のHWND </param>
    /// <param name="x"> X座標 </param>
    /// <param name="y"> Y座標 </param>
    /// <returns> ジェスチャが認識されたか </returns>
    public static bool RecognizeGesture(IntPtr handle, int x, int y)
    {
        GestureRecognizer2.GestureInfo info = new GestureRecognizer2.GestureInfo();
        // 20 is the byte size of the five 4-byte fields when IntPtr is 4 bytes wide, as on 32-bit
        // devices.
        info.Size = 20;
        info.Handle = handle;
        info.Flags = 3;
        info.X = x;
        info.Y = y;
        int result = SHRecognizeGesture(ref info);
        // Only a return value of 1000 counts as a recognized gesture. Every other value, including
        // 0, gives false.
        if (result == 1000)
        {
            return true;
        }
        return false;
    }

    /// <summary> ジェスチャ認識の引数 </summary>
    internal struct GestureInfo
    {
        /// <summary>
        /// Structs use sequential layout by default, so this field order is the order the native
        /// call reads. Reordering the fields would break the call.
        /// </summary>
        public int Size;
        public IntPtr Handle;
        public int X;
        public int Y;
        public int Flags;
    }
}

/// <summary> 登録済み文字列の一覧 </summary>
internal sealed class Registry
{
    /// <summary> 登録済みの値 </summary>
    private static Hashtable entries = new Hashtable();

    /// <summary> 登録一覧の参照 </summary>
    /// <returns> 登録一覧 </returns>
    public static Hashtable GetEntries() { return entries; }

    /// <summary> 値の登録 </summary>
    /// <param name="value"> 登録する値 </param>
    public static void Register(string value)
    {
        // Null, empty and already-present values are skipped, so Hashtable.Add never throws for a
        // duplicate. Each value is stored as a key with a null value, so the table works as a set.
        if (value != null && value.Length > 0 && entries.Contains(value) == false)
        {
            entries.Add(value, null);
        }
    }

    /// <summary> 登録済みか </summary>
    /// <param name="value"> 対象 </param>
    /// <returns> 登録済みか </returns>
    public static bool Contains(string value)
    {
        // Unlike Register, this passes null straight to Hashtable.Contains, which throws
        // ArgumentNullException for a null key.
        return entries.Contains(value);
    }
}

/// <summary> 画像付き項目を並べて表示し、ドラッグでスクロールできる領域 </summary>
internal sealed class ScrollingImageView : System.Windows.Forms.UserControl
{
    /// <summary> 項目生成直後に呼ばれる初期化処理 </summary>
    public delegate void ItemInitializer(object item, object context);

    /// <summary> 必須のデザイナ変数です。 </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// The three listener chains are changed only through the synchronized add and remove methods
    /// below, and are invoked by the private Raise methods or directly.
    /// </summary>
    private System.EventHandler selectionChanged;
    private System.EventHandler itemActivated;
    private System.EventHandler viewChanged;

    /// <summary>
    /// Set only for the duration of LoadXmlWithInitializer. ReadContainer hands it to the property
    /// binder, and ReadItem calls it on each new item before the item's key is set.
    /// </summary>
    private ItemInitializer itemInitializer = null;            // XML読み込み中の項目初期化処理
    /// <summary>
    /// Sized to the client area when created. It is disposed and set to null on resize and on a
    /// background change, and EnsureCacheBitmap recreates it on the next paint.
    /// </summary>
    private System.Drawing.Bitmap cacheBitmap = null;           // 描画キャッシュ
    private System.Drawing.Graphics cacheGraphics = null;       // 描画キャッシュのGraphics
    private System.Drawing.Bitmap backgroundImage = null;       // 背景画像
    private bool backgroundStretched = false;                   // 背景画像を引き伸ばすか
    private System.Drawing.Bitmap startImage = null;            // 先頭側へスクロールできるときの画像
    /// <summary>
    /// A copy of startImage scaled by ScaleFactor, made on first use when the factor is not 1×1. It
    /// is disposed when the start image is replaced, so the new image gets rescaled.
    /// </summary>
    private System.Drawing.Bitmap scaledStartImage = null;
    private System.Drawing.Bitmap endImage = null;              // 末尾側へスクロールできるときの画像
    /// <summary>
    /// Same as the start copy: scaled on first use and discarded in SetEndImage.
    /// </summary>
    private System.Drawing.Bitmap scaledEndImage = null;
    private Orientation2 orientation;                           // スクロールの方向
    /// <summary> 表示の拡大率 </summary>
    internal static System.Drawing.SizeF ScaleFactor = new System.Drawing.SizeF(1f, 1f);
    /// <summary>
    /// Set at the start of Dispose and never reset. IsDisposing exposes it.
    /// </summary>
    private bool isDisposing = false;
    private DragScroller scroller = null;                       // ドラッグによるスクロール
    /// <summary>
    /// contentWidth and contentHeight are overwritten by LayoutItems on every paint. Until the
    /// first paint both are 0, so any offset clamps to 0.
    /// </summary>
    private int contentWidth = 0;                               // 項目全体の幅
    private int contentHeight = 0;                              // 項目全体の高さ
    /// <summary>
    /// Pixels along the current orientation's axis, where 0 is the start of the content.
    /// SetScrollOffset clamps it, but EnsureSelectedVisible and ScrollToEnd write it directly.
    /// </summary>
    private int scrollOffset = 0;                               // 表示オフセット
    /// <summary>
    /// Created fresh for each container element in ReadContainer and set back to null when that
    /// element is done.
    /// </summary>
    private PropertyValueParser propertyBinder = null;
    private LayoutItemCollection items = new LayoutItemCollection();   // 項目リスト
    private ContentLayout layout = new HorizontalLayout();              // 項目の配置処理
    /// <summary>
    /// Opacity from 0 to 255 used when the scroll indicator images are alpha-blended.
    /// </summary>
    private byte imageAlpha = 150;                              // 透明率
    private bool alphaBlend = true;                             // 透過描画するか
    private Alignment2 alignment = Alignment2.Center;
    /// <summary>
    /// -1 means nothing is selected. Valid values are 0 to items.Count - 1.
    /// </summary>
    private int selectedIndex = -1;                             // 選択中の項目
    /// <summary>
    /// Recomputed by UpdateDragEnabled on every paint. Mouse handlers feed the scroller only while
    /// this is true.
    /// </summary>
    private bool dragEnabled = true;                            // ドラッグでスクロールするか

    /// <summary> コンストラクタ </summary>
    public ScrollingImageView()
    {
        // InitializeComponent must run first to create the components container. Then the key and
        // item-change listeners are attached, and the single drag scroller is created.
        this.InitializeComponent();
        this.AttachListeners();
        this.scrollOffset = 0;
        this.CreateScroller();
        using (System.Drawing.Graphics g = this.CreateGraphics())
        {
            // On a screen reporting 192 DPI the shared LayoutItem.NextId is set to 2, otherwise to
            // 1. Every view constructed overwrites the same static value.
            LayoutItem.NextId = g.DpiX == 192f ? 2 : 1;
        }
    }

    #region 初期化と破棄

    /// <summary> 使用中のリソースをすべてクリーンアップします。 </summary>
    protected override void Dispose(bool disposing)
    {
        // Set before anything is released, so code checking IsDisposing during teardown already
        // sees true.
        this.isDisposing = true;
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    }

    #endregion

    #region イベント

    /// <summary> 選択変更リスナーの追加 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddSelectionChangedHandler(System.EventHandler handler)
    {
        // MethodImplOptions.Synchronized locks on this instance, so concurrent adds and removes on
        // the same view don't lose each other's changes to the delegate chain.
        this.selectionChanged += handler;
    }

    /// <summary> 選択変更リスナーの削除 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveSelectionChangedHandler(System.EventHandler handler)
    {
        this.selectionChanged -= handler;
    }

    /// <summary> 項目決定リスナーの追加 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddItemActivatedHandler(System.EventHandler handler)
    {
        this.itemActivated += handler;
    }

    /// <summary> 項目決定リスナーの削除 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveItemActivatedHandler(System.EventHandler handler)
    {
        this.itemActivated -= handler;
    }

    /// <summary> 表示変更リスナーの追加 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddViewChangedHandler(System.EventHandler handler)
    {
        this.viewChanged += handler;
    }

    /// <summary> 表示変更リスナーの削除 </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveViewChangedHandler(System.EventHandler handler)
    {
        this.viewChanged -= handler;
    }

    /// <summary> 項目決定イベントの送出 </summary>
    private void RaiseItemActivated()
    {
        if (this.itemActivated != null)
        {
            // Listeners always receive this view as sender and EventArgs.Empty, so they must read
            // the selected index from the view itself.
            this.itemActivated(this, System.EventArgs.Empty);
        }
    }

    /// <summary> 選択変更イベントの送出 </summary>
    private void RaiseSelectionChanged()
    {
        if (this.selectionChanged != null)
        {
            this.selectionChanged(this, System.EventArgs.Empty);
        }
    }

    /// <summary> 破棄処理中か </summary>
    internal bool IsDisposing()
    {
        return this.isDisposing;
    }

    #endregion

    #region スクロール

    /// <summary> ドラッグスクロールの生成 </summary>
    private void CreateScroller()
    {
        // The null guard ensures only one scroller and one scroll subscription per view, so
        // repeated calls don't apply each drag twice.
        if (this.scroller == null)
        {
            this.scroller = new DragScroller(this);
            this.scroller.AddScrollHandler(new DragScroller.DragScrollHandler(this.OnDragScroll));
        }
    }

    /// <summary> 表示オフセットの参照 </summary>
    private int GetScrollOffset()
    {
        return this.scrollOffset;
    }

    /// <summary> 表示オフセットの変更 </summary>
    private void SetScrollOffset(int offset)
    {
        // The same scrollOffset field serves both axes, and the orientation decides which content
        // size bounds it.
        if (this.orientation == Orientation2.Horizontal)
        {
            this.SetHorizontalOffset(offset);
            return;
        }
        this.SetVerticalOffset(offset);
    }

    /// <summary> 水平方向の表示オフセットを範囲内に収めて変更 </summary>
    private void SetHorizontalOffset(int offset)
    {
        int value = offset;
        // Example: contentWidth 500 and client width 240 allow offsets 0 to 260, so 300 becomes
        // 260 and -10 becomes 0. If the content is narrower than the view, the offset is always 0.
        if (value < 0 || this.contentWidth < this.ClientRectangle.Width)
        {
            this.scrollOffset = 0;
            return;
        }
        if (value > this.contentWidth - this.ClientRectangle.Width)
        {
            this.scrollOffset = this.contentWidth - this.ClientRectangle.Width;
            return;
        }
        this.scrollOffset = value;
    }

    /// <summary> 垂直方向の表示オフセットを範囲内に収めて変更 </summary>
    private void SetVerticalOffset(int offset)
    {
        int value = offset;
        // Same clamp on the vertical axis. For example, contentHeight 400 in a view 268 high caps
        // the offset at 132.
        if (value < 0 || this.contentHeight < this.ClientRectangle.Height)
        {
            this.scrollOffset = 0;
            return;
        }
        if (value > this.contentHeight - this.ClientRectangle.Height)
        {
            this.scrollOffset = this.contentHeight - this.ClientRectangle.Height;
            return;
        }
        this.scrollOffset = value;
    }

    /// <summary> 先頭側へスクロールできるか </summary>
    private bool CanScrollBack()
    {
        // Back-scrolling is possible whenever the offset is past 0, whatever the orientation.
        return this.scrollOffset > 0;
    }

    /// <summary> 末尾側へスクロールできるか </summary>
    private bool CanScrollForward()
    {
        if (this.orientation == Orientation2.Horizontal)
        {
            // This compares against the control's full Width, not the client width used when
            // clamping. Example: contentWidth 500, Width 240 and offset 260 give false; offset 200
            // gives true.
            return this.scrollOffset < this.contentWidth - this.Width;
        }
        return this.scrollOffset < this.contentHeight - this.Height;
    }

    /// <summary> ドラッグによるスクロール </summary>
    private void OnDragScroll(object sender, DragScroller.DragScrollEventArgs e)
    {
        if (this.orientation == Orientation2.Horizontal)
        {
            // The drag delta is added to the current offset and clamped. Refresh then repaints at
            // once, so the content follows the finger during the drag.
            this.SetScrollOffset(this.GetScrollOffset() + e.GetDeltaX());
        }
        else
        {
            this.SetScrollOffset(this.GetScrollOffset() + e.GetDeltaY());
        }
        this.Refresh();
    }

    #endregion

    #region プロパティ

    /// <summary> 表示方向の参照 </summary>
    public Orientation2 GetOrientation()
    {
        return this.orientation;
    }

    /// <summary> 表示方向の変更 </summary>
    public void SetOrientation(Orientation2 value)
    {
        // The layout strategy is swapped only when the value actually changes. Setting the same
        // orientation again keeps the existing layout object.
        if (this.orientation != value)
        {
            this.orientation = value;
            this.UpdateLayoutStrategy();
        }
    }

    protected bool ShouldSerializeOrientation()
    {
        // True only for a non-horizontal orientation, so horizontal is treated as the value that
        // doesn't need saving.
        return !(this.orientation == Orientation2.Horizontal);
    }

    /// <summary> 表示方向に合わせた配置処理の選択 </summary>
    private void UpdateLayoutStrategy()
    {
        if (this.orientation == Orientation2.Horizontal)
        {
            // A new strategy object is made on every change, and Invalidate schedules a repaint
            // that lays the items out with it.
            this.layout = new HorizontalLayout();
        }
        else
        {
            this.layout = new VerticalLayout();
        }
        this.Invalidate();
    }

    /// <summary> 先頭側画像の参照 </summary>
    public System.Drawing.Bitmap GetStartImage()
    {
        return this.startImage;
    }

    /// <summary> 先頭側画像の変更 </summary>
    public void SetStartImage(System.Drawing.Bitmap value)
    {
        this.startImage = value;
        // The old scaled copy no longer matches the new image. Disposing it makes
        // DrawScrollIndicators rescale from the new bitmap.
        if (this.scaledStartImage != null)
        {
            this.scaledStartImage.Dispose();
            this.scaledStartImage = null;
        }
        this.Invalidate();
    }

    protected bool ShouldSerializeStartImage()
    {
        return !(this.startImage == null);
    }

    /// <summary> 末尾側画像の参照 </summary>
    public System.Drawing.Bitmap GetEndImage()
    {
        return this.endImage;
    }

    /// <summary> 末尾側画像の変更 </summary>
    public void SetEndImage(System.Drawing.Bitmap value)
    {
        this.endImage = value;
        if (this.scaledEndImage != null)
        {
            this.scaledEndImage.Dispose();
            this.scaledEndImage = null;
        }
        this.Invalidate();
    }

    protected bool ShouldSerializeEndImage()
    {
        return !(this.endImage == null);
    }

    /// <summary> 透明率の参照 </summary>
    public byte GetImageAlpha()
    {
        return this.imageAlpha;
    }

    /// <summary> 透明率の変更 </summary>
    public void SetImageAlpha(byte value)
    {
        this.imageAlpha = value;
        this.Invalidate();
    }

    protected bool ShouldSerializeImageAlpha()
    {
        // 150 matches the field's initial value, so only a changed opacity is reported.
        return !(this.imageAlpha == 150);
    }

    /// <summary> 透過描画するかの参照 </summary>
    public bool GetAlphaBlend()
    {
        return this.alphaBlend;
    }

    /// <summary> 透過描画するかの変更 </summary>
    public void SetAlphaBlend(bool value)
    {
        this.alphaBlend = value;
        this.Invalidate();
    }

    protected bool ShouldSerializeAlphaBlend()
    {
        return !this.alphaBlend;
    }

    /// <summary> 配置の参照 </summary>
    public Alignment2 GetAlignment()
    {
        return this.alignment;
    }

    /// <summary> 配置の変更 </summary>
    public void SetAlignment(Alignment2 value)
    {
        this.alignment = value;
        this.Invalidate();
    }

    protected bool ShouldSerializeAlignment()
    {
        return !(this.alignment == Alignment2.Center);
    }

    /// <summary> 背景画像の参照 </summary>
    public System.Drawing.Bitmap GetBackgroundImage()
    {
        return this.backgroundImage;
    }

    /// <summary> 背景画像の変更 </summary>
    public void SetBackgroundImage(System.Drawing.Bitmap value)
    {
        this.backgroundImage = value;
        // The cache bitmap is thrown away when the background changes. EnsureCacheBitmap then
        // builds a new bitmap and Graphics on the next paint.
        if (this.cacheBitmap != null)
        {
            this.cacheBitmap.Dispose();
            this.cacheBitmap = null;
        }
        this.Invalidate();
    }

    protected bool ShouldSerializeBackgroundImage()
    {
        return !(this.backgroundImage == null);
    }

    /// <summary> 背景画像を引き伸ばすかの参照 </summary>
    public bool GetBackgroundStretched()
    {
        return this.backgroundStretched;
    }

    /// <summary> 背景画像を引き伸ばすかの変更 </summary>
    public void SetBackgroundStretched(bool value)
    {
        this.backgroundStretched = value;
        this.Invalidate();
    }

    protected bool ShouldSerializeBackgroundStretched()
    {
        // The initial value is false, so only a stretched background is reported.
        return this.backgroundStretched;
    }

    /// <summary> ドラッグスクロールが有効か </summary>
    public bool IsScrollerAttached()
    {
        // Reports false when no scroller exists, as well as when the scroller is switched off.
        return this.scroller != null && this.scroller.IsEnabled();
    }

    /// <summary> ドラッグスクロールの有効化 </summary>
    public void SetScrollerAttached(bool value)
    {
        if (this.scroller != null)
        {
            this.scroller.SetEnabled(value);
        }
    }

    /// <summary> ドラッグスクロール位置の参照 </summary>
    public int GetScrollerPosition()
    {
        if (this.scroller != null)
        {
            // Returns the scroller's drag threshold, or 0 when there is no scroller. The setter
            // below writes the same threshold.
            return this.scroller.GetDragThreshold();
        }
        return 0;
    }

    /// <summary> ドラッグスクロール位置の変更 </summary>
    public void SetScrollerPosition(int value)
    {
        if (this.scroller != null)
        {
            this.scroller.SetDragThreshold(value);
        }
    }

    /// <summary> 選択中の項目の参照 </summary>
    public int GetSelectedIndex()
    {
        return this.selectedIndex;
    }

    /// <summary> 選択中の項目の変更 </summary>
    public void SetSelectedIndex(int index)
    {
        // Out-of-range or unchanged indexes are ignored with no event. Example: with 3 items, the
        // values -1, 0, 1 and 2 are accepted, while 3 or -2 do nothing.
        if (index >= -1 && index < this.items.Count && this.selectedIndex != index)
        {
            this.selectedIndex = index;
            this.ApplySelection();
        }
    }

    /// <summary> 選択状態を各項目に反映する </summary>
    private void ApplySelection()
    {
        // Exactly the selected item is marked hovered and every other item is cleared. With index
        // -1 all items are cleared.
        for (int count = this.items.Count, i = 0; i < count; i++)
        {
            LayoutItem item = this.items.GetItemAt(i);
            if (i == this.selectedIndex)
            {
                item.SetHovered(true);
            }
            else
            {
                item.SetHovered(false);
            }
        }
        // The offset is corrected before Refresh, so the repaint already shows the selected item.
        // Listeners are notified last, after the view is up to date.
        this.EnsureSelectedVisible();
        this.Refresh();
        this.RaiseSelectionChanged();
    }

    /// <summary> 項目リストの参照 </summary>
    public LayoutItemCollection GetItems()
    {
        return this.items;
    }

    /// <summary> 項目リストの変更 </summary>
    public void SetItems(LayoutItemCollection value)
    {
        // Only the reference is replaced. No repaint is triggered here.
        this.items = value;
    }

    protected bool ShouldSerializeItems()
    {
        if (this.items == null || this.items.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary> 項目を選択して決定する </summary>
    public void SelectItem(int index)
    {
        // The activation event fires even when SetSelectedIndex ignored the index, for example
        // when it is out of range or already selected.
        this.SetSelectedIndex(index);
        this.RaiseItemActivated();
    }

    #endregion

    #region リスナー

    /// <summary> リスナー追加 </summary>
    private void AttachListeners()
    {
        this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleKeyDown);
        // Subscribes to the collection present at construction, so adding or removing items
        // schedules a repaint.
        this.GetItems().AddChangedHandler(new ItemsChangedHandler(this.OnItemsChanged));
    }

    /// <summary> 項目リスト変更時の処理 </summary>
    private void OnItemsChanged(object sender, ItemsChangedEventArgs e)
    {
        this.Invalidate();
    }

    /// <summary> キー入力の処理 </summary>
    private void HandleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if (this.orientation == Orientation2.Vertical)
        {
            this.HandleVerticalKey(e);
        }
        else
        {
            this.HandleHorizontalKey(e);
        }
        // Enter raises activation in both orientations, after the arrow-key handling has run.
        if (e.KeyCode == System.Windows.Forms.Keys.Enter)
        {
            this.RaiseItemActivated();
        }
    }

    /// <summary> 水平方向表示時のキー処理 </summary>
    private void HandleHorizontalKey(System.Windows.Forms.KeyEventArgs e)
    {
        // In horizontal mode, Left and Right move the selection, while Up and Down pass focus to
        // the previous or next tab-stop control of the parent, wrapping at the ends.
        switch (e.KeyCode)
        {
            default:
                return;
            case System.Windows.Forms.Keys.Up:
                // The arguments are: forward false, tab stops only, no nested children, and wrap
                // around.
                this.Parent.SelectNextControl(this, false, true, false, true);
                return;
            case System.Windows.Forms.Keys.Down:
                this.Parent.SelectNextControl(this, true, true, false, true);
                return;
            case System.Windows.Forms.Keys.Left:
                this.SelectPrevious();
                return;
            case System.Windows.Forms.Keys.Right:
                this.SelectNext();
                return;
        }
    }

    /// <summary> 垂直方向表示時のキー処理 </summary>
    private void HandleVerticalKey(System.Windows.Forms.KeyEventArgs e)
    {
        // In vertical mode the axes are swapped: Up and Down move the selection, while Left and
        // Right move focus between controls.
        switch (e.KeyCode)
        {
            default:
                return;
            case System.Windows.Forms.Keys.Left:
                this.Parent.SelectNextControl(this, false, true, false, true);
                return;
            case System.Windows.Forms.Keys.Right:
                this.Parent.SelectNextControl(this, true, true, false, true);
                return;
            case System.Windows.Forms.Keys.Up:
                this.SelectPrevious();
                return;
            case System.Windows.Forms.Keys.Down:
                this.SelectNext();
                return;
        }
    }

    /// <summary> 前の選択可能な項目を選択 </summary>
    private void SelectPrevious()
    {
        // Hidden items are skipped. Example: selected 2, item 1 hidden and item 0 visible selects
        // 0. With nothing selected (-1) the loop starts at -2 and does nothing.
        for (int index = this.GetSelectedIndex() - 1; index >= 0; index--)
        {
            if (this.items.GetItemAt(index).Visible())
            {
                this.SetSelectedIndex(index);
                return;
            }
        }
    }

    /// <summary> 次の選択可能な項目を選択 </summary>
    private void SelectNext()
    {
        // Starts one past the current selection, so with nothing selected it picks the first
        // visible item. If no later item is visible, the selection stays as it is.
        for (int index = this.GetSelectedIndex() + 1; index < this.items.Count; index++)
        {
            if (this.items.GetItemAt(index).Visible())
            {
                this.SetSelectedIndex(index);
                return;
            }
        }
    }

    /// <summary> 選択中の項目が見えるように表示オフセットを合わせる </summary>
    private void EnsureSelectedVisible()
    {
        // Returns quietly when nothing valid is selected, so no offset is changed.
        if (this.selectedIndex < 0 || this.selectedIndex >= this.items.Count)
        {
            return;
        }
        LayoutItem item = this.items.GetItemAt(this.selectedIndex);
        System.Drawing.Rectangle rect = item.Bounds();
        if (this.orientation == Orientation2.Horizontal)
        {
            // Item bounds come back relative to the view, so adding the offset gives positions in
            // content coordinates that can be compared with the visible window.
            rect.X += this.scrollOffset;     // 相対->絶対座標に変換
            if (rect.X < this.scrollOffset || rect.Right > this.scrollOffset + this.Width)
            {
                // Example: offset 100, Width 240, item at relative X 200 and 60 wide gives 300 to
                // 360, which ends past 340. The offset becomes 300, putting the item's leading
                // edge at the view's start. This value is not clamped.
                this.scrollOffset = rect.X;
                return;
            }
        }
        else
        {
            rect.Y += this.scrollOffset;
            if (rect.Y < this.scrollOffset || rect.Bottom > this.scrollOffset + this.Height)
            {
                this.scrollOffset = rect.Y;
            }
        }
    }

    #endregion

    #region 描画処理

    /// <summary>
    /// Left empty so the system does not erase the window before OnPaint. OnPaint covers the whole
    /// client area from the cache bitmap.
    /// </summary>
    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
    {
    }

    /// <summary> リサイズ </summary>
    protected override void OnResize(System.EventArgs e)
    {
        System.Drawing.Size size = this.ClientSize;
        // A zero-size client area (for example while minimized) keeps the current cache, because a
        // Bitmap cannot be created with a zero dimension.
        if (size.Width == 0 || this.ClientSize.Height == 0)
        {
            base.OnResize(e);
            return;
        }
        if (this.cacheBitmap != null)
        {
            // Discards the old cache so the next paint allocates one matching the new client size.
            this.cacheBitmap.Dispose();
            this.cacheBitmap = null;
        }
    }

    /// <summary> 拡大率の記録 </summary>
    protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
    {
        // ScaleFactor is static, so it is shared by every view. The most recent ScaleControl call
        // decides how all indicator images are scaled.
        ScaleFactor = factor;
        base.ScaleControl(factor, specified);
    }

    /// <summary> 描画処理 </summary>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        // The cache must exist before drawing. Background, items and scroll indicators are then
        // drawn in that order onto it, so the indicators sit on top.
        this.EnsureCacheBitmap();
        if (this.Site != null && this.Site.DesignMode)
        {
            // In design mode the drawing passes use the paint event's Graphics instead of the
            // cache Graphics.
            this.cacheGraphics = e.Graphics;
        }
        this.DrawBackground(this.cacheGraphics);
        this.DrawItems(this.cacheGraphics, this.ClientRectangle);
        this.DrawScrollIndicators(this.cacheGraphics);
        // One DrawImage copies the finished frame to the screen, which avoids flicker from drawing
        // layer by layer.
        e.Graphics.DrawImage(this.cacheBitmap, 0, 0);
        base.OnPaint(e);
    }

    /// <summary> 描画キャッシュの準備 </summary>
    private void EnsureCacheBitmap()
    {
        if (this.cacheBitmap == null)
        {
            this.cacheBitmap = new System.Drawing.Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            // The old Graphics was bound to the discarded bitmap. It is disposed before a new one
            // is created from the new cache.
            if (this.cacheGraphics != null)
            {
                this.cacheGraphics.Dispose();
                this.cacheGraphics = null;
            }
            this.cacheGraphics = System.Drawing.Graphics.FromImage(this.cacheBitmap);
        }
    }

    /// <summary> スクロール可能な方向を示す画像の描画 </summary>
    private void DrawScrollIndicators(System.Drawing.Graphics g)
    {
        // The start indicator is drawn at the top-left corner only while the view is scrolled away
        // from the content start.
        if (this.startImage != null && this.CanScrollBack())
        {
            System.Drawing.Bitmap image = this.startImage;
            if (!ScaleFactor.Equals(new System.Drawing.SizeF(1f, 1f)))
            {
                if (this.scaledStartImage == null)
                {
                    // Sizes are truncated to whole pixels. Example: a 15×15 image at factor 1.5
                    // becomes 22×22. The copy is made once and reused until the image changes.
                    System.Drawing.Size size = new System.Drawing.Size((int)(this.startImage.Width * ScaleFactor.Width), (int)(this.startImage.Height * ScaleFactor.Height));
                    this.scaledStartImage = ImageRenderer.ResizeBitmap(this.startImage, size);
                }
                image = this.scaledStartImage;
            }
            // Blended drawing at imageAlpha is used for the start image only on Windows CE with
            // alphaBlend on. Elsewhere the image is drawn opaque.
            if (System.Environment.OSVersion.Platform == System.PlatformID.WinCE && this.alphaBlend)
            {
                ImageRenderer.DrawBitmapWithOpacity(g, image, this.imageAlpha, 0, 0);
            }
            else
            {
                g.DrawImage(image, 0, 0);
            }
        }
        if (this.endImage != null && this.CanScrollForward())
        {
            int x = 0;
            int y = 0;
            System.Drawing.Bitmap image = this.endImage;
            if (!ScaleFactor.Equals(new System.Drawing.SizeF(1f, 1f)))
            {
                if (this.scaledEndImage == null)
                {
                    System.Drawing.Size size = new System.Drawing.Size((int)(this.endImage.Width * ScaleFactor.Width), (int)(this.endImage.Height * ScaleFactor.Height));
                    this.scaledEndImage = ImageRenderer.ResizeBitmap(this.endImage, size);
                }
                image = this.scaledEndImage;
            }
            if (this.orientation == Orientation2.Horizontal)
            {
                // The end indicator sits at the far edge. Example: Width 240 and a 32-wide image
                // put it at x 208, y 0. In vertical mode it goes to the bottom instead.
                x = this.Width - image.Width;
            }
            else
            {
                y = this.Height - image.Height;
            }
            // For the end image, blending depends only on alphaBlend.
            if (this.alphaBlend)
            {
                ImageRenderer.DrawBitmapWithOpacity(g, image, this.imageAlpha, x, y);
                return;
            }
            g.DrawImage(image, x, y);
        }
    }

    /// <summary> 背景画像の描画 </summary>
    private void DrawBackground(System.Drawing.Graphics g)
    {
        if (this.backgroundImage != null)
        {
            System.Drawing.Rectangle source;
            if (this.backgroundStretched)
            {
                // Stretch mode scales the whole source image to the client rectangle. Otherwise a
                // TextureBrush tiles the image at its own size from the top-left.
                source = new System.Drawing.Rectangle(0, 0, this.backgroundImage.Width, this.backgroundImage.Height);
                g.DrawImage(this.backgroundImage, this.ClientRectangle, source, System.Drawing.GraphicsUnit.Pixel);
                return;
            }
            System.Drawing.TextureBrush brush = new System.Drawing.TextureBrush(this.backgroundImage);
            g.FillRectangle(brush, this.ClientRectangle);
            brush.Dispose();
            brush = null;
        }
    }

    /// <summary> 項目の描画 </summary>
    private void DrawItems(System.Drawing.Graphics g, System.Drawing.Rectangle bounds)
    {
        // Without a background image the cache is cleared to BackColor. With one, DrawBackground
        // has already covered the frame.
        if (this.backgroundImage == null)
        {
            g.Clear(this.BackColor);
        }
        if (this.items != null)
        {
            this.LayoutItems(g, bounds, this.scrollOffset);
        }
    }

    /// <summary> 項目の配置と全体寸法の更新 </summary>
    private void LayoutItems(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, int offset)
    {
        // The strategy gets the current items and alignment on every paint. It returns the total
        // content rectangle, whose size bounds later scrolling.
        this.layout.SetItems(this.items);
        this.layout.SetAlignment(this.alignment);
        System.Drawing.Rectangle content = this.layout.ArrangeItems(g, bounds, offset);
        this.contentWidth = content.Width;
        this.contentHeight = content.Height;
        // dragEnabled is refreshed with the new content size, so whether a drag scrolls follows
        // the most recent paint.
        this.UpdateDragEnabled();
    }

    /// <summary> 項目が表示域に収まらないときだけドラッグスクロールを有効にする </summary>
    private void UpdateDragEnabled()
    {
        if (this.scroller.IsEnabled())
        {
            // Example: horizontal with contentWidth 200 and Width 240 means nothing to scroll, so
            // drag is turned off. contentWidth 500 turns it on. A disabled scroller always turns
            // drag off.
            if (this.orientation == Orientation2.Horizontal && this.contentWidth <= this.Width || this.orientation == Orientation2.Vertical && this.contentHeight <= this.Height)
            {
                this.dragEnabled = false;
                return;
            }
            this.dragEnabled = true;
            return;
        }
        this.dragEnabled = false;
    }

    #endregion

    #region マウスイベント

    /// <summary> マウスダウン </summary>
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        // Mouse capture keeps move and up events coming to this view even when the pointer leaves
        // it during a drag.
        this.Capture = true;
        // A press selects the enabled item under the pointer at once. The scroller then records
        // the press as a possible drag start.
        this.HitTest(e);
        if (this.dragEnabled)
        {
            this.scroller.MouseDown(e.X, e.Y);
        }
        this.Refresh();
        base.OnMouseDown(e);
    }

    /// <summary> マウス移動 </summary>
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
        if (this.dragEnabled)
        {
            this.scroller.MouseMove(e.X, e.Y);
        }
        base.OnMouseMove(e);
    }

    /// <summary> マウスアップ </summary>
    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
        // Capture is released before the click is handled.
        this.Capture = false;
        bool dragged = false;
        if (this.dragEnabled)
        {
            // The scroller reports whether the press turned into a drag. A drag never counts as a
            // click on an item.
            dragged = this.scroller.MouseUp(e.X, e.Y);
        }
        if (!dragged)
        {
            this.HandleItemClick(e);
        }
        base.OnMouseUp(e);
    }

    /// <summary> 指定座標の項目を選択 </summary>
    public void SelectItemAt(System.Drawing.Point pt)
    {
        // The item found is discarded. Only the selection side effect of FindItemAtPoint is wanted
        // here.
        this.FindItemAtPoint(pt);
    }

    /// <summary> マウス位置の項目を選択 </summary>
    internal LayoutItem HitTest(System.Windows.Forms.MouseEventArgs e)
    {
        return this.FindItemAtPoint(new System.Drawing.Point(e.X, e.Y));
    }

    /// <summary> 指定座標の項目を探して選択する </summary>
    internal LayoutItem FindItemAtPoint(System.Drawing.Point pt)
    {
        LayoutItem found = null;
        int foundIndex = -1;
        System.Drawing.Point point = new System.Drawing.Point(pt.X, pt.Y);
        // Clears the hover mark on every visible item and remembers the first visible item that
        // contains the point. Hidden items keep whatever hover state they had.
        for (int count = this.items.Count, i = 0; i < count; i++)
        {
            LayoutItem item = this.items.GetItemAt(i);
            if (item != null && item.Visible())
            {
                item.SetHovered(false);
                if (found == null)
                {
                    if (item.Bounds().Contains(point))
                    {
                        found = item;
                        foundIndex = i;
                    }
                }
            }
        }
        // The item is selected only if it differs from the current selection, its ImageScaling is
        // not ItemKind.None, and it is enabled. The found item is returned either way, even if it
        // could not be selected.
        if (foundIndex >= 0 && foundIndex < this.items.Count && foundIndex != this.selectedIndex && found.ImageScaling() != ItemKind.None && found.Enabled())
        {
            found.SetHovered(true);
            this.SetSelectedIndex(foundIndex);
        }
        else if (this.selectedIndex >= 0 && this.selectedIndex < this.items.Count)
        {
            // When nothing new was selected, the current selection's hover mark is restored, since
            // the loop above cleared it.
            this.items.GetItemAt(this.selectedIndex).SetHovered(true);
        }
        return found;
    }

    /// <summary> 選択中の項目のクリック処理 </summary>
    internal void HandleItemClick(System.Windows.Forms.MouseEventArgs e)
    {
        if (this.selectedIndex >= 0 && this.selectedIndex < this.items.Count)
        {
            LayoutItem item = this.items.GetItemAt(this.selectedIndex);
            System.Drawing.Point pt = new System.Drawing.Point(e.X, e.Y);
            if (item != null)
            {
                // Activation fires only if the release point is still inside the selected item, so
                // pressing on an item and releasing elsewhere does nothing.
                if (item.Bounds().Contains(pt))
                {
                    this.RaiseItemActivated();
                }
                // Button-kind items drop the selection after every release, so they don't stay
                // highlighted. selectedIndex is cleared directly, and no selection-changed event
                // is raised.
                if (item.ImageScaling() == ItemKind.Button)
                {
                    this.selectedIndex = -1;
                    item.SetHovered(false);
                    this.Invalidate();
                }
            }
        }
    }

    #endregion

    #region キーイベント

    protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
    {
        // Marks the four arrow keys as input keys, so they reach KeyDown instead of being used for
        // focus navigation.
        return keyData == System.Windows.Forms.Keys.Left || keyData == System.Windows.Forms.Keys.Right || keyData == System.Windows.Forms.Keys.Up || keyData == System.Windows.Forms.Keys.Down || base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
        base.OnKeyDown(e);
    }

    protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
    {
        base.OnKeyUp(e);
    }

    #endregion

    /// <summary> 末尾までスクロールする </summary>
    internal void ScrollToEnd()
    {
        // Steps the offset 5 pixels at a time, repainting before each step. Example: end 23 from
        // offset 0 paints at 0, 5, 10, 15 and 20, then stops with the offset at 25.
        int end = this.contentWidth - this.Width;
        while (this.scrollOffset < end)
        {
            this.Refresh();
            this.scrollOffset += 5;
        }
    }

    #region XML読み込み

    /// <summary> XMLファイルから項目を読み込む </summary>
    /// <param name="path"> ファイル名 </param>
    /// <param name="initializer"> 項目生成時の初期化処理 </param>
    public void LoadXmlWithInitializer(string path, ItemInitializer initializer)
    {
        System.Xml.XmlTextReader reader = null;
        // The initializer must be set before parsing, because ReadContainer copies it into the
        // binder.
        this.itemInitializer = initializer;
        try
        {
            reader = new System.Xml.XmlTextReader(path);
            // A null XmlResolver stops the reader from fetching external entities or DTDs named in
            // the file.
            reader.XmlResolver = null;
            // Whitespace nodes are dropped, so only elements, text and end tags reach the loops
            // below.
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
            this.LoadFromXmlReader(reader);
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }
            reader = null;
            // The initializer is cleared in finally, even after an exception, so later loads
            // without one don't reuse it.
            this.itemInitializer = null;
        }
    }

    /// <summary> XMLから項目を読み込む </summary>
    /// <param name="reader"> 読み込むXML </param>
    public void LoadFromXmlReader(System.Xml.XmlReader reader)
    {
        try
        {
            // Layout is suspended while the properties and items are applied. The finally block
            // resumes layout and repaints even if reading fails.
            this.SuspendLayout();
            while (reader.Read())
            {
                string name = reader.Name;
                // Each element with this name starts a container. ReadContainer clears the item
                // list every time, so when a file holds several containers the last one decides
                // the items.
                if (name != null && name == ResourceStrings.GetString(410348872))
                {
                    this.ReadContainer(reader);
                }
            }
        }
        finally
        {
            this.ResumeLayout();
            this.Invalidate();
        }
    }

    /// <summary> XMLファイルから項目を読み込む </summary>
    /// <param name="path"> ファイル名 </param>
    public void LoadXmlFile(string path)
    {
        System.Xml.XmlTextReader reader = null;
        try
        {
            reader = new System.Xml.XmlTextReader(path);
            reader.XmlResolver = null;
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
            this.LoadFromXmlReader(reader);
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }
            reader = null;
        }
    }

    /// <summary> 項目リスト要素の読み込み </summary>
    private void ReadContainer(System.Xml.XmlReader reader)
    {
        // One binder per container, built with this view's Site and the current initializer, and
        // used for every property set inside this container.
        this.propertyBinder = new PropertyValueParser(this.Site, this.itemInitializer);
        try
        {
            try
            {
                if (reader.HasAttributes)
                {
                    // Each attribute of the container element is applied as a property of the
                    // view. An attribute that fails is skipped, so the others still apply.
                    while (reader.MoveToNextAttribute())
                    {
                        try
                        {
                            this.propertyBinder.SetProperty(this, reader.Name, reader.Value);
                        }
                        catch
                        {
                        }
                    }
                    // Moves the reader back from the last attribute to the element, which
                    // IsEmptyElement needs.
                    reader.MoveToElement();
                }
                // The old items are cleared only after the attributes have been applied. A
                // self-closing container therefore leaves an empty list.
                this.items.Clear();
                if (reader.IsEmptyElement)
                {
                    return;
                }
                while (reader.Read())
                {
                    try
                    {
                        string name;
                        if ((name = reader.Name) != null)
                        {
                            // The name-to-case map is built once on first use and stored in the
                            // static TagCache, so all views share it.
                            if (TagCache.Entries == null)
                            {
                                Dictionary<string, int> tags = new Dictionary<string, int>(5);
                                // Nodes without a name, such as text, map to 0 and are ignored.
                                tags.Add(string.Empty, 0);
                                tags.Add(ResourceStrings.GetString(410348839), 1);
                                tags.Add(ResourceStrings.GetString(410345902), 2);
                                tags.Add(ResourceStrings.GetString(410348872), 3);
                                tags.Add(ResourceStrings.GetString(410345033), 4);
                                TagCache.Entries = tags;
                            }
                            int tag;
                            if (TagCache.Entries.TryGetValue(name, out tag))
                            {
                                switch (tag)
                                {
                                    case 0:
                                        break;
                                    case 1:
                                        this.items.Add(this.ReadItem(reader));
                                        break;
                                    case 2:
                                        this.LoadImageProperty(this, reader);
                                        break;
                                    case 3:
                                        // The container's own name is matched again here on its
                                        // end tag, which ends the container and returns before
                                        // Update.
                                        return;
                                    case 4:
                                        // A property element sets the view property named by one
                                        // attribute to the value of another.
                                        this.propertyBinder.SetProperty(this, reader[ResourceStrings.GetString(410343078)], reader[ResourceStrings.GetString(410345022)]);
                                        break;
                                }
                            }
                            else
                            {
                                // Any other element name is treated as a property of the view,
                                // with the element's text as its value.
                                this.propertyBinder.SetProperty(this, reader.Name, reader.ReadString());
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // Reached only when the reader runs out before the container's end tag. Update
                // forces any pending repaint to run now.
                this.Update();
            }
            catch
            {
            }
        }
        finally
        {
            // The binder is dropped on every exit path, including the early return for a
            // self-closing container.
            this.propertyBinder = null;
        }
    }

    /// <summary> 画像プロパティの読み込み </summary>
    private void LoadImageProperty(ScrollingImageView target, System.Xml.XmlReader reader)
    {
        try
        {
            if (reader.Name == ResourceStrings.GetString(410345902))
            {
                // The image is built from one attribute of the element, then assigned to the view
                // property named by the name attribute. Any failure is swallowed, so a bad image
                // leaves the property as it was.
                System.Drawing.Bitmap image = PropertyValueParser.ParseImage(reader[ResourceStrings.GetString(410345415)]);
                this.propertyBinder.SetProperty(target, reader[ResourceStrings.GetString(410343078)], image);
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary> 項目の画像プロパティの読み込み </summary>
    private void LoadImageProperty(LayoutItem target, System.Xml.XmlReader reader)
    {
        try
        {
            if (reader.Name == ResourceStrings.GetString(410345902))
            {
                // Same as the overload above, but the image is set on an item instead of the view.
                System.Drawing.Bitmap image = PropertyValueParser.ParseImage(reader[ResourceStrings.GetString(410345415)]);
                this.propertyBinder.SetProperty(target, reader[ResourceStrings.GetString(410343078)], image);
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary> 項目要素の読み込み </summary>
    /// <param name="reader"> 処理対象のXML </param>
    /// <returns> 項目 </returns>
    private LayoutItem ReadItem(System.Xml.XmlReader reader)
    {
        LayoutItem result = null;
        try
        {
            // The item's key comes from its name attribute. A missing attribute gives null, which
            // is passed to Key as it is.
            string name = reader[ResourceStrings.GetString(410343078)];
            result = new LayoutItem();
            if (this.itemInitializer != null)
            {
                // The initializer runs before the key and child properties are applied, so the
                // item's XML children can override anything it sets.
                this.itemInitializer(result, null);
            }
            result.Key(name);
            if (reader.IsEmptyElement)
            {
                // A self-closing item element has no children, so the item is returned with only
                // its key set.
                return result;
            }
            while (reader.Read())
            {
                try
                {
                    string tag = reader.Name;
                    if (tag != null && !(tag == string.Empty))
                    {
                        if (tag == ResourceStrings.GetString(410348839))
                        {
                            // The matching end tag finishes this item and leaves the reader on it,
                            // and ReadContainer continues from there.
                            return result;
                        }
                        if (tag == ResourceStrings.GetString(410345902))
                        {
                            this.LoadImageProperty(result, reader);
                        }
                        else if (tag == ResourceStrings.GetString(410345033))
                        {
                            // A property child sets the item property named by one attribute to
                            // the value of another. Other child elements are ignored.
                            this.propertyBinder.SetProperty(result, reader[ResourceStrings.GetString(410343078)], reader[ResourceStrings.GetString(410345022)]);
                        }
                    }
                }
                catch
                {
                }
            }
        }
        catch
        {
            // 読み込めなかった項目要素を読み飛ばす
            try
            {
                // After a failure, reads forward to the next node with the item element's name, so
                // the container loop doesn't treat this item's remaining children as its own.
                if (reader.Name == ResourceStrings.GetString(410348839) && reader.IsStartElement() && !reader.IsEmptyElement)
                {
                    while (reader.Read())
                    {
                        if (reader.Name == ResourceStrings.GetString(410348839))
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        // An item is always returned, even after an error. The fresh empty item is used only when
        // the failure came before the item was created.
        if (result != null)
        {
            return result;
        }
        return new LayoutItem();
    }

    #endregion
}

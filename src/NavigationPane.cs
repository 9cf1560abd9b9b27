/*
 * Builds a pane that stacks seven text editors in a grouped list and shows only some of them,
 * depending on a navigation state. The constructor picks the starting state from AppState flags.
 * ApplyState hides every item, then shows and activates the items for the given state, finding
 * each one by the key that InitializeComponent gave it through SetName. TryAdvance moves the pane
 * from Welcome or ProviderSelect to Credentials. Drag and release events on the list toggle the
 * input panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public sealed class NavigationPane : UserControl
{
    public enum NavigationState
    {
        /// <summary>
        /// None is the value only until the constructor's first ApplyState call. Passing None to
        /// ApplyState hides every item and shows none.
        /// </summary>
        None = -1,
        Welcome = 0,
        ProviderSelect = 1,
        Credentials = 2,
        Login = 3,
        Registration = 4
    }

    /// <summary> 
    /// 必需的设计器变量。
    /// </summary>
    private System.ComponentModel.IContainer components;

    private GroupedListControl navBar;

    /// <summary>
    /// ApplyState writes this field and TryAdvance reads it. Assigning it directly does not change
    /// which items are visible.
    /// </summary>
    public NavigationState State;

    private TextEditor editor1;

    private TextEditor editor2;

    private TextEditor editor3;

    private TextEditor editor4;

    private TextEditor editor5;

    private TextEditor editor6;

    private TextEditor passwordEditor;

    /// <summary>
    /// 构造函数
    /// </summary>
    public NavigationPane()
    {
        State = NavigationState.None;
        InitializeComponent();
        // This must run after InitializeComponent, because that is where the editors are created.
        // These captions replace the ones set there: each is a config value plus the same resource
        // suffix. editor1 keeps its original caption.
        editor2.SetCaption(ConfigStrings.ConfigValue074 + ResourceStrings.GetString(410322850));
        editor3.SetCaption(ConfigStrings.ConfigValue060 + ResourceStrings.GetString(410322850));
        editor4.SetCaption(ConfigStrings.ConfigValue058 + ResourceStrings.GetString(410322850));
        editor5.SetCaption(ConfigStrings.ConfigValue031 + ResourceStrings.GetString(410322850));
        editor6.SetCaption(ConfigStrings.ConfigValue086 + ResourceStrings.GetString(410322850));
        passwordEditor.SetCaption(ConfigStrings.ConfigValue087 + ResourceStrings.GetString(410322850));
        // Each ApplyState call resets every item, so the last call wins. On first start, Welcome
        // replaces Login or Registration, and the provider check is skipped by the return.
        if (!AppState.IsRegistrationEnabled)
        {
            ApplyState(NavigationState.Login);
        }
        else
        {
            ApplyState(NavigationState.Registration);
        }
        if (AppState.IsFirstStart)
        {
            ApplyState(NavigationState.Welcome);
            return;
        }
        // This is reached only when it is not the first start. If the name matches, ProviderSelect
        // replaces the Login or Registration state chosen above.
        if (AppState.ProviderName.Equals(ResourceStrings.GetString(410323568)))
        {
            ApplyState(NavigationState.ProviderSelect);
        }
    }

    /// <summary> 
    /// 清理所有正在使用的资源。
    /// </summary>
    /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region 组件设计器生成的代码
    /// <summary> 
    /// 初始化窗体设计器。
    /// </summary>
    private void InitializeComponent()
    {
        navBar = new GroupedListControl();
        editor1 = new TextEditor();
        editor2 = new TextEditor();
        editor3 = new TextEditor();
        editor4 = new TextEditor();
        editor5 = new TextEditor();
        editor6 = new TextEditor();
        passwordEditor = new TextEditor();
        SuspendLayout();

        navBar.Dock = DockStyle.Fill;
        navBar.GetItems().Add(editor1);
        navBar.GetItems().Add(editor2);
        navBar.GetItems().Add(editor3);
        navBar.GetItems().Add(editor4);
        navBar.GetItems().Add(editor5);
        navBar.GetItems().Add(editor6);
        navBar.GetItems().Add(passwordEditor);
        navBar.SetKeyboardEnabled(true);
        navBar.SetContentMargin(108);
        navBar.Location = new Point(0, 0);
        navBar.Name = ResourceStrings.GetString(410329138);
        navBar.Size = new Size(205, 211);
        navBar.TabIndex = 0;
        navBar.SetStretchItems(true);
        navBar.SetFillEnabled(true);
        navBar.AddItemDragged(HandleItemDragged);
        navBar.AddItemReleased(HandleItemReleased);

        editor1.SetCaptionVisible(true);
        editor1.SetCaptionHeight(23);
        editor1.SetButtonAppearance(ButtonAppearance.Flat);
        editor1.SetCaption(ResourceStrings.GetString(410329133));
        editor1.SetCaptionAlignment(HorizontalAlignment.Left);
        editor1.SetBorderVisible(true);
        editor1.SetCaptionFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));
        editor1.SetMaxLength(200);
        editor1.SetName(ResourceStrings.GetString(410321615));
        editor1.SetArrowPlacement(ArrowPlacement.Right);
        editor1.SetValueFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));

        editor2.SetCaptionVisible(true);
        editor2.SetCaptionHeight(23);
        editor2.SetButtonAppearance(ButtonAppearance.Flat);
        editor2.SetCaption(ResourceStrings.GetString(410329114));
        editor2.SetCaptionAlignment(HorizontalAlignment.Left);
        editor2.SetBorderVisible(true);
        editor2.SetCaptionFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));
        editor2.SetMaxLength(200);
        editor2.SetName(ResourceStrings.GetString(410321581));
        editor2.SetArrowPlacement(ArrowPlacement.Right);
        editor2.SetValueFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));

        editor3.SetCaptionVisible(true);
        editor3.SetCaptionHeight(23);
        editor3.SetButtonAppearance(ButtonAppearance.Flat);
        editor3.SetCaption(ResourceStrings.GetString(410329332));
        editor3.SetCaptionAlignment(HorizontalAlignment.Left);
        editor3.SetBorderVisible(true);
        editor3.SetCaptionFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));
        editor3.SetMaxLength(200);
        editor3.SetName(ResourceStrings.GetString(410324239));
        editor3.SetArrowPlacement(ArrowPlacement.Right);
        editor3.SetValueFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));

        editor4.SetCaptionVisible(true);
        editor4.SetCaptionHeight(23);
        editor4.SetButtonAppearance(ButtonAppearance.Flat);
        editor4.SetCaption(ResourceStrings.GetString(410329339));
        editor4.SetCaptionAlignment(HorizontalAlignment.Left);
        editor4.SetBorderVisible(true);
        editor4.SetCaptionFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));
        editor4.SetMaxLength(200);
        editor4.SetName(ResourceStrings.GetString(410321564));
        editor4.SetArrowPlacement(ArrowPlacement.Right);
        editor4.SetValueFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));

        editor5.SetCaptionVisible(true);
        editor5.SetCaptionHeight(23);
        editor5.SetButtonAppearance(ButtonAppearance.Flat);
        editor5.SetCaption(ResourceStrings.GetString(410329327));
        editor5.SetCaptionAlignment(HorizontalAlignment.Left);
        editor5.SetBorderVisible(true);
        editor5.SetCaptionFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));
        editor5.SetMaxLength(200);
        editor5.SetName(ResourceStrings.GetString(410324473));
        editor5.SetArrowPlacement(ArrowPlacement.Right);
        editor5.SetValueFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));

        editor6.SetCaptionVisible(true);
        editor6.SetCaptionHeight(23);
        editor6.SetButtonAppearance(ButtonAppearance.Flat);
        editor6.SetCaption(ResourceStrings.GetString(410329296));
        editor6.SetCaptionAlignment(HorizontalAlignment.Left);
        editor6.SetBorderVisible(true);
        editor6.SetCaptionFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));
        editor6.SetMaxLength(200);
        editor6.SetName(ResourceStrings.GetString(410324312));
        editor6.SetArrowPlacement(ArrowPlacement.Right);
        editor6.SetValueFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));

        passwordEditor.SetCaptionVisible(true);
        passwordEditor.SetCaptionHeight(23);
        passwordEditor.SetButtonAppearance(ButtonAppearance.Flat);
        passwordEditor.SetCaption(ResourceStrings.GetString(410329283));
        passwordEditor.SetCaptionAlignment(HorizontalAlignment.Left);
        passwordEditor.SetBorderVisible(true);
        passwordEditor.SetCaptionFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));
        passwordEditor.SetName(ResourceStrings.GetString(410324451));
        passwordEditor.SetPasswordChar('*');
        passwordEditor.SetArrowPlacement(ArrowPlacement.Right);
        passwordEditor.SetValueFont(new Font(ResourceStrings.GetString(410322382), 10f, FontStyle.Bold));

        AutoScaleDimensions = new SizeF(96f, 96f);
        AutoScaleMode = AutoScaleMode.Dpi;
        Controls.Add(navBar);
        Name = ResourceStrings.GetString(410329278);
        Size = new Size(205, 211);
        ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Returns the inner list itself, so callers can change its items directly.
    /// </summary>
    public GroupedListControl GetNavBar()
    {
        return navBar;
    }

    /// <summary>
    /// Only Welcome and ProviderSelect advance. Any other state, Credentials included, returns
    /// false and leaves the items unchanged.
    /// </summary>
    public bool TryAdvance()
    {
        switch (State)
        {
            case NavigationState.Welcome:
                ApplyState(NavigationState.Credentials);
                return true;
            case NavigationState.ProviderSelect:
                ApplyState(NavigationState.Credentials);
                return true;
            default:
                return false;
        }
    }

    public void ApplyState(NavigationState state)
    {
        State = state;
        // Hiding every item first stops items from the previous state staying visible. These keys
        // must match the names set in InitializeComponent.
        navBar.GetItems().GetByKey(ResourceStrings.GetString(410321615)).SetVisible(false);
        navBar.GetItems().GetByKey(ResourceStrings.GetString(410321581)).SetVisible(false);
        // editor2's value is reset to true on every call, so it ends up false only after
        // Registration, which sets it below.
        navBar.GetItems().GetByKey(ResourceStrings.GetString(410321581)).SetValue(true);
        navBar.GetItems().GetByKey(ResourceStrings.GetString(410324239)).SetVisible(false);
        navBar.GetItems().GetByKey(ResourceStrings.GetString(410321564)).SetVisible(false);
        navBar.GetItems().GetByKey(ResourceStrings.GetString(410324473)).SetVisible(false);
        navBar.GetItems().GetByKey(ResourceStrings.GetString(410324312)).SetVisible(false);
        navBar.GetItems().GetByKey(ResourceStrings.GetString(410324451)).SetVisible(false);

		// There is no case for None, so that state leaves all seven items hidden.
		switch (state)
        {
			// Credentials and Login show the same pair, editor6 and passwordEditor, and activate
			// editor6.
			case NavigationState.Credentials:
            case NavigationState.Login:
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410324312)).SetVisible(true);
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410324451)).SetVisible(true);
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410324312)).Activate();
                break;
            case NavigationState.Welcome:
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410321615)).SetVisible(true);
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410321615)).Activate();
                break;
            case NavigationState.ProviderSelect:
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410321581)).SetVisible(true);
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410324239)).SetVisible(true);
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410321564)).SetVisible(true);
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410321581)).Activate();
                break;
            // Registration shows the same pair as Login, plus editor2 with its value set to false.
            case NavigationState.Registration:
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410321581)).SetVisible(true);
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410321581)).SetValue(false);
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410324312)).SetVisible(true);
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410324451)).SetVisible(true);
                navBar.GetItems().GetByKey(ResourceStrings.GetString(410324312)).Activate();
                break;
		}
    }

    /// <summary>
    /// A release on an item whose value is DisplaySettings shows the input panel (SipShowIM(1)), and
    /// a drag on one hides it (SipShowIM(0)). Any other value is ignored.
    /// </summary>
    private void HandleItemReleased(object sender, ItemChangedEventArgs e)
    {
        // The type test is false for a null value, so those items do nothing.
        if (e.Source.GetValue() is DisplaySettings)
        {
            WindowUtilities.SipShowIM(1);
        }
    }

    private void HandleItemDragged(object sender, ItemChangedEventArgs e)
    {
        if (e.Source.GetValue() is DisplaySettings)
        {
            WindowUtilities.SipShowIM(0);
        }
    }
}

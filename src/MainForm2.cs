using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using System.Net;
using System.Text.RegularExpressions;

using Microsoft.WindowsCE.Forms;

using System.Data;
using System.Media;
using System.Runtime.InteropServices;


public sealed class MainForm2 : System.Windows.Forms.Form
{
    #region Variable Declaration
    /// <summary>
    /// Set on each duration tick and read when the call summary text is built, so the summary shows
    /// the elapsed time of the last tick.
    /// </summary>
    System.TimeSpan callElapsed;
    public CallState callState;
    AudioClip notifySound;
    public ContactLookup contacts;
    MessageHook keyHook;
    /// <summary>
    /// canCall and canHangUp gate the Talk and End hardware keys in OnHookEvent. They are set by
    /// Dial, OnIncomingCall and the teardown branches of OnCallState.
    /// </summary>
    bool canCall = false;
    bool canHangUp = false;
    /// <summary>
    /// This flag decides whether Talk answers or dials and whether End rejects or hangs up. Answer,
    /// Reject, HangUp and teardown always clear it.
    /// </summary>
    bool isIncoming = false;
    private bool isRecording = false;
    LineManager lineManager;
    Dictionary<int, ByteBuffer> deviceCaps;
    CallSession2 lineSession;
    SoundPlayer player;
    /// <summary>
    /// isRinging and isBusyTone record which looping sound the shared player is running. StopSound
    /// clears both.
    /// </summary>
    bool isRinging = false;
    /// <summary>
    /// While the busy tone plays there is no live call to hang up. Every End path therefore feeds a
    /// synthetic Disconnected state instead of calling HangUp.
    /// </summary>
    bool isBusyTone = false;
    System.ComponentModel.IContainer components;

    System.Windows.Forms.MainMenu mainMenu;
    System.Windows.Forms.MenuItem leftMenuItem;
    System.Windows.Forms.MenuItem optionsMenuItem;
    System.Windows.Forms.MenuItem contactsMenuItem;
    System.Windows.Forms.MenuItem callLogMenuItem;
    Notification notification;

    TabStrip keypad;

    System.Windows.Forms.Panel idlePanel;
    ImageButton callButton;
    ImageButton toggleButton;
    ImageButton smsButton;

    System.Windows.Forms.Panel bottomPanel;
    System.Windows.Forms.Panel historyPanel;
    CallList historyList;
    System.Windows.Forms.Panel dialPanel;
    System.Windows.Forms.Panel statusPanel;
    System.Windows.Forms.Label statusLabel;
    System.Windows.Forms.Label balanceLabel;
    System.Windows.Forms.Label numberLabel;

    System.Windows.Forms.Panel callPanel;
    ImageButton hangUpButton;
    ImageButton holdButton;
    ImageButton callMenuButton;

    System.Windows.Forms.Panel callInfoPanel;
    System.Windows.Forms.Label contactNumberLabel;
    System.Windows.Forms.Label captionLabel;
    System.Windows.Forms.Label contactNameLabel;

    System.Windows.Forms.Panel incomingPanel;
    ImageButton incomingSpacer;
    ImageButton answerButton;
    ImageButton rejectButton;
    ImageButton backspaceButton;

    System.Windows.Forms.Label detailLabel;
    System.Windows.Forms.Label recordingLabel;
    System.Windows.Forms.Label featureLabel;

    System.Windows.Forms.Panel historyButtonPanel;
    ImageButton historyCallButton;
    ImageButton historyMenuButton;
    ImageButton historySpacer;

    /// <summary>
    /// This handle is filled in and released by LineControl, which also uses it to switch between
    /// handset and speaker.
    /// </summary>
    IntPtr lineHandle = IntPtr.Zero;
    CultureInfo culture = new CultureInfo(ResourceStrings.GetString(410322993));
    CallSession session = new CallSession();
    ConnectionInfo connection = new ConnectionInfo();
    System.Windows.Forms.Timer durationTimer = new System.Windows.Forms.Timer();
    System.Windows.Forms.Timer callLimitTimer = new System.Windows.Forms.Timer();
    Stopwatch callWatch = new Stopwatch();

    /// <summary>
    /// Holds one record per call still in progress. Records are removed when their call reaches
    /// Null or Disconnected, and the screen resets only after the list is empty.
    /// </summary>
    public List<CallRecord> callRecords = new List<CallRecord>();
    string callSummary = string.Empty;
    /// <summary>
    /// Starts out equal to the feature flag and is toggled later from the options menu. OnCallInfo
    /// takes over an outgoing mobile call only while this is true.
    /// </summary>
    bool autoDialEnabled = AppState.IsAutoDialEnabled;

    MenuItem autoDialMenuItem = new MenuItem();
    MenuItem connectionTestMenuItem = new MenuItem();

    /// <summary>
    /// Each lock object guards a different UI update path. They are all taken on the UI thread
    /// after marshalling, so they only serialize re-entrant calls into the same method.
    /// </summary>
    object callLock = new object();
    object stateLock = new object();
    object viewLock = new object();
    object historyViewLock = new object();
    object callViewLock = new object();
    object statusLock = new object();
    object balanceLock = new object();
    object numberLock = new object();
    object captionLock = new object();
    object detailLock = new object();
    object nameLock = new object();
    /// <summary>
    /// Reset and started on key-down, then stopped on key-up. The gap tells AppendKey whether the
    /// press was a long press.
    /// </summary>
    Stopwatch keyPressWatch = new Stopwatch();
    #endregion

    /// <summary>
    /// Setup order matters. The key hook and the settings are loaded before any UI text is read,
    /// and the account check runs after InitializeComponent because it may show the settings
    /// dialog.
    /// </summary>
    public MainForm2()
    {
        Logger2.WriteEntry(string.Format(ResourceStrings.GetString(410322981), AppState.AppTitle, base.GetType().Assembly.GetName().Version.ToString()));
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410323188));

            keyHook = new MessageHook();
            keyHook.AddHookHandler(new HookEventHandler(OnHookEvent));
            keyHook.SetInstalled(true);

            LoadSettings();

            // If the check fails, the app waits one second and asks again. It stops when the user
            // answers No or when the second check returns the expected resource value.
            if (!LicenseChecker.IsLicensed())
            {
                do
                {
                    Thread.Sleep(1000);
                } while ((DialogResult.No != MessageBox.Show(LicenseChecker.GetDeviceCode() + ResourceStrings.GetString(410323173) + ConfigStrings.ConfigValue098, ConfigStrings.ConfigValue092, MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1)) && !LicenseChecker.CheckLicense(ResourceStrings.GetString(410323180), string.Empty).Equals(ResourceStrings.GetString(410323136)));
            }

            // Starts the background worker from e.fzm before the form exists. The worker does not
            // wait for the UI.
            Thread senderThread = new Thread(new ThreadStart(e.fzm));
            senderThread.Start();

            InitializeComponent();
            SetupUi();
            CheckAccount();
            // Outgoing-call takeover is set up only when the feature flag is on. It enumerates
            // every telephony device and opens the matching line for monitoring and ownership.
            if (AppState.IsAutoDialEnabled)
            {
                autoDialEnabled = true;
                autoDialMenuItem.Checked = true;

                lineManager = new LineManager();
                lineManager.Initialize();

                deviceCaps = new Dictionary<int, ByteBuffer>();
                // Each device gets its own 1024-byte capabilities buffer, keyed by device index.
                for (int device = 0; device < lineManager.GetDeviceCount(); ++device)
                {
                    ByteBuffer buffer = new ByteBuffer(1024);
                    buffer.Alloc();

                    int apiVersion = lineManager.NegotiateApiVersion(device);
                    int result = LineApi.LineGetDevCaps(lineManager.GetLineHandle(), device, apiVersion, 0, buffer.Get());
                    // A result of 0x8000004D makes the code resize the buffer to the size the
                    // buffer reports in NeededSize and call LineGetDevCaps once more. No other result is
                    // retried.
                    if (unchecked((uint)result) == 0x8000004Du)
                    {
                        buffer.Set(new byte[buffer.NeededSize]);
                        result = LineApi.LineGetDevCaps(lineManager.GetLineHandle(), device, apiVersion, 0, buffer.Get());
                    }
                    buffer.Dealloc();

                    deviceCaps.Add(device, buffer);
                }


                bool foundLine = false;

                // Every device whose name starts with the resource prefix is opened. If more than
                // one matches, lineSession ends up holding the last one.
                foreach (KeyValuePair<int, ByteBuffer> kvp in deviceCaps)
                {
                    ByteBuffer buffer = kvp.Value;
                    if (buffer != null && buffer.GetLineName().StartsWith(ResourceStrings.GetString(410323120)))
                    {
                        foundLine = true;

                        TapiWrapper.LINEMEDIAMODE mediaMode = TapiWrapper.LINEMEDIAMODE.INTERACTIVEVOICE;
                        lineSession = lineManager.OpenLine(kvp.Key, mediaMode, LineCallback.Monitor | LineCallback.Owner);
                    }
                }

                // With no matching line there is no session to subscribe to, so the constructor
                // stops here. Everything before this point stays set up.
                if (!foundLine)
                    return;

                // Line events reach OnLineEvent on a TAPI thread, not on the UI thread.
                lineSession.AddCallHandler(new CallSession2.CallEventHandler(OnLineEvent));
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410323103), ex);
        }
    }

    /// <summary>
    /// All calls go through the single shared instance returned by PhoneService.GetInstance.
    /// </summary>
    private static PhoneService Service()
    {
        return PhoneService.GetInstance();
    }


    #region Keep Alive
    [DllImport("coredll.dll")]
    static extern void SystemIdleTimerReset();

    static object loadLock = new object();
    static bool isActive = false;
    static int keepAliveCount = 0;
    static System.Threading.Timer keepAliveTimer = null;

    /// <summary>
    /// Resets the system idle timer so the device does not suspend while the app is running.
    /// Failures are ignored because the next tick simply tries again.
    /// </summary>
    static void OnKeepAliveTick(object state)
    {
        try
        {
            SystemIdleTimerReset();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The keep-alive is reference counted. Only the first call creates the timer, which fires
    /// right away and then every 30000 ms (30 s). Later calls only raise the count.
    /// </summary>
    public static void StartKeepAlive()
    {
        keepAliveCount++;
        if (keepAliveCount == 1)
        {
            keepAliveTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnKeepAliveTick), null, 0, 30000);
        }
    }
    #endregion


    #region Line Events
    /// <summary>
    /// This runs for each new call on the monitored line. The app claims owner privilege first so
    /// it can later drop the call. Only outbound calls ask for call info, because only those can be
    /// taken over.
    /// </summary>
    private void OnLineEvent(PhoneEvent phoneEvent)
    {
        LineApi.LineSetCallPrivilege(phoneEvent.GetHandle(), CallPrivilege.Owner);
        phoneEvent.InvalidateCallInfo();
        if (phoneEvent.GetCallInfo().dwOrigin == CallOrigin.Outbound)
        {
            phoneEvent.AddCallInfoHandler(new PhoneEvent.CallInfoHandler(OnCallInfo));
        }
    }

    /// <summary>
    /// Marshalled with BeginInvoke so the TAPI callback thread is never blocked waiting for the UI.
    /// </summary>
    private void OnCallInfo(PhoneEvent phoneEvent, CallInfo info, RawMessage message)
    {
        if (this.InvokeRequired)
        {
            SessionHandler handler = new SessionHandler(OnCallInfo);
            object[] objParams = new object[] { phoneEvent, info, message };
            this.BeginInvoke(handler, objParams);
            return;
        }

        phoneEvent.InvalidateCallInfo();
        // The call is taken over only when takeover is enabled and no number has been read yet.
        // This guard stops a second info message from dialing twice.
        if (autoDialEnabled && string.IsNullOrEmpty(phoneEvent.GetDialedNumber().Trim()))
        {
            try
            {
                // The dialed number is read as UTF-16 from the raw message at offset dwCalledIDOffset. The
                // length is dwCalledIDSize minus 2 bytes, which drops the last UTF-16 code unit.
                phoneEvent.SetDialedNumber(Encoding.Unicode.GetString(phoneEvent.GetCallInfo().Get(), message.dwCalledIDOffset, message.dwCalledIDSize - 2));
                if (!string.IsNullOrEmpty(phoneEvent.GetDialedNumber().Trim()))
                {
                    SetDialedNumber(phoneEvent.GetDialedNumber());
                    // The mobile call is handed off before the window is raised and the number is
                    // dialed over the internet service.
                    phoneEvent.Drop();
                    this.WindowState = FormWindowState.Normal;
                    this.Visible = true;
                    this.BringToFront();
                    Dial();
                }
            }
            catch (Exception)
            {
            }
        }
    }
    #endregion


    #region Form Control(s) / Event Method(s)
    /// <summary>
    /// Configuration is read from a file next to the executable, named by a resource string. On
    /// failure the error is logged and ConfigStrings keeps whatever it already held.
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410323835));
            ConfigStrings.LoadConfig(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase), ResourceStrings.GetString(410323804)));
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410323785), ex);
        }
    }

    /// <summary>
    /// Button images and visibility depend on the feature flags. A disabled feature shows the blank
    /// image from lr.das and turns the button off with fsg(false), so the button still takes up
    /// space in the layout.
    /// </summary>
    private void SetupUi()
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410323737));
            this.Text = AppState.AppTitle;

            statusLabel.Text = ConfigStrings.ConfigValue084 + ResourceStrings.GetString(410323965);
            balanceLabel.Visible = AppState.ShowBalance;

            backspaceButton.NormalImage = ButtonImages.GetBackspaceImage();
            backspaceButton.PressedImage = ButtonImages.GetBackspacePressedImage();

            ImageList il = new ImageList();
            il.Images.Add(ButtonImages.GetOutgoingCallIcon());
            il.Images.Add(ButtonImages.GetIncomingCallIcon());
            historyList.GetImageLists().Add(il);

            if (AppState.IsSmsEnabled)
            {
                smsButton.NormalImage = ButtonImages.GetSmsImage();
                smsButton.PressedImage = ButtonImages.GetSmsPressedImage();
                smsButton.Enabled = true;
            }
            else
            {
                smsButton.NormalImage = ButtonImages.GetBlankImage();
                smsButton.Enabled = false;
            }

            callButton.NormalImage = ButtonImages.GetCallImage();
            callButton.PressedImage = ButtonImages.GetCallPressedImage();

            if (AppState.IsEncryptionEnabled)
            {
                toggleButton.NormalImage = ButtonImages.GetEncryptionOffImage();
                toggleButton.PressedImage = ButtonImages.GetEncryptionOnImage();
                toggleButton.Enabled = true;
            }
            else
            {
                toggleButton.NormalImage = ButtonImages.GetBlankImage();
                toggleButton.Enabled = false;
            }

            if (!AppState.HideCallMenuButton)
            {
                callMenuButton.NormalImage = ButtonImages.GetCallMenuImage();
                callMenuButton.PressedImage = ButtonImages.GetCallMenuPressedImage();
            }
            else
            {
                callMenuButton.NormalImage = ButtonImages.GetBlankImage();
                callMenuButton.Enabled = false;
            }

            hangUpButton.NormalImage = ButtonImages.GetHangUpImage();
            hangUpButton.PressedImage = ButtonImages.GetHangUpPressedImage();

            holdButton.NormalImage = ButtonImages.GetHoldOffImage();
            holdButton.PressedImage = ButtonImages.GetHoldOnImage();

            answerButton.NormalImage = ButtonImages.GetAnswerImage();
            answerButton.PressedImage = ButtonImages.GetAnswerPressedImage();

            incomingSpacer.NormalImage = ButtonImages.GetBlankImage();
            incomingSpacer.Enabled = false;

            rejectButton.NormalImage = ButtonImages.GetRejectImage();
            rejectButton.PressedImage = ButtonImages.GetRejectPressedImage();

            historySpacer.NormalImage = ButtonImages.GetBlankImage();
            historySpacer.Enabled = false;

            historyCallButton.NormalImage = ButtonImages.GetHistoryCallImage();
            historyCallButton.PressedImage = ButtonImages.GetHistoryCallPressedImage();

            historyMenuButton.NormalImage = ButtonImages.GetHistoryMenuImage();
            historyMenuButton.PressedImage = ButtonImages.GetHistoryMenuPressedImage();

            leftMenuItem.Text = ConfigStrings.ConfigValue047;
            optionsMenuItem.Text = ConfigStrings.ConfigValue050;

            contactsMenuItem.Text = ConfigStrings.ConfigValue025;
            callLogMenuItem.Text = ConfigStrings.ConfigValue015;


            if (AppState.IsAutoDialEnabled)
            {
                autoDialMenuItem.Text = ResourceStrings.GetString(410323943);
                autoDialMenuItem.Click += new System.EventHandler(OnAutoDialClick);
                optionsMenuItem.MenuItems.Add(autoDialMenuItem);
            }
            if (AppState.ShowConnectionTestMenu)
            {
                connectionTestMenuItem.Text = ResourceStrings.GetString(410323933);
                connectionTestMenuItem.Click += new System.EventHandler(OnConnectionTestClick);
                optionsMenuItem.MenuItems.Add(connectionTestMenuItem);
            }

            if (AppState.ShowCallingCardMenu)
            {
                MenuItem mi = new MenuItem();
                mi.Text = ConfigStrings.ConfigValue104;
                mi.Click += new System.EventHandler(OnCallingCardClick);
                optionsMenuItem.MenuItems.Add(mi);
            }
            if (AppState.ShowRechargeMenu)
            {
                MenuItem mi = new MenuItem();
                mi.Text = ConfigStrings.ConfigValue099;
                mi.Click += new System.EventHandler(OnRechargeClick);
                optionsMenuItem.MenuItems.Add(mi);
            }

            // Link items are added last, in OptionsMenuLinks order. OnLinkClick depends on this to map a menu
            // position back to its OptionsMenuLinks row.
            for (int i = 0; i < AppState.OptionsMenuLinks.Count; i++)
            {
                MenuItem mi = new MenuItem();
                mi.Text = AppState.OptionsMenuLinks[i][0];
                mi.Click += new System.EventHandler(OnLinkClick);
                optionsMenuItem.MenuItems.Add(mi);
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410323915), ex);
        }
    }

    /// <summary>
    /// Shows the settings dialog when the required account fields are empty. At most one of the
    /// three checks can prompt, because each later check is skipped once prompted is set. Any
    /// result other than Yes exits the application.
    /// </summary>
    private void CheckAccount()
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410323866));

            connection = session.GetAccount();
            bool prompted = false;
            // The first check covers the three core fields. The second check, under flag RequireDisplayName, also
            // requires DisplayName. The third applies only to the account type named by the resource
            // string.
            if (string.IsNullOrEmpty(connection.Server.Trim()) || string.IsNullOrEmpty(connection.UserName.Trim()) || string.IsNullOrEmpty(connection.Password.Trim()))
            {
                using (SettingsDialog fm = new SettingsDialog(session))
                {
                    fm.Session = session;

                    if (fm.ShowDialog() != DialogResult.Yes)
                    {
                        Application.Exit();
                    }
                }
                prompted = true;
            }

            if (!prompted && AppState.RequireDisplayName)
            {
                if (string.IsNullOrEmpty(connection.DisplayName.Trim()) || string.IsNullOrEmpty(connection.Server.Trim()) || string.IsNullOrEmpty(connection.UserName.Trim()) || string.IsNullOrEmpty(connection.Password.Trim()))
                {
                    using (SettingsDialog fm = new SettingsDialog(session))
                    {
                        fm.Session = session;

                        if (fm.ShowDialog() != DialogResult.Yes)
                        {
                            Application.Exit();
                        }
                    }
                    prompted = true;
                }
            }

            if (!prompted && AppState.ProviderName.Equals(ResourceStrings.GetString(410323568)))
            {
                if (string.IsNullOrEmpty(connection.Server.Trim()) || string.IsNullOrEmpty(connection.UserName.Trim()) || string.IsNullOrEmpty(connection.Password.Trim()))
                {
                    using (SettingsDialog fm = new SettingsDialog(session))
                    {
                        fm.Session = session;

                        if (fm.ShowDialog() != DialogResult.Yes)
                        {
                            Application.Exit();
                        }
                    }
                }
            }

            // The connection is re-read because the settings dialog may have changed the stored
            // values.
            connection = session.GetAccount();

            Service().G711Enabled = AppState.IsG711Enabled;
            Service().G722Enabled = AppState.IsG722Enabled;
            Service().OpusEnabled = AppState.IsOpusEnabled;
            Service().IlbcEnabled = AppState.IsIlbcEnabled;
            Service().SpeexEnabled = AppState.IsSpeexEnabled;
            Service().GsmEnabled = AppState.IsGsmCodecEnabled;
            Service().VideoEnabled = AppState.IsVideoEnabled;
            Service().PresenceEnabled = AppState.IsPresenceEnabled;

            if (AppState.IsEncryptionEnabled)
            {
                Service().SetEncryptionAvailable(true);
            }
            // The handlers are registered as new delegate instances. OnFormClosing removes them
            // with equal delegates, which compare equal because they share the same target and
            // method.
            PhoneService.AddRegStateListener(new RegStateHandler(OnRegistrationState));
            PhoneService.AddIncomingCallListener(new IncomingCallHandler(OnIncomingCallEvent));
            PhoneService.AddCallStateListener(new CallStateChangedHandler(OnCallState));
            PhoneService.AddMessageListener(new MessageReceivedHandler(OnMessageReceived));
            PhoneService.AddDtmfListener(new ServiceMessageHandler(OnInfo));
            PhoneService.AddMediaStateListener(new DtmfDigitHandler(OnSignal));
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410323566), ex);
        }
    }

    /// <summary>
    /// Applies the stored preferences to the service and the line before the form is shown. A
    /// missing value falls back to a default. The finally block always arms the timers and loads
    /// history, even when a preference fails to apply.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        lock (loadLock)
        {
            try
            {
                Logger2.WriteTrace(ResourceStrings.GetString(410323507));
                // An empty value counts the same as the first resource value, so a fresh install
                // gets the true branch. A value matching neither resource string leaves the line
                // setting unchanged.
                string value = session.GetSetting(CallSession.Setting.dzl);
                if (string.IsNullOrEmpty(value))
                {
                    LineControl.SetLineOpen(true, ref lineHandle);
                }
                else
                {
                    if (value.Equals(ResourceStrings.GetString(410324535)))
                    {
                        LineControl.SetLineOpen(true, ref lineHandle);
                    }
                    else if (value.Equals(ResourceStrings.GetString(410324557)))
                    {
                        LineControl.SetLineOpen(false, ref lineHandle);
                    }
                }
                value = session.GetSetting(CallSession.Setting.dzh);
                // Only two levels are used: 0 when the value is empty or matches the resource
                // string, otherwise 10.
                if (string.IsNullOrEmpty(value))
                {
                    Service().SipConfig.Transport = 0;
                }
                else if (value.Equals(ResourceStrings.GetString(410324557)))
                {
                    Service().SipConfig.Transport = 0;
                }
                else
                {
                    Service().SipConfig.Transport = 10;
                }

                connection = session.GetAccount();
                if (AppState.UseRegionAsPort)
                {
                    // When flag UseRegionAsPort is set, the region id is worked out from two account fields
                    // and stored only when it is non-negative. A negative id keeps the stored
                    // value.
                    int regionId = RegionLookup.GetRegionId(connection.UserName, connection.Password);
                    if (regionId >= 0)
                    {
                        connection.Port = regionId;
                    }
                }

                Service().Account(connection);

                // The service is started only after the connection settings have been pushed into
                // it.
                Service().Start();
                Service().RegisterAccount();

                value = session.GetSetting(CallSession.Setting.dzi);
                if (string.IsNullOrEmpty(value))
                {
                    Logger2.EnableLogging();
                }
                else if (value.Equals(ResourceStrings.GetString(410324535)))
                {
                    Logger2.EnableLogging();
                }
                else
                {
                    Logger2.DisableLogging();
                }

                value = session.GetSetting(CallSession.Setting.dzj);
                if (string.IsNullOrEmpty(value))
                {
                    Logger2.EnableLogging();
                }
                else if (value.Equals(ResourceStrings.GetString(410324535)))
                {
                    Logger2.EnableLogging();
                }
                else
                {
                    Logger2.DisableLogging();
                }

                // Stored levels are whole tenths. For example "7" becomes 0.7f, and an empty value
                // defaults to 0.9f. A non-numeric value throws and skips the remaining settings
                // through the catch.
                value = session.GetSetting(CallSession.Setting.dzm);
                if (string.IsNullOrEmpty(value))
                {
                    Service().SetMicrophoneLevel(0.9f);
                }
                else
                {
                    Service().SetMicrophoneLevel(int.Parse(value) / 10f);
                }

                value = session.GetSetting(CallSession.Setting.dzn);
                if (string.IsNullOrEmpty(value))
                {
                    Service().SetSpeakerLevel(0.9f);
                }
                else
                {
                    Service().SetSpeakerLevel(int.Parse(value) / 10f);
                }

                AudioClip.CreateKeyTones();
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410323488), ex);
            }
            finally
            {
                try
                {
                    // The duration timer ticks every second while a call is connected.
                    durationTimer.Interval = 1000;
                    durationTimer.Tick += new EventHandler(OnDurationTick);
                    durationTimer.Enabled = false;

                    // The call-limit timer fires once, 30000 ms (30 s) after connect, and is armed
                    // only when flag bfc is set. OnCallLimitTick disables it before ending the
                    // call.
                    callLimitTimer.Interval = 30000;
                    callLimitTimer.Tick += new EventHandler(OnCallLimitTick);
                    callLimitTimer.Enabled = false;


                    canCall = true;
                    canHangUp = false;

                    WindowUtilities.SetSipButtonVisible(this, false);

                    contacts = new ContactLookup();

                    // History is loaded last so the contact lookup used to label the rows already
                    // exists.
                    LoadHistory();
                }
                catch (Exception ex)
                {
                    Logger2.WriteException(ResourceStrings.GetString(410323488), ex);
                }
            }
        }

        base.OnLoad(e);
    }

    private void OnFormLoad(object sender, EventArgs e)
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410323468));
            // This is the only place that increments the keep-alive count.
            StartKeepAlive();
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410323704), ex);
        }
    }


    /// <summary>
    /// Takes the same lock as OnLoad so closing cannot overlap startup. The handlers are removed
    /// first so no callback arrives while the service shuts down in Shutdown.
    /// </summary>
    private void OnFormClosing(object sender, CancelEventArgs e)
    {
        lock (loadLock)
        {
            try
            {
                Logger2.WriteTrace(ResourceStrings.GetString(410323651));
                Cursor.Current = Cursors.WaitCursor;

                PhoneService.RemoveRegStateListener(new RegStateHandler(OnRegistrationState));
                PhoneService.RemoveIncomingCallListener(new IncomingCallHandler(OnIncomingCallEvent));
                PhoneService.RemoveCallStateListener(new CallStateChangedHandler(OnCallState));
                PhoneService.RemoveMessageListener(new MessageReceivedHandler(OnMessageReceived));
                PhoneService.RemoveDtmfListener(new ServiceMessageHandler(OnInfo));
                PhoneService.RemoveMediaStateListener(new DtmfDigitHandler(OnSignal));

                Service().Shutdown();
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410323640), ex);
            }
            finally
            {
                try
                {
                    // Stops the finalizer from running on the shared service object after it has
                    // been shut down here.
                    GC.SuppressFinalize(Service());

                    session.Dispose();
                    LineControl.ReleaseLine(ref lineHandle);
                    Cursor.Current = Cursors.Default;
                    keyHook.SetInstalled(false);
                    keyHook.Dispose();

                    // lineManager is created only when takeover is enabled. Otherwise this throws,
                    // and the catch logs it after the earlier cleanup has already run.
                    lineManager.CloseAllLines();
                }
                catch (Exception ex)
                {
                    Logger2.WriteException(ResourceStrings.GetString(410323640), ex);
                }
            }
        }

        Logger2.WriteEntry(string.Format(ResourceStrings.GetString(410323596), AppState.AppTitle));
    }


    private void OnFormActivated(object sender, EventArgs e)
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410326372));
            // The key hook is installed only while the window is active. This lets other apps
            // receive Talk and End when the dialer is in the background.
            isActive = true;
            keyHook.SetInstalled(true);
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410326367), ex);
        }
    }


    private void OnFormDeactivate(object sender, EventArgs e)
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410326317));
            isActive = false;
            keyHook.SetInstalled(false);
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410326279), ex);
        }
    }


    private void OnFormPaint(object sender, PaintEventArgs e)
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410326484));
            // WindowUtilities.SetSipButtonVisible runs again on each paint with the same argument that OnLoad used.
            WindowUtilities.SetSipButtonVisible(this, false);
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410326467), ex);
        }
    }


    /// <summary>
    /// Hardware and soft keyboard input is appended to the dialed number. Character 8 (backspace)
    /// removes the last character and does nothing when the number is empty.
    /// </summary>
    private void OnFormKeyPress(object sender, KeyPressEventArgs e)
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410326421));
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || (e.KeyChar >= 'A' && e.KeyChar <= 'Z') || (e.KeyChar >= 'a' && e.KeyChar <= 'z') || e.KeyChar == '`' || e.KeyChar == '~' || e.KeyChar == '!' || e.KeyChar == '@' || e.KeyChar == '#' || e.KeyChar == '$' || e.KeyChar == '%' || e.KeyChar == '^' || e.KeyChar == '&' || e.KeyChar == '*' || e.KeyChar == '(' || e.KeyChar == ')' || e.KeyChar == '-' || e.KeyChar == '_' || e.KeyChar == '=' || e.KeyChar == '+' || e.KeyChar == '[' || e.KeyChar == '{' || e.KeyChar == ']' || e.KeyChar == '}' || e.KeyChar == ';' || e.KeyChar == ':' || e.KeyChar == '\'' || e.KeyChar == '"' || e.KeyChar == '\\' || e.KeyChar == '|' || e.KeyChar == '/' || e.KeyChar == '?' || e.KeyChar == '.' || e.KeyChar == '>' || e.KeyChar == ',' || e.KeyChar == '<')
            {
                SetDialedNumber(numberLabel.Text + e.KeyChar);
            }
            else if (e.KeyChar == 8)
            {
                if (string.IsNullOrEmpty(numberLabel.Text))
                    return;

                string text = numberLabel.Text.Remove(numberLabel.Text.Length - 1, 1);
                SetDialedNumber(text);
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410326413), ex);
        }
    }


    /// <summary>
    /// Marshalled with Invoke rather than BeginInvoke because SetCanChain must be decided before
    /// the hook returns.
    /// </summary>
    private void OnHookEvent(HookEventKind kind, HookEventData data)
    {
        if (this.InvokeRequired)
        {
            HookEventHandler handler = new HookEventHandler(OnHookEvent);
            object[] objParams = new object[] { kind, data };
            this.Invoke(handler, objParams);
            return;
        }

        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410326096));

            // Only the Talk and End keys are handled. Every other key is chained on
            // to the system.
            if (data.GetVirtualKey() != (int)KeyCode.Talk && data.GetVirtualKey() != (int)KeyCode.End)
            {
                keyHook.SetCanChain(true);
                return;
            }

            // The action runs on key-up. On key-down, chaining is turned off so the system phone
            // does not also react to the same press.
            if (kind == HookEventKind.KEYUP)
            {
                if (data.GetVirtualKey() != (int)KeyCode.Talk && data.GetVirtualKey() != (int)KeyCode.End)
                    return;

                switch ((KeyCode)data.GetVirtualKey())
                {
                    case KeyCode.Talk:
                        if (canCall)
                        {
                            if (isIncoming)
                            {
                                Answer();
                            }
                            else
                            {
                                Dial();
                            }
                        }
                        break;

                    case KeyCode.End:
                        if (canHangUp)
                        {
                            if (isIncoming)
                            {
                                Reject();
                            }
                            else
                            {
                                if (!isBusyTone)
                                {
                                    HangUp();
                                }
                                else
                                {
                                    // A call id of -1 matches no record, and cause 0 selects the
                                    // normal teardown branch. This resets the screen after a busy
                                    // signal.
                                    OnCallState(-1, CallState.Disconnected, 0, null);
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                if (data.GetVirtualKey() == (int)KeyCode.Talk || data.GetVirtualKey() == (int)KeyCode.End)
                {
                    keyHook.SetCanChain(false);
                }
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410326094), ex);
        }
    }


    /// <summary>
    /// If a call is already active, Dial places a second call instead of replacing the first. An
    /// empty number does nothing.
    /// </summary>
    private void Dial()
    {
        lock (callLock)
        {
            try
            {
                Logger2.WriteTrace(ResourceStrings.GetString(410326035));
                if (callState != CallState.Null && callState != CallState.Disconnected)
                {
                    DialSecondCall();
                    return;
                }

                string phoneNumber = numberLabel.Text;
                if (string.IsNullOrEmpty(phoneNumber))
                    return;

                // Plays the tones for the number being dialed.
                AudioClip.PlayKeyTones(phoneNumber);

                canCall = true;
                canHangUp = true;
                isIncoming = false;

                if (AppState.IsEncryptionEnabled)
                {
                    // The toggle button's text is the on/off state. An empty text means off.
                    if (string.IsNullOrEmpty(toggleButton.Text))
                    {
                        Service().SetEncryptedCall(false);
                    }
                    else
                    {
                        Service().SetEncryptedCall(true);
                    }
                }

                SetContactName(phoneNumber);
                // The service returns the call id, which is used to match later state events to
                // this record.
                int callId = Service().MakeCall(phoneNumber, false);
                callRecords.Add(new CallRecord(callId, phoneNumber, CallKind.Outgoing, session));
                // Index 0 puts the entry at the top of the recent list.
                AddHistoryEntry(0, phoneNumber, CallKind.Outgoing);
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410326018), ex);
            }
        }
    }

    private void DialSecondCall()
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410326248));
            string phoneNumber = numberLabel.Text;
            if (string.IsNullOrEmpty(phoneNumber))
                return;

            AudioClip.PlayKeyTones(phoneNumber);

            canCall = true;
            canHangUp = true;
            isIncoming = false;

            // The placeholder caption makes SetContactName skip the contact lookup. Otherwise the
            // first call's display would show the second number.
            SetContactName(ConfigStrings.ConfigValue023);
            int callId = Service().MakeCallTo(phoneNumber);
            callRecords.Add(new CallRecord(callId, phoneNumber, CallKind.Outgoing, session));
            AddHistoryEntry(0, phoneNumber, CallKind.Outgoing);
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410326232), ex);
        }
    }

    private void HangUp()
    {
        lock (callLock)
        {
            try
            {
                Logger2.WriteTrace(ResourceStrings.GetString(410326183));
                isIncoming = false;
                Service().ReleaseCall();
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410326163), ex);
            }
        }
    }


    private void Answer()
    {
        lock (callLock)
        {
            try
            {
                Logger2.WriteTrace(ResourceStrings.GetString(410326906));
                // The ring tone is stopped before the service answers so it does not carry into
                // the call audio.
                StopSound();
                isIncoming = false;
                Service().AnswerCall();
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410326871), ex);
            }
        }
    }


    private void Reject()
    {
        lock (callLock)
        {
            try
            {
                Logger2.WriteTrace(ResourceStrings.GetString(410326847));
                StopSound();
                isIncoming = false;
                Service().RejectCall();
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410326824), ex);
            }
        }
    }

    #endregion



    #region Activities
    public void SendTextMessage(string phoneNumber, string text)
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410327024));
            Service().SendMessage(phoneNumber, text, AppState.UseServiceMessages);

            // The sent message is also stored locally through SmsSender with the current session.
            SmsSender sender = new SmsSender(text, phoneNumber, ServiceKind.Outgoing);
            sender.SetUnread(false);
            sender.SetSession(session);
            sender.Save();

            sender = null;
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327008), ex);
        }
    }



    /// <summary>
    /// Raises the window, records the call and switches to the incoming screen. The audio is forced
    /// to the handset before the ring starts.
    /// </summary>
    private void OnIncomingCall(int callId, string lpDisplayableAddress)
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410326991));
            if (!isActive)
                Activate();

            isIncoming = true;
            canCall = true;
            canHangUp = true;

            callRecords.Add(new CallRecord(callId, lpDisplayableAddress, CallKind.Incoming, session));
            AddHistoryEntry(0, lpDisplayableAddress, CallKind.Incoming);
            // The in-call menu button is hidden for incoming calls. OnCallState restores it at
            // teardown.
            callMenuButton.NormalImage = ButtonImages.GetBlankImage();
            callMenuButton.Enabled = false;

            UpdateCallView(CallState.Incoming);

            LineControl.SetAudioRoute(lineHandle, LineMode.Handset);
            StartRinging();
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410326950), ex);
        }
    }



    /// <summary>
    /// A message that starts with the resource prefix, compared in lower case, is shown as a system
    /// notification. Any other message is stored and shown only when flag IsSmsEnabled is set. Otherwise it
    /// is dropped.
    /// </summary>
    private void HandleMessage(string fileAs, string msg)
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410326644));
            if (msg.ToLower().StartsWith(ResourceStrings.GetString(410326628)))
            {
                ShowAlertMessage(fileAs, msg);
            }
            else if (AppState.IsSmsEnabled)
            {
                SmsSender sender = new SmsSender(msg, fileAs, ServiceKind.Incoming);
                sender.SetSession(session);
                sender.Save();
                sender = null;

                notifySound = new AudioClip(AudioClip.GetSound(ResourceStrings.GetString(410321437)));
                notifySound.Play();
                MessageBox.Show(msg, ResourceStrings.GetString(410326635) + fileAs);
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410326619), ex);
        }
    }


    private void ShowAlertMessage(string fileAs, string msg)
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410326566));

            notification.Caption = ConfigStrings.ConfigValue006 + ResourceStrings.GetString(410326544) + fileAs;
            // Drops the first six characters of the message before it is shown.
            notification.Text = msg.Substring(6);
            notification.InitialDuration = 10;
            notification.Visible = true;

            // Blinks alerter 1 for half a second. Note that the Sleep blocks the UI thread for
            // that time.
            Alerter alerter = new Alerter();
            alerter.SetLed(1, Alerter.LedState.On);
            Thread.Sleep(500);
            alerter.SetLed(1, Alerter.LedState.Off);
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410326552), ex);
        }
    }
    #endregion


    #region Form Update Methods
    private void OnRegistrationState(int code, string phoneName)
    {
        if (this.InvokeRequired)
        {
            RegStateHandler handler = new RegStateHandler(OnRegistrationState);
            object[] objParams = new object[] { code, phoneName };
            this.Invoke(handler, objParams);
            return;
        }

        try
        {
            Logger2.WriteEntry(string.Format(ResourceStrings.GetString(410326753), code, phoneName));
            UpdateStatus(code, phoneName);
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410326690), ex);
        }
    }



    /// <summary>
    /// The message is split into records. Each record is colon-separated, with the action in field
    /// 1 and the value in field 2. A record with fewer than three fields throws and abandons the
    /// rest of the message.
    /// </summary>
    private void OnInfo(string psCaller, string msg, string psReceiver)
    {
        if (this.InvokeRequired)
        {
            ServiceMessageHandler handler = new ServiceMessageHandler(OnInfo);
            object[] objParams = new object[] { psCaller, msg, psReceiver };
            this.Invoke(handler, objParams);
            return;
        }

        try
        {
            Logger2.WriteTrace(string.Format(ResourceStrings.GetString(410325370), psCaller, msg, psReceiver));
            string[] values = Regex.Split(msg, ResourceStrings.GetString(410325284));

            for (int i = 0; i < values.Length; ++i)
            {
                if (!string.IsNullOrEmpty(values[i]))
                {
                    string[] task = values[i].Split(':');
                    string action = task[1].Trim().ToLower();

                    if (action == ResourceStrings.GetString(410325295))
                    {
                        SetBalance(task[2].Trim());
                    }
                    else if (action == ResourceStrings.GetString(410325275))
                    {
                        // Only the summary text is prepared here. It is shown at teardown, using
                        // the elapsed time from the last duration tick.
                        callSummary = string.Format(ResourceStrings.GetString(410325499) + ConfigStrings.ConfigValue012 + ResourceStrings.GetString(410325474) + ConfigStrings.ConfigValue033 + ResourceStrings.GetString(410325469), task[2].Trim(), callElapsed.Hours, callElapsed.Minutes, callElapsed.Seconds);
                    }
                    else if (action == ResourceStrings.GetString(410325494))
                    {
                        // The value holds semicolon-separated fields. Field 2 is a whole number of
                        // seconds, for example 3725 becomes 1:02:05.
                        string[] parts = task[2].Split(';');

                        TimeSpan ts = new TimeSpan(0, 0, Convert.ToInt32(parts[2]));
                        StringBuilder sb = new StringBuilder();
                        sb.Append(ResourceStrings.GetString(410325426));
                        sb.Append(string.Format(ResourceStrings.GetString(410325423) + ConfigStrings.ConfigValue061 + ResourceStrings.GetString(410325393), parts[1]));
                        sb.Append(string.Format(ResourceStrings.GetString(410325423) + ConfigStrings.ConfigValue046 + ResourceStrings.GetString(410325388), ts.Hours, ts.Minutes, ts.Seconds));
                        sb.Append(string.Format(ResourceStrings.GetString(410325423) + ConfigStrings.ConfigValue028 + ResourceStrings.GetString(410325393), parts[0]));
                        sb.Append(ResourceStrings.GetString(410325098));

                        notification.Caption = ConfigStrings.ConfigValue062 + ResourceStrings.GetString(410322649) + numberLabel.Text;
                        notification.Text = sb.ToString();
                        notification.InitialDuration = 10;
                        notification.Visible = true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410325057), ex);
        }
    }



    /// <summary>
    /// Runs on the UI thread under stateLock. The event's record is found by call id, its state is
    /// updated, and the screen changes only on a real transition.
    /// </summary>
    private void OnCallState(int callId, CallState state, int cause, string lpDisplayableAddress)
    {
        if (this.InvokeRequired)
        {
            CallStateChangedHandler handler = new CallStateChangedHandler(OnCallState);
            object[] objParams = new object[] { callId, state, cause, lpDisplayableAddress };
            this.Invoke(handler, objParams);
            return;
        }

        lock (stateLock)
        {
            try
            {
                Logger2.WriteEntry(string.Format(ResourceStrings.GetString(410325017), callId, state, cause, lpDisplayableAddress));

                CallRecord currentObj = null;
                foreach (CallRecord obj in callRecords)
                {
                    if (obj.GetCallId() == callId)
                    {
                        currentObj = obj;
                        break;
                    }
                }

                switch (state)
                {
                    case CallState.Null:
                        // A call that never connected (fzx false) and was incoming is relabelled
                        // as missed. A connected call gets its end time. The id is then set to -1
                        // so later lookups skip it.
                        if (currentObj != null)
                        {
                            if (currentObj.GetConnected())
                                currentObj.SetEndTime(DateTime.Now);

                            if (!currentObj.GetConnected() && currentObj.GetKind() == CallKind.Incoming)
                                currentObj.SetKind(CallKind.Missed);

                            currentObj.Save();
                            currentObj.SetCallId(-1);

                            callRecords.Remove(currentObj);
                        }

                        // When another call is still listed, the screen and timers are left alone
                        // so the remaining call continues undisturbed.
                        if (callRecords.Count > 0)
                        {
                            Logger2.WriteTrace(ResourceStrings.GetString(410325178));
                            return;
                        }

                        callState = CallState.Null;

                        StopCallTimer();

                        callLimitTimer.Enabled = false;

                        isIncoming = false;
                        canHangUp = false;
                        canCall = true;

                        if (AppState.IsEncryptionEnabled)
                        {
                            Service().SetEncryptedCall(false);
                        }

                        if (isRecording)
                        {
                            Service().StopRecording();
                            isRecording = false;
                            recordingLabel.Visible = false;
                        }

                        // The summary is shown only when one arrived and the display is not the
                        // placeholder.
                        if (!contactNumberLabel.Text.Equals(ConfigStrings.ConfigValue024) && !string.IsNullOrEmpty(callSummary))
                        {
                            SetCaption(ConfigStrings.ConfigValue032);
                            SetSecondaryText(callSummary);

                            // Refresh paints the summary before Sleep holds the UI thread for 2 s.
                            // Without it the text would never appear before the reset.
                            this.Refresh();
                            Thread.Sleep(2000);
                        }

                        callSummary = string.Empty;

                        if (!AppState.HideCallMenuButton)
                        {
                            callMenuButton.NormalImage = ButtonImages.GetCallMenuImage();
                            callMenuButton.Enabled = true;
                        }
                        else
                        {
                            callMenuButton.NormalImage = ButtonImages.GetBlankImage();
                            callMenuButton.Enabled = false;
                        }

                        UpdateCallView(state);
                        LineControl.SetAudioRoute(lineHandle, LineMode.Handset);
                        StopSound();

                        break;


                    case CallState.Calling:
                        if (currentObj != null)
                            currentObj.SetState(CallState.Calling);

                        // A late progress event must not move a connected call back to an earlier
                        // screen. Confirmed is never overwritten by the progress states.
                        if (callState != CallState.Calling && callState != CallState.Confirmed)
                        {
                            callState = CallState.Calling;

                            // For incoming calls the incoming screen stays up until connect.
                            if (!isIncoming)
                                UpdateCallView(state);
                        }
                        break;

                    case CallState.Incoming:
                        if (currentObj != null)
                            currentObj.SetState(CallState.Incoming);

                        if (callState != CallState.Incoming && callState != CallState.Confirmed)
                        {
                            callState = CallState.Incoming;
                            UpdateCallView(state);
                        }
                        break;

                    case CallState.Early:
                        if (currentObj != null)
                            currentObj.SetState(CallState.Early);

                        if (callState != CallState.Early && callState != CallState.Confirmed)
                        {
                            callState = CallState.Early;

                            if (!isIncoming)
                                UpdateCallView(state);
                        }
                        break;

                    case CallState.Connecting:
                        if (currentObj != null)
                            currentObj.SetState(CallState.Connecting);

                        if (callState != CallState.Connecting && callState != CallState.Confirmed)
                        {
                            callState = CallState.Connecting;

                            if (!isIncoming)
                                UpdateCallView(state);
                        }
                        break;

                    case CallState.Confirmed:

                        if (currentObj != null)
                        {
                            currentObj.SetState(CallState.Confirmed);
                            currentObj.SetStartTime(DateTime.Now);
                            currentObj.SetEndTime(currentObj.GetStartTime());
                            currentObj.SetConnected(true);
                        }

                        // Timers and the speaker switch run only on the first Confirmed. A
                        // repeated event only updates the record.
                        if (callState != CallState.Confirmed)
                        {
                            callState = CallState.Confirmed;

                            StartCallTimer();

                            if (AppState.bfc)
                                callLimitTimer.Enabled = true;

                            callSummary = string.Empty;
                            UpdateCallView(state);
                            // A connected call always starts on the speaker. The keypad key can
                            // switch it back to the handset.
                            LineControl.SetAudioRoute(lineHandle, LineMode.Speaker);
                            StopSound();
                        }
                        break;

                    case CallState.Disconnected:
                        if (currentObj != null)
                        {
                            if (currentObj.GetConnected())
                                currentObj.SetEndTime(DateTime.Now);

                            if (!currentObj.GetConnected() && currentObj.GetKind() == CallKind.Incoming)
                                currentObj.SetKind(CallKind.Missed);

                            currentObj.Save();
                            currentObj.SetCallId(-1);

                            callRecords.Remove(currentObj);
                        }

                        if (callRecords.Count > 0)
                        {
                            Logger2.WriteTrace(ResourceStrings.GetString(410325178));
                            return;
                        }


                        // Cause 486 leaves the call screen up with a looping busy tone and does
                        // not reset. Only a later synthetic Disconnected with cause 0 clears it.
                        if (cause == 486)
                        {
                            if (callState != CallState.Busy)
                            {
                                callState = CallState.Busy;
                                UpdateCallView(CallState.Busy);

                                // The audio route follows the current label of keypad key 1, so
                                // the busy tone plays through whichever output the user last
                                // chose.
                                if (keypad.GetPages().GetItem(1).GetComponents().GetItem(1).GetText().Equals(ConfigStrings.ConfigValue080))
                                {
                                    LineControl.SetAudioRoute(lineHandle, LineMode.Handset);
                                }
                                else
                                {
                                    LineControl.SetAudioRoute(lineHandle, LineMode.Speaker);
                                }

                                StartBusyTone();
                            }
                        }
                        else
                        {
                            callState = CallState.Disconnected;
                            StopCallTimer();

                            callLimitTimer.Enabled = false;

                            isIncoming = false;
                            canHangUp = false;
                            canCall = true;

                            if (AppState.IsEncryptionEnabled)
                            {
                                Service().SetEncryptedCall(false);
                            }

                            if (isRecording)
                            {
                                Service().StopRecording();
                                isRecording = false;
                                recordingLabel.Visible = false;
                            }

                            if (!contactNumberLabel.Text.Equals(ConfigStrings.ConfigValue024) && !string.IsNullOrEmpty(callSummary))
                            {
                                SetCaption(ConfigStrings.ConfigValue032);
                                SetSecondaryText(callSummary);

                                this.Refresh();
                                Thread.Sleep(2000);
                            }

                            callSummary = string.Empty;

                            if (!AppState.HideCallMenuButton)
                            {
                                callMenuButton.NormalImage = ButtonImages.GetCallMenuImage();
                                callMenuButton.Enabled = true;
                            }
                            else
                            {
                                callMenuButton.NormalImage = ButtonImages.GetBlankImage();
                                callMenuButton.Enabled = false;
                            }

                            UpdateCallView(state);
                            LineControl.SetAudioRoute(lineHandle, LineMode.Handset);
                            StopSound();
                        }
                        break;
                }

                this.Refresh();
                Logger2.WriteTrace(ResourceStrings.GetString(410325178));
            }
            catch (Exception ex)
            {
                Logger2.WriteException(string.Format(ResourceStrings.GetString(410325132), (int)state, cause, lpDisplayableAddress), ex);
            }
        }
    }


    private void OnIncomingCallEvent(int callId, string msg)
    {
        if (this.InvokeRequired)
        {
            IncomingCallHandler handler = new IncomingCallHandler(OnIncomingCallEvent);
            object[] objParams = new object[] { callId, msg };
            this.Invoke(handler, objParams);
            return;
        }

        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410325812));
            // An incoming call that arrives while another call is active is not shown.
            if (callState == CallState.Null || callState == CallState.Disconnected)
            {
                OnIncomingCall(callId, msg);
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410325780), ex);
        }
    }


    private void OnMessageReceived(string fileAs, string msg)
    {
        if (this.InvokeRequired)
        {
            MessageReceivedHandler handler = new MessageReceivedHandler(OnMessageReceived);
            object[] objParams = new object[] { fileAs, msg };
            this.Invoke(handler, objParams);
            return;
        }

        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410325987));
            HandleMessage(fileAs, msg);
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410325964), ex);
        }
    }



    /// <summary>
    /// The signal state is only logged.
    /// </summary>
    private void OnSignal(int state)
    {
        if (this.InvokeRequired)
        {
            DtmfDigitHandler handler = new DtmfDigitHandler(OnSignal);
            object[] objParams = new object[] { state };
            this.Invoke(handler, objParams);
            return;
        }

        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410325892));
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410325627), ex);
        }
    }
    #endregion




    #region User Interface Update(s)

    /// <summary>
    /// Each state sets the full visibility of every panel, so any state can follow any other.
    /// Keypad page 0 is the dial pad and page 1 holds the call actions.
    /// </summary>
    private void UpdateCallView(CallState state)
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new CallStateHandler(UpdateCallView), new object[] { state });
            return;
        }

        lock (viewLock)
        {
            try
            {
                switch (state)
                {
                    case CallState.Null:
                        historyPanel.Visible = true;
                        SetDialedNumber(string.Empty);
                        // The three call-action keys on page 1 are cleared so no stale action is
                        // left for the next call.
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(0).SetText(string.Empty);
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(1).SetText(string.Empty);
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(2).SetText(string.Empty);
                        keypad.SetSelectedIndex(0);
                        idlePanel.Visible = true;
                        callPanel.Visible = false;
                        incomingPanel.Visible = false;
                        callInfoPanel.Visible = false;
                        featureLabel.Visible = false;
                        recordingLabel.Visible = false;
                        SetCaption(string.Empty);
                        SetSecondaryText(string.Empty);
                        SetContactName(string.Empty);
                        historyButtonPanel.Visible = false;

                        leftMenuItem.Enabled = true;

                        break;


                    case CallState.Calling:
                        historyPanel.Visible = false;
                        keypad.SetSelectedIndex(1);
                        idlePanel.Visible = false;
                        callPanel.Visible = true;
                        incomingPanel.Visible = false;
                        callInfoPanel.Visible = true;

                        SetCaption(ConfigStrings.ConfigValue014 + ResourceStrings.GetString(410323965));
                        // If no number is shown yet, the first call that is still live (id not -1)
                        // supplies it.
                        if (string.IsNullOrEmpty(contactNumberLabel.Text))
                        {
                            foreach (CallRecord obj in callRecords)
                            {
                                if (obj.GetCallId() != -1)
                                {
                                    SetContactName(obj.GetNumber());
                                    break;
                                }
                            }
                        }

                        historyButtonPanel.Visible = false;

                        leftMenuItem.Enabled = false;

                        break;


                    case CallState.Incoming:
                        historyPanel.Visible = false;

                        // During ringing, key 0 toggles the ring tone. HandleCallAction switches
                        // its label between the two values.
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(0).SetText(ConfigStrings.ConfigValue051);
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(1).SetText(string.Empty);
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(2).SetText(string.Empty);
                        keypad.SetSelectedIndex(1);

                        idlePanel.Visible = false;
                        callPanel.Visible = false;
                        incomingPanel.Visible = true;
                        callInfoPanel.Visible = true;

                        SetCaption(ConfigStrings.ConfigValue043 + ResourceStrings.GetString(410323965));

                        if (string.IsNullOrEmpty(contactNumberLabel.Text))
                        {
                            foreach (CallRecord obj in callRecords)
                            {
                                if (obj.GetCallId() != -1)
                                {
                                    SetContactName(obj.GetNumber());
                                    break;
                                }
                            }
                        }

                        historyButtonPanel.Visible = false;

                        leftMenuItem.Enabled = false;

                        break;


                    case CallState.Early:
                        historyPanel.Visible = false;
                        keypad.SetSelectedIndex(1);
                        idlePanel.Visible = false;
                        callPanel.Visible = true;
                        incomingPanel.Visible = false;
                        callInfoPanel.Visible = true;

                        SetCaption(ConfigStrings.ConfigValue014 + ResourceStrings.GetString(410323965));

                        if (string.IsNullOrEmpty(contactNumberLabel.Text))
                        {
                            foreach (CallRecord obj in callRecords)
                            {
                                if (obj.GetCallId() != -1)
                                {
                                    SetContactName(obj.GetNumber());
                                    break;
                                }
                            }
                        }

                        historyButtonPanel.Visible = false;

                        leftMenuItem.Enabled = false;

                        break;


                    case CallState.Connecting:
                        historyPanel.Visible = false;
                        keypad.SetSelectedIndex(1);
                        idlePanel.Visible = false;
                        callPanel.Visible = true;
                        incomingPanel.Visible = false;
                        callInfoPanel.Visible = true;

                        SetCaption(ConfigStrings.ConfigValue014 + ResourceStrings.GetString(410323965));

                        if (string.IsNullOrEmpty(contactNumberLabel.Text))
                        {
                            foreach (CallRecord obj in callRecords)
                            {
                                if (obj.GetCallId() != -1)
                                {
                                    SetContactName(obj.GetNumber());
                                    break;
                                }
                            }
                        }

                        historyButtonPanel.Visible = false;

                        leftMenuItem.Enabled = false;

                        break;


                    case CallState.Confirmed:
                        historyPanel.Visible = false;

                        keypad.GetPages().GetItem(1).GetComponents().GetItem(0).SetText(string.Empty);
                        // Key 1 toggles speaker and handset, and key 2 starts and stops recording.
                        // Their labels are also their states.
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(1).SetText(ConfigStrings.ConfigValue079);
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(2).SetText(ConfigStrings.ConfigValue063);
                        keypad.SetSelectedIndex(1);

                        idlePanel.Visible = false;
                        callPanel.Visible = true;
                        incomingPanel.Visible = false;
                        callInfoPanel.Visible = true;

                        SetCaption(ConfigStrings.ConfigValue013);

                        if (string.IsNullOrEmpty(contactNumberLabel.Text))
                        {
                            foreach (CallRecord obj in callRecords)
                            {
                                if (obj.GetCallId() != -1)
                                {
                                    SetContactName(obj.GetNumber());
                                    break;
                                }
                            }
                        }

                        historyButtonPanel.Visible = false;

                        leftMenuItem.Enabled = false;

                        break;


                    case CallState.Disconnected:
                        historyPanel.Visible = true;
                        SetDialedNumber(string.Empty);

                        keypad.GetPages().GetItem(1).GetComponents().GetItem(0).SetText(string.Empty);
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(1).SetText(string.Empty);
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(2).SetText(string.Empty);
                        keypad.SetSelectedIndex(0);

                        idlePanel.Visible = true;
                        callPanel.Visible = false;
                        incomingPanel.Visible = false;
                        callInfoPanel.Visible = false;
                        featureLabel.Visible = false;
                        recordingLabel.Visible = false;

                        SetCaption(string.Empty);
                        SetSecondaryText(string.Empty);
                        SetContactName(string.Empty);

                        historyButtonPanel.Visible = false;

                        leftMenuItem.Enabled = true;

                        break;


                    case CallState.Busy:
                        historyPanel.Visible = false;

                        keypad.GetPages().GetItem(1).GetComponents().GetItem(0).SetText(string.Empty);
                        // The label of key 1 is kept if already set, so the audio route chosen
                        // during the call survives into the busy screen.
                        if (string.IsNullOrEmpty(keypad.GetPages().GetItem(1).GetComponents().GetItem(1).GetText()))
                        {
                            keypad.GetPages().GetItem(1).GetComponents().GetItem(1).SetText(ConfigStrings.ConfigValue079);
                        }
                        keypad.GetPages().GetItem(1).GetComponents().GetItem(2).SetText(string.Empty);
                        keypad.SetSelectedIndex(1);

                        idlePanel.Visible = false;
                        callPanel.Visible = true;
                        incomingPanel.Visible = false;
                        callInfoPanel.Visible = true;

                        SetCaption(ConfigStrings.ConfigValue010 + ResourceStrings.GetString(410323965));
                        SetSecondaryText(string.Empty);

                        if (string.IsNullOrEmpty(contactNumberLabel.Text))
                        {
                            foreach (CallRecord obj in callRecords)
                            {
                                if (obj.GetCallId() != -1)
                                {
                                    SetContactName(obj.GetNumber());
                                    break;
                                }
                            }
                        }

                        historyButtonPanel.Visible = false;

                        leftMenuItem.Enabled = false;

                        break;
                }
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410325557), ex);
            }
        }
    }


    /// <summary>
    /// Shows the recent list with its call and menu buttons and clears the dialed number.
    /// </summary>
    public void ShowCallHistory()
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new RefreshHandler(ShowCallHistory));
            return;
        }

        lock (historyViewLock)
        {
            try
            {
                historyPanel.Visible = true;
                SetDialedNumber(string.Empty);
                keypad.SetSelectedIndex(0);
                idlePanel.Visible = false;
                callPanel.Visible = false;
                incomingPanel.Visible = false;
                callInfoPanel.Visible = false;
                historyButtonPanel.Visible = true;
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410325528), ex);
            }
        }
    }

    public void ShowActiveCallScreen()
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new ShowCallHandler(ShowActiveCallScreen));
            return;
        }

        lock (callViewLock)
        {
            try
            {
                historyPanel.Visible = false;
                SetDialedNumber(string.Empty);
                keypad.SetSelectedIndex(1);
                idlePanel.Visible = false;
                callPanel.Visible = true;
                incomingPanel.Visible = false;
                callInfoPanel.Visible = true;
                historyButtonPanel.Visible = false;
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410325743), ex);
            }
        }
    }



    /// <summary>
    /// Code 0 and any code other than 200 clear the balance. Code 200 shows the registered state.
    /// The label is not changed while it shows the resource value checked on each branch.
    /// </summary>
    private void UpdateStatus(int code, string phoneName)
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new StatusMessageHandler(UpdateStatus), new object[] { code, phoneName });
            return;
        }

        lock (statusLock)
        {
            try
            {
                string statusText = string.Empty;
                switch (code)
                {
                    case 0:
                        balanceLabel.Text = string.Empty;

                        if (!statusLabel.Text.Equals(ResourceStrings.GetString(410325693)))
                        {
                            statusLabel.ForeColor = Color.White;
                            statusText = ConfigStrings.ConfigValue084 + ResourceStrings.GetString(410323965);
                            statusLabel.Text = string.Format(ResourceStrings.GetString(410325648), Service().Account().UserName, statusText);
                        }
                        break;


                    case 200:
                        if (!statusLabel.Text.Equals(ResourceStrings.GetString(410325693)))
                        {
                            statusLabel.ForeColor = Color.DarkGray;
                            statusText = ConfigStrings.ConfigValue065;
                            statusLabel.Text = string.Format(ResourceStrings.GetString(410325648), Service().Account().UserName, statusText);
                        }
                        break;


                    default:
                        balanceLabel.Text = string.Empty;

                        if (!statusLabel.Text.Equals(ResourceStrings.GetString(410325693)))
                        {
                            statusLabel.ForeColor = Color.DarkRed;
                            statusText = ConfigStrings.ConfigValue089;
                            statusLabel.Text = string.Format(ResourceStrings.GetString(410325648), Service().Account().UserName, statusText);
                        }
                        break;
                }

                // The balance is fetched only after a successful registration, when flag ShowBalance is
                // set and flag UseServiceMessages is not.
                if (!AppState.UseServiceMessages && AppState.ShowBalance && code == 200)
                {
                    ConnectionInfo nc = session.GetAccount();
                    string reading = WebLookup.FetchPage(nc.UserName, nc.Password);
                    if (!string.IsNullOrEmpty(reading))
                    {
                        balanceLabel.Text = reading;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410325638), ex);
            }
        }
    }


    private void SetBalance(string amount)
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new DurationTextHandler(SetBalance), new object[] { amount });
            return;
        }

        lock (balanceLock)
        {
            try
            {
                // Parsed and formatted with the fixed culture field so the decimal separator does
                // not depend on the device locale. A malformed amount is logged and the old text
                // stays.
                decimal balanceAmount = decimal.Parse(amount, culture);
                balanceLabel.Text = string.Format(ResourceStrings.GetString(410328426), ConfigStrings.ConfigValue009, balanceAmount.ToString(ResourceStrings.GetString(410328411), culture));
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410328386), ex);
            }
        }
    }


    /// <summary>
    /// An empty number hides backspace and restores the default left-menu text. A non-empty number
    /// switches the left menu to the lookup action when flag IsNumberLookupEnabled is set.
    /// </summary>
    private void SetDialedNumber(string number)
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new DialedNumberHandler(SetDialedNumber), new object[] { number });
            return;
        }

        lock (numberLock)
        {
            try
            {
                numberLabel.Text = number;
                if (string.IsNullOrEmpty(number))
                {
                    leftMenuItem.Text = ConfigStrings.ConfigValue047;
                    backspaceButton.Visible = false;
                }
                else
                {
                    if (AppState.IsNumberLookupEnabled)
                    {
                        leftMenuItem.Text = ConfigStrings.ConfigValue021;
                    }
                    backspaceButton.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410328343), ex);
            }
        }
    }


    private void SetCaption(string caption)
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new CaptionHandler(SetCaption), new object[] { caption });
            return;
        }

        lock (captionLock)
        {
            try
            {
                captionLabel.Text = caption;
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410328548), ex);
            }
        }
    }


    private void SetSecondaryText(string text)
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new SecondaryTextHandler(SetSecondaryText), new object[] { text });
            return;
        }

        lock (detailLock)
        {
            try
            {
                detailLabel.Text = text;
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410328522), ex);
            }
        }
    }

    private void SetContactName(string phoneNumber)
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new ContactNameHandler(SetContactName), new object[] { phoneNumber });
            return;
        }

        lock (nameLock)
        {
            try
            {
                contactNumberLabel.Text = phoneNumber;

                // The placeholder text used for a second call gets no name lookup.
                if (phoneNumber.Equals(ConfigStrings.ConfigValue023))
                {
                    contactNameLabel.Text = string.Empty;
                }
                else
                {
                    Microsoft.WindowsMobile.PocketOutlook.Contact contact = null;
                    // A result of -1 means no contact matched, and the fallback text is shown.
                    if (contacts.FindContact(phoneNumber, out contact) != -1)
                    {
                        contactNameLabel.Text = contact.FileAs;
                    }
                    else
                    {
                        contactNameLabel.Text = ConfigStrings.ConfigValue088;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger2.WriteException(ResourceStrings.GetString(410328478), ex);
            }
        }
    }
    #endregion



    #region Menu Item(s) Event Method(s)
    #region Keypad
    /// <summary>
    /// Keypad page 0 plays key tones on key-down and appends digits on key-up. Page 1 acts on
    /// key-down and ignores key-up. Handled marks the event as handled.
    /// </summary>
    private void OnKeypadKeyDown(object sender, ListItemEventArgs options)
    {
        try
        {
            keyPressWatch.Reset();
            keyPressWatch.Start();

            switch (keypad.GetSelectedIndex())
            {
                case 0:
                    PlayKeyTone(options);
                    break;

                case 1:
                    HandleCallAction(options);
                    break;
            }

            options.Handled = true;
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328172), ex);
        }
    }

    private void OnKeypadKeyUp(object sender, ListItemEventArgs options)
    {
        try
        {
            switch (keypad.GetSelectedIndex())
            {
                case 0:
                    AppendKey(options);
                    break;

                case 1:
                    IgnoreKey(options);
                    break;
            }

            options.Handled = true;
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328114), ex);
        }
    }



    private void PlayKeyTone(ListItemEventArgs options)
    {
        try
        {
            string key = options.GetItem().GetText();
            string toneSetting = session.GetSetting(CallSession.Setting.dzk);

            // Tones are on by default. A stored value other than the resource string turns them
            // off.
            if (string.IsNullOrEmpty(toneSetting))
            {
                AudioClip.PlayKeyTones(key);
            }
            else
            {
                if (toneSetting.Equals(ResourceStrings.GetString(410324535)))
                    AudioClip.PlayKeyTones(key);
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328070), ex);
        }
    }


    /// <summary>
    /// Each action key's label is its state. The branch matched swaps the label to the opposite
    /// value, so the next press undoes the action.
    /// </summary>
    private void HandleCallAction(ListItemEventArgs options)
    {
        try
        {
            if (options.GetItem().GetText().Equals(ConfigStrings.ConfigValue051))
            {
                StopSound();
                options.GetItem().SetText(ConfigStrings.ConfigValue052);
            }
            else if (options.GetItem().GetText().Equals(ConfigStrings.ConfigValue052))
            {
                StartRinging();
                options.GetItem().SetText(ConfigStrings.ConfigValue051);
            }
            else if (options.GetItem().GetText().Equals(ConfigStrings.ConfigValue079))
            {
                LineControl.SetAudioRoute(lineHandle, LineMode.Handset);
                options.GetItem().SetText(ConfigStrings.ConfigValue080);
            }
            else if (options.GetItem().GetText().Equals(ConfigStrings.ConfigValue080))
            {
                LineControl.SetAudioRoute(lineHandle, LineMode.Speaker);
                options.GetItem().SetText(ConfigStrings.ConfigValue079);
            }
            else if (options.GetItem().GetText().Equals(ConfigStrings.ConfigValue063))
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // The recording file name is built from the current date and time and placed in
                // the Personal folder.
                string fileName = string.Format(ResourceStrings.GetString(410328276), DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                Service().DialDtmf(Path.Combine(folder, fileName));
                isRecording = true;
                recordingLabel.Visible = true;
                options.GetItem().SetText(ConfigStrings.ConfigValue064);
            }
            else if (options.GetItem().GetText().Equals(ConfigStrings.ConfigValue064))
            {
                Service().StopRecording();
                isRecording = false;
                recordingLabel.Visible = false;
                options.GetItem().SetText(ConfigStrings.ConfigValue063);
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328264), ex);
        }
    }



    private void AppendKey(ListItemEventArgs options)
    {
        try
        {
            keyPressWatch.Stop();

            // Holding this key for 1000 ms or longer appends the alternate character instead of
            // the key's own text.
            if (options.GetItem().GetText().Equals(ResourceStrings.GetString(410328220)) && keyPressWatch.ElapsedMilliseconds >= 1000)
            {
                SetDialedNumber(numberLabel.Text + ResourceStrings.GetString(410328196));
                return;
            }

            SetDialedNumber(numberLabel.Text + options.GetItem().GetText());
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328204), ex);
        }
    }

    private void IgnoreKey(ListItemEventArgs options)
    {
    }
    #endregion

    #region Call Buttons
    private void OnCallClick(object sender, EventArgs e)
    {
        try
        {
            Dial();
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328912), ex);
        }
    }

    /// <summary>
    /// Recording is stopped before hanging up so the file is closed while the call is still up.
    /// </summary>
    private void OnHangUpClick(object sender, EventArgs e)
    {
        try
        {
            if (isRecording)
            {
                Service().StopRecording();
                isRecording = false;
                recordingLabel.Visible = false;
            }

            if (!isBusyTone)
            {
                HangUp();
            }
            else
            {
                OnCallState(-1, CallState.Disconnected, 0, null);
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328870), ex);
        }
    }

    private void OnAnswerClick(object sender, EventArgs e)
    {
        try
        {
            Answer();
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410329077), ex);
        }
    }

    private void OnRejectClick(object sender, EventArgs e)
    {
        try
        {
            Reject();
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410329029), ex);
        }
    }

    private void OnBackspaceClick(object sender, EventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(numberLabel.Text))
                return;

            string text = numberLabel.Text.Remove(numberLabel.Text.Length - 1, 1);
            SetDialedNumber(text);
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328981), ex);
        }
    }

    private void OnSmsClick(object sender, EventArgs e)
    {
        try
        {
            using (SmsForm smsForm = new SmsForm())
            {
                smsForm.SetMainWindow(this);
                smsForm.SetSession(session);
                smsForm.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328699), ex);
        }
    }

    /// <summary>
    /// The text is only a state marker: empty means off. Dial reads it to decide the service mode.
    /// </summary>
    private void OnToggleClick(object sender, EventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(toggleButton.Text))
            {
                toggleButton.NormalImage = ButtonImages.GetEncryptionOnImage();
                toggleButton.Text = ResourceStrings.GetString(410326544);
            }
            else
            {
                toggleButton.NormalImage = ButtonImages.GetEncryptionOffImage();
                toggleButton.Text = string.Empty;
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328654), ex);
        }
    }

    private void OnCallMenuClick(object sender, EventArgs e)
    {
        try
        {
            using (CallMenuForm menuForm = new CallMenuForm(this))
            {
                menuForm.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328602), ex);
        }
    }

    /// <summary>
    /// Holds or resumes every live connected call, tracked per record through SetHeld, so records
    /// already in the target state are skipped.
    /// </summary>
    private void OnHoldClick(object sender, EventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(holdButton.Text))
            {
                holdButton.NormalImage = ButtonImages.GetHoldOnImage();
                holdButton.Text = ResourceStrings.GetString(410326544);

                foreach (CallRecord obj in callRecords)
                {
                    if (obj.GetCallId() != -1 && obj.GetConnected() && !obj.GetHeld())
                    {
                        obj.SetHeld(true);
                        Service().HoldCall(obj.GetCallId());
                    }
                }
            }
            else
            {
                holdButton.NormalImage = ButtonImages.GetHoldOffImage();
                holdButton.Text = string.Empty;

                foreach (CallRecord obj in callRecords)
                {
                    if (obj.GetCallId() != -1 && obj.GetConnected() && obj.GetHeld())
                    {
                        obj.SetHeld(false);
                        Service().RetrieveCall(obj.GetCallId());
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328785), ex);
        }
    }

    private void OnHistoryCallClick(object sender, EventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(numberLabel.Text))
            {
                Dial();
                historyPanel.Visible = false;
                keypad.SetSelectedIndex(1);
                idlePanel.Visible = false;
                callPanel.Visible = true;
                incomingPanel.Visible = false;
                callInfoPanel.Visible = true;
                historyButtonPanel.Visible = false;
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410328743), ex);
        }
    }

    private void OnHistoryMenuClick(object sender, EventArgs e)
    {
        try
        {
            using (CallMenuForm menuForm = new CallMenuForm(this))
            {
                menuForm.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327410), ex);
        }
    }
    #endregion

    #region Call History
    /// <summary>
    /// Rows are merged by number and direction. Row type 0 is outgoing, and type 1 covers incoming
    /// and missed. A repeat raises the row's count instead of adding a row.
    /// </summary>
    private void AddHistoryEntry(int index, string phoneNumber, CallKind kind)
    {
        try
        {
            Microsoft.WindowsMobile.PocketOutlook.Contact contact = null;
            string fileAs;
            if (contacts.FindContact(phoneNumber, out contact) != -1)
            {
                fileAs = contact.FileAs;
            }
            else
            {
                fileAs = ConfigStrings.ConfigValue088;
            }
            string count = string.Empty;
            DrawContext existing = null;
            foreach (DrawContext row in historyList.GetRows())
            {
                if (row.GetValue(1).ToString().Equals(phoneNumber))
                {
                    if (((row.Index() == 0) && (kind == CallKind.Outgoing)) || ((row.Index() == 1) && ((kind == CallKind.Incoming) || (kind == CallKind.Missed))))
                    {
                        // An empty count cell is replaced by a fixed resource value before it is
                        // parsed and incremented, so that value must be numeric.
                        if (string.IsNullOrEmpty(row.GetValue(2).ToString()))
                        {
                            count = ResourceStrings.GetString(410321620);
                        }
                        else
                        {
                            count = row.GetValue(2).ToString();
                        }

                        existing = row;
                        break;
                    }
                }
            }

            if (existing != null)
            {
                count = (Convert.ToInt32(count) + 1).ToString();
            }

            if (existing != null)
            {
                // When history is loading (index not 0), a repeat only bumps the count in place. A
                // live call moves the row to the top with its new count.
                if (index != 0)
                {
                    existing.SetValue(2, count);
                }
                else
                {
                    historyList.GetRows().Remove(existing);

                    if (kind == CallKind.Outgoing)
                    {
                        historyList.InsertRow(new DrawContext(0, 2, -1, -1, new string[] { fileAs, phoneNumber, count }), index);
                    }
                    else
                    {
                        historyList.InsertRow(new DrawContext(1, 3, -1, -1, new string[] { fileAs, phoneNumber, count }), index);
                    }
                }
            }
            else
            {
                if (index != 0)
                {
                    // The list keeps at most 10 rows. While loading, extra rows are dropped. A
                    // live call removes the bottom row to make room at the top.
                    if (historyList.GetRows().Count >= 10)
                    {
                        return;
                    }
                }
                else
                {
                    if (historyList.GetRows().Count >= 10)
                    {
                        historyList.GetRows().RemoveAt(historyList.GetRows().Count - 1);
                    }
                }

                if (kind == CallKind.Outgoing)
                {
                    historyList.InsertRow(new DrawContext(0, 2, -1, -1, new string[] { fileAs, phoneNumber, count }), index);
                }
                else
                {
                    historyList.InsertRow(new DrawContext(1, 3, -1, -1, new string[] { fileAs, phoneNumber, count }), index);
                }
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327369), ex);
        }
    }

    /// <summary>
    /// Rows are appended in the query's order. Column 4 is the number and column 5 is the
    /// direction. The reader is not closed here.
    /// </summary>
    private void LoadHistory()
    {
        try
        {
            IDbCommand sql = session.GetConnection().CreateCommand();
            sql.CommandText = ResourceStrings.GetString(410327300);
            IDataReader reader = sql.ExecuteReader();
            while (reader.Read())
            {
                string phoneDialed = reader.GetString(4);
                int kind = reader.GetInt32(5);
                AddHistoryEntry(historyList.GetRows().Count, phoneDialed, (CallKind)kind);
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327508), ex);
        }
    }

    private void OnHistoryItemSelected(object sender, ItemEventArgs2 args)
    {
        try
        {
            if (historyList.GetSelectedRow() != null)
            {
                SetDialedNumber((string)historyList.GetSelectedRow().GetValue(1));
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327459), ex);
        }
    }
    #endregion

    #region Main Menu
    private void OnLeftMenuClick(object sender, EventArgs e)
    {
        try
        {
            MenuItem cmi = (MenuItem)sender;
            // The left menu item's text is also its mode, either lookup for the typed number or
            // the settings menu. It is reset to the settings text after a lookup.
            if (cmi.Text.Equals(ConfigStrings.ConfigValue021))
            {
                if (AppState.UseServiceMessages)
                {
                    string instructions = string.Format(ResourceStrings.GetString(410327166), numberLabel.Text);
                    Service().SendSms(instructions);

                    cmi.Text = ConfigStrings.ConfigValue047;
                }
                else
                {
                    ConnectionInfo nc = session.GetAccount();
                    string value = WebLookup.FetchPageWithParams(nc.UserName, nc.Password, numberLabel.Text);
                    MessageBox.Show(value, ConfigStrings.ConfigValue062 + ResourceStrings.GetString(410322649) + numberLabel.Text);
                }

                cmi.Text = ConfigStrings.ConfigValue047;
            }
            else if (cmi.Text.Equals(ConfigStrings.ConfigValue047))
            {
                ShowSettingsMenu();
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327105), ex);
        }
    }

    private void ShowSettingsMenu()
    {
        try
        {
            Logger2.WriteTrace(ResourceStrings.GetString(410327057));
            string key = string.Empty;

            using (MainForm menu = new MainForm())
            {
                menu.CurrentProfile = this;
                menu.ActiveLine = session;
                menu.ShowDialog();
                key = menu.selectedAction;
            }

            this.Refresh();

            // Each resource key returned by the settings menu means a different amount of
            // reconfiguration: the account only, all preferences with a service restart, or
            // closing the app.
            if (key == ResourceStrings.GetString(410327043))
            {
                connection = session.GetAccount();
                if (AppState.UseRegionAsPort)
                {
                    int regionId = RegionLookup.GetRegionId(connection.UserName, connection.Password);
                    if (regionId >= 0)
                    {
                        connection.Port = regionId;
                    }
                }
                Service().Account(connection);

                Service().ReregisterAccount();
            }
            else if (key == ResourceStrings.GetString(410324572))
            {
                string value = session.GetSetting(CallSession.Setting.dzh);
                if (string.IsNullOrEmpty(value))
                {
                    Service().SipConfig.Transport = 0;
                }
                else if (value.Equals(ResourceStrings.GetString(410324557)))
                {
                    Service().SipConfig.Transport = 0;
                }
                else
                {
                    Service().SipConfig.Transport = 10;
                }

                connection = session.GetAccount();
                if (AppState.UseRegionAsPort)
                {
                    int regionId = RegionLookup.GetRegionId(connection.UserName, connection.Password);
                    if (regionId >= 0)
                    {
                        connection.Port = regionId;
                    }
                }
                Service().Account(connection);

                Service().Start();
                Service().ReregisterAccount();

                value = session.GetSetting(CallSession.Setting.dzi);
                if (string.IsNullOrEmpty(value))
                {
                    Logger2.EnableLogging();
                }
                else if (value.Equals(ResourceStrings.GetString(410324535)))
                {
                    Logger2.EnableLogging();
                }
                else
                {
                    Logger2.DisableLogging();
                }

                value = session.GetSetting(CallSession.Setting.dzj);
                if (string.IsNullOrEmpty(value))
                {
                    Logger2.EnableLogging();
                }
                else if (value.Equals(ResourceStrings.GetString(410324535)))
                {
                    Logger2.EnableLogging();
                }
                else
                {
                    Logger2.DisableLogging();
                }

                value = session.GetSetting(CallSession.Setting.dzl);
                if (string.IsNullOrEmpty(value))
                {
                    LineControl.SetLineOpen(true, ref lineHandle);
                }
                else
                {
                    if (value.Equals(ResourceStrings.GetString(410324535)))
                    {
                        LineControl.SetLineOpen(true, ref lineHandle);
                    }
                    else if (value.Equals(ResourceStrings.GetString(410324557)))
                    {
                        LineControl.SetLineOpen(false, ref lineHandle);
                    }
                }

                value = session.GetSetting(CallSession.Setting.dzm);
                if (string.IsNullOrEmpty(value))
                {
                    Service().SetMicrophoneLevel(0.9f);
                }
                else
                {
                    Service().SetMicrophoneLevel(int.Parse(value) / 10f);
                }

                value = session.GetSetting(CallSession.Setting.dzn);
                if (string.IsNullOrEmpty(value))
                {
                    Service().SetSpeakerLevel(0.9f);
                }
                else
                {
                    Service().SetSpeakerLevel(int.Parse(value) / 10f);
                }
            }
            else if (key == ResourceStrings.GetString(410327293))
            {
                this.Close();
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327270), ex);
        }
    }

    private void OnContactsClick(object sender, EventArgs e)
    {
        try
        {
            string number = string.Empty;
            ContactAction action = ContactAction.None;
            contacts.PickContact(this, out number, out action);
            // Lets the contact picker's window close and repaint before dialing or opening the
            // message form.
            System.Windows.Forms.Application.DoEvents();

            switch (action)
            {
                case ContactAction.Call:
                    SetDialedNumber(number);
                    Dial();

                    break;


                case ContactAction.Message:
                    Cursor.Current = Cursors.WaitCursor;
                    using (ComposeMessageForm messageForm = new ComposeMessageForm())
                    {
                        messageForm.recipientNumber = number;
                        messageForm.cuh = false;
                        messageForm.mainWindow = this;
                        messageForm.ShowDialog();
                    }
                    Cursor.Current = Cursors.Default;

                    break;


                case ContactAction.None:
                    break;
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327247), ex);
        }
    }

    private void OnCallLogClick(object sender, EventArgs e)
    {
        try
        {
            using (CallLogForm logForm = new CallLogForm(session, contacts))
            {
                logForm.ShowDialog();
            }
            this.Refresh();
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327195), ex);
        }
    }
    #endregion

    #region Options Menu
    private void OnAutoDialClick(object sender, EventArgs e)
    {
        if (autoDialMenuItem.Checked)
        {
            autoDialMenuItem.Checked = false;
            autoDialEnabled = false;
        }
        else
        {
            autoDialMenuItem.Checked = true;
            autoDialEnabled = true;
        }
    }

    private void OnConnectionTestClick(object sender, EventArgs e)
    {
        ConnectionTestForm testForm = new ConnectionTestForm(session);
        testForm.ShowDialog();
        Service().ReregisterAccount();
    }

    private void OnCallingCardClick(object sender, EventArgs e)
    {
        try
        {
            NumberPickerForm picker = new NumberPickerForm();
            picker.ShowDialog();

            if (!string.IsNullOrEmpty(picker.selectedValue) && !string.IsNullOrEmpty(picker.enteredNumber))
            {
                if (picker.selectedCode.Equals(ResourceStrings.GetString(410327888)))
                {
                    // The 'p' characters in both stored strings are replaced with commas before
                    // dialing through the mobile phone. The replacement is written back to
                    // AppState.
                    AppState.CallingCardAccessSuffix = AppState.CallingCardAccessSuffix.Replace('p', ',');
                    AppState.CallingCardPasswordSuffix = AppState.CallingCardPasswordSuffix.Replace('p', ',');

                    connection = session.GetAccount();
                    Microsoft.WindowsMobile.Telephony.Phone ph = new Microsoft.WindowsMobile.Telephony.Phone();
                    // The dial string is the selected access number, then CallingCardAccessSuffix, the account's
                    // Password, CallingCardPasswordSuffix and the entered number, with no separators added.
                    ph.Talk(picker.selectedValue + AppState.CallingCardAccessSuffix + connection.Password + AppState.CallingCardPasswordSuffix + picker.enteredNumber);

                    Logger2.WriteEntry(picker.selectedValue + AppState.CallingCardAccessSuffix + AppState.CallingCardPasswordSuffix + picker.enteredNumber);
                }
                else
                {
                    AppState.CallingCardAccessSuffix = AppState.CallingCardAccessSuffix.Replace('p', ',');
                    AppState.CallingCardPasswordSuffix = AppState.CallingCardPasswordSuffix.Replace('p', ',');

                    Microsoft.WindowsMobile.Telephony.Phone phone = new Microsoft.WindowsMobile.Telephony.Phone();
                    phone.Talk(picker.selectedValue + AppState.CallingCardAccessSuffix + picker.enteredNumber);
                    Logger2.WriteEntry(picker.selectedValue + AppState.CallingCardAccessSuffix + picker.enteredNumber);
                }
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327898), ex);
        }
    }

    private void OnRechargeClick(object sender, EventArgs e)
    {
        try
        {
            RechargeForm voucherForm = new RechargeForm();
            voucherForm.ShowDialog();
            if (!string.IsNullOrEmpty(voucherForm.voucher) && !string.IsNullOrEmpty(voucherForm.code))
            {
                connection = session.GetAccount();

                // Both voucher fields must be non-empty. The request carries the voucher fields
                // and two account fields, with the last argument fixed at 1.
                string url = string.Format(ResourceStrings.GetString(410327864), AppState.RechargeRequestArgument, voucherForm.voucher, voucherForm.code, connection.UserName, connection.Password, 1);

                HttpWebRequest r = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse w = (HttpWebResponse)r.GetResponse();
                Stream b = w.GetResponseStream();
                StreamReader a = new StreamReader(b);
                string html = a.ReadToEnd();
                w.Close();

                Logger2.WriteEntry(ResourceStrings.GetString(410328062) + ResourceStrings.GetString(410328021) + html);

                // The result is the text from six characters after the start of the first marker
                // up to the second marker. A response missing either marker throws, and the catch
                // shows the failure message.
                string result = html.Substring(html.IndexOf(ResourceStrings.GetString(410328004)) + 6);
                result = result.Substring(0, result.IndexOf(ResourceStrings.GetString(410328011)));

                if (result.Trim().Equals(ResourceStrings.GetString(410327993)) || result.Trim().Equals(ResourceStrings.GetString(410327971)))
                {
                    MessageBox.Show(ResourceStrings.GetString(410327957) + ConfigStrings.ConfigValue110, string.Empty);
                }
                else
                {
                    MessageBox.Show(ResourceStrings.GetString(410327951), string.Empty);
                }
            }
            else
            {
                Logger2.WriteEntry(ResourceStrings.GetString(410327655) + voucherForm.voucher + ResourceStrings.GetString(410327656) + voucherForm.code);
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327645), ex);
            MessageBox.Show(ResourceStrings.GetString(410327951), string.Empty);
        }
    }

    private void OnLinkClick(object sender, EventArgs e)
    {
        int index = optionsMenuItem.MenuItems.IndexOf((MenuItem)sender);

        // Links fill the last OptionsMenuLinks.Count positions of the menu. For example, with 6 items and 2
        // links, position 4 maps to OptionsMenuLinks row 4 - (6 - 2) = 0.
        string url = AppState.OptionsMenuLinks[(index - (optionsMenuItem.MenuItems.Count - AppState.OptionsMenuLinks.Count))][1];
        Process.Start(ResourceStrings.GetString(410327606), url);
    }
    #endregion
    #endregion



    #region Support Method(s)
    /// <summary>
    /// Any tone already playing is stopped first, so there is only ever one looping player.
    /// </summary>
    private void StartRinging()
    {
        try
        {
            if (isRinging || isBusyTone)
            {
                StopSound();
            }

            player = new SoundPlayer();
            player.Stream = new MemoryStream(AudioClip.GetSound(ResourceStrings.GetString(410327587)));
            player.Load();
            player.PlayLooping();

            isRinging = true;
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327574), ex);
        }
    }


    private void StartBusyTone()
    {
        try
        {
            if (isRinging || isBusyTone)
            {
                StopSound();
            }

            player = new SoundPlayer();
            player.Stream = new MemoryStream(AudioClip.GetSound(ResourceStrings.GetString(410327800)));
            player.Load();
            player.PlayLooping();

            isBusyTone = true;
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327789), ex);
        }
    }


    /// <summary>
    /// The player is released so a later start creates a fresh one. Both flags are cleared even
    /// when nothing was playing.
    /// </summary>
    private void StopSound()
    {
        try
        {
            if (player != null)
            {
                player.Stop();
                player = null;
            }

            isRinging = false;
            isBusyTone = false;
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327735), ex);
        }
    }


    private void StartCallTimer()
    {
        try
        {
            // Reset is called before Start so each call's time begins at zero.
            callWatch.Reset();
            callWatch.Start();
            durationTimer.Enabled = true;
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410327710), ex);
        }
    }


    private void StopCallTimer()
    {
        try
        {
            callWatch.Stop();
            durationTimer.Enabled = false;
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410330471), ex);
        }
    }



    /// <summary>
    /// Also moves each connected record's end time forward every second, so a call that ends
    /// without a final time still keeps one that is at most a second late.
    /// </summary>
    private void OnDurationTick(object sender, EventArgs e)
    {
        if (this.InvokeRequired)
        {
            this.Invoke(new EventHandler(OnDurationTick), new object[] { sender, e });
            return;
        }

        try
        {
            callElapsed = callWatch.Elapsed;
            SetSecondaryText(string.Format(ConfigStrings.ConfigValue003 + ResourceStrings.GetString(410330445), callElapsed.Hours, callElapsed.Minutes, callElapsed.Seconds));

            foreach (CallRecord obj in callRecords)
            {
                if (obj.GetCallId() != -1 && obj.GetConnected())
                {
                    obj.SetEndTime(DateTime.Now);
                }
            }

            // With flag IsEncryptionEnabled set, the feature label follows the service state on every tick.
            if (AppState.IsEncryptionEnabled)
            {
                if (Service().IsEncryptedCall())
                {
                    featureLabel.Visible = true;
                }
                else
                {
                    featureLabel.Visible = false;
                }
            }
        }
        catch (Exception ex)
        {
            Logger2.WriteException(ResourceStrings.GetString(410330400), ex);
        }
    }



    private void OnCallLimitTick(object sender, EventArgs e)
    {
        if (this.InvokeRequired)
        {
            this.Invoke(new EventHandler(OnCallLimitTick), new object[] { sender, e });
            return;
        }

        // The timer is disabled first, so the limit fires only once per call.
        callLimitTimer.Enabled = false;
        if (!isBusyTone)
        {
            HangUp();
        }
        else
        {
            OnCallState(-1, CallState.Disconnected, 0, null);
        }
    }
    #endregion

    #region Designer Generated Code
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm2));
        PanelItem keyLayout1 = new PanelItem();
        PanelComponent key1 = new PanelComponent();
        PanelComponent key2 = new PanelComponent();
        PanelComponent key3 = new PanelComponent();
        PanelComponent key4 = new PanelComponent();
        PanelComponent key5 = new PanelComponent();
        PanelComponent key6 = new PanelComponent();
        PanelComponent key7 = new PanelComponent();
        PanelComponent key8 = new PanelComponent();
        PanelComponent key9 = new PanelComponent();
        PanelComponent key10 = new PanelComponent();
        PanelComponent key11 = new PanelComponent();
        PanelComponent key12 = new PanelComponent();
        PanelItem keyLayout2 = new PanelItem();
        PanelComponent key13 = new PanelComponent();
        PanelComponent key14 = new PanelComponent();
        PanelComponent key15 = new PanelComponent();
        ItemListView outgoingTemplate = new ItemListView();
        TextCell outgoingName = new TextCell();
        TextCell outgoingNumber = new TextCell();
        TextCell outgoingCount = new TextCell();
        ImageCell outgoingIcon = new ImageCell();
        ItemListView incomingTemplate = new ItemListView();
        TextCell incomingName = new TextCell();
        TextCell incomingNumber = new TextCell();
        TextCell incomingCount = new TextCell();
        ImageCell incomingIcon = new ImageCell();
        ItemListView outgoingSelectedTemplate = new ItemListView();
        TextCell outgoingSelectedName = new TextCell();
        TextCell outgoingSelectedNumber = new TextCell();
        TextCell outgoingSelectedCount = new TextCell();
        ImageCell outgoingSelectedIcon = new ImageCell();
        ItemListView incomingSelectedTemplate = new ItemListView();
        TextCell incomingSelectedName = new TextCell();
        TextCell incomingSelectedNumber = new TextCell();
        TextCell incomingSelectedCount = new TextCell();
        ImageCell incomingSelectedIcon = new ImageCell();
        this.mainMenu = new System.Windows.Forms.MainMenu();
        this.leftMenuItem = new System.Windows.Forms.MenuItem();
        this.optionsMenuItem = new System.Windows.Forms.MenuItem();
        this.contactsMenuItem = new System.Windows.Forms.MenuItem();
        this.callLogMenuItem = new System.Windows.Forms.MenuItem();
        this.notification = new Microsoft.WindowsCE.Forms.Notification();
        this.keypad = new TabStrip();
        this.idlePanel = new System.Windows.Forms.Panel();
        this.callButton = new ImageButton();
        this.toggleButton = new ImageButton();
        this.smsButton = new ImageButton();
        this.bottomPanel = new System.Windows.Forms.Panel();
        this.callPanel = new System.Windows.Forms.Panel();
        this.hangUpButton = new ImageButton();
        this.holdButton = new ImageButton();
        this.callMenuButton = new ImageButton();
        this.incomingPanel = new System.Windows.Forms.Panel();
        this.incomingSpacer = new ImageButton();
        this.answerButton = new ImageButton();
        this.rejectButton = new ImageButton();
        this.historyButtonPanel = new System.Windows.Forms.Panel();
        this.historyCallButton = new ImageButton();
        this.historyMenuButton = new ImageButton();
        this.historySpacer = new ImageButton();
        this.historyPanel = new System.Windows.Forms.Panel();
        this.historyList = new CallList();
        this.dialPanel = new System.Windows.Forms.Panel();
        this.numberLabel = new System.Windows.Forms.Label();
        this.backspaceButton = new ImageButton();
        this.statusPanel = new System.Windows.Forms.Panel();
        this.statusLabel = new System.Windows.Forms.Label();
        this.balanceLabel = new System.Windows.Forms.Label();
        this.callInfoPanel = new System.Windows.Forms.Panel();
        this.recordingLabel = new System.Windows.Forms.Label();
        this.featureLabel = new System.Windows.Forms.Label();
        this.captionLabel = new System.Windows.Forms.Label();
        this.detailLabel = new System.Windows.Forms.Label();
        this.contactNameLabel = new System.Windows.Forms.Label();
        this.contactNumberLabel = new System.Windows.Forms.Label();
        this.idlePanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.callButton)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.toggleButton)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.smsButton)).BeginInit();
        this.bottomPanel.SuspendLayout();
        this.callPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.hangUpButton)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.holdButton)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.callMenuButton)).BeginInit();
        this.incomingPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.incomingSpacer)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.answerButton)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.rejectButton)).BeginInit();
        this.historyButtonPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.historyCallButton)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.historyMenuButton)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.historySpacer)).BeginInit();
        this.historyPanel.SuspendLayout();
        this.dialPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.backspaceButton)).BeginInit();
        this.statusPanel.SuspendLayout();
        this.callInfoPanel.SuspendLayout();
        this.SuspendLayout();

        this.mainMenu.MenuItems.Add(this.leftMenuItem);
        this.mainMenu.MenuItems.Add(this.optionsMenuItem);

        this.leftMenuItem.Text = ResourceStrings.GetString(410330376);
        this.leftMenuItem.Click += new System.EventHandler(this.OnLeftMenuClick);

        this.optionsMenuItem.MenuItems.Add(this.contactsMenuItem);
        this.optionsMenuItem.MenuItems.Add(this.callLogMenuItem);
        this.optionsMenuItem.Text = ResourceStrings.GetString(410330621);

        this.contactsMenuItem.Text = ResourceStrings.GetString(410330598);
        this.contactsMenuItem.Click += new System.EventHandler(this.OnContactsClick);

        this.callLogMenuItem.Text = ResourceStrings.GetString(410322865);
        this.callLogMenuItem.Click += new System.EventHandler(this.OnCallLogClick);

        this.notification.Caption = ResourceStrings.GetString(410330583);
        this.notification.Icon = ((System.Drawing.Icon)(resources.GetObject(ResourceStrings.GetString(410330587))));
        this.notification.Text = ResourceStrings.GetString(410330546);

        this.keypad.BackColor = System.Drawing.Color.FromArgb(38, 38, 38);
        this.keypad.Dock = System.Windows.Forms.DockStyle.Fill;

        key1.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key1.SetBounds(new System.Drawing.Rectangle(0, 0, 80, 25));
        key1.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        key1.SetForeColor(System.Drawing.Color.White);
        key1.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key1.SetKeyCode(System.Windows.Forms.Keys.NumPad1);
        key1.SetLabel(ResourceStrings.GetString(410330540));
        key1.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key1.SetName(ResourceStrings.GetString(410330514));
        key1.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key1.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key1.SetText(ResourceStrings.GetString(410321620));
        key1.SetLineAlignment(VerticalTextAlignment.Middle);

        key2.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key2.SetBounds(new System.Drawing.Rectangle(80, 0, 80, 25));
        key2.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        key2.SetForeColor(System.Drawing.Color.White);
        key2.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key2.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key2.SetName(ResourceStrings.GetString(410330500));
        key2.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key2.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key2.SetText(ResourceStrings.GetString(410330510));
        key2.SetLineAlignment(VerticalTextAlignment.Middle);

        key3.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key3.SetBounds(new System.Drawing.Rectangle(160, 0, 80, 25));
        key3.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        key3.SetForeColor(System.Drawing.Color.White);
        key3.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key3.SetKeyCode(System.Windows.Forms.Keys.NumPad3);
        key3.SetLabel(ResourceStrings.GetString(410330230));
        key3.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key3.SetName(ResourceStrings.GetString(410330212));
        key3.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key3.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key3.SetText(ResourceStrings.GetString(410330222));
        key3.SetLineAlignment(VerticalTextAlignment.Middle);

        key4.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key4.SetBounds(new System.Drawing.Rectangle(0, 25, 80, 25));
        key4.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        key4.SetForeColor(System.Drawing.Color.White);
        key4.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key4.SetKeyCode(System.Windows.Forms.Keys.NumPad4);
        key4.SetLabel(ResourceStrings.GetString(410330198));
        key4.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key4.SetName(ResourceStrings.GetString(410330180));
        key4.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key4.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key4.SetText(ResourceStrings.GetString(410330190));
        key4.SetLineAlignment(VerticalTextAlignment.Middle);

        key5.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key5.SetBounds(new System.Drawing.Rectangle(80, 25, 80, 25));
        key5.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        key5.SetForeColor(System.Drawing.Color.White);
        key5.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key5.SetKeyCode(System.Windows.Forms.Keys.NumPad5);
        key5.SetLabel(ResourceStrings.GetString(410330166));
        key5.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key5.SetName(ResourceStrings.GetString(410330148));
        key5.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key5.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key5.SetText(ResourceStrings.GetString(410330158));
        key5.SetLineAlignment(VerticalTextAlignment.Middle);

        key6.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key6.SetBounds(new System.Drawing.Rectangle(160, 25, 80, 25));
        key6.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        key6.SetForeColor(System.Drawing.Color.White);
        key6.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key6.SetKeyCode(System.Windows.Forms.Keys.NumPad6);
        key6.SetLabel(ResourceStrings.GetString(410330134));
        key6.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key6.SetName(ResourceStrings.GetString(410330116));
        key6.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key6.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key6.SetText(ResourceStrings.GetString(410330126));
        key6.SetLineAlignment(VerticalTextAlignment.Middle);

        key7.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key7.SetBounds(new System.Drawing.Rectangle(0, 50, 80, 25));
        key7.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        key7.SetForeColor(System.Drawing.Color.White);
        key7.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key7.SetKeyCode(System.Windows.Forms.Keys.NumPad7);
        key7.SetLabel(ResourceStrings.GetString(410330358));
        key7.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key7.SetName(ResourceStrings.GetString(410330340));
        key7.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key7.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key7.SetText(ResourceStrings.GetString(410330350));
        key7.SetLineAlignment(VerticalTextAlignment.Middle);

        key8.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key8.SetBounds(new System.Drawing.Rectangle(80, 50, 80, 25));
        key8.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        key8.SetForeColor(System.Drawing.Color.White);
        key8.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key8.SetKeyCode(System.Windows.Forms.Keys.NumPad8);
        key8.SetLabel(ResourceStrings.GetString(410330326));
        key8.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key8.SetName(ResourceStrings.GetString(410330308));
        key8.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key8.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key8.SetText(ResourceStrings.GetString(410330318));
        key8.SetLineAlignment(VerticalTextAlignment.Middle);

        key9.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key9.SetBounds(new System.Drawing.Rectangle(160, 50, 80, 25));
        key9.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        key9.SetForeColor(System.Drawing.Color.White);
        key9.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key9.SetKeyCode(System.Windows.Forms.Keys.NumPad9);
        key9.SetLabel(ResourceStrings.GetString(410330294));
        key9.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key9.SetName(ResourceStrings.GetString(410330276));
        key9.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key9.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key9.SetText(ResourceStrings.GetString(410330286));
        key9.SetLineAlignment(VerticalTextAlignment.Middle);

        key10.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key10.SetBounds(new System.Drawing.Rectangle(0, 75, 80, 25));
        key10.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold));
        key10.SetForeColor(System.Drawing.Color.White);
        key10.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key10.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key10.SetName(ResourceStrings.GetString(410330262));
        key10.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key10.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key10.SetText(ResourceStrings.GetString(410330246));
        key10.SetLineAlignment(VerticalTextAlignment.Middle);

        key11.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key11.SetBounds(new System.Drawing.Rectangle(80, 75, 80, 25));
        key11.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        key11.SetForeColor(System.Drawing.Color.White);
        key11.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key11.SetKeyCode(System.Windows.Forms.Keys.NumPad0);
        key11.SetLabel(ResourceStrings.GetString(410330254));
        key11.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key11.SetName(ResourceStrings.GetString(410331004));
        key11.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key11.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key11.SetText(ResourceStrings.GetString(410328220));
        key11.SetLineAlignment(VerticalTextAlignment.Middle);

        key12.SetBorderStyle(System.Windows.Forms.BorderStyle.None);
        key12.SetBounds(new System.Drawing.Rectangle(160, 75, 80, 25));
        key12.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 12F, System.Drawing.FontStyle.Bold));
        key12.SetForeColor(System.Drawing.Color.White);
        key12.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key12.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key12.SetName(ResourceStrings.GetString(410330982));
        key12.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key12.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key12.SetText(ResourceStrings.GetString(410330965));
        key12.SetLineAlignment(VerticalTextAlignment.Middle);

        keyLayout1.GetComponents().Add(key1);
        keyLayout1.GetComponents().Add(key2);
        keyLayout1.GetComponents().Add(key3);
        keyLayout1.GetComponents().Add(key4);
        keyLayout1.GetComponents().Add(key5);
        keyLayout1.GetComponents().Add(key6);
        keyLayout1.GetComponents().Add(key7);
        keyLayout1.GetComponents().Add(key8);
        keyLayout1.GetComponents().Add(key9);
        keyLayout1.GetComponents().Add(key10);
        keyLayout1.GetComponents().Add(key11);
        keyLayout1.GetComponents().Add(key12);
        keyLayout1.SetName(ResourceStrings.GetString(410330973));
        keyLayout1.SetInputMode(KeypadInputMode.Numeric);

        key13.SetBounds(new System.Drawing.Rectangle(0, 75, 80, 25));
        key13.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold));
        key13.SetForeColor(System.Drawing.Color.White);
        key13.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key13.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key13.SetName(ResourceStrings.GetString(410330944));
        key13.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key13.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key13.SetLineAlignment(VerticalTextAlignment.Middle);

        key14.SetBounds(new System.Drawing.Rectangle(80, 75, 80, 25));
        key14.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold));
        key14.SetForeColor(System.Drawing.Color.White);
        key14.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key14.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key14.SetName(ResourceStrings.GetString(410330933));
        key14.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key14.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key14.SetLineAlignment(VerticalTextAlignment.Middle);

        key15.SetBounds(new System.Drawing.Rectangle(160, 75, 80, 25));
        key15.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold));
        key15.SetForeColor(System.Drawing.Color.White);
        key15.SetBackground(new GradientSettings(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key15.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key15.SetName(ResourceStrings.GetString(410330939));
        key15.SetPressedStartColor(System.Drawing.Color.Moccasin);
        key15.SetPressedEndColor(System.Drawing.Color.FromArgb(255, 255, 128));
        key15.SetLineAlignment(VerticalTextAlignment.Middle);

        keyLayout2.GetComponents().Add(key13);
        keyLayout2.GetComponents().Add(key14);
        keyLayout2.GetComponents().Add(key15);
        keyLayout2.SetName(ResourceStrings.GetString(410330926));
        keyLayout2.SetInputMode(KeypadInputMode.Numeric);
        this.keypad.GetPages().Add(keyLayout1);
        this.keypad.GetPages().Add(keyLayout2);
        this.keypad.Location = new System.Drawing.Point(0, 0);
        this.keypad.Name = ResourceStrings.GetString(410330899);
        this.keypad.Size = new System.Drawing.Size(240, 100);
        this.keypad.TabIndex = 0;
        this.keypad.TabStop = false;
        this.keypad.AddKeyUpHandler(new KeypadKeyHandler(this.OnKeypadKeyUp));
        this.keypad.AddKeyDownHandler(new KeypadKeyHandler(this.OnKeypadKeyDown));

        this.idlePanel.BackColor = System.Drawing.Color.FromArgb(38, 38, 38);
        this.idlePanel.Controls.Add(this.callButton);
        this.idlePanel.Controls.Add(this.toggleButton);
        this.idlePanel.Controls.Add(this.smsButton);
        this.idlePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.idlePanel.Location = new System.Drawing.Point(0, -5);
        this.idlePanel.Name = ResourceStrings.GetString(410330880);
        this.idlePanel.Size = new System.Drawing.Size(240, 35);

        this.callButton.AutoSize = false;
        this.callButton.BackColor = System.Drawing.Color.Transparent;
        this.callButton.BorderColor = System.Drawing.Color.Black;
        this.callButton.RoundCorners = true;
        this.callButton.Border = ImageButton.ButtonBorder.None;
        this.callButton.ShowFocus = false;
        this.callButton.Dock = System.Windows.Forms.DockStyle.Fill;
        this.callButton.TransparentColor = System.Drawing.Color.Transparent;
        this.callButton.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold);
        this.callButton.ForeColor = System.Drawing.Color.Lime;
        this.callButton.NormalGradient = new GradientSpec(System.Drawing.Color.FromArgb(0, 140, 0), System.Drawing.Color.FromArgb(0, 32, 0), FillMode.Horizontal);
        this.callButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.callButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.callButton.Location = new System.Drawing.Point(70, 0);
        this.callButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.callButton.Name = ResourceStrings.GetString(410331127);
        this.callButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.callButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.callButton.Size = new System.Drawing.Size(100, 35);
        this.callButton.DoubleBuffered = true;
        this.callButton.TabIndex = 8;
        this.callButton.TextOffset = new System.Drawing.Point(-1, 15);
        this.callButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.callButton.Click += new System.EventHandler(this.OnCallClick);

        this.toggleButton.AutoSize = false;
        this.toggleButton.BackColor = System.Drawing.Color.Transparent;
        this.toggleButton.BorderColor = System.Drawing.Color.Black;
        this.toggleButton.RoundCorners = true;
        this.toggleButton.Border = ImageButton.ButtonBorder.None;
        this.toggleButton.ShowFocus = false;
        this.toggleButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.toggleButton.TransparentColor = System.Drawing.Color.Transparent;
        this.toggleButton.NormalGradient = new GradientSpec(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(10, 10, 10), FillMode.Horizontal);
        this.toggleButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.toggleButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.toggleButton.Location = new System.Drawing.Point(170, 0);
        this.toggleButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.toggleButton.Name = ResourceStrings.GetString(410331110);
        this.toggleButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.toggleButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.toggleButton.Size = new System.Drawing.Size(70, 35);
        this.toggleButton.DoubleBuffered = true;
        this.toggleButton.TabIndex = 6;
        this.toggleButton.TextOffset = new System.Drawing.Point(-1, -1);
        this.toggleButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.toggleButton.Click += new System.EventHandler(this.OnToggleClick);

        this.smsButton.AutoSize = false;
        this.smsButton.BackColor = System.Drawing.Color.Transparent;
        this.smsButton.BorderColor = System.Drawing.Color.Black;
        this.smsButton.RoundCorners = true;
        this.smsButton.Border = ImageButton.ButtonBorder.None;
        this.smsButton.ShowFocus = false;
        this.smsButton.Dock = System.Windows.Forms.DockStyle.Left;
        this.smsButton.TransparentColor = System.Drawing.Color.Transparent;
        this.smsButton.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold);
        this.smsButton.ForeColor = System.Drawing.Color.White;
        this.smsButton.NormalGradient = new GradientSpec(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(10, 10, 10), FillMode.Horizontal);
        this.smsButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.smsButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.smsButton.Location = new System.Drawing.Point(0, 0);
        this.smsButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.smsButton.Name = ResourceStrings.GetString(410331103);
        this.smsButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.smsButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.smsButton.Size = new System.Drawing.Size(70, 35);
        this.smsButton.DoubleBuffered = true;
        this.smsButton.TabIndex = 5;
        this.smsButton.TextAlignment = HorizontalAlignment.Center;
        this.smsButton.TextOffset = new System.Drawing.Point(-1, -1);
        this.smsButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.smsButton.Click += new System.EventHandler(this.OnSmsClick);

        this.bottomPanel.BackColor = System.Drawing.Color.FromArgb(38, 38, 38);
        this.bottomPanel.Controls.Add(this.idlePanel);
        this.bottomPanel.Controls.Add(this.callPanel);
        this.bottomPanel.Controls.Add(this.incomingPanel);
        this.bottomPanel.Controls.Add(this.keypad);
        this.bottomPanel.Controls.Add(this.historyButtonPanel);
        this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.bottomPanel.Location = new System.Drawing.Point(0, 133);
        this.bottomPanel.Name = ResourceStrings.GetString(410331087);
        this.bottomPanel.Size = new System.Drawing.Size(240, 135);

        this.callPanel.BackColor = System.Drawing.Color.FromArgb(38, 38, 38);
        this.callPanel.Controls.Add(this.hangUpButton);
        this.callPanel.Controls.Add(this.holdButton);
        this.callPanel.Controls.Add(this.callMenuButton);
        this.callPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.callPanel.Location = new System.Drawing.Point(0, 30);
        this.callPanel.Name = ResourceStrings.GetString(410331058);
        this.callPanel.Size = new System.Drawing.Size(240, 35);
        this.callPanel.Visible = false;

        this.hangUpButton.AutoSize = false;
        this.hangUpButton.BackColor = System.Drawing.Color.Transparent;
        this.hangUpButton.BorderColor = System.Drawing.Color.Black;
        this.hangUpButton.RoundCorners = true;
        this.hangUpButton.Border = ImageButton.ButtonBorder.None;
        this.hangUpButton.ShowFocus = false;
        this.hangUpButton.Dock = System.Windows.Forms.DockStyle.Fill;
        this.hangUpButton.TransparentColor = System.Drawing.Color.Transparent;
        this.hangUpButton.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold);
        this.hangUpButton.ForeColor = System.Drawing.Color.Red;
        this.hangUpButton.NormalGradient = new GradientSpec(System.Drawing.Color.Maroon, System.Drawing.Color.Black, FillMode.Horizontal);
        this.hangUpButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.hangUpButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.hangUpButton.Location = new System.Drawing.Point(70, 0);
        this.hangUpButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.hangUpButton.Name = ResourceStrings.GetString(410331041);
        this.hangUpButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.hangUpButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.hangUpButton.Size = new System.Drawing.Size(100, 35);
        this.hangUpButton.DoubleBuffered = true;
        this.hangUpButton.TabIndex = 9;
        this.hangUpButton.TextOffset = new System.Drawing.Point(-1, 15);
        this.hangUpButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.hangUpButton.Click += new System.EventHandler(this.OnHangUpClick);

        this.holdButton.AutoSize = false;
        this.holdButton.BackColor = System.Drawing.Color.Transparent;
        this.holdButton.BorderColor = System.Drawing.Color.Black;
        this.holdButton.RoundCorners = true;
        this.holdButton.Border = ImageButton.ButtonBorder.None;
        this.holdButton.ShowFocus = false;
        this.holdButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.holdButton.TransparentColor = System.Drawing.Color.Transparent;
        this.holdButton.NormalGradient = new GradientSpec(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(10, 10, 10), FillMode.Horizontal);
        this.holdButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.holdButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.holdButton.Location = new System.Drawing.Point(170, 0);
        this.holdButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.holdButton.Name = ResourceStrings.GetString(410331025);
        this.holdButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.holdButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.holdButton.Size = new System.Drawing.Size(70, 35);
        this.holdButton.DoubleBuffered = true;
        this.holdButton.TabIndex = 7;
        this.holdButton.TextOffset = new System.Drawing.Point(-1, -1);
        this.holdButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.holdButton.Click += new System.EventHandler(this.OnHoldClick);

        this.callMenuButton.AutoSize = false;
        this.callMenuButton.BackColor = System.Drawing.Color.Transparent;
        this.callMenuButton.BorderColor = System.Drawing.Color.Black;
        this.callMenuButton.RoundCorners = true;
        this.callMenuButton.Border = ImageButton.ButtonBorder.None;
        this.callMenuButton.ShowFocus = false;
        this.callMenuButton.Dock = System.Windows.Forms.DockStyle.Left;
        this.callMenuButton.TransparentColor = System.Drawing.Color.Transparent;
        this.callMenuButton.NormalGradient = new GradientSpec(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(10, 10, 10), FillMode.Horizontal);
        this.callMenuButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.callMenuButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.callMenuButton.Location = new System.Drawing.Point(0, 0);
        this.callMenuButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.callMenuButton.Name = ResourceStrings.GetString(410331008);
        this.callMenuButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.callMenuButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.callMenuButton.Size = new System.Drawing.Size(70, 35);
        this.callMenuButton.DoubleBuffered = true;
        this.callMenuButton.TabIndex = 6;
        this.callMenuButton.TextOffset = new System.Drawing.Point(-1, -1);
        this.callMenuButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.callMenuButton.Click += new System.EventHandler(this.OnCallMenuClick);

        this.incomingPanel.BackColor = System.Drawing.Color.FromArgb(38, 38, 38);
        this.incomingPanel.Controls.Add(this.incomingSpacer);
        this.incomingPanel.Controls.Add(this.answerButton);
        this.incomingPanel.Controls.Add(this.rejectButton);
        this.incomingPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.incomingPanel.Location = new System.Drawing.Point(0, 65);
        this.incomingPanel.Name = ResourceStrings.GetString(410330744);
        this.incomingPanel.Size = new System.Drawing.Size(240, 35);
        this.incomingPanel.Visible = false;

        this.incomingSpacer.AutoSize = false;
        this.incomingSpacer.BackColor = System.Drawing.Color.Transparent;
        this.incomingSpacer.BorderColor = System.Drawing.Color.Black;
        this.incomingSpacer.RoundCorners = true;
        this.incomingSpacer.Border = ImageButton.ButtonBorder.None;
        this.incomingSpacer.ShowFocus = false;
        this.incomingSpacer.Dock = System.Windows.Forms.DockStyle.Fill;
        this.incomingSpacer.TransparentColor = System.Drawing.Color.Transparent;
        this.incomingSpacer.NormalGradient = new GradientSpec(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(10, 10, 10), FillMode.Horizontal);
        this.incomingSpacer.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.incomingSpacer.ImageOffset = new System.Drawing.Point(-1, -1);
        this.incomingSpacer.Location = new System.Drawing.Point(110, 0);
        this.incomingSpacer.ImageSize = new System.Drawing.Size(-1, -1);
        this.incomingSpacer.Name = ResourceStrings.GetString(410330735);
        this.incomingSpacer.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.incomingSpacer.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.incomingSpacer.Size = new System.Drawing.Size(20, 35);
        this.incomingSpacer.DoubleBuffered = true;
        this.incomingSpacer.TabIndex = 12;
        this.incomingSpacer.TextOffset = new System.Drawing.Point(-1, -1);
        this.incomingSpacer.TextMargin = new System.Drawing.Size(-1, -1);

        this.answerButton.AutoSize = false;
        this.answerButton.BackColor = System.Drawing.Color.Transparent;
        this.answerButton.BorderColor = System.Drawing.Color.Black;
        this.answerButton.RoundCorners = true;
        this.answerButton.Border = ImageButton.ButtonBorder.None;
        this.answerButton.ShowFocus = false;
        this.answerButton.Dock = System.Windows.Forms.DockStyle.Left;
        this.answerButton.TransparentColor = System.Drawing.Color.Transparent;
        this.answerButton.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold);
        this.answerButton.ForeColor = System.Drawing.Color.Lime;
        this.answerButton.NormalGradient = new GradientSpec(System.Drawing.Color.FromArgb(0, 140, 0), System.Drawing.Color.FromArgb(0, 32, 0), FillMode.Horizontal);
        this.answerButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.answerButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.answerButton.Location = new System.Drawing.Point(0, 0);
        this.answerButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.answerButton.Name = ResourceStrings.GetString(410330712);
        this.answerButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.answerButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.answerButton.Size = new System.Drawing.Size(110, 35);
        this.answerButton.DoubleBuffered = true;
        this.answerButton.TabIndex = 11;
        this.answerButton.TextOffset = new System.Drawing.Point(-1, 15);
        this.answerButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.answerButton.Click += new System.EventHandler(this.OnAnswerClick);

        this.rejectButton.AutoSize = false;
        this.rejectButton.BackColor = System.Drawing.Color.Transparent;
        this.rejectButton.BorderColor = System.Drawing.Color.Black;
        this.rejectButton.RoundCorners = true;
        this.rejectButton.Border = ImageButton.ButtonBorder.None;
        this.rejectButton.ShowFocus = false;
        this.rejectButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.rejectButton.TransparentColor = System.Drawing.Color.Transparent;
        this.rejectButton.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold);
        this.rejectButton.ForeColor = System.Drawing.Color.Red;
        this.rejectButton.NormalGradient = new GradientSpec(System.Drawing.Color.Maroon, System.Drawing.Color.Black, FillMode.Horizontal);
        this.rejectButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.rejectButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.rejectButton.Location = new System.Drawing.Point(130, 0);
        this.rejectButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.rejectButton.Name = ResourceStrings.GetString(410330677);
        this.rejectButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.rejectButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.rejectButton.Size = new System.Drawing.Size(110, 35);
        this.rejectButton.DoubleBuffered = true;
        this.rejectButton.TabIndex = 10;
        this.rejectButton.TextOffset = new System.Drawing.Point(-1, 15);
        this.rejectButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.rejectButton.Click += new System.EventHandler(this.OnRejectClick);

        this.historyButtonPanel.BackColor = System.Drawing.Color.FromArgb(38, 38, 38);
        this.historyButtonPanel.Controls.Add(this.historyCallButton);
        this.historyButtonPanel.Controls.Add(this.historyMenuButton);
        this.historyButtonPanel.Controls.Add(this.historySpacer);
        this.historyButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.historyButtonPanel.Location = new System.Drawing.Point(0, 100);
        this.historyButtonPanel.Name = ResourceStrings.GetString(410330662);
        this.historyButtonPanel.Size = new System.Drawing.Size(240, 35);
        this.historyButtonPanel.Visible = false;

        this.historyCallButton.AutoSize = false;
        this.historyCallButton.BackColor = System.Drawing.Color.Transparent;
        this.historyCallButton.BorderColor = System.Drawing.Color.Black;
        this.historyCallButton.RoundCorners = true;
        this.historyCallButton.Border = ImageButton.ButtonBorder.None;
        this.historyCallButton.ShowFocus = false;
        this.historyCallButton.Dock = System.Windows.Forms.DockStyle.Fill;
        this.historyCallButton.TransparentColor = System.Drawing.Color.Transparent;
        this.historyCallButton.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold);
        this.historyCallButton.ForeColor = System.Drawing.Color.Lime;
        this.historyCallButton.NormalGradient = new GradientSpec(System.Drawing.Color.FromArgb(0, 140, 0), System.Drawing.Color.FromArgb(0, 32, 0), FillMode.Horizontal);
        this.historyCallButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.historyCallButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.historyCallButton.Location = new System.Drawing.Point(70, 0);
        this.historyCallButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.historyCallButton.Name = ResourceStrings.GetString(410330645);
        this.historyCallButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.historyCallButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.historyCallButton.Size = new System.Drawing.Size(100, 35);
        this.historyCallButton.DoubleBuffered = true;
        this.historyCallButton.TabIndex = 8;
        this.historyCallButton.TextOffset = new System.Drawing.Point(-1, 15);
        this.historyCallButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.historyCallButton.Click += new System.EventHandler(this.OnHistoryCallClick);

        this.historyMenuButton.AutoSize = false;
        this.historyMenuButton.BackColor = System.Drawing.Color.Transparent;
        this.historyMenuButton.BorderColor = System.Drawing.Color.Black;
        this.historyMenuButton.RoundCorners = true;
        this.historyMenuButton.Border = ImageButton.ButtonBorder.None;
        this.historyMenuButton.ShowFocus = false;
        this.historyMenuButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.historyMenuButton.TransparentColor = System.Drawing.Color.Transparent;
        this.historyMenuButton.NormalGradient = new GradientSpec(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(10, 10, 10), FillMode.Horizontal);
        this.historyMenuButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.historyMenuButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.historyMenuButton.Location = new System.Drawing.Point(170, 0);
        this.historyMenuButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.historyMenuButton.Name = ResourceStrings.GetString(410330637);
        this.historyMenuButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.historyMenuButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.historyMenuButton.Size = new System.Drawing.Size(70, 35);
        this.historyMenuButton.DoubleBuffered = true;
        this.historyMenuButton.TabIndex = 6;
        this.historyMenuButton.TextOffset = new System.Drawing.Point(-1, -1);
        this.historyMenuButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.historyMenuButton.Click += new System.EventHandler(this.OnHistoryMenuClick);

        this.historySpacer.AutoSize = false;
        this.historySpacer.BackColor = System.Drawing.Color.Transparent;
        this.historySpacer.BorderColor = System.Drawing.Color.Black;
        this.historySpacer.RoundCorners = true;
        this.historySpacer.Border = ImageButton.ButtonBorder.None;
        this.historySpacer.ShowFocus = false;
        this.historySpacer.Dock = System.Windows.Forms.DockStyle.Left;
        this.historySpacer.TransparentColor = System.Drawing.Color.Transparent;
        this.historySpacer.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold);
        this.historySpacer.ForeColor = System.Drawing.Color.White;
        this.historySpacer.NormalGradient = new GradientSpec(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(10, 10, 10), FillMode.Horizontal);
        this.historySpacer.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.historySpacer.ImageOffset = new System.Drawing.Point(-1, -1);
        this.historySpacer.Location = new System.Drawing.Point(0, 0);
        this.historySpacer.ImageSize = new System.Drawing.Size(-1, -1);
        this.historySpacer.Name = ResourceStrings.GetString(410330853);
        this.historySpacer.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.historySpacer.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.historySpacer.Size = new System.Drawing.Size(70, 35);
        this.historySpacer.DoubleBuffered = true;
        this.historySpacer.TabIndex = 5;
        this.historySpacer.TextAlignment = HorizontalAlignment.Center;
        this.historySpacer.TextOffset = new System.Drawing.Point(-1, -1);
        this.historySpacer.TextMargin = new System.Drawing.Size(-1, -1);

        this.historyPanel.BackColor = System.Drawing.Color.FromArgb(38, 38, 38);
        this.historyPanel.Controls.Add(this.historyList);
        this.historyPanel.Controls.Add(this.dialPanel);
        this.historyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.historyPanel.Location = new System.Drawing.Point(0, 0);
        this.historyPanel.Name = ResourceStrings.GetString(410321952);
        this.historyPanel.Size = new System.Drawing.Size(240, 133);

        this.historyList.BackColor = System.Drawing.Color.FromArgb(20, 20, 20);
        this.historyList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.historyList.GetRows().Clear();
        this.historyList.Dock = System.Windows.Forms.DockStyle.Fill;
        this.historyList.ForeColor = System.Drawing.Color.Black;
        this.historyList.Location = new System.Drawing.Point(0, 52);
        this.historyList.Name = ResourceStrings.GetString(410330845);
        this.historyList.SetScrollBarWidth(15);
        this.historyList.SetScrollStep(1);
        this.historyList.SetSelectionMode(RowSelectionMode.Single);
        this.historyList.SetScrollBarVisible(false);
        this.historyList.Size = new System.Drawing.Size(240, 81);
        this.historyList.TabIndex = 22;

        outgoingTemplate.SetBackColor(System.Drawing.Color.FromArgb(30, 30, 30));
        outgoingName.SetLocation(new System.Drawing.Point(34, 0));
        outgoingName.SetName(ResourceStrings.GetString(410330825));
        outgoingName.SetSize(new System.Drawing.Size(-1, 16));
        outgoingName.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold));
        outgoingNumber.SetLocation(new System.Drawing.Point(34, 16));
        outgoingNumber.SetName(ResourceStrings.GetString(410330791));
        outgoingNumber.SetSize(new System.Drawing.Size(-1, 16));
        outgoingCount.SetLocation(new System.Drawing.Point(0, 16));
        outgoingCount.SetName(ResourceStrings.GetString(410330783));
        outgoingCount.SetSize(new System.Drawing.Size(32, 16));
        outgoingIcon.SetUseColorKey(true);
        outgoingIcon.GetBinding().SetLiteral(ResourceStrings.GetString(410328220));
        outgoingIcon.SetImageIndex(0);
        outgoingIcon.SetImageListIndex(0);
        outgoingIcon.SetLocation(new System.Drawing.Point(0, 0));
        outgoingIcon.SetName(ResourceStrings.GetString(410330767));
        outgoingIcon.SetSize(new System.Drawing.Size(16, 16));
        outgoingTemplate.GetItems().Add(outgoingName);
        outgoingTemplate.GetItems().Add(outgoingNumber);
        outgoingTemplate.GetItems().Add(outgoingCount);
        outgoingTemplate.GetItems().Add(outgoingIcon);
        outgoingTemplate.SetForeColor(System.Drawing.Color.White);
        outgoingTemplate.SetBackground(new BackgroundStyle2(System.Drawing.Color.FromArgb(30, 30, 30), System.Drawing.Color.FromArgb(30, 30, 30), System.Drawing.Color.FromArgb(20, 20, 20), System.Drawing.Color.FromArgb(20, 20, 20), Renvaren.Controls.AdvancedList.FillDirection.Vertical));
        outgoingTemplate.SetItemHeight(32);
        outgoingTemplate.SetText(null);
        outgoingTemplate.SetSelectable(true);

        incomingTemplate.SetBackColor(System.Drawing.Color.FromArgb(30, 30, 30));
        incomingName.SetLocation(new System.Drawing.Point(34, 0));
        incomingName.SetName(ResourceStrings.GetString(410330825));
        incomingName.SetSize(new System.Drawing.Size(-1, 16));
        incomingName.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold));
        incomingNumber.SetLocation(new System.Drawing.Point(34, 16));
        incomingNumber.SetName(ResourceStrings.GetString(410330791));
        incomingNumber.SetSize(new System.Drawing.Size(-1, 16));
        incomingCount.SetLocation(new System.Drawing.Point(0, 16));
        incomingCount.SetName(ResourceStrings.GetString(410330783));
        incomingCount.SetSize(new System.Drawing.Size(32, 16));
        incomingCount.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold));
        incomingIcon.SetUseColorKey(true);
        incomingIcon.GetBinding().SetLiteral(ResourceStrings.GetString(410321620));
        incomingIcon.SetImageIndex(1);
        incomingIcon.SetImageListIndex(0);
        incomingIcon.SetLocation(new System.Drawing.Point(0, 0));
        incomingIcon.SetName(ResourceStrings.GetString(410330767));
        incomingIcon.SetSize(new System.Drawing.Size(16, 16));
        incomingTemplate.GetItems().Add(incomingName);
        incomingTemplate.GetItems().Add(incomingNumber);
        incomingTemplate.GetItems().Add(incomingCount);
        incomingTemplate.GetItems().Add(incomingIcon);
        incomingTemplate.SetForeColor(System.Drawing.Color.White);
        incomingTemplate.SetBackground(new BackgroundStyle2(System.Drawing.Color.FromArgb(30, 30, 30), System.Drawing.Color.FromArgb(30, 30, 30), System.Drawing.Color.FromArgb(20, 20, 20), System.Drawing.Color.FromArgb(20, 20, 20), Renvaren.Controls.AdvancedList.FillDirection.Vertical));
        incomingTemplate.SetItemHeight(32);
        incomingTemplate.SetText(null);
        incomingTemplate.SetSelectable(true);

        outgoingSelectedTemplate.SetBackColor(System.Drawing.Color.Black);
        outgoingSelectedName.SetLocation(new System.Drawing.Point(34, 0));
        outgoingSelectedName.SetName(ResourceStrings.GetString(410330825));
        outgoingSelectedName.SetSize(new System.Drawing.Size(-1, 16));
        outgoingSelectedName.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold));
        outgoingSelectedNumber.SetLocation(new System.Drawing.Point(34, 16));
        outgoingSelectedNumber.SetName(ResourceStrings.GetString(410330791));
        outgoingSelectedNumber.SetSize(new System.Drawing.Size(-1, 16));
        outgoingSelectedCount.SetLocation(new System.Drawing.Point(0, 16));
        outgoingSelectedCount.SetName(ResourceStrings.GetString(410330783));
        outgoingSelectedCount.SetSize(new System.Drawing.Size(32, 16));
        outgoingSelectedCount.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold));
        outgoingSelectedIcon.SetUseColorKey(true);
        outgoingSelectedIcon.GetBinding().SetLiteral(ResourceStrings.GetString(410328220));
        outgoingSelectedIcon.SetImageIndex(0);
        outgoingSelectedIcon.SetImageListIndex(0);
        outgoingSelectedIcon.SetLocation(new System.Drawing.Point(0, 0));
        outgoingSelectedIcon.SetName(ResourceStrings.GetString(410330767));
        outgoingSelectedIcon.SetSize(new System.Drawing.Size(16, 16));
        outgoingSelectedTemplate.GetItems().Add(outgoingSelectedName);
        outgoingSelectedTemplate.GetItems().Add(outgoingSelectedNumber);
        outgoingSelectedTemplate.GetItems().Add(outgoingSelectedCount);
        outgoingSelectedTemplate.GetItems().Add(outgoingSelectedIcon);
        outgoingSelectedTemplate.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 128));
        outgoingSelectedTemplate.SetBackground(new BackgroundStyle2(System.Drawing.SystemColors.ControlLightLight, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, System.Drawing.SystemColors.ControlLightLight, Renvaren.Controls.AdvancedList.FillDirection.Vertical));
        outgoingSelectedTemplate.SetItemHeight(32);
        outgoingSelectedTemplate.SetText(null);

        incomingSelectedTemplate.SetBackColor(System.Drawing.Color.Black);
        incomingSelectedName.SetLocation(new System.Drawing.Point(34, 0));
        incomingSelectedName.SetName(ResourceStrings.GetString(410330825));
        incomingSelectedName.SetSize(new System.Drawing.Size(-1, 16));
        incomingSelectedName.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold));
        incomingSelectedNumber.SetLocation(new System.Drawing.Point(34, 16));
        incomingSelectedNumber.SetName(ResourceStrings.GetString(410330791));
        incomingSelectedNumber.SetSize(new System.Drawing.Size(-1, 16));
        incomingSelectedCount.SetLocation(new System.Drawing.Point(0, 16));
        incomingSelectedCount.SetName(ResourceStrings.GetString(410330783));
        incomingSelectedCount.SetSize(new System.Drawing.Size(32, 16));
        incomingSelectedCount.SetFont(new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold));
        incomingSelectedIcon.SetUseColorKey(true);
        incomingSelectedIcon.GetBinding().SetLiteral(ResourceStrings.GetString(410321620));
        incomingSelectedIcon.SetImageIndex(1);
        incomingSelectedIcon.SetImageListIndex(0);
        incomingSelectedIcon.SetLocation(new System.Drawing.Point(0, 0));
        incomingSelectedIcon.SetName(ResourceStrings.GetString(410330767));
        incomingSelectedIcon.SetSize(new System.Drawing.Size(16, 16));
        incomingSelectedTemplate.GetItems().Add(incomingSelectedName);
        incomingSelectedTemplate.GetItems().Add(incomingSelectedNumber);
        incomingSelectedTemplate.GetItems().Add(incomingSelectedCount);
        incomingSelectedTemplate.GetItems().Add(incomingSelectedIcon);
        incomingSelectedTemplate.SetForeColor(System.Drawing.Color.FromArgb(255, 255, 128));
        incomingSelectedTemplate.SetBackground(new BackgroundStyle2(System.Drawing.SystemColors.ControlLightLight, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, System.Drawing.SystemColors.ControlLightLight, Renvaren.Controls.AdvancedList.FillDirection.Vertical));
        incomingSelectedTemplate.SetItemHeight(32);
        incomingSelectedTemplate.SetText(null);

        this.historyList.GetFields().Add(outgoingTemplate);
        this.historyList.GetFields().Add(incomingTemplate);
        this.historyList.GetFields().Add(outgoingSelectedTemplate);
        this.historyList.GetFields().Add(incomingSelectedTemplate);
        this.historyList.SetShowSelection(true);
        this.historyList.AddSelectionChanged(new ChangeHandler2(this.OnHistoryItemSelected));

        this.dialPanel.BackColor = System.Drawing.Color.FromArgb(38, 38, 38);
        this.dialPanel.Controls.Add(this.numberLabel);
        this.dialPanel.Controls.Add(this.backspaceButton);
        this.dialPanel.Controls.Add(this.statusPanel);
        this.dialPanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.dialPanel.Location = new System.Drawing.Point(0, 0);
        this.dialPanel.Name = ResourceStrings.GetString(410329464);
        this.dialPanel.Size = new System.Drawing.Size(240, 52);

        this.numberLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.numberLabel.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 14F, System.Drawing.FontStyle.Bold);
        this.numberLabel.ForeColor = System.Drawing.Color.White;
        this.numberLabel.Location = new System.Drawing.Point(0, 22);
        this.numberLabel.Name = ResourceStrings.GetString(410329455);
        this.numberLabel.Size = new System.Drawing.Size(200, 30);
        this.numberLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;

        this.backspaceButton.AutoSize = false;
        this.backspaceButton.BackColor = System.Drawing.Color.Transparent;
        this.backspaceButton.BorderColor = System.Drawing.Color.Black;
        this.backspaceButton.RoundCorners = true;
        this.backspaceButton.Border = ImageButton.ButtonBorder.None;
        this.backspaceButton.ShowFocus = false;
        this.backspaceButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.backspaceButton.TransparentColor = System.Drawing.Color.Transparent;
        this.backspaceButton.NormalGradient = new GradientSpec(System.Drawing.Color.Gray, System.Drawing.Color.FromArgb(10, 10, 10), FillMode.Horizontal);
        this.backspaceButton.PressedGradient = new GradientSpec(System.Drawing.Color.Black, System.Drawing.Color.LightGray, FillMode.Horizontal);
        this.backspaceButton.ImageOffset = new System.Drawing.Point(-1, -1);
        this.backspaceButton.Location = new System.Drawing.Point(200, 22);
        this.backspaceButton.ImageSize = new System.Drawing.Size(-1, -1);
        this.backspaceButton.Name = ResourceStrings.GetString(410329412);
        this.backspaceButton.ParentBackColor = System.Drawing.Color.PowderBlue;
        this.backspaceButton.PressedBorderColor = System.Drawing.Color.SteelBlue;
        this.backspaceButton.Size = new System.Drawing.Size(40, 30);
        this.backspaceButton.DoubleBuffered = true;
        this.backspaceButton.TabIndex = 9;
        this.backspaceButton.TextOffset = new System.Drawing.Point(-1, -1);
        this.backspaceButton.Visible = false;
        this.backspaceButton.TextMargin = new System.Drawing.Size(-1, -1);
        this.backspaceButton.Click += new System.EventHandler(this.OnBackspaceClick);

        this.statusPanel.BackColor = System.Drawing.Color.FromArgb(38, 38, 38);
        this.statusPanel.Controls.Add(this.statusLabel);
        this.statusPanel.Controls.Add(this.balanceLabel);
        this.statusPanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.statusPanel.Location = new System.Drawing.Point(0, 0);
        this.statusPanel.Name = ResourceStrings.GetString(410329399);
        this.statusPanel.Size = new System.Drawing.Size(240, 22);

        this.statusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.statusLabel.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Regular);
        this.statusLabel.ForeColor = System.Drawing.Color.White;
        this.statusLabel.Location = new System.Drawing.Point(0, 0);
        this.statusLabel.Name = ResourceStrings.GetString(410329402);
        this.statusLabel.Size = new System.Drawing.Size(122, 22);
        this.statusLabel.Text = ResourceStrings.GetString(410329364);

        this.balanceLabel.Dock = System.Windows.Forms.DockStyle.Right;
        this.balanceLabel.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold);
        this.balanceLabel.ForeColor = System.Drawing.Color.FromArgb(255, 255, 128);
        this.balanceLabel.Location = new System.Drawing.Point(122, 0);
        this.balanceLabel.Name = ResourceStrings.GetString(410329348);
        this.balanceLabel.Size = new System.Drawing.Size(118, 22);
        this.balanceLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;

        this.callInfoPanel.BackColor = System.Drawing.Color.FromArgb(38, 38, 38);
        this.callInfoPanel.Controls.Add(this.recordingLabel);
        this.callInfoPanel.Controls.Add(this.featureLabel);
        this.callInfoPanel.Controls.Add(this.captionLabel);
        this.callInfoPanel.Controls.Add(this.detailLabel);
        this.callInfoPanel.Controls.Add(this.contactNameLabel);
        this.callInfoPanel.Controls.Add(this.contactNumberLabel);
        this.callInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.callInfoPanel.Location = new System.Drawing.Point(0, 0);
        this.callInfoPanel.Name = ResourceStrings.GetString(410329585);
        this.callInfoPanel.Size = new System.Drawing.Size(240, 133);
        this.callInfoPanel.Visible = false;

        this.recordingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.recordingLabel.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 6F, System.Drawing.FontStyle.Bold);
        this.recordingLabel.ForeColor = System.Drawing.Color.Red;
        this.recordingLabel.Location = new System.Drawing.Point(70, 0);
        this.recordingLabel.Name = ResourceStrings.GetString(410329572);
        this.recordingLabel.Size = new System.Drawing.Size(170, 25);
        this.recordingLabel.Text = ResourceStrings.GetString(410330939);
        this.recordingLabel.Visible = false;

        this.featureLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.featureLabel.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 6F, System.Drawing.FontStyle.Bold);
        this.featureLabel.ForeColor = System.Drawing.Color.Lime;
        this.featureLabel.Location = new System.Drawing.Point(0, 0);
        this.featureLabel.Name = ResourceStrings.GetString(410329559);
        this.featureLabel.Size = new System.Drawing.Size(70, 25);
        this.featureLabel.Text = ResourceStrings.GetString(410329538);
        this.featureLabel.Visible = false;

        this.captionLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.captionLabel.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 10F, System.Drawing.FontStyle.Bold);
        this.captionLabel.ForeColor = System.Drawing.Color.FromArgb(255, 255, 128);
        this.captionLabel.Location = new System.Drawing.Point(0, 25);
        this.captionLabel.Name = ResourceStrings.GetString(410329533);
        this.captionLabel.Size = new System.Drawing.Size(240, 18);
        this.captionLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;

        this.detailLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.detailLabel.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8F, System.Drawing.FontStyle.Bold);
        this.detailLabel.ForeColor = System.Drawing.Color.FromArgb(255, 255, 200);
        this.detailLabel.Location = new System.Drawing.Point(0, 43);
        this.detailLabel.Name = ResourceStrings.GetString(410329515);
        this.detailLabel.Size = new System.Drawing.Size(240, 45);
        this.detailLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;

        this.contactNameLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.contactNameLabel.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 10F, System.Drawing.FontStyle.Bold);
        this.contactNameLabel.ForeColor = System.Drawing.Color.White;
        this.contactNameLabel.Location = new System.Drawing.Point(0, 88);
        this.contactNameLabel.Name = ResourceStrings.GetString(410329479);
        this.contactNameLabel.Size = new System.Drawing.Size(240, 21);
        this.contactNameLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;

        this.contactNumberLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.contactNumberLabel.Font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 14F, System.Drawing.FontStyle.Bold);
        this.contactNumberLabel.ForeColor = System.Drawing.Color.White;
        this.contactNumberLabel.Location = new System.Drawing.Point(0, 109);
        this.contactNumberLabel.Name = ResourceStrings.GetString(410329203);
        this.contactNumberLabel.Size = new System.Drawing.Size(240, 24);
        this.contactNumberLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;

        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoScroll = true;
        this.BackColor = System.Drawing.Color.FromArgb(74, 74, 74);
        this.ClientSize = new System.Drawing.Size(240, 268);
        this.Controls.Add(this.historyPanel);
        this.Controls.Add(this.callInfoPanel);
        this.Controls.Add(this.bottomPanel);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject(ResourceStrings.GetString(410329193))));
        this.KeyPreview = true;
        this.Menu = this.mainMenu;
        this.Name = ResourceStrings.GetString(410329176);
        this.Text = ResourceStrings.GetString(410329167);
        this.Deactivate += new System.EventHandler(this.OnFormDeactivate);
        this.Load += new System.EventHandler(this.OnFormLoad);
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnFormPaint);
        this.Activated += new System.EventHandler(this.OnFormActivated);
        this.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosing);
        this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnFormKeyPress);
        this.idlePanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.callButton)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.toggleButton)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.smsButton)).EndInit();
        this.bottomPanel.ResumeLayout(false);
        this.callPanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.hangUpButton)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.holdButton)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.callMenuButton)).EndInit();
        this.incomingPanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.incomingSpacer)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.answerButton)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.rejectButton)).EndInit();
        this.historyButtonPanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.historyCallButton)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.historyMenuButton)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.historySpacer)).EndInit();
        this.historyPanel.ResumeLayout(false);
        this.dialPanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.backspaceButton)).EndInit();
        this.statusPanel.ResumeLayout(false);
        this.callInfoPanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Delegates used to marshal callbacks onto the UI thread with Invoke and BeginInvoke.
    /// </summary>
    private delegate void SessionHandler(PhoneEvent phoneEvent, CallInfo info, RawMessage message);
    private delegate void CallStateHandler(CallState state);
    private delegate void RefreshHandler();
    private delegate void StatusMessageHandler(int code, string text);
    private delegate void ShowCallHandler();
    private delegate void DurationTextHandler(string text);
    private delegate void DialedNumberHandler(string text);
    private delegate void CaptionHandler(string text);
    private delegate void SecondaryTextHandler(string text);
    private delegate void ContactNameHandler(string text);
    #endregion
}

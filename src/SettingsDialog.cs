using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Edits the stored account and the key-tone setting of a session. ShowDialog returns Yes once
/// they are saved; Cancel leaves the session as it was.
/// </summary>
public sealed class SettingsDialog : Form
{
	#region Fields

	private IContainer components;
	private MainMenu mainMenu;
	private MenuItem okMenuItem;
	private MenuItem cancelMenuItem;
	private Label serverLabel;
	private Label userLabel;
	private Label passwordLabel;
	private Label displayNameLabel;
	private Label authUserLabel;
	private Label proxyLabel;
	private Label portLabel;
	private TextBox serverTextBox;
	private TextBox userTextBox;
	private TextBox passwordTextBox;
	private TextBox displayNameTextBox;
	private TextBox authUserTextBox;
	private TextBox proxyTextBox;
	private TextBox portTextBox;
	private System.Windows.Forms.CheckBox keyToneCheckBox;

	/// <summary>
	/// The session the values are read from and saved to. Callers pass it both to the
	/// constructor and here.
	/// </summary>
	public CallSession Session;

	#endregion

	public SettingsDialog(CallSession session)
	{
		Session = session;
		InitializeComponent();
		Localize();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private static void PlaceField(Label label, TextBox textBox, int top, int tabIndex)
	{
		label.Font = new Font(ResourceStrings.GetString(410322382), 9F, FontStyle.Bold);
		label.Location = new Point(10, top);
		label.Size = new Size(80, 20);
		textBox.Location = new Point(95, top);
		textBox.Size = new Size(135, 21);
		textBox.TabIndex = tabIndex;
	}

	private void InitializeComponent()
	{
		this.mainMenu = new MainMenu();
		this.okMenuItem = new MenuItem();
		this.cancelMenuItem = new MenuItem();
		this.serverLabel = new Label();
		this.userLabel = new Label();
		this.passwordLabel = new Label();
		this.displayNameLabel = new Label();
		this.authUserLabel = new Label();
		this.proxyLabel = new Label();
		this.portLabel = new Label();
		this.serverTextBox = new TextBox();
		this.userTextBox = new TextBox();
		this.passwordTextBox = new TextBox();
		this.displayNameTextBox = new TextBox();
		this.authUserTextBox = new TextBox();
		this.proxyTextBox = new TextBox();
		this.portTextBox = new TextBox();
		this.keyToneCheckBox = new System.Windows.Forms.CheckBox();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.Add(this.okMenuItem);
		this.mainMenu.MenuItems.Add(this.cancelMenuItem);
		this.okMenuItem.Click += new EventHandler(okMenuItem_Click);
		this.cancelMenuItem.Click += new EventHandler(cancelMenuItem_Click);
		// 
		// fields
		// 
		PlaceField(this.serverLabel, this.serverTextBox, 10, 0);
		PlaceField(this.userLabel, this.userTextBox, 40, 1);
		PlaceField(this.passwordLabel, this.passwordTextBox, 70, 2);
		this.passwordTextBox.PasswordChar = '*';
		PlaceField(this.displayNameLabel, this.displayNameTextBox, 100, 3);
		PlaceField(this.authUserLabel, this.authUserTextBox, 130, 4);
		PlaceField(this.proxyLabel, this.proxyTextBox, 160, 5);
		PlaceField(this.portLabel, this.portTextBox, 190, 6);
		// 
		// keyToneCheckBox
		// 
		this.keyToneCheckBox.Location = new Point(10, 220);
		this.keyToneCheckBox.Size = new Size(220, 20);
		this.keyToneCheckBox.TabIndex = 7;
		// 
		// SettingsDialog
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoScroll = true;
		this.ClientSize = new Size(240, 268);
		this.ControlBox = false;
		this.Controls.Add(this.keyToneCheckBox);
		this.Controls.Add(this.portTextBox);
		this.Controls.Add(this.proxyTextBox);
		this.Controls.Add(this.authUserTextBox);
		this.Controls.Add(this.displayNameTextBox);
		this.Controls.Add(this.passwordTextBox);
		this.Controls.Add(this.userTextBox);
		this.Controls.Add(this.serverTextBox);
		this.Controls.Add(this.portLabel);
		this.Controls.Add(this.proxyLabel);
		this.Controls.Add(this.authUserLabel);
		this.Controls.Add(this.displayNameLabel);
		this.Controls.Add(this.passwordLabel);
		this.Controls.Add(this.userLabel);
		this.Controls.Add(this.serverLabel);
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = "SettingsDialog";
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Texts come from the language file; values from the session.
	/// </summary>
	private void Localize()
	{
		this.Text = ConfigStrings.ConfigValue072;
		serverLabel.Text = ConfigStrings.ConfigValue068;
		userLabel.Text = ConfigStrings.ConfigValue100;
		passwordLabel.Text = ConfigStrings.ConfigValue002;
		displayNameLabel.Text = ConfigStrings.ConfigValue004;
		authUserLabel.Text = ConfigStrings.ConfigValue016;
		proxyLabel.Text = ConfigStrings.ConfigValue017;
		portLabel.Text = ConfigStrings.ConfigValue018;
		keyToneCheckBox.Text = ConfigStrings.ConfigValue019;
		okMenuItem.Text = ConfigStrings.ConfigValue011;
		cancelMenuItem.Text = ConfigStrings.ConfigValue020;

		try
		{
			ConnectionInfo account = Session.GetAccount();
			serverTextBox.Text = account.Server;
			userTextBox.Text = account.UserName;
			passwordTextBox.Text = account.Password;
			displayNameTextBox.Text = account.DisplayName;
			authUserTextBox.Text = account.AuthUser;
			proxyTextBox.Text = account.ProxyAddress;
			portTextBox.Text = account.Port.ToString();

			// Tones are on when nothing is stored, as the keypad reads it.
			string toneSetting = Session.GetSetting(CallSession.Setting.dzk);
			keyToneCheckBox.Checked = string.IsNullOrEmpty(toneSetting) || toneSetting.Equals(ResourceStrings.GetString(410324535));
		}
		catch (Exception ex)
		{
			Logger2.WriteException("SettingsDialog", ex);
		}
	}

	#region Events

	private void okMenuItem_Click(object sender, EventArgs e)
	{
		// The same fields the main window's account check requires; the fourth only under RequireDisplayName.
		if (string.IsNullOrEmpty(serverTextBox.Text.Trim()) || string.IsNullOrEmpty(userTextBox.Text.Trim()) || string.IsNullOrEmpty(passwordTextBox.Text.Trim())
			|| (AppState.RequireDisplayName && string.IsNullOrEmpty(displayNameTextBox.Text.Trim())))
		{
			MessageBox.Show(ConfigStrings.ConfigValue022);
			return;
		}

		int port;
		if (!int.TryParse(portTextBox.Text.Trim(), out port))
		{
			MessageBox.Show(ConfigStrings.ConfigValue022);
			return;
		}

		try
		{
			ConnectionInfo account = Session.GetAccount();
			account.Server = serverTextBox.Text.Trim();
			account.UserName = userTextBox.Text.Trim();
			account.Password = passwordTextBox.Text.Trim();
			account.DisplayName = displayNameTextBox.Text.Trim();
			account.AuthUser = authUserTextBox.Text.Trim();
			account.ProxyAddress = proxyTextBox.Text.Trim();
			account.Port = port;
			Session.SetAccount(account);
			Session.SetSetting(CallSession.Setting.dzk, keyToneCheckBox.Checked ? ResourceStrings.GetString(410324535) : ResourceStrings.GetString(410324557));
		}
		catch (Exception ex)
		{
			Logger2.WriteException("SettingsDialog", ex);
			return;
		}

		DialogResult = DialogResult.Yes;
		Close();
	}

	private void cancelMenuItem_Click(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
		Close();
	}

	#endregion
}

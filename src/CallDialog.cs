using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Edits the call settings of a session that the main window re-applies after the start menu
/// closes: the SIP config switch, the engine and program logs, the audio route and the
/// microphone and speaker levels.
/// </summary>
public sealed class CallDialog : Form
{
	#region Fields

	private IContainer components;
	private MainMenu mainMenu;
	private MenuItem okMenuItem;
	private MenuItem cancelMenuItem;
	private System.Windows.Forms.CheckBox sipConfigCheckBox;
	private System.Windows.Forms.CheckBox engineLogCheckBox;
	private System.Windows.Forms.CheckBox programLogCheckBox;
	private System.Windows.Forms.CheckBox audioRouteCheckBox;
	private Label microphoneLabel;
	private Label speakerLabel;
	private NumericUpDown microphoneLevel;
	private NumericUpDown speakerLevel;

	private CallSession session;

	#endregion

	public CallDialog(CallSession session)
	{
		this.session = session;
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

	private static void PlaceLevel(Label label, NumericUpDown level, int top, int tabIndex)
	{
		label.Font = new Font(ResourceStrings.GetString(410322382), 9F, FontStyle.Bold);
		label.Location = new Point(10, top);
		label.Size = new Size(137, 20);
		// Levels are whole tenths, as the main window divides them by 10.
		level.Location = new Point(150, top);
		level.Size = new Size(60, 22);
		level.Minimum = 0;
		level.Maximum = 10;
		level.TabIndex = tabIndex;
	}

	private void InitializeComponent()
	{
		this.mainMenu = new MainMenu();
		this.okMenuItem = new MenuItem();
		this.cancelMenuItem = new MenuItem();
		this.sipConfigCheckBox = new System.Windows.Forms.CheckBox();
		this.engineLogCheckBox = new System.Windows.Forms.CheckBox();
		this.programLogCheckBox = new System.Windows.Forms.CheckBox();
		this.audioRouteCheckBox = new System.Windows.Forms.CheckBox();
		this.microphoneLabel = new Label();
		this.speakerLabel = new Label();
		this.microphoneLevel = new NumericUpDown();
		this.speakerLevel = new NumericUpDown();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.Add(this.okMenuItem);
		this.mainMenu.MenuItems.Add(this.cancelMenuItem);
		this.okMenuItem.Click += new EventHandler(okMenuItem_Click);
		this.cancelMenuItem.Click += new EventHandler(cancelMenuItem_Click);
		// 
		// check boxes
		// 
		this.sipConfigCheckBox.Location = new Point(10, 10);
		this.sipConfigCheckBox.Size = new Size(220, 20);
		this.sipConfigCheckBox.TabIndex = 0;
		this.engineLogCheckBox.Location = new Point(10, 40);
		this.engineLogCheckBox.Size = new Size(220, 20);
		this.engineLogCheckBox.TabIndex = 1;
		this.programLogCheckBox.Location = new Point(10, 70);
		this.programLogCheckBox.Size = new Size(220, 20);
		this.programLogCheckBox.TabIndex = 2;
		this.audioRouteCheckBox.Location = new Point(10, 100);
		this.audioRouteCheckBox.Size = new Size(220, 20);
		this.audioRouteCheckBox.TabIndex = 3;
		// 
		// levels
		// 
		PlaceLevel(this.microphoneLabel, this.microphoneLevel, 130, 4);
		PlaceLevel(this.speakerLabel, this.speakerLevel, 160, 5);
		// 
		// CallDialog
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoScroll = true;
		this.ClientSize = new Size(240, 268);
		this.ControlBox = false;
		this.Controls.Add(this.speakerLevel);
		this.Controls.Add(this.microphoneLevel);
		this.Controls.Add(this.speakerLabel);
		this.Controls.Add(this.microphoneLabel);
		this.Controls.Add(this.audioRouteCheckBox);
		this.Controls.Add(this.programLogCheckBox);
		this.Controls.Add(this.engineLogCheckBox);
		this.Controls.Add(this.sipConfigCheckBox);
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = "CallDialog";
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Shows each stored value as the main window reads it: an empty value means the default.
	/// </summary>
	private void Localize()
	{
		this.Text = ConfigStrings.ConfigValue071;
		sipConfigCheckBox.Text = ConfigStrings.ConfigValue044;
		engineLogCheckBox.Text = ConfigStrings.ConfigValue067;
		programLogCheckBox.Text = ConfigStrings.ConfigValue039;
		audioRouteCheckBox.Text = ConfigStrings.ConfigValue041;
		microphoneLabel.Text = ConfigStrings.ConfigValue042;
		speakerLabel.Text = ConfigStrings.ConfigValue045;
		okMenuItem.Text = ConfigStrings.ConfigValue011;
		cancelMenuItem.Text = ConfigStrings.ConfigValue020;

		try
		{
			string value = session.GetSetting(CallSession.Setting.dzh);
			sipConfigCheckBox.Checked = !string.IsNullOrEmpty(value) && !value.Equals(ResourceStrings.GetString(410324557));
			engineLogCheckBox.Checked = IsOn(session.GetSetting(CallSession.Setting.dzi));
			programLogCheckBox.Checked = IsOn(session.GetSetting(CallSession.Setting.dzj));
			audioRouteCheckBox.Checked = IsOn(session.GetSetting(CallSession.Setting.dzl));
			microphoneLevel.Value = ReadLevel(session.GetSetting(CallSession.Setting.dzm));
			speakerLevel.Value = ReadLevel(session.GetSetting(CallSession.Setting.dzn));
		}
		catch (Exception ex)
		{
			Logger2.WriteException("CallDialog", ex);
		}
	}

	private static bool IsOn(string value)
	{
		return string.IsNullOrEmpty(value) || value.Equals(ResourceStrings.GetString(410324535));
	}

	/// <summary>
	/// An empty level is the main window's default of 0.9.
	/// </summary>
	private static int ReadLevel(string value)
	{
		return string.IsNullOrEmpty(value) ? 9 : int.Parse(value);
	}

	private static string OnOff(bool on)
	{
		return on ? ResourceStrings.GetString(410324535) : ResourceStrings.GetString(410324557);
	}

	#region Events

	private void okMenuItem_Click(object sender, EventArgs e)
	{
		try
		{
			session.SetSetting(CallSession.Setting.dzh, OnOff(sipConfigCheckBox.Checked));
			session.SetSetting(CallSession.Setting.dzi, OnOff(engineLogCheckBox.Checked));
			session.SetSetting(CallSession.Setting.dzj, OnOff(programLogCheckBox.Checked));
			session.SetSetting(CallSession.Setting.dzl, OnOff(audioRouteCheckBox.Checked));
			session.SetSetting(CallSession.Setting.dzm, ((int)microphoneLevel.Value).ToString());
			session.SetSetting(CallSession.Setting.dzn, ((int)speakerLevel.Value).ToString());
		}
		catch (Exception ex)
		{
			Logger2.WriteException("CallDialog", ex);
			return;
		}

		DialogResult = DialogResult.OK;
		Close();
	}

	private void cancelMenuItem_Click(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
		Close();
	}

	#endregion
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Writes a text message to one number and sends it through the main window.
/// </summary>
public sealed class ComposeMessageForm : Form
{
	#region Fields

	private IContainer components;
	private MainMenu mainMenu;
	private MenuItem sendMenuItem;
	private MenuItem cancelMenuItem;
	private Label numberLabel;
	private TextBox numberTextBox;
	private TextBox messageTextBox;

	/// <summary>
	/// The number the message goes to; shown when the form loads.
	/// </summary>
	public string recipientNumber = string.Empty;
	/// <summary>
	/// Set by the contacts menu (false); nothing here reads it.
	/// </summary>
	public bool cuh;
	/// <summary>
	/// The main window that sends the message.
	/// </summary>
	public MainForm2 mainWindow;

	#endregion

	public ComposeMessageForm()
	{
		InitializeComponent();

		this.Text = ConfigStrings.ConfigValue048;
		numberLabel.Text = ConfigStrings.ConfigValue101;
		sendMenuItem.Text = ConfigStrings.ConfigValue049;
		cancelMenuItem.Text = ConfigStrings.ConfigValue020;
	}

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
		this.mainMenu = new MainMenu();
		this.sendMenuItem = new MenuItem();
		this.cancelMenuItem = new MenuItem();
		this.numberLabel = new Label();
		this.numberTextBox = new TextBox();
		this.messageTextBox = new TextBox();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.Add(this.sendMenuItem);
		this.mainMenu.MenuItems.Add(this.cancelMenuItem);
		this.sendMenuItem.Click += new EventHandler(sendMenuItem_Click);
		this.cancelMenuItem.Click += new EventHandler(cancelMenuItem_Click);
		// 
		// numberLabel
		// 
		this.numberLabel.Font = new Font(ResourceStrings.GetString(410322382), 9F, FontStyle.Bold);
		this.numberLabel.Location = new Point(10, 10);
		this.numberLabel.Size = new Size(137, 20);
		// 
		// numberTextBox
		// 
		this.numberTextBox.Location = new Point(10, 30);
		this.numberTextBox.Size = new Size(220, 21);
		this.numberTextBox.TabIndex = 0;
		// 
		// messageTextBox
		// 
		this.messageTextBox.Location = new Point(10, 60);
		this.messageTextBox.Multiline = true;
		this.messageTextBox.Size = new Size(220, 190);
		this.messageTextBox.TabIndex = 1;
		// 
		// js
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.ClientSize = new Size(240, 268);
		this.ControlBox = false;
		this.Controls.Add(this.messageTextBox);
		this.Controls.Add(this.numberTextBox);
		this.Controls.Add(this.numberLabel);
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = "ComposeMessageForm";
		this.Load += new EventHandler(js_Load);
		this.ResumeLayout(false);
	}

	#region Events

	private void js_Load(object sender, EventArgs e)
	{
		numberTextBox.Text = recipientNumber;
	}

	private void sendMenuItem_Click(object sender, EventArgs e)
	{
		if (string.IsNullOrEmpty(numberTextBox.Text.Trim()))
		{
			MessageBox.Show(ConfigStrings.ConfigValue103);
			return;
		}

		mainWindow.SendTextMessage(numberTextBox.Text.Trim(), messageTextBox.Text);
		Close();
	}

	private void cancelMenuItem_Click(object sender, EventArgs e)
	{
		Close();
	}

	#endregion
}

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The SMS form: lists the messages stored in the session's database and writes a new message to
/// a number, sent through the main window.
/// </summary>
public sealed class SmsForm : Form
{
	#region Fields

	private IContainer components;
	private MainMenu mainMenu;
	private MenuItem sendMenuItem;
	private MenuItem backMenuItem;
	private Label numberLabel;
	private TextBox numberTextBox;
	private TextBox messageTextBox;
	private ListBox messageList;

	private MainForm2 mainWindow;
	private CallSession session;

	#endregion

	public SmsForm()
	{
		InitializeComponent();

		this.Text = ConfigStrings.ConfigValue048;
		numberLabel.Text = ConfigStrings.ConfigValue101;
		sendMenuItem.Text = ConfigStrings.ConfigValue049;
		backMenuItem.Text = ConfigStrings.ConfigValue008;
	}

	/// <summary>
	/// The main window that sends the messages.
	/// </summary>
	public void SetMainWindow(MainForm2 mainWindow)
	{
		this.mainWindow = mainWindow;
	}

	/// <summary>
	/// The session whose stored messages are listed.
	/// </summary>
	public void SetSession(CallSession session)
	{
		this.session = session;
		LoadMessages();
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
		this.backMenuItem = new MenuItem();
		this.numberLabel = new Label();
		this.numberTextBox = new TextBox();
		this.messageTextBox = new TextBox();
		this.messageList = new ListBox();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.Add(this.sendMenuItem);
		this.mainMenu.MenuItems.Add(this.backMenuItem);
		this.sendMenuItem.Click += new EventHandler(sendMenuItem_Click);
		this.backMenuItem.Click += new EventHandler(backMenuItem_Click);
		// 
		// numberLabel
		// 
		this.numberLabel.Font = new Font(ResourceStrings.GetString(410322382), 9F, FontStyle.Bold);
		this.numberLabel.Location = new Point(10, 10);
		this.numberLabel.Size = new Size(80, 20);
		// 
		// numberTextBox
		// 
		this.numberTextBox.Location = new Point(95, 10);
		this.numberTextBox.Size = new Size(135, 21);
		this.numberTextBox.TabIndex = 0;
		// 
		// messageTextBox
		// 
		this.messageTextBox.Location = new Point(10, 40);
		this.messageTextBox.Multiline = true;
		this.messageTextBox.Size = new Size(220, 60);
		this.messageTextBox.TabIndex = 1;
		// 
		// messageList
		// 
		this.messageList.Location = new Point(10, 110);
		this.messageList.Size = new Size(220, 150);
		this.messageList.TabIndex = 2;
		// 
		// ls
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.ClientSize = new Size(240, 268);
		this.ControlBox = false;
		this.Controls.Add(this.messageList);
		this.Controls.Add(this.messageTextBox);
		this.Controls.Add(this.numberTextBox);
		this.Controls.Add(this.numberLabel);
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = "SmsForm";
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Fills the list with the stored messages, newest first, as "number: text".
	/// </summary>
	private void LoadMessages()
	{
		messageList.Items.Clear();
		try
		{
			using (IDbCommand sql = session.GetConnection().CreateCommand())
			{
				// A received message has only a sender, a sent one only a recipient.
				sql.CommandText = "SELECT Sender || Recipient, Text FROM Messages ORDER BY Id DESC";
				using (IDataReader reader = sql.ExecuteReader())
				{
					while (reader.Read())
					{
						messageList.Items.Add(reader.GetString(0) + ": " + reader.GetString(1));
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger2.WriteException("SmsForm", ex);
		}
	}

	#region Events

	private void sendMenuItem_Click(object sender, EventArgs e)
	{
		if (string.IsNullOrEmpty(numberTextBox.Text.Trim()))
		{
			MessageBox.Show(ConfigStrings.ConfigValue103);
			return;
		}

		mainWindow.SendTextMessage(numberTextBox.Text.Trim(), messageTextBox.Text);
		messageTextBox.Text = string.Empty;
		LoadMessages();
	}

	private void backMenuItem_Click(object sender, EventArgs e)
	{
		Close();
	}

	#endregion
}

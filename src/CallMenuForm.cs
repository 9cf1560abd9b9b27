using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The call and history menu of the main window: lists the calls of this run and switches the
/// main window to its history list or to its active-call screen.
/// </summary>
public sealed class CallMenuForm : Form
{
	#region Fields

	private IContainer components;
	private MainMenu mainMenu;
	private MenuItem backMenuItem;
	private Button historyButton;
	private Button callScreenButton;
	private ListBox callList;

	private MainForm2 mainWindow;

	#endregion

	public CallMenuForm(MainForm2 mainWindow)
	{
		this.mainWindow = mainWindow;
		InitializeComponent();

		historyButton.Text = ConfigStrings.ConfigValue040;
		callScreenButton.Text = ConfigStrings.ConfigValue038;
		backMenuItem.Text = ConfigStrings.ConfigValue008;

		try
		{
			foreach (CallRecord record in mainWindow.callRecords)
			{
				callList.Items.Add(record.GetNumber());
			}
		}
		catch (Exception ex)
		{
			Logger2.WriteException("CallMenuForm", ex);
		}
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
		this.backMenuItem = new MenuItem();
		this.historyButton = new Button();
		this.callScreenButton = new Button();
		this.callList = new ListBox();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.Add(this.backMenuItem);
		this.backMenuItem.Click += new EventHandler(backMenuItem_Click);
		// 
		// historyButton
		// 
		this.historyButton.Location = new Point(10, 10);
		this.historyButton.Size = new Size(220, 30);
		this.historyButton.TabIndex = 0;
		this.historyButton.Click += new EventHandler(historyButton_Click);
		// 
		// callScreenButton
		// 
		this.callScreenButton.Location = new Point(10, 50);
		this.callScreenButton.Size = new Size(220, 30);
		this.callScreenButton.TabIndex = 1;
		this.callScreenButton.Click += new EventHandler(callScreenButton_Click);
		// 
		// callList
		// 
		this.callList.Location = new Point(10, 90);
		this.callList.Size = new Size(220, 160);
		this.callList.TabIndex = 2;
		// 
		// nq
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.ClientSize = new Size(240, 268);
		this.ControlBox = false;
		this.Controls.Add(this.callList);
		this.Controls.Add(this.callScreenButton);
		this.Controls.Add(this.historyButton);
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = "CallMenuForm";
		this.ResumeLayout(false);
	}

	#region Events

	private void historyButton_Click(object sender, EventArgs e)
	{
		mainWindow.ShowCallHistory();
		Close();
	}

	private void callScreenButton_Click(object sender, EventArgs e)
	{
		mainWindow.ShowActiveCallScreen();
		Close();
	}

	private void backMenuItem_Click(object sender, EventArgs e)
	{
		Close();
	}

	#endregion
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shows the program's title and version.
/// </summary>
public sealed class AboutDialog : Form
{
	#region Fields

	private IContainer components;
	private MainMenu mainMenu;
	private MenuItem okMenuItem;
	private Label titleLabel;
	private Label versionLabel;

	#endregion

	public AboutDialog()
	{
		InitializeComponent();

		this.Text = ConfigStrings.ConfigValue001;
		okMenuItem.Text = ConfigStrings.ConfigValue011;
		titleLabel.Text = AppState.AppTitle;
		versionLabel.Text = GetType().Assembly.GetName().Version.ToString();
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
		this.okMenuItem = new MenuItem();
		this.titleLabel = new Label();
		this.versionLabel = new Label();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.Add(this.okMenuItem);
		this.okMenuItem.Click += new EventHandler(okMenuItem_Click);
		// 
		// titleLabel
		// 
		this.titleLabel.Font = new Font(ResourceStrings.GetString(410322382), 12F, FontStyle.Bold);
		this.titleLabel.Location = new Point(10, 60);
		this.titleLabel.Size = new Size(220, 25);
		this.titleLabel.TextAlign = ContentAlignment.TopCenter;
		// 
		// versionLabel
		// 
		this.versionLabel.Location = new Point(10, 95);
		this.versionLabel.Size = new Size(220, 20);
		this.versionLabel.TextAlign = ContentAlignment.TopCenter;
		// 
		// AboutDialog
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.ClientSize = new Size(240, 268);
		this.ControlBox = false;
		this.Controls.Add(this.versionLabel);
		this.Controls.Add(this.titleLabel);
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = "AboutDialog";
		this.ResumeLayout(false);
	}

	private void okMenuItem_Click(object sender, EventArgs e)
	{
		Close();
	}
}

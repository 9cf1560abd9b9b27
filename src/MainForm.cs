/*
 * The start screen: a column of styled buttons and a logo scaled to fit the space between them.
 * Each button stores a string in the public selectedAction field and closes the form. Settings,
 * call and about first show their dialog modally and dispose it. ActiveLine is handed to the
 * settings and call dialogs. Button captions are set twice: first in InitializeComponent, then
 * replaced by ConfigStrings values in the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// The start screen with the main actions.
/// </summary>
public sealed class MainForm : Form
{
	#region Fields

	private IContainer components;
	private MainMenu mainMenu;
	private ImageButton settingsButton;
	private ImageButton exitButton;
	private ImageButton startButton;
	private PictureBox logoPicture;
	private ImageButton callButton;
	private ImageButton aboutButton;

	public MainForm2 CurrentProfile;
	public CallSession ActiveLine;
	/// <summary>
	/// Starts empty. It stays empty only if the form closes without any of the five buttons being
	/// pressed.
	/// </summary>
	public string selectedAction = string.Empty;

	#endregion

	public MainForm()
	{
		InitializeComponent();

		this.Text = ConfigStrings.ConfigValue047;
		settingsButton.Text = ConfigStrings.ConfigValue072;
		callButton.Text = ConfigStrings.ConfigValue071;
		aboutButton.Text = ConfigStrings.ConfigValue001 + ResourceStrings.GetString(410323965);
		startButton.Text = ConfigStrings.ConfigValue008;
		exitButton.Text = ConfigStrings.ConfigValue036;

		string applicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
		// The logo is loaded before the try block, so only the scaling below is covered by the
		// empty catch.
		Bitmap logo = new Bitmap(applicationPath + ResourceStrings.GetString(410332180));

		// Both sides must be under 5 pixels for the logo to be hidden. A 3x100 image still goes on
		// to scaling.
		if (logo.Height < 5 && logo.Width < 5)
		{
			logoPicture.Visible = false;
			return;
		}

		try
		{
			int height;
			int width;

			// Fit the logo into 90% of the picture box, keeping its aspect ratio
			if ((double)logoPicture.Width / (double)logoPicture.Height >= (double)logo.Width / (double)logo.Height)
			{
				// checked makes an out-of-range cast throw OverflowException. The empty catch then
				// leaves the picture box without an image.
				height = checked((int)(0.9 * logoPicture.Height));
				width = checked((int)(0.9 * ((double)logoPicture.Height / (double)logo.Height) * logo.Width));
			}
			else
			{
				width = checked((int)(0.9 * logoPicture.Width));
				height = checked((int)(0.9 * ((double)logoPicture.Width / (double)logo.Width) * logo.Height));
			}

			Bitmap scaled = new Bitmap(width, height);
			using (Graphics graphics = Graphics.FromImage(scaled))
			{
				graphics.DrawImage(logo, new Rectangle(0, 0, width, height),
					new Rectangle(0, 0, logo.Width, logo.Height), GraphicsUnit.Pixel);
			}
			logoPicture.Image = scaled;
		}
		catch
		{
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

	#region Layout

	/// <summary>
	/// Applies the look shared by all buttons of the screen
	/// </summary>
	private static void ApplyButtonStyle(ImageButton button, Color light, Color dark)
	{
		button.BackColor = Color.FromArgb(38, 38, 38);
		button.BorderColor = Color.Black;
		button.Border = ImageButton.ButtonBorder.Single;
		button.ShowFocus = false;
		button.TransparentColor = Color.Transparent;
		button.Font = new Font(ResourceStrings.GetString(410322382), 12F, FontStyle.Bold);
		button.ForeColor = Color.White;
		// The pressed gradient reverses the normal one, so pressing a button flips its light and
		// dark ends.
		button.NormalGradient = new GradientSpec(light, dark, FillMode.Vertical);
		button.PressedGradient = new GradientSpec(dark, light, FillMode.Vertical);
		button.ImageOffset = new Point(-1, -1);
		button.ImageSize = new Size(-1, -1);
		button.ParentBackColor = Color.FromArgb(38, 38, 38);
		button.PressedBorderColor = Color.Black;
		button.Size = new Size(240, 35);
		button.TextOffset = new Point(-1, -1);
		button.TextMargin = new Size(-5, -5);
	}

	/// <summary>
	/// logoPicture is added to Controls first, so docking lays it out after the docked buttons. It
	/// fills only the space they leave: 268 minus five 35-pixel buttons is 93 pixels.
	/// </summary>
	private void InitializeComponent()
	{
		this.mainMenu = new MainMenu();
		this.settingsButton = new ImageButton();
		this.exitButton = new ImageButton();
		this.startButton = new ImageButton();
		this.logoPicture = new PictureBox();
		this.callButton = new ImageButton();
		this.aboutButton = new ImageButton();
		((ISupportInitialize)this.settingsButton).BeginInit();
		((ISupportInitialize)this.exitButton).BeginInit();
		((ISupportInitialize)this.startButton).BeginInit();
		((ISupportInitialize)this.callButton).BeginInit();
		((ISupportInitialize)this.aboutButton).BeginInit();
		this.SuspendLayout();
		// 
		// settingsButton
		// 
		ApplyButtonStyle(this.settingsButton, Color.Gray, Color.FromArgb(60, 60, 60));
		this.settingsButton.Dock = DockStyle.Top;
		this.settingsButton.Location = new Point(0, 0);
		this.settingsButton.Name = ResourceStrings.GetString(410332621);
		this.settingsButton.RoundCorners = true;
		this.settingsButton.TabIndex = 0;
		this.settingsButton.Text = ResourceStrings.GetString(410324373);
		this.settingsButton.Click += new EventHandler(settingsButton_Click);
		// 
		// exitButton
		// 
		ApplyButtonStyle(this.exitButton, Color.Red, Color.FromArgb(50, 0, 0));
		this.exitButton.Dock = DockStyle.Bottom;
		this.exitButton.Location = new Point(0, 233);
		this.exitButton.Name = ResourceStrings.GetString(410332581);
		this.exitButton.RoundCorners = true;
		this.exitButton.TabIndex = 1;
		this.exitButton.Text = ResourceStrings.GetString(410332564);
		this.exitButton.Click += new EventHandler(exitButton_Click);
		// 
		// startButton
		// 
		ApplyButtonStyle(this.startButton, Color.Green, Color.FromArgb(0, 50, 0));
		this.startButton.Dock = DockStyle.Bottom;
		this.startButton.Location = new Point(0, 198);
		this.startButton.Name = ResourceStrings.GetString(410332569);
		this.startButton.TabIndex = 2;
		this.startButton.Text = ResourceStrings.GetString(410332552);
		this.startButton.Click += new EventHandler(startButton_Click);
		// 
		// logoPicture
		// 
		this.logoPicture.BackColor = Color.FromArgb(38, 38, 38);
		this.logoPicture.Dock = DockStyle.Fill;
		this.logoPicture.Location = new Point(0, 105);
		this.logoPicture.Name = ResourceStrings.GetString(410332285);
		this.logoPicture.Size = new Size(240, 93);
		this.logoPicture.SizeMode = PictureBoxSizeMode.CenterImage;
		// 
		// callButton
		// 
		ApplyButtonStyle(this.callButton, Color.Gray, Color.FromArgb(60, 60, 60));
		this.callButton.Dock = DockStyle.Top;
		this.callButton.Location = new Point(0, 35);
		this.callButton.Name = ResourceStrings.GetString(410332264);
		this.callButton.RoundCorners = true;
		this.callButton.TabIndex = 3;
		this.callButton.Text = ResourceStrings.GetString(410324572);
		this.callButton.Click += new EventHandler(callButton_Click);
		// 
		// aboutButton
		// 
		ApplyButtonStyle(this.aboutButton, Color.Gray, Color.FromArgb(60, 60, 60));
		this.aboutButton.Dock = DockStyle.Top;
		this.aboutButton.Location = new Point(0, 70);
		this.aboutButton.Name = ResourceStrings.GetString(410332231);
		this.aboutButton.TabIndex = 5;
		this.aboutButton.Text = ResourceStrings.GetString(410332209);
		this.aboutButton.Click += new EventHandler(aboutButton_Click);
		// 
		// MainForm
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoScroll = true;
		this.BackColor = Color.FromArgb(38, 38, 38);
		this.ClientSize = new Size(240, 268);
		this.ControlBox = false;
		this.Controls.Add(this.logoPicture);
		this.Controls.Add(this.aboutButton);
		this.Controls.Add(this.callButton);
		this.Controls.Add(this.settingsButton);
		this.Controls.Add(this.startButton);
		this.Controls.Add(this.exitButton);
		this.ForeColor = Color.White;
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = ResourceStrings.GetString(410332198);
		this.Text = ResourceStrings.GetString(410330376);
		((ISupportInitialize)this.settingsButton).EndInit();
		((ISupportInitialize)this.exitButton).EndInit();
		((ISupportInitialize)this.startButton).EndInit();
		((ISupportInitialize)this.callButton).EndInit();
		((ISupportInitialize)this.aboutButton).EndInit();
		this.ResumeLayout(false);
	}

	#endregion

	#region Events

	private void settingsButton_Click(object sender, EventArgs e)
	{
		selectedAction = ResourceStrings.GetString(410327043);
		// ActiveLine goes into the constructor and is also set on Session before the dialog is
		// shown.
		using (SettingsDialog dialog = new SettingsDialog(ActiveLine))
		{
			dialog.Session = ActiveLine;
			dialog.ShowDialog();
		}
		// Close runs only after the modal dialog has returned and been disposed.
		Close();
	}

	private void callButton_Click(object sender, EventArgs e)
	{
		selectedAction = ResourceStrings.GetString(410324572);
		using (CallDialog dialog = new CallDialog(ActiveLine))
		{
			dialog.ShowDialog();
		}
		Close();
	}

	private void aboutButton_Click(object sender, EventArgs e)
	{
		selectedAction = ResourceStrings.GetString(410332160);
		using (AboutDialog dialog = new AboutDialog())
		{
			dialog.ShowDialog();
		}
		Close();
	}

	/// <summary>
	/// Start and exit show no dialog. They only record the action and close.
	/// </summary>
	private void startButton_Click(object sender, EventArgs e)
	{
		selectedAction = ResourceStrings.GetString(410332404);
		Close();
	}

	private void exitButton_Click(object sender, EventArgs e)
	{
		selectedAction = ResourceStrings.GetString(410327293);
		Close();
	}

	#endregion
}

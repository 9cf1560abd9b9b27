using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The recharge form: asks for the two voucher texts. Both are required; the caller reads them
/// from voucher and code after the form closes, and both stay empty on Cancel.
/// </summary>
public sealed class RechargeForm : Form
{
	#region Fields

	private IContainer components;
	private MainMenu mainMenu;
	private MenuItem okMenuItem;
	private MenuItem cancelMenuItem;
	private Label voucherLabel;
	private Label codeLabel;
	private TextBox voucherTextBox;
	private TextBox codeTextBox;

	public string voucher = string.Empty;
	public string code = string.Empty;

	#endregion

	public RechargeForm()
	{
		InitializeComponent();

		this.Text = ConfigStrings.ConfigValue099;
		voucherLabel.Text = ConfigStrings.ConfigValue073;
		codeLabel.Text = ConfigStrings.ConfigValue030;
		okMenuItem.Text = ConfigStrings.ConfigValue011;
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
		this.okMenuItem = new MenuItem();
		this.cancelMenuItem = new MenuItem();
		this.voucherLabel = new Label();
		this.codeLabel = new Label();
		this.voucherTextBox = new TextBox();
		this.codeTextBox = new TextBox();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.Add(this.okMenuItem);
		this.mainMenu.MenuItems.Add(this.cancelMenuItem);
		this.okMenuItem.Click += new EventHandler(okMenuItem_Click);
		this.cancelMenuItem.Click += new EventHandler(cancelMenuItem_Click);
		// 
		// voucherLabel
		// 
		this.voucherLabel.Font = new Font(ResourceStrings.GetString(410322382), 9F, FontStyle.Bold);
		this.voucherLabel.Location = new Point(10, 10);
		this.voucherLabel.Size = new Size(137, 20);
		// 
		// codeLabel
		// 
		this.codeLabel.Font = new Font(ResourceStrings.GetString(410322382), 9F, FontStyle.Bold);
		this.codeLabel.Location = new Point(10, 70);
		this.codeLabel.Size = new Size(137, 20);
		// 
		// voucherTextBox
		// 
		this.voucherTextBox.Location = new Point(10, 30);
		this.voucherTextBox.Size = new Size(160, 21);
		this.voucherTextBox.TabIndex = 0;
		// 
		// codeTextBox
		// 
		this.codeTextBox.Location = new Point(10, 90);
		this.codeTextBox.Size = new Size(160, 21);
		this.codeTextBox.TabIndex = 1;
		// 
		// i
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoScroll = true;
		this.ClientSize = new Size(240, 268);
		this.ControlBox = false;
		this.Controls.Add(this.codeTextBox);
		this.Controls.Add(this.voucherTextBox);
		this.Controls.Add(this.codeLabel);
		this.Controls.Add(this.voucherLabel);
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = "RechargeForm";
		this.ResumeLayout(false);
	}

	#region Events

	private void okMenuItem_Click(object sender, EventArgs e)
	{
		if (string.IsNullOrEmpty(voucherTextBox.Text.Trim()) || string.IsNullOrEmpty(codeTextBox.Text.Trim()))
		{
			MessageBox.Show(ConfigStrings.ConfigValue022);
			return;
		}

		voucher = voucherTextBox.Text.Trim();
		code = codeTextBox.Text.Trim();
		Close();
	}

	private void cancelMenuItem_Click(object sender, EventArgs e)
	{
		voucher = string.Empty;
		code = string.Empty;
		Close();
	}

	#endregion
}

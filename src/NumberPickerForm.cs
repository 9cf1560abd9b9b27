/*
 * A dialog that, while it is being constructed, downloads an XML list from
 * AppState.ServiceListUrl. Each element becomes a name/value/code triple, and its name is shown in
 * a combobox. OK checks that the list has an entry and that the number holds only digits and '+'.
 * It then leaves the choice in the public fields selectedValue, selectedCode and enteredNumber.
 * Cancel resets those fields to their defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Lets the user pick an entry from a list loaded from the server and enter a number.
/// </summary>
public sealed class NumberPickerForm : Form
{
	#region Fields

	private IContainer components;
	private MainMenu mainMenu;
	private MenuItem okMenuItem;
	private MenuItem cancelMenuItem;
	private Label listLabel;
	private Label numberLabel;
	private ComboBox listComboBox;
	private TextBox numberTextBox;

	// Each entry holds the shown name, the value and the code
	private List<string[]> entries = new List<string[]>();

	public string selectedValue = string.Empty;
	public string enteredNumber = string.Empty;
	/// <summary>
	/// The same default code is used for entries with no code child and again when the user
	/// cancels.
	/// </summary>
	public string selectedCode = ResourceStrings.GetString(410332999);

	#endregion

	public NumberPickerForm()
	{
		InitializeComponent();
		// Runs after InitializeComponent because it writes to the labels, menu items and combobox.
		LoadEntries();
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
		this.listLabel = new Label();
		this.numberLabel = new Label();
		this.listComboBox = new ComboBox();
		this.numberTextBox = new TextBox();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.Add(this.okMenuItem);
		this.mainMenu.MenuItems.Add(this.cancelMenuItem);
		// 
		// okMenuItem
		// 
		this.okMenuItem.Text = ResourceStrings.GetString(410324085);
		this.okMenuItem.Click += new EventHandler(okMenuItem_Click);
		// 
		// cancelMenuItem
		// 
		this.cancelMenuItem.Text = ResourceStrings.GetString(410324094);
		this.cancelMenuItem.Click += new EventHandler(cancelMenuItem_Click);
		// 
		// listLabel
		// 
		this.listLabel.Font = new Font(ResourceStrings.GetString(410322382), 9F, FontStyle.Bold);
		this.listLabel.Location = new Point(10, 10);
		this.listLabel.Name = ResourceStrings.GetString(410332409);
		this.listLabel.Size = new Size(137, 20);
		this.listLabel.Text = ResourceStrings.GetString(410332369);
		// 
		// numberLabel
		// 
		this.numberLabel.Font = new Font(ResourceStrings.GetString(410322382), 9F, FontStyle.Bold);
		this.numberLabel.Location = new Point(10, 70);
		this.numberLabel.Name = ResourceStrings.GetString(410332364);
		this.numberLabel.Size = new Size(137, 20);
		this.numberLabel.Text = ResourceStrings.GetString(410323997);
		// 
		// listComboBox
		// 
		this.listComboBox.Location = new Point(10, 30);
		this.listComboBox.Name = ResourceStrings.GetString(410332323);
		this.listComboBox.Size = new Size(160, 22);
		this.listComboBox.TabIndex = 3;
		// 
		// numberTextBox
		// 
		this.numberTextBox.Location = new Point(10, 90);
		this.numberTextBox.Name = ResourceStrings.GetString(410332315);
		this.numberTextBox.Size = new Size(160, 21);
		this.numberTextBox.TabIndex = 4;
		// 
		// NumberPickerForm
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoScroll = true;
		this.ClientSize = new Size(240, 268);
		this.ControlBox = false;
		this.Controls.Add(this.numberTextBox);
		this.Controls.Add(this.listComboBox);
		this.Controls.Add(this.numberLabel);
		this.Controls.Add(this.listLabel);
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = ResourceStrings.GetString(410333048);
		this.Text = ResourceStrings.GetString(410333034);
		this.TopMost = true;
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Downloads the entry list and fills the combobox
	/// </summary>
	private void LoadEntries()
	{
		Localize();

		try
		{
			// The request is synchronous and runs inside the constructor, so the form cannot
			// appear until the download finishes or throws.
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(AppState.ServiceListUrl);
			HttpWebResponse response = (HttpWebResponse)request.GetResponse();
			StreamReader reader = new StreamReader(response.GetResponseStream());
			string content = reader.ReadToEnd();
			response.Close();

			XmlDocument document = new XmlDocument();
			// With no resolver, external references such as DTDs are not fetched while parsing.
			document.XmlResolver = null;
			document.LoadXml(content.Trim());

			foreach (XmlNode node in document.GetElementsByTagName(ResourceStrings.GetString(410333001)))
			{
				if (!node.HasChildNodes)
					continue;

				// Slots are name, value and code. A missing child leaves its default, and when a
				// child name repeats, the last one wins.
				string[] entry = new string[] { string.Empty, string.Empty, ResourceStrings.GetString(410332999) };

				foreach (XmlNode child in node.ChildNodes)
				{
					// The child name is upper-cased before comparing, so a match needs the
					// resource string to equal that upper-case form.
					string name = child.Name.ToUpper();

					if (name.Equals(ResourceStrings.GetString(410332986)))
					{
						entry[0] = child.InnerText.Trim();
					}
					else if (name.Equals(ResourceStrings.GetString(410332968)))
					{
						entry[1] = child.InnerText.Trim();
					}
					else if (name.Equals(ResourceStrings.GetString(410327888)))
					{
						entry[2] = child.InnerText.Trim();
					}
				}

				// Items and entries are appended together, so a combobox index is also an index
				// into entries.
				listComboBox.Items.Add(entry[0]);
				entries.Add(entry);
			}
		}
		catch (Exception ex)
		{
			// Entries added before the exception stay, so the list can be partial.
			Logger2.WriteException(ResourceStrings.GetString(410332959), ex);
		}

		if (listComboBox.Items.Count > 0)
			listComboBox.SelectedIndex = 0;
	}

	private void Localize()
	{
		this.Text = ConfigStrings.ConfigValue104;
		listLabel.Text = ConfigStrings.ConfigValue105;
		numberLabel.Text = ConfigStrings.ConfigValue101;
		okMenuItem.Text = ConfigStrings.ConfigValue011;
		cancelMenuItem.Text = ConfigStrings.ConfigValue020;
	}

	#region Events

	private void okMenuItem_Click(object sender, EventArgs e)
	{
		// The choice is stored before the number is checked, so a rejected number still leaves
		// selectedValue and selectedCode updated.
		if (listComboBox.Items.Count > 0)
		{
			selectedValue = entries[listComboBox.SelectedIndex][1];
			selectedCode = entries[listComboBox.SelectedIndex][2];
		}
		else
		{
			MessageBox.Show(ConfigStrings.ConfigValue107);
			return;
		}

		if (string.IsNullOrEmpty(numberTextBox.Text))
		{
			MessageBox.Show(ConfigStrings.ConfigValue103);
			return;
		}

		// Only digits and '+' are allowed
		foreach (char c in numberTextBox.Text)
		{
			if ((c < '0' || c > '9') && c != '+')
			{
				MessageBox.Show(ConfigStrings.ConfigValue103);
				return;
			}
		}

		enteredNumber = numberTextBox.Text.Trim();
		Close();
	}

	private void cancelMenuItem_Click(object sender, EventArgs e)
	{
		// Restores the same defaults the fields start with.
		selectedValue = string.Empty;
		enteredNumber = string.Empty;
		selectedCode = ResourceStrings.GetString(410332999);
		Close();
	}

	#endregion
}

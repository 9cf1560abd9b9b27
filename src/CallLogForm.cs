using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The call log: the calls saved in the session's database, newest first, each with the
/// contact's name where the contacts know the number.
/// </summary>
public sealed class CallLogForm : Form
{
	#region Fields

	private IContainer components;
	private MainMenu mainMenu;
	private MenuItem backMenuItem;
	private ListView callList;
	private ColumnHeader nameColumn;
	private ColumnHeader numberColumn;
	private ColumnHeader startColumn;

	private CallSession session;
	private ContactLookup contacts;

	#endregion

	public CallLogForm(CallSession session, ContactLookup contacts)
	{
		this.session = session;
		this.contacts = contacts;
		InitializeComponent();

		this.Text = ConfigStrings.ConfigValue015;
		backMenuItem.Text = ConfigStrings.ConfigValue008;
		nameColumn.Text = ConfigStrings.ConfigValue004;
		numberColumn.Text = ConfigStrings.ConfigValue101;
		startColumn.Text = ConfigStrings.ConfigValue003;
		LoadCalls();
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
		this.callList = new ListView();
		this.nameColumn = new ColumnHeader();
		this.numberColumn = new ColumnHeader();
		this.startColumn = new ColumnHeader();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.Add(this.backMenuItem);
		this.backMenuItem.Click += new EventHandler(backMenuItem_Click);
		// 
		// callList
		// 
		this.callList.Columns.Add(this.nameColumn);
		this.callList.Columns.Add(this.numberColumn);
		this.callList.Columns.Add(this.startColumn);
		this.callList.Dock = DockStyle.Fill;
		this.callList.FullRowSelect = true;
		this.callList.View = View.Details;
		this.nameColumn.Width = 80;
		this.numberColumn.Width = 80;
		this.startColumn.Width = 80;
		// 
		// c
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.ClientSize = new Size(240, 268);
		this.ControlBox = false;
		this.Controls.Add(this.callList);
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = "CallLogForm";
		this.ResumeLayout(false);
	}

	/// <summary>
	/// One row per saved call: name (or the unknown-caller text), number and start time.
	/// </summary>
	private void LoadCalls()
	{
		try
		{
			using (IDbCommand sql = session.GetConnection().CreateCommand())
			{
				sql.CommandText = "SELECT Number, StartTime FROM Calls ORDER BY StartTime DESC";
				using (IDataReader reader = sql.ExecuteReader())
				{
					while (reader.Read())
					{
						string number = reader.GetString(0);
						Microsoft.WindowsMobile.PocketOutlook.Contact contact;
						string name = contacts.FindContact(number, out contact) != -1 ? contact.FileAs : ConfigStrings.ConfigValue088;
						callList.Items.Add(new ListViewItem(new string[] { name, number, reader.GetDateTime(1).ToString() }));
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger2.WriteException("CallLogForm", ex);
		}
	}

	private void backMenuItem_Click(object sender, EventArgs e)
	{
		Close();
	}
}

using System;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

/// <summary>
/// Finds contacts of the device's contacts store by number and lets the user pick one to call or
/// to message.
/// </summary>
public sealed class ContactLookup
{
    private OutlookSession outlook = new OutlookSession();

    public ContactLookup()
    {
    }

    /// <summary>
    /// The index of the first contact with the number among its mobile, home and business numbers;
    /// -1 when none has it. Numbers are compared by their digits.
    /// </summary>
    public int FindContact(string number, out Contact contact)
    {
        contact = null;
        string digits = Digits(number);
        if (digits.Length == 0)
            return -1;

        ContactCollection items = outlook.Contacts.Items;
        for (int i = 0; i < items.Count; i++)
        {
            if (digits == Digits(items[i].MobileTelephoneNumber) || digits == Digits(items[i].HomeTelephoneNumber) || digits == Digits(items[i].BusinessTelephoneNumber))
            {
                contact = items[i];
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Shows the contact picker; for the number picked, Yes calls it and No messages it.
    /// </summary>
    public void PickContact(Form owner, out string number, out ContactAction action)
    {
        number = string.Empty;
        action = ContactAction.None;
        using (ChooseContactDialog dialog = new ChooseContactDialog())
        {
            dialog.Title = owner.Text;
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            number = dialog.SelectedPropertyValue;
            switch (MessageBox.Show(number, dialog.SelectedContact.FileAs, MessageBoxButtons.YesNoCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1))
            {
                case DialogResult.Yes:
                    action = ContactAction.Call;
                    break;
                case DialogResult.No:
                    action = ContactAction.Message;
                    break;
            }
        }
    }

    private static string Digits(string number)
    {
        return number == null ? string.Empty : new string(Array.FindAll(number.ToCharArray(), char.IsDigit));
    }
}

/// <summary>
/// What the user chose for the contact picked.
/// </summary>
public enum ContactAction
{
    None,
    Call,
    Message
}

// Stands in for Microsoft.WindowsMobile.Forms (the shell's dialogs): ChooseContactDialog, the
// contact picker, as a desktop dialog that lists every number of every contact in the
// PocketOutlook stand-in's store.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.Forms
{
    public class ChooseContactDialog : IDisposable
    {
        public string Title { get; set; }
        public Contact SelectedContact { get; private set; }
        public string SelectedPropertyValue { get; private set; }

        public DialogResult ShowDialog()
        {
            using (Form form = new Form())
            using (OutlookSession session = new OutlookSession())
            {
                form.Text = Title;
                form.Size = new Size(240, 320);
                ListBox list = new ListBox();
                list.Dock = DockStyle.Fill;
                foreach (Contact contact in session.Contacts.Items)
                {
                    foreach (string number in new string[] { contact.MobileTelephoneNumber, contact.HomeTelephoneNumber, contact.BusinessTelephoneNumber })
                    {
                        if (!string.IsNullOrEmpty(number))
                            list.Items.Add(new Entry(contact, number));
                    }
                }
                Button ok = new Button();
                ok.Text = "OK";
                ok.Dock = DockStyle.Bottom;
                ok.DialogResult = DialogResult.OK;
                form.AcceptButton = ok;
                form.Controls.Add(list);
                form.Controls.Add(ok);
                list.DoubleClick += delegate { form.DialogResult = DialogResult.OK; };
                DialogResult result = form.ShowDialog();
                Entry chosen = list.SelectedItem as Entry;
                if (result != DialogResult.OK || chosen == null)
                    return DialogResult.Cancel;
                SelectedContact = chosen.Contact;
                SelectedPropertyValue = chosen.Number;
                return DialogResult.OK;
            }
        }

        public void Dispose()
        {
        }

        private sealed class Entry
        {
            public readonly Contact Contact;
            public readonly string Number;

            public Entry(Contact contact, string number)
            {
                Contact = contact;
                Number = number;
            }

            public override string ToString()
            {
                return Contact.FileAs + "  " + Number;
            }
        }
    }
}

// Stands in for Microsoft.WindowsMobile.PocketOutlook (the device's contacts store, POOM): only
// the members the program calls. The contacts are kept in a plain text file beside the program,
// contacts.txt, one contact a line: FileAs, mobile, home and business number, separated by tabs.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public sealed class OutlookSession : IDisposable
    {
        public ContactFolder Contacts
        {
            get { return new ContactFolder(); }
        }

        public void Dispose()
        {
        }
    }

    public sealed class ContactFolder
    {
        /// <summary> The contacts as the store holds them now. </summary>
        public ContactCollection Items
        {
            get
            {
                ContactCollection items = new ContactCollection();
                string file = Path.Combine(Path.GetDirectoryName(typeof(ContactFolder).Assembly.Location), "contacts.txt");
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        if (line.Trim().Length == 0)
                            continue;
                        string[] fields = (line + "\t\t\t").Split('\t');
                        Contact contact = new Contact();
                        contact.FileAs = fields[0];
                        contact.MobileTelephoneNumber = fields[1];
                        contact.HomeTelephoneNumber = fields[2];
                        contact.BusinessTelephoneNumber = fields[3];
                        items.Add(contact);
                    }
                }
                return items;
            }
        }
    }

    public sealed class ContactCollection : List<Contact>
    {
    }

    public sealed class Contact
    {
        public string FileAs { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
    }
}

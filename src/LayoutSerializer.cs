using System.Drawing;
using System.Xml;

/// <summary>
/// Writes a GroupedListControl's layout as ReadLayout reads it back: the control element with the
/// DPI it was written at, and one element per item with its name and type. The element and
/// attribute names are the hidden strings ReadLayout compares against.
/// </summary>
internal static class LayoutSerializer
{
    public static void Save(string path, GroupedListControl control)
    {
        XmlTextWriter writer = new XmlTextWriter(path, System.Text.Encoding.UTF8);
        try
        {
            writer.Formatting = Formatting.Indented;
            Save(writer, control);
        }
        finally
        {
            writer.Close();
        }
    }

    public static void Save(XmlWriter writer, GroupedListControl control)
    {
        Graphics g = control.CreateGraphics();
        float dpiX = g.DpiX;
        float dpiY = g.DpiY;
        g.Dispose();
        writer.WriteStartElement(ResourceStrings.GetString(410354022));
        writer.WriteAttributeString(ResourceStrings.GetString(410354599), ((int)dpiX).ToString());
        writer.WriteAttributeString(ResourceStrings.GetString(410354600), ((int)dpiY).ToString());
        foreach (BarItem item in control.GetItems())
        {
            writer.WriteStartElement(ResourceStrings.GetString(410353059));
            writer.WriteAttributeString(ResourceStrings.GetString(410343078), item.GetName());
            writer.WriteAttributeString(ResourceStrings.GetString(410322898), item.GetType().FullName);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}

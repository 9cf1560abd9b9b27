/*
 * Turns attribute strings into typed values and assigns them to properties by name. SetProperty
 * finds the property through TypeDescriptor and picks a parser by the property's type, falling
 * back to Convert.ChangeType. Parsed fonts are reported to the FontCreated callback. Image lists
 * are cached by name, looked up through the optional site's services and, when new, added to the
 * site's container.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Collections;

internal sealed class PropertyValueParser
{
    private ISite m_site;

    /// <summary>
    /// One ImageList per attribute value; each name is resolved once and then reused.
    /// </summary>
    private Hashtable imageTable;

    public ScrollingImageView.ItemInitializer FontCreated;

    public PropertyValueParser(ISite site, ScrollingImageView.ItemInitializer createdFont)
    {
        imageTable = new Hashtable();
        this.m_site = site;
        FontCreated = createdFont;
    }

    public PropertyValueParser(ScrollingImageView.ItemInitializer createdFont)
    {
        imageTable = new Hashtable();
        FontCreated = createdFont;
    }

    /// <summary>
    /// Tries a public static Color property by exact name, then a SystemColors one, then parses the
    /// text as hex ARGB. So FF0000FF is opaque blue, while a six-digit FF0000 has alpha 0 and is
    /// fully transparent.
    /// </summary>
    public static Color ParseColor(string attrValue)
    {
        PropertyInfo pi = typeof(Color).GetProperty(attrValue);
        if (pi != null)
            return (Color)pi.GetValue(null, null);

        pi = typeof(SystemColors).GetProperty(attrValue);
        if (pi != null)
            return (Color)pi.GetValue(null, null);

        return Color.FromArgb(int.Parse(attrValue, NumberStyles.HexNumber));
    }

    /// <summary>
    /// Creates a font from a string in the form:
    ///		Family[,size[,style=flag[,flag...]]]
    /// </summary>
    public Font ParseFont(string attrValue)
    {
        attrValue = attrValue.Trim();
        int length = attrValue.Length;
        int iIndex1 = attrValue.IndexOf(',');
        if (iIndex1 < 0)
            iIndex1 = length;

        // The second comma is searched for only when the first is not the last character; a
        // missing comma counts as a position at the end of the string.
        int iIndex2 = (iIndex1 < length - 1) ? attrValue.IndexOf(',', iIndex1 + 1) : -1;
        if (iIndex2 < 0)
            iIndex2 = length;

        string family = attrValue.Substring(0, iIndex1);
        // Without a size part, the size defaults to 9 points.
        string sizeString = (iIndex1 < length) ? attrValue.Substring(iIndex1 + 1, iIndex2 - (iIndex1 + 1)).Trim() : "9";

        string styleOption = (iIndex2 < length) ? attrValue.Substring(iIndex2 + 1, length - (iIndex2 + 1)).Trim() : string.Empty;

        int sizeStringLength = sizeString.Length;
        int i;
        // The size ends at the first letter, so a unit suffix is dropped. For example, Arial,
        // 10pt, style=Bold,Italic gives family Arial, size 10 and Bold plus Italic.
        for (i = 0; i < sizeStringLength; i++)
        {
            if (char.IsLetter(sizeString[i]))
                break;
        }

        float size = Convert.ToSingle(sizeString.Substring(0, i).Trim());

        FontStyle fontStyle = 0;
        if (styleOption.Length > 0 && styleOption.StartsWith("style"))
        {
            // Searches for = from index 5, just past the word style.
            i = styleOption.IndexOf('=', 5);
            if (i > 0)
            {
                styleOption = styleOption.Substring(i + 1);
                string[] flags = styleOption.Split(',');
                foreach (string flag in flags)
                    fontStyle |= (FontStyle)ParseEnum(typeof(FontStyle), flag);
            }
        }

        Font f = new Font(family, size, fontStyle);
        // FontCreated, when set, receives the new font and null.
        if (FontCreated != null)
            FontCreated(f, null);
        return f;
    }

    public static Enum ParseEnum(Type enumType, string attrValue)
    {
        // The trimmed name must match an enum member exactly, case included.
        FieldInfo fi = enumType.GetField(attrValue.Trim());
        return (Enum)fi.GetValue(null);
    }

    public static string[] ParseStringArray(string attrValue)
    {
        // Parts are not trimmed, so "a, b" gives "a" and " b".
        return attrValue.Split(',');
    }

    public static DateTime ParseDateTime(string attrValue)
    {
        return Convert.ToDateTime(attrValue, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Fields are x, y, width and height; int.Parse allows spaces around each field, and any fields
    /// past the fourth are ignored.
    /// </summary>
    public static Rectangle ParseRectangle(string attrValue)
    {
        string[] fields = attrValue.Split(',');
        return new Rectangle(int.Parse(fields[0]), int.Parse(fields[1]), int.Parse(fields[2]), int.Parse(fields[3]));
    }

    public static Size ParseSize(string attrValue)
    {
        string[] fields = attrValue.Split(',');
        return new Size(int.Parse(fields[0]), int.Parse(fields[1]));
    }

    public static Point ParsePoint(string attrValue)
    {
        string[] fields = attrValue.Split(',');
        return new Point(int.Parse(fields[0]), int.Parse(fields[1]));
    }

    public static Bitmap ParseImage(string attrValue)
    {
        Bitmap bitmap = null;
        try
        {
            // The stream stays open because a Bitmap made from a stream needs that stream for its
            // lifetime. Bad Base64 or image data returns null.
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(attrValue));
            bitmap = new Bitmap(ms);
        }
        catch
        {
        }
        return bitmap;
    }

    /// <summary>
    /// Sets the property to the given value.
    /// </summary>
    public void SetProperty(object o, string attrName, object attrValue)
    {
        // DBNull means no value, so the property keeps its current setting.
        if (attrValue == DBNull.Value)
            return;

        PropertyDescriptor pd = TypeDescriptor.GetProperties(o)[attrName];

        // An unknown property name does nothing. Each typed branch casts attrValue to string, and
        // the last branch converts with the current culture, for example "12" to an int property.
        // Only exact type matches take a branch, so a Bitmap-typed property falls through to
        // ChangeType.
        if (pd != null)
        {
            if (pd.PropertyType == typeof(Color))
                pd.SetValue(o, ParseColor((string)attrValue));
            else if (pd.PropertyType.IsSubclassOf(typeof(Enum)))
                pd.SetValue(o, ParseEnum(pd.PropertyType, (string)attrValue));
            else if (pd.PropertyType == typeof(Font))
                pd.SetValue(o, ParseFont((string)attrValue));
            else if (pd.PropertyType == typeof(DateTime))
                pd.SetValue(o, ParseDateTime((string)attrValue));
            else if (pd.PropertyType == typeof(string[]))
                pd.SetValue(o, ParseStringArray((string)attrValue));
            else if (pd.PropertyType == typeof(Rectangle))
                pd.SetValue(o, ParseRectangle((string)attrValue));
            else if (pd.PropertyType == typeof(Size))
                pd.SetValue(o, ParseSize((string)attrValue));
            else if (pd.PropertyType == typeof(Point))
                pd.SetValue(o, ParsePoint((string)attrValue));
            else if (pd.PropertyType == typeof(Image))
                pd.SetValue(o, ParseImage((string)attrValue));
            else if (pd.PropertyType == typeof(ImageList))
                pd.SetValue(o, GetImageList((string)attrValue));
            else
                pd.SetValue(o, Convert.ChangeType(attrValue, pd.PropertyType, CultureInfo.CurrentCulture));
        }
    }

    public ImageList GetImageList(string attrValue)
    {
        // Null and empty names give no list.
        if (attrValue == null || attrValue == String.Empty)
            return null;

        if (imageTable.Contains(attrValue))
            return (ImageList)imageTable[attrValue];

        if (m_site != null)
        {
            // The resource service interface is found by name through reflection, and its
            // GetObject(string) is called the same way.
            Type resType = typeof(TypeConverter).Assembly.GetType("System.ComponentModel.Design.IResourceService");
            object service = m_site.GetService(resType);
            if (service != null)
            {
                MethodInfo mi = resType.GetMethod("GetObject", new Type[]{ typeof(string) });
                object o = mi.Invoke(service, new object[]{ attrValue });
                if (o != null)
                {
                    // An ImageList found there is cached; any other non-null object gives null and
                    // is not cached.
                    if (o is ImageList)
                    {
                        imageTable.Add(attrValue, (ImageList)o);
                        return o as ImageList;
                    }
                    return null;
                }
            }
        }

        // When no resource supplies the list, a new empty one is cached and, if there is a site,
        // added to the site's container under the same name.
        ImageList imageList = new ImageList();
        imageTable.Add(attrValue, imageList);
        if (m_site != null)
        {
            IContainer cont = (IContainer)m_site.GetService(typeof(IContainer));
            if (cont != null)
                cont.Add(imageList, attrValue);
        }

        return imageList;
    }

}

/*
 * Turns text values into typed property values. ApplyProperty finds a property by name through
 * TypeDescriptor, picks a parser from the property's type and assigns the result. Static parsers
 * cover colors, geometry, fonts, anchors, enums, string lists, cell bindings and item styles. Each
 * instance caches ImageLists by name, taken from a provider service on the optional site or
 * created new, so one name maps to one list per converter. The static CreatedCallback, shared by
 * all instances, is told of each Font and CellBinding created here.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;
using System.IO;

using Renvaren.Controls.AdvancedList;

///<exclude/>
internal sealed class ValueConverter
{
    /// <summary>
    /// Invoked with the new object and null; a null callback is skipped.
    /// </summary>
    internal static CallList.CreatedHandler CreatedCallback;
    private System.ComponentModel.ISite site = null;
    /// <summary>
    /// Filled by both image list methods; entries are never removed.
    /// </summary>
    private Hashtable imageLists = new Hashtable();

    #region construct

    // constructors
    public ValueConverter(ISite site) 
    {
        this.site = site;
    }

    public ValueConverter()
    {
    }

    #endregion

    #region convert

    /// <summary>
    /// Converts string to Color.
    /// Supports named and HTML colors
    /// </summary>
    /// <param name="value">String to parse</param>
    /// <returns>Specified color</returns>
    public static Color ParseColor(string value)
    {
        // Tries a Color property name first, then a SystemColors name, then hex. The lookups are
        // case-sensitive, so red matches neither and then fails in the hex parse with
        // FormatException.
        PropertyInfo propInfo = typeof(Color).GetProperty(value);
        if (propInfo != null)
        {
            return (Color)propInfo.GetValue(null, null);
        }
        else
        {
            propInfo = typeof(SystemColors).GetProperty(value);
            if (propInfo != null)
            {
                return (Color)propInfo.GetValue(null, null);
            }
            else
            {
                // The hex value's top byte is alpha: FF0000 gives a fully transparent color and
                // FFFF0000 gives opaque red. A leading # throws FormatException.
                return Color.FromArgb(int.Parse(value, NumberStyles.HexNumber));
            }
        }
    }

    /// <summary>
    /// Converts string (x,y,width,height) to Rectangle
    /// </summary>
    /// <param name="value">String to parse</param>
    /// <returns>Specified rectangle</returns>
    public static Rectangle ParseRectangle(string value)
    {
        string[] rect = value.Split(new char[] { ',' });
        // Needs at least four parts, else IndexOutOfRangeException. Extra parts are ignored and
        // spaces around the numbers are allowed, so 10, 20, 100, 50 gives Rectangle(10, 20, 100,
        // 50).
        return new Rectangle(int.Parse(rect[0]),
            int.Parse(rect[1]), int.Parse(rect[2]), int.Parse(rect[3]));
    }

    /// <summary>
    /// Converts string (X,Y) to Point
    /// </summary>
    /// <param name="value">String to parse</param>
    /// <returns>Specified point</returns>
    public static Point ParsePoint(string value)
    {
        string[] point = value.Split(new char[] { ',' });
        return new Point(int.Parse(point[0]), int.Parse(point[1]));
    }

    /// <summary>
    /// Converts string (width,height) to Size
    /// </summary>
    /// <param name="value">String to parse</param>
    /// <returns>Specified Size</returns>
    public static Size ParseSize(string value)
    {
        string[] point = value.Split(new char[] { ',' });
        return new Size(int.Parse(point[0]), int.Parse(point[1]));
    }

    /// <summary>
    /// Converts string (name,size,style) to Font
    /// </summary>
    /// <param name="value">String to parse</param>
    /// <returns>Specified Font</returns>
    public static Font ParseFont(string value)
    {
        // Takes a name, a size with optional unit letters, then Style= with comma-separated
        // FontStyle names. Tracing Tahoma, 9pt, Style=Bold, Italic: the commas are at 6 and 11,
        // the name is Tahoma, the size text is 9pt and the style text is Style=Bold, Italic.
        value = value.Trim();

        int length = value.Length;
        int commaLoc = value.IndexOf(','); 
        if (commaLoc < 0)
            commaLoc = length;

        // Searches for a second comma only when something follows the first. A trailing comma, as
        // in Tahoma, leaves an empty size text that throws FormatException at the size conversion.
        int commaLoc2 = commaLoc < length - 1 ? value.IndexOf(',', commaLoc + 1) : -1;
        if (commaLoc2 < 0)
            commaLoc2 = length;

        string name = value.Substring(0, commaLoc);
        string strSize = commaLoc < length ? value.Substring(commaLoc + 1, commaLoc2 - (commaLoc + 1)).Trim() : "8"; /* default size */
        string strStyle = commaLoc2 < length ? value.Substring(commaLoc2 + 1, length - (commaLoc2 + 1)).Trim() : string.Empty;

        int sLength = strSize.Length;
        int unitLoc = 0;
        // Stops at the first letter, so 9pt becomes 9 and any unit suffix is dropped; the font
        // always uses the Font constructor's default unit.
        for (; unitLoc < sLength; unitLoc++)
        {
            if (char.IsLetter(strSize[unitLoc]))
                break;
        }

        // Invariant culture makes 8.25 parse with a decimal point whatever the current culture.
        float size = Convert.ToSingle(strSize.Substring(0, unitLoc).Trim(), CultureInfo.InvariantCulture);

        FontStyle style = 0;
        if (strStyle.Length > 0 && strStyle.StartsWith("Style=")) 
        {
            // Finds the = of the prefix at index 5, so the rest is Bold, Italic, which is split
            // and ORed into Bold | Italic.
            unitLoc = strStyle.IndexOf('=', 5); /* length to be exactly "Style=" */
            if (unitLoc > 0)
            {
                strStyle = strStyle.Substring(unitLoc + 1);
                string[] parts = strStyle.Split(new char[] { ',' });
                foreach (string s in parts)
                {
                    style |= (FontStyle)ValueConverter.ParseEnumValue(
                                              typeof(FontStyle), s);
                }
            }
        }

        Font retVal = new Font(name, size, style);
        if (CreatedCallback != null)
            CreatedCallback(retVal, null);
        return retVal;
    }

    /// <summary>
    /// Converts string (direction1,direction2,direction3) to AnchorStyles
    /// </summary>
    /// <param name="value">String to parse</param>
    /// <returns>Specified AnchorStyles</returns>
    public static AnchorStyles ParseAnchorStyles(string value)
    {
        AnchorStyles retVal = 0;
        // Top, Left gives Top | Left. An empty string yields one empty name, which ParseEnumValue
        // can't find.
        foreach (string s in value.Split(new char[] { ',' }))
        {
            retVal |= (AnchorStyles)ValueConverter.ParseEnumValue(
                                      typeof(AnchorStyles), s);
        }
        return retVal;
    }

    /// <summary>
    /// Converts enumeration name to value
    /// </summary>
    /// <param name="type">Enumeration type</param>
    /// <param name="value">String to parse</param>
    /// <returns>Specified enumeration value</returns>
    public static Enum ParseEnumValue(Type type, string value)
    {
        value = value.Trim();
        // Accepts exact, case-sensitive member names only. An unknown name or a number gives null
        // here, and GetValue then throws NullReferenceException.
        FieldInfo enumInfo = type.GetField(value);
        return (Enum)enumInfo.GetValue(null);
    }

    public static string[] SplitCommaList(string value)
    {
        // Parts keep their surrounding spaces, so a, b gives a and a space-led b.
        return value.Split(new char[] { ',' });
    }

    public static CellBinding CreateDynamicValue(string value)
    {
        CellBinding binding = new CellBinding(value);
        if (CreatedCallback != null)
            CreatedCallback(binding, null);
        return binding;
    }
    
    public ImageList GetImageList(string value)
    {
        // Null or empty names return null and are not cached.
        if (Object.ReferenceEquals(value, null) || value == string.Empty)
            return null;

        ImageList ret;
        if (imageLists.Contains(value))
        {
            ret = (ImageList)imageLists[value];
            return ret;
        }

        // retrieve shared ImageList
        if (site != null)
        {
            // The name has no assembly part, so Type.GetType finds the type only in the calling
            // assembly or mscorlib.
            Type pType = Type.GetType("Renvaren.Controls.OutlookControls.IResourceProvider");
            object rp = site.GetService(pType);
            if (rp != null)
            {
                MethodInfo method = pType.GetMethod("GetImageList",
                    new Type[] { typeof(string) });
                // Calls GetImageList(string) by reflection on the service object. A null result
                // falls through to creating a new list.
                object retVal = method.Invoke(rp, new object[] { value });
                if (!Object.ReferenceEquals(retVal, null))
                {
                    // A non-ImageList result returns null without caching, so the provider is
                    // asked again on the next call.
                    if (retVal is ImageList)
                    {
                        imageLists.Add(value, (ImageList)retVal);
                        return retVal as ImageList;
                    }
                    else
                        return null;
                }
            }
        }

        // Caches an empty list and, when the site provides an IContainer, adds it there under the
        // same name.
        ImageList il = new ImageList();
        imageLists.Add(value, il);

        if (site != null)
        {
            IContainer co = (IContainer)site.GetService(typeof(IContainer));
            if (co != null)
                co.Add(il, value);
        }
        return il;
    }

    public ImageList GetOrCreateImageList(string name)
    {
        if (Object.ReferenceEquals(name, null) || name == string.Empty)
            return null;

        // Shares the cache with GetImageList but never consults the site, so a list made here is
        // added to no container. A later GetImageList call for the same name returns that list.
        if (imageLists.Contains(name))
        {
            return (ImageList)imageLists[name];
        }
        else
        {
            ImageList il = new ImageList();
            imageLists.Add(name, il);
            return il;
        }
    }

    public static BackgroundStyle2 ParseItemStyle(string value)
    {
        // Parts are back color, second color and fill direction, then optional start and pressed
        // colors that default to Transparent. Color parts aren't trimmed, so a name like Red
        // written after a comma and a space fails in ParseColor.
        string[] parts = value.Split(new char[] { ',' });

        Color cStart = Color.Transparent, cPressed = Color.Transparent;
        if (parts.Length > 3)
            cStart = ValueConverter.ParseColor(parts[3]);
        if (parts.Length > 4)
            cPressed = ValueConverter.ParseColor(parts[4]);

        // parts[1] becomes the fourth constructor argument, placed after the two optional colors.
        return new BackgroundStyle2(ValueConverter.ParseColor(parts[0]), cStart, cPressed, ValueConverter.ParseColor(parts[1]),
			(Renvaren.Controls.AdvancedList.FillDirection)ValueConverter.ParseEnumValue(
                                      typeof(Renvaren.Controls.AdvancedList.FillDirection), parts[2]));
    }

    /// <summary>
    /// Converts string to object using reflection
    /// </summary>
    /// <param name="obj">Destination object</param>
    /// <param name="propName">Property name</param>
    /// <param name="value">String to parse</param>
    public void ApplyProperty(object obj, string propName, object value)
    {
        if (value == DBNull.Value)
        {
            // DBNull leaves the property unchanged, while null is assigned as is.
            return;
        }
        
        PropertyDescriptor prop = TypeDescriptor.GetProperties(obj)[propName];
        // An unknown property name is ignored without error.
        if (prop != null)
        {
            if (value == null)
            {
                prop.SetValue(obj, value);
                return;
            }

            // AnchorStyles must be tested before the general enum branch, because an enum lookup
            // of Top, Left as one name fails while ParseAnchorStyles ORs the parts. Every parsing
            // branch casts value to string and throws InvalidCastException for any other type.
            if (prop.PropertyType == typeof(Color))
            {
                prop.SetValue(obj, ValueConverter.ParseColor((string)value));
            }
            else if (prop.PropertyType == typeof(AnchorStyles))
            {
                prop.SetValue(obj, ValueConverter.ParseAnchorStyles((string)value));
            }
            else if (prop.PropertyType.IsSubclassOf(typeof(Enum)))
            {
                prop.SetValue(obj, ValueConverter.ParseEnumValue(prop.PropertyType,
                    (string)value));
            }
            else if (prop.PropertyType == typeof(CellBinding))
            {
                prop.SetValue(obj, ValueConverter.CreateDynamicValue((string)value));
            }
            else if (prop.PropertyType == typeof(Font))
            {
                prop.SetValue(obj, ValueConverter.ParseFont((string)value));
            }
            else if (prop.PropertyType == typeof(string[]))
            {
                prop.SetValue(obj, ValueConverter.SplitCommaList((string)value));
            }
            else if (prop.PropertyType == typeof(Rectangle))
            {
                prop.SetValue(obj, ValueConverter.ParseRectangle((string)value));
            }
            else if (prop.PropertyType == typeof(Point))
            {
                prop.SetValue(obj, ValueConverter.ParsePoint((string)value));
            }
            else if (prop.PropertyType == typeof(Size))
            {
                prop.SetValue(obj, ValueConverter.ParseSize((string)value));
            }
            else if (prop.PropertyType == typeof(ImageList))
            {
                prop.SetValue(obj, GetImageList((string)value));
            }
            else if (prop.PropertyType == typeof(BackgroundStyle2))
            {
                prop.SetValue(obj, ValueConverter.ParseItemStyle((string)value));
            }
            else if (prop.PropertyType == typeof(Image))
            {
                // The stream stays open because a Bitmap built from a stream needs it for the
                // image's lifetime.
                byte[] data = Convert.FromBase64String((string)value);
                MemoryStream ms = new MemoryStream(data);
                prop.SetValue(obj, new Bitmap(ms));
            }
            else
            {
                // Other types go through Convert.ChangeType with invariant culture, so the text
                // 1.5 becomes the float 1.5 in any locale; value must implement IConvertible.
                prop.SetValue(obj, Convert.ChangeType(value, prop.PropertyType,
                    CultureInfo.InvariantCulture));
            }
        }
    }
    #endregion
}

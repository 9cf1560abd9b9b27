/// <summary>
/// Writes the design of a CallList to XML by walking its properties through TypeDescriptor and
/// recursing into nested objects and collections. FormatValue turns each property value into
/// attribute text. When it meets an ImageList, it records the list in ImageLists and gives it a
/// site name. WriteDesignInfo writes those lists as separate elements only after the properties, so
/// that call order matters. SaveDesign opens the file and the root element, and WriteDesign uses a
/// fresh instance per document, so collected lists and the name counter never carry over between
/// documents.
/// </summary>
internal sealed class DesignSerializer
{
    /// <summary>
    /// Filled by FormatValue as ImageList values turn up while properties are written, each list at
    /// most once; WriteDesignInfo emits them at the end.
    /// </summary>
    internal System.Collections.Generic.List<System.Windows.Forms.ImageList> ImageLists;
    /// <summary>
    /// Counter for generated list names. It starts at 1 and only grows, so a generated name is
    /// never produced twice within one instance.
    /// </summary>
    private int nextImageListIndex = 1;
    /// <summary>
    /// FormatColor looks names up here with an index read from a system color. The 27 entries cover
    /// indices 0 to 26, and any other index throws, is caught, and leaves the numeric text in
    /// place.
    /// </summary>
    internal string[] SystemColorNames = new string[] {ResourceStrings.GetString(410345550),ResourceStrings.GetString(410345534),ResourceStrings.GetString(410345516),ResourceStrings.GetString(410345496),ResourceStrings.GetString(410330376),ResourceStrings.GetString(410345718),ResourceStrings.GetString(410345701),ResourceStrings.GetString(410345687),ResourceStrings.GetString(410345668),ResourceStrings.GetString(410345655),ResourceStrings.GetString(410345647),ResourceStrings.GetString(410345624),ResourceStrings.GetString(410346359),ResourceStrings.GetString(410346336),ResourceStrings.GetString(410346320),ResourceStrings.GetString(410346316),ResourceStrings.GetString(410346290),ResourceStrings.GetString(410346284),ResourceStrings.GetString(410343441),ResourceStrings.GetString(410346269),ResourceStrings.GetString(410346487),ResourceStrings.GetString(410346479),ResourceStrings.GetString(410346437),ResourceStrings.GetString(410346422),ResourceStrings.GetString(410346407),string.Empty,ResourceStrings.GetString(410346408)};

    public DesignSerializer()
    {
        this.ImageLists = new System.Collections.Generic.List<System.Windows.Forms.ImageList>();
    }

    /// <summary>
    /// The first element holds the list's own properties and a child with two values taken from
    /// list.hic(). Its end tag comes before the image lists, which are written as siblings after
    /// it.
    /// </summary>
    public void WriteDesignInfo(System.Xml.XmlWriter writer, CallList list)
    {
        writer.WriteStartElement(ResourceStrings.GetString(410345386));
        WriteProperties(writer, list);
        writer.WriteStartElement(ResourceStrings.GetString(410345400));
        writer.WriteElementString(ResourceStrings.GetString(410345942), list.hic().gda());
        writer.WriteElementString(ResourceStrings.GetString(410345920), list.hic().awf());
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Runs after WriteProperties, so every ImageList met there has already been collected and
        // given a site name.
        foreach (System.Windows.Forms.ImageList imageList in this.ImageLists)
        {
            writer.WriteStartElement(ResourceStrings.GetString(410345416));
            writer.WriteAttributeString(ResourceStrings.GetString(410343078), imageList.Site.Name);
            writer.WriteAttributeString(ResourceStrings.GetString(410345223), this.FormatValue(imageList.ImageSize));
            System.Collections.IList images = System.ComponentModel.TypeDescriptor.GetProperties(imageList)[ResourceStrings.GetString(410345424)].GetValue((object)imageList) as System.Collections.IList;
            for (int index = 0; index < ((System.Collections.ICollection)images).Count; index++)
            {
                object item = images[index];
                System.Drawing.Image image = null;
                System.Reflection.PropertyInfo property = null;
                // Each item's image is found by reflection: first one property name, then a
                // second, public or not, with the getter invoked even when it is non-public. If
                // neither yields an Image, the item itself is used when it is one.
                property = item.GetType().GetProperty(ResourceStrings.GetString(410345913), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (property == null)
                {
                    property = item.GetType().GetProperty(ResourceStrings.GetString(410345902), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                }
                if (property != null)
                {
                    image = property.GetGetMethod(true).Invoke(item, new object[0]) as System.Drawing.Image;
                }
                if (image == null)
                {
                    image = item as System.Drawing.Image;
                }
                this.WriteImage(writer, image);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Exceptions are not caught here and reach the caller. The finally block still closes the
    /// writer, and with CloseOutput that also closes the file stream, so a failed save may leave a
    /// partly written file but no open handle.
    /// </summary>
    public static void SaveDesign(string path, CallList list)
    {
        System.Xml.XmlWriter writer = null;
        try
        {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = System.Text.Encoding.UTF8;
            settings.CloseOutput = true;
            writer = System.Xml.XmlWriter.Create(path, settings);
            // Passing true writes standalone="yes" in the XML declaration.
            writer.WriteStartDocument(true);
            writer.WriteStartElement(ResourceStrings.GetString(410345874), ResourceStrings.GetString(410345865));
            WriteDesign(writer, list);
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
        finally
        {
            if (writer != null)
            {
                writer.Close();
            }
            writer = null;
        }
    }

    public static void WriteDesign(System.Xml.XmlWriter writer, CallList list)
    {
        new DesignSerializer().WriteDesignInfo(writer, list);
    }

    /// <summary>
    /// Callers pass only values already known to be IEnumerable. CellBase items go through
    /// WriteCell; any other item becomes an element named after its runtime type's short name, with
    /// its properties inside.
    /// </summary>
    private void WriteCollection(System.Xml.XmlWriter writer, object collection)
    {
        System.Collections.IEnumerable items = (System.Collections.IEnumerable)collection;
        foreach (object item in items)
        {
            if (item is CellBase)
            {
                this.WriteCell(writer, item as CellBase);
            }
            else
            {
                writer.WriteStartElement(item.GetType().Name);
                this.WriteProperties(writer, item);
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Stores the full type name, namespace included, whereas WriteCollection names other items by
    /// their short type name only.
    /// </summary>
    private void WriteCell(System.Xml.XmlWriter writer, CellBase cell)
    {
        writer.WriteStartElement(ResourceStrings.GetString(410344960));
        System.Type type = cell.GetType();
        writer.WriteAttributeString(ResourceStrings.GetString(410322898), type.FullName);
        this.WriteProperties(writer, cell);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Saves as PNG and falls back to BMP if the PNG save throws, then writes the bytes as base64
    /// text inside two nested elements.
    /// </summary>
    private void WriteImage(System.Xml.XmlWriter writer, System.Drawing.Image image)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        try
        {
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        }
        catch
        {
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
        }
        writer.WriteStartElement(ResourceStrings.GetString(410345902));
        writer.WriteStartElement(ResourceStrings.GetString(410345415));
        byte[] bytes = stream.ToArray();
        writer.WriteBase64(bytes, 0, bytes.Length);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes only properties that carry the SerializeAttributes.On attribute, have a non-null
    /// value, and report ShouldSerializeValue as true. The check for property.GetVisibility() equal to 0
    /// sends those properties to a special path, with one property name excepted: a collection is
    /// written as its items, unless it is an ExcludedCollection. A CellBinding goes on to normal
    /// output, and any other value is skipped.
    /// </summary>
    private void WriteProperties(System.Xml.XmlWriter writer, object component)
    {
        System.ComponentModel.PropertyDescriptorCollection properties = System.ComponentModel.TypeDescriptor.GetProperties(component);
        foreach (System.ComponentModel.PropertyDescriptor descriptor in properties)
        {
            WrappedPropertyDescriptor property = new WrappedPropertyDescriptor(descriptor);
            if (property.GetAttributeCollection().Contains((System.Attribute)SerializeAttributes.On))
            {
                object value = property.GetValue(component);
                if (value != null && property.ShouldSerializeValue(component))
                {
                    if (property.GetVisibility() == 0 && property.Name != ResourceStrings.GetString(410344994))
                    {
                        if (value is System.Collections.IEnumerable)
                        {
                            if (value is ExcludedCollection)
                            {
                                continue;
                            }
                            this.WriteCollection(writer, value);
                            continue;
                        }
                        else if (!(value is CellBinding))
                        {
                            continue;
                        }
                    }
                    // A NestedObject becomes an element named after the property, with its own
                    // serializable properties written inside by recursion.
                    if (value is NestedObject)
                    {
                        writer.WriteStartElement(property.Name);
                        this.WriteProperties(writer, value);
                        writer.WriteEndElement();
                    }
                    else
                    {
                        // Any other value becomes one element carrying the property name and the
                        // FormatValue text as attributes.
                        writer.WriteStartElement(ResourceStrings.GetString(410345033));
                        writer.WriteAttributeString(ResourceStrings.GetString(410343078), property.Name);
                        writer.WriteAttributeString(ResourceStrings.GetString(410345022), this.FormatValue(value));
                        writer.WriteEndElement();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null for null or DBNull, and XmlWriter writes a null attribute value as an empty
    /// attribute.
    /// </summary>
    public string FormatValue(object value)
    {
        if (value == null || value == System.DBNull.Value)
        {
            return null;
        }
        if (value is System.Drawing.Color)
        {
            return this.FormatColor((System.Drawing.Color)value);
        }
        else if (value is System.Drawing.Font)
        {
            // The invariant culture fixes the decimal point of the font size, so a size of 8.25 is
            // written as 8.25 even where the current culture uses a comma.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(410346393), ((System.Drawing.Font)value).Name, ((System.Drawing.Font)value).Size, ((System.Drawing.Font)value).Style);
        }
        else if (value is string[])
        {
            return string.Join(ResourceStrings.GetString(410344468), (string[])value);
        }
        else if (value is System.Drawing.Rectangle)
        {
            return string.Format(ResourceStrings.GetString(410346109), ((System.Drawing.Rectangle)value).X, ((System.Drawing.Rectangle)value).Y, ((System.Drawing.Rectangle)value).Width, ((System.Drawing.Rectangle)value).Height);
        }
        else if (value is System.Drawing.Point)
        {
            return string.Format(ResourceStrings.GetString(410346091), ((System.Drawing.Point)value).X, ((System.Drawing.Point)value).Y);
        }
        else if (value is System.Drawing.Size)
        {
            // Uses the same format resource as Point, so Size(3, 4) and Point(3, 4) produce
            // identical text.
            return string.Format(ResourceStrings.GetString(410346091), ((System.Drawing.Size)value).Width, ((System.Drawing.Size)value).Height);
        }
        else if (value is System.Drawing.Image)
        {
            System.Drawing.Image image = (System.Drawing.Image)value;
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            try
            {
                // Same PNG-then-BMP fallback as WriteImage, but the bytes are returned as a base64
                // string for use as an attribute value.
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            }
            catch
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            byte[] bytes = stream.ToArray();
            return System.Convert.ToBase64String(bytes);
        }
        else if (value is System.Windows.Forms.ImageList)
        {
            System.Windows.Forms.ImageList imageList = value as System.Windows.Forms.ImageList;
            System.ComponentModel.ISite site = imageList.Site;
            if (!this.ImageLists.Contains(imageList))
            {
                this.ImageLists.Add(imageList);
            }
            if (site == null || site.Name == null || site.Name == string.Empty)
            {
                // Worked case: the counter is at 1 and an already collected list carries the
                // prefix plus 1. The loop finds that match and moves to the prefix plus 2, leaving
                // the counter at 3. The collected lists are scanned once in order, and each match
                // bumps the counter by one.
                string name = ResourceStrings.GetString(410346073) + this.nextImageListIndex;
                this.nextImageListIndex++;
                foreach (System.Windows.Forms.ImageList other in this.ImageLists)
                {
                    if ((object)((System.ComponentModel.Component)other).Site != null && ((System.ComponentModel.Component)other).Site.Name == name)
                    {
                        name = ResourceStrings.GetString(410346073) + this.nextImageListIndex;
                        this.nextImageListIndex++;
                    }
                }
                // An existing site with an empty name is kept and renamed; only a list with no
                // site gets a new ComponentSite.
                if (site == null)
                {
                    site = new ComponentSite(imageList, name);
                }
                else
                {
                    site.Name = name;
                }
                imageList.Site = site;
            }
            if (site != null)
            {
                return site.Name;
            }
            return null;
        }
        else if (value is bool)
        {
            // Booleans map to two resource strings rather than to bool.ToString().
            if (!((bool)value))
            {
                return ResourceStrings.GetString(410346057);
            }
            else
            {
                return ResourceStrings.GetString(410346045);
            }
        }
        else if (value is BackgroundStyle2)
        {
            // A BackgroundStyle2 is written by formatting four of its parts recursively, plus
            // GetGradientDirection(), which is inserted as it stands.
            return string.Format(ResourceStrings.GetString(410346022), this.FormatValue(((BackgroundStyle2)value).GetBackColor()), this.FormatValue(((BackgroundStyle2)value).GetSecondBackColor()), ((BackgroundStyle2)value).GetGradientDirection(), this.FormatValue(((BackgroundStyle2)value).GetGradientEndColor()), this.FormatValue(((BackgroundStyle2)value).GetGradientMiddleColor()));
        }
        // Any other type falls back to ToString(), which uses the current culture for types such
        // as double.
        return value.ToString();
    }

    /// <summary>
    /// Returns the ARGB value formatted with a resource format string. For a system color, that
    /// text is replaced by a name from SystemColorNames when reflection can reach the color's
    /// index.
    /// </summary>
    internal string FormatColor(System.Drawing.Color color)
    {
        int argb = color.ToArgb();
        string result = argb.ToString(ResourceStrings.GetString(410346008));
        if (color.IsSystemColor)
        {
            try
            {
                // Reads a private field of Color and then a private int field inside it. If either
                // field is missing, the cast fails or the index is out of range, the exception is
                // swallowed and the numeric text is returned.
                System.Reflection.FieldInfo field = color.GetType().GetField(ResourceStrings.GetString(410345984), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                object inner = field.GetValue(color);
                field = inner.GetType().GetField(ResourceStrings.GetString(410346228), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                int index = (int)field.GetValue(inner);
                result = SystemColorNames[index];
            }
            catch
            {
            }
        }
        return result;
    }
}

/*
 * Wraps an existing property descriptor, forwarding value access, reset and type information to it
 * while supplying its own attributes and serialization decision. The attributes are the property's
 * reflected custom attributes, plus table entries looked up by property name when the component is
 * exactly GroupedListControl. ShouldSerializeValue decides persistence from three things: whether
 * the property is read-only, a default taken from a DefaultValueAttribute that GetDefaultValue
 * converts and caches, and a ShouldSerialize method found by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;

internal sealed class WrappedPropertyDescriptor : PropertyDescriptor
{
    private PropertyDescriptor basePropertyDescriptor;

    // default methods
    private MethodInfo shouldSerializeMethod;

    // default value
    private object shouldSerializeValue;
    /// <summary>
    /// Sentinel that GetDefaultValue caches when there is no DefaultValueAttribute, so that null
    /// can mean the default has not been computed yet.
    /// </summary>
    private readonly static object NoDefault = new object();

    /// <summary>
    /// Extra attributes keyed by property name. Both tables apply only to GroupedListControl.
    /// </summary>
    private static Hashtable propertyDefaultValueAttributes = new Hashtable();
    private static Hashtable propertyAttributesClass = new Hashtable();

    // attribute collection
    private AttributeCollection attributes;

    /// <summary>
    /// Hashtable.Add throws on a repeated key, so each name may appear only once per table, or type
    /// initialization fails.
    /// </summary>
    static WrappedPropertyDescriptor()
    {
        propertyDefaultValueAttributes.Add("Resizable", new System.ComponentModel.DefaultValueAttribute(BorderStyle.None));
        propertyDefaultValueAttributes.Add("MultiSelect", new System.ComponentModel.DefaultValueAttribute(false));
        // GetDefaultValue converts string defaults only when the property type is one it parses,
        // such as Color.
        propertyDefaultValueAttributes.Add("FooterBackColor", new System.ComponentModel.DefaultValueAttribute("LightGray"));
        propertyDefaultValueAttributes.Add("FooterForeColor", new System.ComponentModel.DefaultValueAttribute("Tomato"));
        propertyDefaultValueAttributes.Add("DynamicRows", new System.ComponentModel.DefaultValueAttribute("3f"));
        propertyDefaultValueAttributes.Add("CellGradientFill", new System.ComponentModel.DefaultValueAttribute(true));
        propertyDefaultValueAttributes.Add("Grouping", new System.ComponentModel.DefaultValueAttribute(true));
        propertyDefaultValueAttributes.Add("SectionsDimension", new System.ComponentModel.DefaultValueAttribute("50f"));
        propertyDefaultValueAttributes.Add("AutoFooter", new System.ComponentModel.DefaultValueAttribute(true));
        propertyDefaultValueAttributes.Add("Anchor", new System.ComponentModel.DefaultValueAttribute((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left)));
        propertyDefaultValueAttributes.Add("Dock", new System.ComponentModel.DefaultValueAttribute(DockStyle.None));

        // For changing Class
        propertyAttributesClass.Add("Resizable", ImageResources.DataGridCategory);
        propertyAttributesClass.Add("Dock", ImageResources.ControlCategory);
        propertyAttributesClass.Add("Anchor", ImageResources.ControlCategory);
        propertyAttributesClass.Add("TreeGradient", ImageResources.ControlCategory);
        propertyAttributesClass.Add("ColumnGradient", ImageResources.ControlCategory);
        propertyAttributesClass.Add("Menu", ImageResources.ControlCategory);
        propertyAttributesClass.Add("HeaderBackColor", ImageResources.ControlCategory);
        propertyAttributesClass.Add("LineColor", ImageResources.ControlCategory);
        propertyAttributesClass.Add("BackColor", ImageResources.ControlCategory);
        propertyAttributesClass.Add("DefaultCellStyle", ImageResources.ControlCategory);
        propertyAttributesClass.Add("SelectionBackColor", ImageResources.ControlCategory);
        propertyAttributesClass.Add("ForeColor", ImageResources.ControlCategory);
        propertyAttributesClass.Add("SelectionForeColor", ImageResources.ControlCategory);
        propertyAttributesClass.Add("Font", ImageResources.ControlCategory);

    }
    #region Public Properties

    /// <summary>
    /// The attributes are built before the base constructor runs. The collection created from them
    /// is then kept for GetAttributeCollection.
    /// </summary>
    public WrappedPropertyDescriptor(PropertyDescriptor propertyDescriptor)
        : base(propertyDescriptor.Name, BuildAttributes(propertyDescriptor))
    {
        basePropertyDescriptor = propertyDescriptor;
        attributes = base.CreateAttributeCollection();
    }

    /// <summary>
    /// Reads the property's custom attributes, including inherited ones, by reflecting over public
    /// and non-public, instance and static members. This requires the component type to have a
    /// property with this name. Table entries are appended after the reflected attributes, and
    /// table values that are not Attribute instances are skipped.
    /// </summary>
    public static Attribute[] BuildAttributes(PropertyDescriptor propertyDescriptor)
    {
        object[] attr = propertyDescriptor.
            ComponentType.GetProperty(propertyDescriptor.Name, BindingFlags.Public
            | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetCustomAttributes(true);

        List<Attribute> custAttr = new List<Attribute>();
        foreach (Attribute a in attr)
        {
            custAttr.Add(a);
        }


        // The lookup key is the bare property name.
        String key = propertyDescriptor.Name;

        // The type must match exactly, so subclasses of GroupedListControl get only their
        // reflected attributes.
        if (propertyDescriptor.ComponentType == typeof(GroupedListControl))
        {
            Attribute newAttr = propertyDefaultValueAttributes[key] as Attribute;
            if (newAttr != null)
            {
                custAttr.Add(newAttr);
            }

            newAttr = propertyAttributesClass[key] as Attribute;
            if (newAttr != null)
            {
                custAttr.Add(newAttr);
            }
        }

        return custAttr.ToArray();
    }

    /// <summary>
    /// Type information, value access and reset all forward to the wrapped descriptor.
    /// </summary>
    public override Type ComponentType
    {
        get { return basePropertyDescriptor.ComponentType; }
    }

    public override bool IsReadOnly
    {
        get { return basePropertyDescriptor.IsReadOnly; }
    }

    public override Type PropertyType
    {
        get { return basePropertyDescriptor.PropertyType; }
    }

    public override bool CanResetValue(object component)
    {
        return basePropertyDescriptor.CanResetValue(component);
    }

    public override object GetValue(object component)
    {
        return basePropertyDescriptor.GetValue(component);
    }

    public override void ResetValue(object component)
    {
        basePropertyDescriptor.ResetValue(component);
    }

    public override void SetValue(object component, object value)
    {
        basePropertyDescriptor.SetValue(component, value);
    }

    #endregion

    #region Custom Properties

    public AttributeCollection GetAttributeCollection()
    {
        return attributes;
    }

    /// <summary>
    /// A read-only property depends on its ShouldSerialize method or on
    /// VisibilityAttribute.Content. A writable property checks the default first, then the method,
    /// and otherwise always serializes.
    /// </summary>
    public override bool ShouldSerializeValue(object component)
    {
        bool result = false;

        // Read Only Props
        if (basePropertyDescriptor.IsReadOnly)
        {
            // An exception thrown by the method is swallowed and counts as false.
            if (ShouldSerializeMethod != null)
            {
                try
                {
                    result = (bool)ShouldSerializeMethod.Invoke(component, null);
                }
                catch
                {
                }

                return result;
            }
            else
            {
                return this.GetAttributeCollection().Contains(
                    VisibilityAttribute.Content);
            }
        }


        // The value is serialized when it differs from the default: MultiSelect defaults to false,
        // so a value of true is serialized.
        if (GetDefaultValue() != NoDefault)
        {
            return !object.Equals(GetDefaultValue(), basePropertyDescriptor.GetValue(component));
        }
        if (ShouldSerializeMethod != null)
        {
            try
            {
                result = (bool)ShouldSerializeMethod.Invoke(component, null);
            }
            catch
            {
            }

            return result;
        }

        return true;
    }

    /// <summary>
    /// Looks for a parameterless method named ShouldSerialize plus the property name that returns
    /// bool, including non-public ones. A failed lookup stores null, so the search repeats on each
    /// access.
    /// </summary>
    private MethodInfo ShouldSerializeMethod
    {
        get
        {
            if (shouldSerializeMethod == null)
            {
                try
                {
                    shouldSerializeMethod = MemberDescriptor.FindMethod(
                        this.ComponentType,
                        "ShouldSerialize" + basePropertyDescriptor.Name,
                        new Type[0],
                        typeof(bool), false);
                }
                catch
                {
                }
            }
            return shouldSerializeMethod;
        }
    }

    /// <summary>
    /// Caches the DefaultValueAttribute value, converting a string to Color, Rectangle, Size,
    /// Point, Font or DateTime, or an int to decimal, when the property type needs it. A missing
    /// attribute caches NoDefault. An attribute whose value is null leaves the cache null, so the
    /// lookup repeats on every call and null is returned.
    /// </summary>
    public object GetDefaultValue()
    {
        // Get the Default Value
        if (shouldSerializeValue == null)
        {
            // use only Attribute, not By Reflection
            Attribute a = this.GetAttributeCollection()[typeof(
                System.ComponentModel.DefaultValueAttribute)];

            if (a != null)
            {
                shouldSerializeValue =
                    ((System.ComponentModel.DefaultValueAttribute)a).Value;
                if (PropertyType == typeof(Color) && shouldSerializeValue is string)
                    shouldSerializeValue = ValueConverter.ParseColor((string)shouldSerializeValue);
                if (PropertyType == typeof(Rectangle) && shouldSerializeValue is string)
                    shouldSerializeValue = ValueConverter.ParseRectangle((string)shouldSerializeValue);

                if (PropertyType == typeof(Size) && shouldSerializeValue is string)
                    shouldSerializeValue = ValueConverter.ParseSize((string)shouldSerializeValue);

                if (PropertyType == typeof(Point) && shouldSerializeValue is string)
                    shouldSerializeValue = ValueConverter.ParsePoint((string)shouldSerializeValue);

                if (PropertyType == typeof(Font) && shouldSerializeValue is string)
                    shouldSerializeValue = ValueConverter.ParseFont((string)shouldSerializeValue);

                if (PropertyType == typeof(DateTime) && shouldSerializeValue is string)
                    shouldSerializeValue = PropertyValueParser.ParseDateTime((string)shouldSerializeValue);

                if (PropertyType == typeof(decimal) && shouldSerializeValue is int)
                    shouldSerializeValue = Convert.ToDecimal(shouldSerializeValue);
            }
            else
            {
                shouldSerializeValue = NoDefault;
            }
        }
        return shouldSerializeValue;
    }

    /// <summary>
    /// Returns the level from VisibilityAttribute, or Visible when the property has none.
    /// </summary>
    public VisibilityLevel GetVisibility()
    {
        System.Attribute a = this.GetAttributeCollection()[typeof(VisibilityAttribute)];
        if (a != null)
            return ((VisibilityAttribute)a).GetVisibility();
        else
            return VisibilityLevel.Visible;
    }
    #endregion
}

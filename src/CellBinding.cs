/*
 * Holds one cell value tagged as Literal, Integer or Identifier and keeps the stored object in
 * step with that tag. The string constructor classifies raw text: empty text becomes a literal,
 * text with one of two resource-defined prefixes becomes a literal with its quotes trimmed,
 * digit-led text that parses becomes an integer, and anything else stays an identifier. When the
 * kind differs, the typed getters return a fallback value.
 */
using System;

/// <summary>
/// Value bound to a list cell: a literal text, an integer or an identifier.
/// </summary>
public sealed class CellBinding
{
    public CellBase Listener;
    private BindingKind kind;
    private object value;

    /// <summary>
    /// Starts as Integer -1, the same value AsInteger returns for any other kind.
    /// </summary>
    public CellBinding()
    {
        kind = BindingKind.Integer;
        value = -1;
    }

    /// <summary>
    /// Stores value unchecked: Integer needs a boxed int and Identifier a string, or the casts in
    /// AsInteger and AsIdentifier throw InvalidCastException.
    /// </summary>
    public CellBinding(BindingKind kind, object value)
    {
        this.kind = kind;
        this.value = value;
    }

    public CellBinding(string text)
    {
        kind = BindingKind.Identifier;
        value = text;
        // Null or empty text becomes a literal whose value is that null or empty string, and
        // AsLiteral returns empty for both.
        if (text == null || text == string.Empty)
        {
            kind = BindingKind.Literal;
            return;
        }

        if (text.StartsWith(ResourceStrings.GetString(410346235)))
        {
            // Trims every leading and trailing quote, so ''x'' yields x.
            text = text.TrimStart(new char[] { '\'' });
            text = text.TrimEnd(new char[] { '\'' });
            kind = BindingKind.Literal;
            value = text;
            return;
        }

        if (text.StartsWith(ResourceStrings.GetString(410346211)))
        {
            text = text.TrimStart(new char[] { '"' });
            text = text.TrimEnd(new char[] { '"' });
            kind = BindingKind.Literal;
            value = text;
            return;
        }

        if (text.StartsWith(ResourceStrings.GetString(410335863)) || char.IsDigit(text[0]))
        {
            try
            {
                // Text such as 4x, or a number outside the int range, throws here, and the catch
                // leaves the kind Identifier with the raw text; 42 becomes Integer 42.
                int number = Convert.ToInt32(text);
                kind = BindingKind.Integer;
                value = number;
            }
            catch
            {
            }
        }
    }

    public CellBinding Clone()
    {
        // Copies kind and value only, so Listener stays null in the clone.
        return new CellBinding(kind, value);
    }

    public BindingKind Kind
    {
        get { return kind; }
    }

    public void SetKind(BindingKind newKind)
    {
        if (newKind != kind)
        {
            if (newKind == BindingKind.Integer)
            {
                try
                {
                    // A null value becomes 0 and unparsable text becomes -1.
                    value = Convert.ToInt32(value);
                }
                catch (Exception)
                {
                    value = -1;
                }
            }
            else if (newKind == BindingKind.Identifier && !(value is string))
            {
                // Switching an Integer to Identifier discards the number and leaves an empty name.
                value = string.Empty;
            }
            kind = newKind;
        }
    }

    protected bool IsLiteral()
    {
        return kind == BindingKind.Literal;
    }

    protected bool IsInteger()
    {
        return kind == BindingKind.Integer;
    }

    protected bool IsIdentifier()
    {
        return kind == BindingKind.Identifier;
    }

    public string AsLiteral()
    {
        if (kind == BindingKind.Literal)
            return Convert.ToString(value);
        return string.Empty;
    }

    public void SetLiteral(string text)
    {
        value = text;
        if (kind != BindingKind.Literal)
            kind = BindingKind.Literal;
    }

    public int AsInteger()
    {
        if (kind == BindingKind.Integer)
            return (int)value;
        return -1;
    }

    public void SetInteger(int number)
    {
        value = number;
        if (kind != BindingKind.Integer)
            kind = BindingKind.Integer;
    }

    public string AsIdentifier()
    {
        if (kind == BindingKind.Identifier)
            return (string)value;
        return string.Empty;
    }

    public void SetIdentifier(string name)
    {
        value = name;
        if (kind != BindingKind.Identifier)
            kind = BindingKind.Identifier;
    }

    public override string ToString()
    {
        if (kind == BindingKind.Literal)
        {
            return ResourceStrings.GetString(410346211) + Convert.ToString(value) + ResourceStrings.GetString(410346211);
        }
        return Convert.ToString(value);
    }
}

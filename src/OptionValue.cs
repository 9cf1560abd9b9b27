/*
 * Holds a text value with enabled and read-only flags, each changeable through its setter.
 */
using System;


internal sealed class OptionValue
{
    private string text;
    private bool enabled;
    private bool readOnly;

    /// <summary>
    /// Starts with empty text and disabled, so an option created without text is off.
    /// </summary>
    public OptionValue() 
    {
        this.SetValue(String.Empty);
        this.SetEnabled(false);
        this.SetReadOnly(false);
    }

    /// <summary>
    /// Supplying text alone enables the option, leaving it writable.
    /// </summary>
    public OptionValue(string txt)
    {
        this.SetValue(txt);
        this.SetEnabled(true);
        this.SetReadOnly(false);            
    }

    public OptionValue(string txt, bool enabled, bool readOnly)
	{
        this.SetValue(txt);
        this.SetEnabled(enabled);
        this.SetReadOnly(readOnly);
	}

    public string GetValue()
    {
        return this.text;
    }

    /// <summary>
    /// The value is stored as given, without a null check.
    /// </summary>
    public void SetValue(string value)
    {
        this.text = value;
    }

    public bool IsEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }
    
    public bool IsReadOnly()
    {
        return this.readOnly;
    }

    public void SetReadOnly(bool value)
    {
        this.readOnly = value;
    }
}

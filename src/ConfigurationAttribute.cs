/*
 * Attribute holding three boolean settings and a text label, each read and written through a
 * getter and setter pair. It can be applied to nearly any target, repeated on one target, and is
 * not inherited by derived classes.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

[ComVisible(true)]
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple=true, Inherited=false)]
internal sealed class ConfigurationAttribute : Attribute 
{
    private bool enabled;
    private bool required;
    private string label;
    private bool browsable;

    /// <summary>
    /// Every instance starts enabled, required and browsable with an empty label, so only values
    /// that differ from these need setter calls.
    /// </summary>
    public ConfigurationAttribute()
    {
        enabled = true;
        required = true;
        label = "";
        browsable = true;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public bool IsRequired()
    {
        return required;
    }

    public void SetRequired(bool value)
    {
        required = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public bool IsBrowsable()
    {
        return browsable;
    }

    public void SetBrowsable(bool value)
    {
        browsable = value;
    }
}

/*
 * Assembly-level attribute, allowed once per assembly and not inherited, with an enabled value
 * fixed by its constructor and a second flag that starts true and can be changed through SetFlag.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[ComVisible(true)]
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=false)]
internal sealed class ToggleAttribute : Attribute 
{
    private bool enabled;
    private bool flag;

    public ToggleAttribute(bool value)
    {
        enabled = value;
        flag = true;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public bool GetFlag()
    {
        return flag;
    }

    public void SetFlag(bool value)
    {
        flag = value;
    }
}

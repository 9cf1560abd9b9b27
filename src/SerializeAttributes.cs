/*
 * Attribute carrying one on/off flag, with shared Off, On and Default instances, where Default is
 * the same object as On.
 */
using System;

[AttributeUsage(AttributeTargets.All)]
internal sealed class SerializeAttributes : Attribute
{
    private bool flag = true;

    public SerializeAttributes(bool flag)
    {
        this.flag = flag;
    }

    public static readonly SerializeAttributes Off = new SerializeAttributes(false);
    public static readonly SerializeAttributes On = new SerializeAttributes(true);
    public static readonly SerializeAttributes Default = On;

    /// <summary>
    /// Equality goes by flag alone, so any instance built with false equals Off.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == this)
            return true;

        SerializeAttributes other = obj as SerializeAttributes;
        return other != null && other.Flag == flag;
    }

    public override int GetHashCode()
    {
        return flag.GetHashCode();
    }

    public bool Flag
    {
        get { return flag; }
    }
}

using System.Drawing;

/// <summary>
/// The button images of the main window, normal and pressed. They are hidden resources that are
/// not in the repo: each is a blank placeholder of its button's size; das is the blank image of a
/// button that is off.
/// </summary>
internal static class lr
{
    /// <summary> Answer, pressed. </summary>
    public static Image czv() { return new Bitmap(110, 35); }
    /// <summary> Backspace. </summary>
    public static Image czw() { return new Bitmap(40, 30); }
    public static Image czx() { return new Bitmap(40, 30); }
    /// <summary> Call. </summary>
    public static Image czy() { return new Bitmap(100, 35); }
    public static Image czz() { return new Bitmap(100, 35); }
    /// <summary> Call menu. </summary>
    public static Image daa() { return new Bitmap(70, 35); }
    public static Image dab() { return new Bitmap(70, 35); }
    /// <summary> History call. </summary>
    public static Image dac() { return new Bitmap(100, 35); }
    public static Image dad() { return new Bitmap(100, 35); }
    /// <summary> History menu. </summary>
    public static Image dae() { return new Bitmap(70, 35); }
    public static Image daf() { return new Bitmap(70, 35); }
    /// <summary> Encryption toggle, off and on. </summary>
    public static Image dag() { return new Bitmap(70, 35); }
    public static Image dah() { return new Bitmap(70, 35); }
    /// <summary> Hang up. </summary>
    public static Image dai() { return new Bitmap(100, 35); }
    public static Image daj() { return new Bitmap(100, 35); }
    /// <summary> Hold, off and on. </summary>
    public static Image dak() { return new Bitmap(70, 35); }
    public static Image dal() { return new Bitmap(70, 35); }
    /// <summary> The history list's row icons (incoming, outgoing). </summary>
    public static Image dam() { return new Bitmap(16, 16); }
    public static Image dan() { return new Bitmap(16, 16); }
    /// <summary> Reject. </summary>
    public static Image dao() { return new Bitmap(110, 35); }
    public static Image dap() { return new Bitmap(110, 35); }
    /// <summary> SMS. </summary>
    public static Image daq() { return new Bitmap(70, 35); }
    public static Image dar() { return new Bitmap(70, 35); }
    /// <summary> Blank. </summary>
    public static Image das() { return new Bitmap(70, 35); }
    /// <summary> Answer. </summary>
    public static Image grw() { return new Bitmap(110, 35); }
}

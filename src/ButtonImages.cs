using System.Drawing;

/// <summary>
/// The button images of the main window, normal and pressed. They are hidden resources that are
/// not in the repo: each is a blank placeholder of its button's size; das is the blank image of a
/// button that is off.
/// </summary>
internal static class ButtonImages
{
    /// <summary> Answer, pressed. </summary>
    public static Image GetAnswerPressedImage() { return new Bitmap(110, 35); }
    /// <summary> Backspace. </summary>
    public static Image GetBackspaceImage() { return new Bitmap(40, 30); }
    public static Image GetBackspacePressedImage() { return new Bitmap(40, 30); }
    /// <summary> Call. </summary>
    public static Image GetCallImage() { return new Bitmap(100, 35); }
    public static Image GetCallPressedImage() { return new Bitmap(100, 35); }
    /// <summary> Call menu. </summary>
    public static Image GetCallMenuImage() { return new Bitmap(70, 35); }
    public static Image GetCallMenuPressedImage() { return new Bitmap(70, 35); }
    /// <summary> History call. </summary>
    public static Image GetHistoryCallImage() { return new Bitmap(100, 35); }
    public static Image GetHistoryCallPressedImage() { return new Bitmap(100, 35); }
    /// <summary> History menu. </summary>
    public static Image GetHistoryMenuImage() { return new Bitmap(70, 35); }
    public static Image GetHistoryMenuPressedImage() { return new Bitmap(70, 35); }
    /// <summary> Encryption toggle, off and on. </summary>
    public static Image GetEncryptionOffImage() { return new Bitmap(70, 35); }
    public static Image GetEncryptionOnImage() { return new Bitmap(70, 35); }
    /// <summary> Hang up. </summary>
    public static Image GetHangUpImage() { return new Bitmap(100, 35); }
    public static Image GetHangUpPressedImage() { return new Bitmap(100, 35); }
    /// <summary> Hold, off and on. </summary>
    public static Image GetHoldOffImage() { return new Bitmap(70, 35); }
    public static Image GetHoldOnImage() { return new Bitmap(70, 35); }
    /// <summary> The history list's row icons (incoming, outgoing). </summary>
    public static Image GetIncomingCallIcon() { return new Bitmap(16, 16); }
    public static Image GetOutgoingCallIcon() { return new Bitmap(16, 16); }
    /// <summary> Reject. </summary>
    public static Image GetRejectImage() { return new Bitmap(110, 35); }
    public static Image GetRejectPressedImage() { return new Bitmap(110, 35); }
    /// <summary> SMS. </summary>
    public static Image GetSmsImage() { return new Bitmap(70, 35); }
    public static Image GetSmsPressedImage() { return new Bitmap(70, 35); }
    /// <summary> Blank. </summary>
    public static Image GetBlankImage() { return new Bitmap(70, 35); }
    /// <summary> Answer. </summary>
    public static Image GetAnswerImage() { return new Bitmap(110, 35); }
}

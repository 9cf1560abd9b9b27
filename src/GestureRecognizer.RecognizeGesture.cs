using System;
using System.Runtime.InteropServices;

internal sealed class GestureRecognizer
{
    #region GestureInfo structure

    /// <summary>
    /// The field order and types must match what SHRecognizeGesture expects, because the struct is
    /// passed to it by reference.
    /// </summary>
    internal struct GestureInfo
    {
        public Int32 Size;
        public IntPtr WindowHandle;
        public Int32 X;
        public Int32 Y;
        public Int32 Action;
    }

    #endregion


    #region External functions for interop

    /// <summary>
    /// Recognize the gesture.
    /// </summary>
    /// <param name="GestureEvent">An object that contains information about the gesture.</param>
    [DllImport("aygshell.dll", EntryPoint = "SHRecognizeGesture")]
    internal static extern int SHRecognizeGesture(ref GestureInfo GestureEvent);



    #endregion

    /// <summary>
    /// Recognize the gesture.
    /// </summary>
    /// <param name="hWnd">The handle of the current UI application.</param>
    /// <param name="points">X coordinate of the gesture location.</param>
    /// <param name="pointss">Y coordinate of the gesture location.</param>
    /// <returns><c>true</c> if the method successfully recognized gesture, otherwise <c>false</c>.</returns>
    public static bool RecognizeGesture(IntPtr hWnd, int points, int pointss)
    {
        GestureInfo gesEvent = new GestureInfo();
        // The struct is five 4-byte fields, 5 × 4 = 20, which holds only while IntPtr is 4 bytes
        // wide. If a field is added, this value must change too.
        gesEvent.Size = 20;
        gesEvent.WindowHandle = hWnd;
        gesEvent.Action = 3;
        gesEvent.X = points;
        gesEvent.Y = pointss;

        int result = SHRecognizeGesture(ref gesEvent);
        // Only this exact return value counts as recognized. Every other result, errors included,
        // gives false.
        if (result == 1000)
            return true;
        return false;
    }
}

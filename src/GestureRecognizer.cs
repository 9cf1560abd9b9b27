using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal sealed class GestureRecognizer
{

    [StructLayout( LayoutKind.Sequential )]
    internal struct GestureInfo
    {
        public int Size; // sizeof( RECOGNIZEGESTUREINFO )
        public IntPtr WindowHandle; // Window Handle of the Window that OutsidePT falls in.
        public int PointX; // Screen X of mouse click on the digitizer.
        public int PointY; // Screen Y of mouse click on the digitizer.
        public int Flags; // Should be initialized to 3.
    }


    /// <summary>
    /// Shell call that reports whether a tap is a tap-and-hold.
    /// </summary>
    [DllImport("aygshell.dll", EntryPoint = "SHRecognizeGesture")]
    internal extern static int RecognizeGesture(ref GestureInfo p0);


    /// <summary>
    /// Returns true only when the shell answers 1000 for the point given in screen coordinates.
    /// </summary>
    public static bool IsGesture( IntPtr hWnd, int x, int y )
    {
        GestureInfo RecognizeGestureInfo = new GestureInfo();

        // Size of the struct in bytes: five 4-byte fields, 20 in total.
        RecognizeGestureInfo.Size = 20; // sizeof( RECOGNIZEGESTUREINFO );
        RecognizeGestureInfo.WindowHandle = hWnd;
        RecognizeGestureInfo.Flags = 3;
        RecognizeGestureInfo.PointX = x;
        RecognizeGestureInfo.PointY = y;

        int result = RecognizeGesture(ref RecognizeGestureInfo);

        if (result == 1000)
        {
            return true;
        }

        return false;
    }
}

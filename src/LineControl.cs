using System;

/// <summary>
/// The audio route of the device: handset (earpiece) or speaker. Stands in for the device's audio
/// driver, which a desktop does not have: it keeps the route of the line it hands out.
/// </summary>
internal static class LineControl
{
    private static LineMode mode = LineMode.Handset;

    /// <summary>
    /// Takes the audio line (open true) once and gives its handle; open false gives it back.
    /// </summary>
    public static void SetLineOpen(bool open, ref IntPtr line)
    {
        if (!open)
        {
            ReleaseLine(ref line);
            return;
        }
        if (line == IntPtr.Zero)
            line = new IntPtr(1);
    }

    /// <summary>
    /// Gives the audio line back.
    /// </summary>
    public static void ReleaseLine(ref IntPtr line)
    {
        line = IntPtr.Zero;
    }

    /// <summary>
    /// Routes the audio of a taken line to the handset or the speaker.
    /// </summary>
    public static void SetAudioRoute(IntPtr line, LineMode route)
    {
        if (line != IntPtr.Zero)
            mode = route;
    }
}

internal enum LineMode
{
    Handset,
    Speaker
}

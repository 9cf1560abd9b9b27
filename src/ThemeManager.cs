using System.Drawing;

/// <summary>
/// The back buffer GroupedListControl draws into before it blits a frame: one bitmap shared by its
/// users, kept while any reference is held and grown to the largest size asked for.
/// </summary>
internal static class ThemeManager
{
    private static int references;
    private static Bitmap bufferImage;
    private static Graphics bufferGraphics;

    public static void AddReference()
    {
        references++;
    }

    public static void RemoveReference()
    {
        if (--references > 0)
            return;
        references = 0;
        if (bufferGraphics != null)
            bufferGraphics.Dispose();
        if (bufferImage != null)
            bufferImage.Dispose();
        bufferGraphics = null;
        bufferImage = null;
    }

    public static Image GetBufferImage(int width, int height)
    {
        if (bufferImage == null || bufferImage.Width < width || bufferImage.Height < height)
        {
            if (bufferGraphics != null)
                bufferGraphics.Dispose();
            if (bufferImage != null)
                bufferImage.Dispose();
            bufferImage = new Bitmap(System.Math.Max(width, 1), System.Math.Max(height, 1));
            bufferGraphics = Graphics.FromImage(bufferImage);
        }
        return bufferImage;
    }

    public static Graphics GetBufferGraphics(int width, int height)
    {
        GetBufferImage(width, height);
        return bufferGraphics;
    }
}

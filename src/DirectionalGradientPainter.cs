/*
 * Paints two-color linear gradients into a Graphics through a native gradient-fill call, either
 * across a whole rectangle or across a slice whose end colors are interpolated from a larger band.
 * DrawDirectionalGradient splits a rectangle into two halves along the fill direction and fills
 * each half with colors derived from one base color by channel averaging. The device context taken
 * from the Graphics is released on success and on failure, before any managed drawing. When the
 * native call throws, a reflected fill routine is tried, and failing that a solid fill with a
 * cached brush.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Drawing;

internal sealed class DirectionalGradientPainter
{
    public DirectionalGradientPainter()
    {
    }

    private static Hashtable hastable = new Hashtable();

    /// <summary>
    /// Treats realBounds as the full band the gradient spans and renctangle as the part being
    /// painted. The result is false only when the native call returns false without throwing; every
    /// fallback path yields true.
    /// </summary>
    public static bool FillGradientRange(Graphics graphics, Rectangle renctangle, Rectangle realBounds, GradientSettings2 gp)
    {
        Color col1 = gp.GetStartColor();
        Color col2 = gp.GetEndColor();

        if (gp.GetFillDirection() == Renvaren.Controls.DetailView.FillDirection.Vertical)
        {
            if (renctangle.Top != realBounds.Top || renctangle.Height != realBounds.Height)
            {
                // top1 and top2 are the slice's start and end as fractions of the band height, and
                // lie between 0 and 1 when the slice sits inside the band. For example, band Top 0
                // Height 100 and slice Top 25 Bottom 75 give 0.25 and 0.75.
                float top1 = (float)(renctangle.Top - realBounds.Top) / realBounds.Height;
                float top2 = (float)(renctangle.Bottom - realBounds.Top) / realBounds.Height;

                int redDifference = col2.R - col1.R;
                int greenDifference = col2.G - col1.G;
                int blueDifference = col2.B - col1.B;

                // Each channel is start plus difference times fraction, truncated to a byte. With
                // start R 0 and end R 200, the fractions 0.25 and 0.75 give R 50 and R 150. The
                // three-argument FromArgb makes the results opaque.
                col1 = Color.FromArgb(
                    (byte)(gp.GetStartColor().R + (redDifference * top1)),
                    (byte)(gp.GetStartColor().G + (greenDifference * top1)),
                    (byte)(gp.GetStartColor().B + (blueDifference * top1)));

                col2 = Color.FromArgb(
                    (byte)(gp.GetStartColor().R + (redDifference * top2)),
                    (byte)(gp.GetStartColor().G + (greenDifference * top2)),
                    (byte)(gp.GetStartColor().B + (blueDifference * top2)));
            }
        }
        else
        {
            if (renctangle.Left != realBounds.Left || renctangle.Width != realBounds.Width)
            {
                float left1 = (float)(renctangle.Left - realBounds.Left) / realBounds.Width;
                float left2 = (float)(renctangle.Right - realBounds.Left) / realBounds.Width;

                int redDifference = col2.R - col1.R;
                int greenDifference = col2.G - col1.G;
                int blueDifference = col2.B - col1.B;

                col1 = Color.FromArgb(
                    (byte)(gp.GetStartColor().R + (redDifference * left1)),
                    (byte)(gp.GetStartColor().G + (greenDifference * left1)),
                    (byte)(gp.GetStartColor().B + (blueDifference * left1)));

                col2 = Color.FromArgb(
                    (byte)(gp.GetStartColor().R + (redDifference * left2)),
                    (byte)(gp.GetStartColor().G + (greenDifference * left2)),
                    (byte)(gp.GetStartColor().B + (blueDifference * left2)));
            }
        }

        // The top-left vertex carries the first color and the bottom-right vertex the second. The
        // single rectangle entry names those two vertices by their indexes 0 and 1.
        NativeGradient2.GradientVertex[] vertices = new NativeGradient2.GradientVertex[2];
        vertices[0] = new NativeGradient2.GradientVertex(renctangle.X, renctangle.Y, col1);
        vertices[1] = new NativeGradient2.GradientVertex(renctangle.Right, renctangle.Bottom, col2);
        NativeGradient2.GradientRect[] rectangles = {
                                                      new NativeGradient2.GradientRect(0, 1)
                                                  };

        // No other drawing may go through the Graphics until ReleaseHdc, so each path releases the
        // handle before it falls back to managed drawing.
        IntPtr hdc = graphics.GetHdc();

        bool isDrawn = false;

        try
        {
            isDrawn = NativeGradient2.GradientFill(
                hdc,
                vertices,
                (uint)vertices.Length,
                rectangles,
                (uint)rectangles.Length,
                (uint)gp.GetFillDirection());
            graphics.ReleaseHdc(hdc);

        }
        catch (Exception e)
        {
            graphics.ReleaseHdc(hdc);

            // On Windows CE the fallback is a solid fill with the settings' start color, not the
            // interpolated one.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                graphics.FillRectangle(GetBrush(gp.GetStartColor()), renctangle);
                isDrawn = true;
                return isDrawn;
            }

            try
            {
                // The assembly name includes this assembly's version string. Any failure in
                // loading, type lookup, method lookup or invocation, including a null type or
                // method, lands in the catch below.
                Assembly asm = Assembly.Load("Renvaren0" + GetExeVersion() + ".Renvaren.Controls.MobileDataGrid, Culture=neutral, PublicKeyToken=f7e379112e5a94d4");

                Type t = asm.GetType("Renvaren.Controls.MobileDataGrid.Filler");
                MethodInfo method = t.GetMethod("FillRectangle", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Static, null, new Type[] { typeof(Graphics), typeof(Rectangle), typeof(Color), typeof(Color), typeof(Renvaren.Controls.DetailView.FillDirection) }, null);

                method.Invoke(null, new object[] { graphics, renctangle, col1, col2, gp.GetFillDirection() });
                // The finally block still runs after this return, but setting isDrawn there does
                // not change the value already being returned.
                return true;
            }
            catch (Exception ex)
            {
                graphics.FillRectangle(GetBrush(gp.GetStartColor()), renctangle);
            }
            finally
            {
                isDrawn = true;
            }
        }

        // This is false only when the native call ran and reported failure.
        return isDrawn;
    }

    private static Brush GetBrush(Color color)
    {
        if (hastable[color] == null)
        {
            hastable[color] = new SolidBrush(color);

        }

        return hastable[color] as SolidBrush;
    }

    private static string GetExeVersion()
    {
        Assembly asm = Assembly.GetExecutingAssembly();
        AssemblyName asmName = asm.GetName();
        return asmName.Version.ToString();
    }

    /// <summary>
    /// Each half is passed as both slice and band, so FillGradientRange uses the derived colors
    /// unchanged. The upper half goes from col1 to col2 and the lower half from col3 to col4.
    /// </summary>
    public static void DrawDirectionalGradient(Graphics graphics, Color color, Rectangle rect, Renvaren.Controls.DetailView.FillDirection orientation)
    {
        Rectangle rect1 = rect;


        // Halving uses integer division, so a vertical rect of height 31 gives two halves of
        // height 15, at Y and at Y + 15.
        if (orientation == Renvaren.Controls.DetailView.FillDirection.Vertical)
            rect1.Height = rect.Height / 2;
        else
            rect1.Width = rect.Width / 2;

        Rectangle rect2 = rect1;


        if (orientation == Renvaren.Controls.DetailView.FillDirection.Vertical)
            rect2.Location = new Point(rect.X, rect.Y + rect.Height / 2);
        else
            rect2.Location = new Point(rect.X + rect.Width / 2, rect.Y);

        Color col1 = Calculate_UpColor1(color);
        Color col2 = Calculate_UpColor2(color);

        Color col3 = Calculate_DownColor1(color);
        Color col4 = Calculate_DownColor2(color);

        GradientSettings2 up = new GradientSettings2(col1, col2, orientation);
        FillGradientRange(graphics, rect1, rect1, up);

        GradientSettings2 down = new GradientSettings2(col3, col4, orientation);
        FillGradientRange(graphics, rect2, rect2, down);
    }

    /// <summary>
    /// Averages each channel with fixed per-channel values and truncates the result. For example, R
    /// 100 gives 100.
    /// </summary>
    private static Color Calculate_DownColor2(Color color)
    {
        int red = (int)(((((double)101) + ((double)color.R))) / 2);
        int green = (int)(((((double)106) + ((double)color.G))) / 2);
        int blue = (int)(((((double)109) + ((double)color.B))) / 2);
        Color col = Color.FromArgb(red, green, blue);
        return col;
    }

    private static Color Calculate_DownColor1(Color color)
    {
        int red = (int)(((double)color.R) / 2);
        int green = (int)(((double)color.G) / 2);
        int blue = (int)(((double)color.B) / 2);
        Color col = Color.FromArgb(red, green, blue);
        return col;
    }

    private static Color Calculate_UpColor2(Color color)
    {
        int red = (int)(((((double)67) + ((double)color.R))) / 2);
        int green = (int)(((((double)67) + ((double)color.G))) / 2);
        int blue = (int)(((((double)67) + ((double)color.B))) / 2);
        Color col = Color.FromArgb(red, green, blue);
        return col;
    }

    /// <summary>
    /// Averages each channel with 222 and truncates, so R 100 gives 161. Averaging two in-range
    /// values keeps every channel between 0 and 255, which FromArgb requires.
    /// </summary>
    private static Color Calculate_UpColor1(Color color)
    {
        int red = (int)(((((double)222) + ((double)color.R))) / 2);
        int green = (int)(((((double)222) + ((double)color.G))) / 2);
        int blue = (int)(((((double)222) + ((double)color.B))) / 2);
        Color col = Color.FromArgb(red, green, blue);
        return col;
    }
}

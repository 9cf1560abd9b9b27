/*
 * Fills a whole rectangle with a two-color gradient through a native call and builds a two-part
 * bevel from one base color. If the native call throws after the device context is released, the
 * fallback is a solid fill on Windows CE; elsewhere a reflected routine is tried, then a solid
 * fill. Brushes come from a static table shared by all callers until DisposeBrushes empties it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Reflection;

internal sealed class GradientPainter
{
    public GradientPainter()
    {
    }

    /// <summary>
    /// Brush cache keyed by Color. GetBrush fills it and DisposeBrushes empties it.
    /// </summary>
    private static Hashtable hastable = new Hashtable();

    /// <summary>
    /// The gradient spans the whole rectangle using the settings' own start and end colors, with no
    /// interpolation.
    /// </summary>
    public static bool FillGradient(Graphics graphics, Rectangle renctangle, ThemeColors gp)
    {
        GdiNative.GdiVertex[] vertices = new GdiNative.GdiVertex[2];
        vertices[0] = new GdiNative.GdiVertex(renctangle.X, renctangle.Y, gp.GetStartColor());
        vertices[1] = new GdiNative.GdiVertex(renctangle.Right, renctangle.Bottom, gp.GetEndColor());
        GdiNative.GdiRect[] rectangles = {
                                             new GdiNative.GdiRect(0, 1)
                                         };

        // Both the success path and the catch release this handle, because the Graphics cannot be
        // drawn on until ReleaseHdc.
        IntPtr hdc = graphics.GetHdc();

        bool isDrawn = false;

        try
        {
            isDrawn = GdiNative.GradientFill(
                hdc,
                vertices,
                (uint)vertices.Length,
                rectangles,
                (uint)rectangles.Length,
                (uint)gp.GetGradientMode());
            graphics.ReleaseHdc(hdc);

        }
        catch (Exception e)
        {
            graphics.ReleaseHdc(hdc);

            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                graphics.FillRectangle(GetBrush(gp.GetStartColor()), renctangle);
                isDrawn = true;
                return isDrawn;
            }

            try
            {
                // A failure at any step, including a missing type or method, falls through to the
                // solid fill below.
                Assembly asm = Assembly.Load("Renvaren0" + GetExeVersion() + ".Renvaren.Controls.MobileDataGrid, Culture=neutral, PublicKeyToken=f7e379112e5a94d4");

                Type t = asm.GetType("Renvaren.Controls.MobileDataGrid.Filler");
                MethodInfo method = t.GetMethod("FillRectangle", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Static, null, new Type[] { typeof(Graphics), typeof(Rectangle), typeof(ThemeColors) }, null);

                method.Invoke(null, new object[] { graphics, renctangle, gp });
            }
            catch (Exception ex)
            {
                graphics.FillRectangle(GetBrush(gp.GetStartColor()), renctangle);
            }
            finally
            {
                // This runs on every fallback path, so callers see true after any exception even
                // when the reflected fill failed.
                isDrawn = true;
            }
        }

        return isDrawn;
    }

    private static string GetExeVersion()
    {
        Assembly asm = Assembly.GetExecutingAssembly();
        AssemblyName asmName = asm.GetName();
        return asmName.Version.ToString();
    }

    /// <summary>
    /// Creates a SolidBrush for a color on its first request and reuses that brush afterwards.
    /// </summary>
    private static Brush GetBrush(Color color)
    {
        if (hastable[color] == null)
        {
            hastable[color] = new SolidBrush(color);

        }

        return hastable[color] as SolidBrush;
    }

    /// <summary>
    /// Disposes each cached brush and clears the table. Because the table is static, this empties
    /// the cache for every caller, and later GetBrush calls create new brushes.
    /// </summary>
    public void DisposeBrushes()
    {
        if (hastable != null)
        {
            foreach (SolidBrush br in hastable.Values)
            {
                // Release resources from brush
                br.Dispose();
            }
            hastable.Clear();
        }
    }

    /// <summary>
    /// Paints the top half of rect from a light tint to a darker one, and the bottom half from
    /// color halved to color averaged with fixed values. A height of 21 gives halves of height 10,
    /// at Y and at Y + 10.
    /// </summary>
    public static void DrawBevel(Graphics graphics, Color color, Rectangle rect)
    {
        Rectangle rect1 = rect;
        rect1.Height = rect.Height / 2;

        Rectangle rect2 = rect1;
        rect2.Location = new Point(rect.X, rect.Y + rect.Height / 2);

        Color col1 = Calculate_UpColor1(color);
        Color col2 = Calculate_UpColor2(color);

        Color col3 = Calculate_DownColor1(color);
        Color col4 = Calculate_DownColor2(color);

        ThemeColors up = new ThemeColors(col1, col2, FillMode.Vertical);
        FillGradient(graphics, rect1, up);

        ThemeColors down = new ThemeColors(col3, col4, FillMode.Vertical);
        FillGradient(graphics, rect2, down);
    }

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

    private static Color Calculate_UpColor1(Color color)
    {
        int red = (int)(((((double)222) + ((double)color.R))) / 2);
        int green = (int)(((((double)222) + ((double)color.G))) / 2);
        int blue = (int)(((((double)222) + ((double)color.B))) / 2);
        Color col = Color.FromArgb(red, green, blue);
        return col;
    }

    /// <summary>
    /// Moves each channel halfway toward 255 with truncation, so R 100 becomes 177. Alpha is
    /// dropped.
    /// </summary>
    internal static Color LightenColor(Color backColor)
    {
        int red = (int)(((((double)255) + ((double)backColor.R))) / 2);
        int green = (int)(((((double)255) + ((double)backColor.G))) / 2);
        int blue = (int)(((((double)255) + ((double)backColor.B))) / 2);
        Color col = Color.FromArgb(red, green, blue);
        return col;
    }

    /// <summary>
    /// Halves each channel with truncation, so white becomes 127, 127, 127.
    /// </summary>
    internal static Color HalveColor(Color backColor)
    {
        int red = (int)(((double)backColor.R) / 2);
        int green = (int)(((double)backColor.G) / 2);
        int blue = (int)(((double)backColor.B) / 2);
        Color col = Color.FromArgb(red, green, blue);
        return col;
    }
}

using System;
using System.Drawing;
using System.Collections;
using System.Reflection;

/// <summary>
/// Fills rectangles with a native gradient and falls back to a solid fill in the start colour.
/// </summary>
internal sealed class GradientRenderer2
{
	public GradientRenderer2()
	{
	}

	/// <summary>
	/// Caches our colors
	/// </summary>
	private static Hashtable BrushCache = new Hashtable();

	/// <summary>
	/// This is a wrapper that will attempt to utilize CoreDLL's GradientFill.  If GradientFill fails, it will
	/// use a helper assembly or Fill Rectangle.
	/// </summary>
	/// <param name="g"></param>
	/// <param name="rect"></param>
	/// <param name="rs"></param>
	/// <returns></returns>
	public static bool TryGradientFill( Graphics g, Rectangle rect, GradientSpec rs )
	{
		// Two vertices give the top-left corner with the start colour and the bottom-right corner
		// with the end colour.
		NativeGdi.Vertex [] vertices = new NativeGdi.Vertex[2];
		vertices[0] = new NativeGdi.Vertex( rect.X, rect.Y, rs.GetStartColor() );
		vertices[1] = new NativeGdi.Vertex( rect.Right, rect.Bottom, rs.GetEndColor() );

		// gradient triangles.
		NativeGdi.Triangle [] triangles = new NativeGdi.Triangle[1];
		triangles[0] = new NativeGdi.Triangle( (uint)0, (uint)1 );
	
		IntPtr hdc = g.GetHdc();
		bool ret = false;
	
		try
		{
			// The mode enum value is passed straight through as the native fill mode, so FillMode
			// values must match the native constants.
			ret = NativeGdi.GradientFill( hdc, vertices, (uint)vertices.Length, triangles, (uint)triangles.Length, (uint)rs.GetMode() ); 
			g.ReleaseHdc( hdc );				
		}
		catch( Exception )
		{
			// The device context must be released before any managed drawing on g, or
			// FillRectangle fails while the HDC is held.
			g.ReleaseHdc( hdc );

			if( System.Environment.OSVersion.Platform == PlatformID.WinCE )
			{
				// Well this is what we're forced to use for now.
				g.FillRectangle( GetBrush( rs.GetStartColor() ), rect );
				ret = true;
			}
			else
			{
				try
				{
					try
					{
						// The helper assembly name includes this assembly's version, so the helper
						// must be built with the same version number.
						Assembly generator = Assembly.Load( ResourceStrings.GetString( 410356159 ) + AssemblyVersion() + ResourceStrings.GetString( 410346627 ) );
						Type type = generator.GetType( ResourceStrings.GetString( 410356098 ) );
						Type[] paramTypes = new Type[] { typeof(Graphics), typeof(Rectangle), typeof(GradientSpec) };
						MethodInfo gradientFill = type.GetMethod( ResourceStrings.GetString( 410347288 ), BindingFlags.Public | BindingFlags.Static, null, paramTypes, null );
						object [] args = new object[] { g, rect, rs };
						gradientFill.Invoke( null, args );
					}
					catch( Exception )
					{
						g.FillRectangle( GetBrush( rs.GetStartColor() ), rect );
					}
				}
				finally
				{
					// Every fallback path reports success, so false is returned only when the
					// native call itself returns false.
					ret = true;
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Get's this assembly's version
	/// </summary>
	/// <returns>version string</returns>
	private static string AssemblyVersion()
	{
		Assembly self = Assembly.GetExecutingAssembly();
		
		AssemblyName selfAsmName = self.GetName();
		Version selfAsmVersion = selfAsmName.Version;

		return selfAsmVersion.ToString();
	}

	/// <summary>
	/// Gets a cached brush for a color
	/// </summary>
	/// <param name="color"></param>
	/// <returns></returns>
	private static Brush GetBrush( Color color )
	{
		// Create if neccessary
		if( GradientRenderer2.BrushCache[color] == null )
		{
			// One brush per distinct Color is kept for the life of the cache and disposed only in
			// ClearBrushCache.
			GradientRenderer2.BrushCache[color] = new SolidBrush( color );
		}

		// Get from cache
		return GradientRenderer2.BrushCache[color] as SolidBrush;

	}

	/// <summary>
	/// Clean up our cache
	/// </summary>
	public void ClearBrushCache()
	{
		if( GradientRenderer2.BrushCache != null )
		{
			foreach( SolidBrush sb in GradientRenderer2.BrushCache.Values )
				sb.Dispose();

			GradientRenderer2.BrushCache.Clear();
			// The static cache is replaced with an empty one here, and it is shared by all
			// instances.
			GradientRenderer2.BrushCache = new Hashtable();
		}
	}		

	/// <summary>
	/// Draw a pretty fade gradient for the calendar header
	/// </summary>
	/// <param name="g"></param>
	/// <param name="color"></param>
	/// <param name="rect"></param>
	public static void DrawTwoToneRect( Graphics g, Color color, Rectangle rect )
	{
		// The top half gets the rounded-down height and the bottom half gets the rest, e.g. height
		// 11 gives 5 on top and 6 below, so no row is missed.
		Rectangle newHalf = rect;
		newHalf.Height /= 2;

		Rectangle oldHalf = new Rectangle();
		oldHalf.Location = new Point( rect.X, rect.Y + newHalf.Height );
		oldHalf.Width = rect.Width;
		oldHalf.Height = rect.Height - newHalf.Height;

		// Light to mid grey on top, then dark to mid-dark below, each blended with the base
		// colour.
		Color col1 = GradientRenderer2.GetLightColor( color );
		Color col2 = GradientRenderer2.GetMidColor2( color );
		Color col3 = GradientRenderer2.GetMidColor( color );
		Color col4 = GradientRenderer2.GetMoreMidColor2( color );
			
		GradientSpec rs = new GradientSpec( col1, col2, FillMode.Vertical );
		GradientRenderer2.TryGradientFill( g, newHalf, rs );

		GradientSpec rs2 = new GradientSpec( col3, col4, FillMode.Vertical );
		GradientRenderer2.TryGradientFill( g, oldHalf, rs2 );
	}

	private static Color GetMoreMidColor2( Color color )
	{
		// Averages each channel with a fixed grey level, e.g. R 200 gives (101+200)/2 = 150. The
		// result never exceeds 255, so FromArgb never throws.
		int newR = (int)((101+color.R)/2);
		int newG = (int)((106+color.G)/2);
		int newB = (int)((109+color.B)/2);

		Color newColor = Color.FromArgb( newR, newG, newB );
		return newColor;
	}

	private static Color GetMidColor( Color color )
	{
		// Halves each channel, e.g. 200 becomes 100. Alpha is dropped and comes out opaque.
		int newR = (int)(color.R/2);
		int newG = (int)(color.G/2);
		int newB = (int)(color.B/2);

		Color newColor = Color.FromArgb( newR, newG, newB );
		return newColor;
	}

	private static Color GetMidColor2( Color color )
	{
		int newR = (int)((67+color.R)/2);
		int newG = (int)((67+color.G)/2);
		int newB = (int)((67+color.B)/2);

		Color newColor = Color.FromArgb( newR, newG, newB );
		return newColor;
	}

	private static Color GetLightColor( Color color )
	{
		// Averages with 222, e.g. R 100 gives 161.
		int newR = (int)((222+color.R)/2);
		int newG = (int)((222+color.G)/2);
		int newB = (int)((222+color.B)/2);

		Color newColor = Color.FromArgb( newR, newG, newB );
		return newColor;
	}

	/// <summary>
	/// Get the Lighter color based on our color
	/// </summary>
	/// <param name="color"></param>
	/// <returns></returns>
	internal static Color MakePaleTint( Color color )
	{
		// Averages with white, e.g. 0 gives 127 and 255 stays 255.
		int newR = (int)((255+color.R)/2);
		int newG = (int)((255+color.G)/2);
		int newB = (int)((255+color.B)/2);

		Color newColor = Color.FromArgb( newR, newG, newB );
		return newColor;
	}

	/// <summary>
	/// Darken our color
	/// </summary>
	/// <param name="color"></param>
	/// <returns></returns>
	internal static Color MakeDeepShade( Color color )
	{
		// Halves each channel, giving the same result as GetMidColor.
		int newR = (int)(color.R/2);
		int newG = (int)(color.G/2);
		int newB = (int)(color.B/2);

		Color newColor = Color.FromArgb( newR, newG, newB );
		return newColor;
	}
}

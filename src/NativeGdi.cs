using System;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// Used for rapid gradient filling of a Graphics rectangle
/// </summary>
internal sealed class NativeGdi
{
	/// <summary>
	/// Binds to coredll, which exists only on Windows CE. On other platforms the call throws and
	/// TryGradientFill uses its fallback.
	/// </summary>
	[DllImport("coredll.dll", EntryPoint = "GradientFill", SetLastError = true)]
	public static extern bool GradientFill( IntPtr hdc, Vertex[] vertices, uint vertexCount, Triangle[] meshes, uint meshCount, uint mode );

	public NativeGdi()
	{
	}

	/// <summary>
	/// The TRIVERTEX structure contains color and position information for
	/// one endpoint of a rectangle or triangle GRADIENT_FILL.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Vertex
	{
		public int X;
		public int Y;
		public ushort Red;
		public ushort Green;
		public ushort Blue;
		public ushort Alpha;

		/// <summary>
		/// instantiate the struct
		/// </summary>
		/// <param name="x">x position</param>
		/// <param name="y">y position</param>
		/// <param name="clr">color</param>
		public Vertex( int x, int y, Color clr ) :
			this( x, y, (ushort)clr.R, (ushort)clr.G, (ushort)clr.B, (ushort)clr.A )
		{
		}
	
		/// <summary>
		/// instantiate the struct
		/// </summary>
		/// <param name="x">x position</param>
		/// <param name="y">y position</param>
		/// <param name="red">Red</param>
		/// <param name="green">Green</param>
		/// <param name="blue">Blue</param>
		/// <param name="alpha">Alpha</param>
		public Vertex( int x, int y, ushort red, ushort green,
			ushort blue, ushort alpha )
		{
			this.X = x;
			this.Y = y;
			// Native channels are 16 bits with the colour in the high byte, so each 8-bit value is
			// shifted left by 8, e.g. 0xFF becomes 0xFF00.
			this.Red = (ushort)(red << 8);
			this.Green = (ushort)(green << 8);
			this.Blue = (ushort)(blue << 8);
			this.Alpha = (ushort)(alpha << 8);
		}
	}

	/// <summary>
	/// The GRADIENT_RECT style structure holding the indices
	/// of the two vertices that bound the rectangle.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Triangle
	{
		/// <summary>
		/// Vertex 1
		/// </summary>
		public uint Vertex1;
		/// <summary>
		/// Vertex 2
		/// </summary>
		public uint Vertex2;

		public Triangle(uint Vertex1, uint Vertex2)
		{
			this.Vertex1 = Vertex1;
			this.Vertex2 = Vertex2;
		}
	};
}

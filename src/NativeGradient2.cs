/*
 * Declares the GradientFill call imported from coredll.dll, plus the vertex and rectangle layouts
 * it takes. The rectangles refer to vertices by their index in the vertex array.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

internal sealed class NativeGradient2 {
	/// <summary>
	/// SetLastError lets a caller read the Win32 error code through Marshal.GetLastWin32Error after
	/// a false return.
	/// </summary>
	[DllImport("coredll.dll", EntryPoint = "GradientFill", SetLastError = true)]
	public static extern bool GradientFill(IntPtr hdc, GradientVertex[] vertices, uint vertexCount, GradientRect[] rects, uint rectCount, uint mode);

	public struct GradientVertex {
		public int X;
		public int Y;
		public ushort Red;
		public ushort Green;
		public ushort Blue;
		public ushort Alpha;

		public GradientVertex(int x, int y, Color color) : this(x, y, (ushort)color.R, (ushort)color.G, (ushort)color.B, (ushort)color.A) { }
		public GradientVertex(int x, int y, ushort red, ushort green, ushort blue, ushort alpha) {
            // Moves each 8-bit channel into the high byte of its 16-bit field, so 255 becomes
            // 65280 (0xFF00).
            X = x; Y = y; Red = (ushort)(red << 8); Green = (ushort)(green << 8); Blue = (ushort)(blue << 8); Alpha = (ushort)(alpha << 8);
        }
	}

	public struct GradientRect {
		/// <summary>
		/// Index into the vertex array, not a coordinate.
		/// </summary>
		public uint UpperLeft;
		public uint LowerRight;

		public GradientRect(uint upperLeft, uint lowerRight) { UpperLeft = upperLeft; LowerRight = lowerRight; }
	}
}

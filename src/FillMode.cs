/// <summary>
/// Direction of a GradientSpec or ThemeColors fill. The value is passed to GradientFill as its mode, so it
/// matches the native constants: 0 fills left to right, 1 top to bottom.
/// </summary>
internal enum FillMode
{
	Horizontal = 0,
	Vertical = 1
}

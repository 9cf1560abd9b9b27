/// <summary>
/// Direction of a ThemeColors gradient; the value is GradientFill's mode (1 = top to bottom).
/// </summary>
internal enum GradientMode
{
	Vertical = 1
}

/// <summary>
/// Which colour a list cell asks for: its own back or fore colour (inherited from the row when
/// unset) or one of the 3D border shades.
/// </summary>
public enum ColorRole
{
	Back,
	Fore,
	Shadow,
	Light,
	DarkShadow
}

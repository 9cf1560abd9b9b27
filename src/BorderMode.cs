/// <summary>
/// Border a list cell draws around itself: none, a flat line, or a sunken or raised 3D edge.
/// </summary>
public enum BorderMode
{
	None,
	Single,
	Sunken,
	Raised
}

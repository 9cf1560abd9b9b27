/// <summary>
/// How a CellBinding finds a cell's value: a literal value, a row column by number, or a row
/// column by name. None and Computed bind nothing.
/// </summary>
public enum BindingKind
{
	None,
	Literal,
	Integer,
	Identifier,
	Computed
}

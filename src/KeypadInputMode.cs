/// <summary>
/// Kind of input a keypad page gives.
/// </summary>
internal enum KeypadInputMode
{
	Numeric
}

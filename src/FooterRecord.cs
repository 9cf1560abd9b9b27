/// <summary>
/// Four integer edge values: Left, Top, Right and Bottom.
/// </summary>
public struct FooterRecord
{
	public int Left;
	
	public int Top;
	
	public int Right;
	
	public int Bottom;	
}

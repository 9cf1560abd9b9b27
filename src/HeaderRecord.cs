/// <summary>
/// Pairs a HeaderOrigin with integer X and Y coordinates.
/// </summary>
public struct HeaderRecord
{
	public HeaderOrigin Origin;
	
	public int X;
	
	public int Y;		
}

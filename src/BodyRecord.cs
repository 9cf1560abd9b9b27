/// <summary>
/// Six integer fields: four edges, then Width and Height.
/// </summary>
public struct BodyRecord
{
	public int Left; 
	public int Top; 
	public int Right; 
	public int Bottom; 
	public int Width; 
	public int Height; 
}

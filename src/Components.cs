/// <summary>
/// Bundles five part values, Primary through Fallback, into one struct.
/// </summary>
public struct Components
{
	public PrimaryPart Primary;
	public SecondaryPart Secondary;
	public TertiaryPart Tertiary;
	public QuaternaryPart Quaternary;
	public FallbackPart Fallback;
}

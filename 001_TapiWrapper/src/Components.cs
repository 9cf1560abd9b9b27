/// <summary>
/// Value type; default(Components) leaves all five fields at their types' defaults.
/// </summary>
public struct Components
{
	public sn Primary;
	public sm Secondary;
	public so Tertiary;
	public sp Quaternary;
	public ub Fallback;
}

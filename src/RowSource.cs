/// <summary>
/// The field layout of list rows: how many fields a row has and which index a field name has. The
/// default layout has no named fields, so rows are read by index.
/// </summary>
public class RowSource
{
	private static RowSource defaultSource = new RowSource();

	public static RowSource Default()
	{
		return defaultSource;
	}

	public virtual int GetFieldCount()
	{
		return 0;
	}

	/// <summary>
	/// -1 for a name the layout does not know.
	/// </summary>
	public virtual int GetFieldIndex(string name)
	{
		return -1;
	}
}

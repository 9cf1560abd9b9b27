public sealed partial class WindowUtilities
{
	private partial struct InputMethodEntry
	{
		public string GetClsid()
		{
			return clsid;
		}
	}
}

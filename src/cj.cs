// Stand-in for this part's hidden-string lookup, whose encrypted data is not in the repo:
// it returns "" for every key (see README).
internal static class cj
{
	internal static string alt(int key)
	{
		return string.Empty;
	}
}

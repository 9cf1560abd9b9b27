/*
 * One shared static string-to-integer map, which stays null until assigned.
 */
using System.Collections.Generic;

internal sealed class TagCache
{
	internal static Dictionary<string, int> Entries;
}

/*
 * Two shared static string-to-integer maps, both null until assigned.
 */
using System.Collections.Generic;

internal sealed class NameTables
{
	internal static Dictionary<string, int> ForwardIndex;

	internal static Dictionary<string, int> ReverseIndex;
}

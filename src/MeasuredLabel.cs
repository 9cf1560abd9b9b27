using System;
using System.Drawing;

/// <summary>
/// A date text whose pattern and rendered size are worked out once.
/// </summary>
internal sealed class MeasuredLabel
{
	#region Fields

	public string Pattern;
	public Size TextSize;
	public bool HasFormat;
	public string Formatted;

	private static readonly int[] formatSpecifierIds = new int[]
	{
		410352716, 410352692, 410352700, 410352708,
		410352724, 410352732, 410352676, 410352684
	};

	#endregion

	public MeasuredLabel(Graphics graphics, DateTime date, string pattern, Font font)
	{
		// HasFormat has to be set before NormalizePattern runs, because that method reads it.
		HasFormat = ContainsFormatSpecifier(pattern);
		Pattern = NormalizePattern(pattern);
		// The size is measured from the same text that is stored in Formatted.
		TextSize = graphics.MeasureString(Format(date), font).ToSize();
		Formatted = Format(date);
	}

	/// <summary>
	/// Formats the date with the pattern, or returns the pattern as plain text
	/// </summary>
	private string Format(DateTime date)
	{
		if (!HasFormat)
			return Pattern;

		return date.ToString(Pattern).Trim();
	}

	/// <summary>
	/// A pattern starting with the 0xFF marker is literal text
	/// </summary>
	private bool ContainsFormatSpecifier(string pattern)
	{
		if (pattern.Length > 0 && pattern[0] == '\u00ff')
			return false;

		foreach (int id in formatSpecifierIds)
		{
			if (pattern.IndexOf(ResourceStrings.GetString(id)) >= 0)
				return true;
		}

		return false;
	}

	private string NormalizePattern(string pattern)
	{
		// DateTime.ToString reads a one-character pattern as a standard format, so a prefix is
		// added to make it a custom one.
		if (pattern.Length == 1 && HasFormat)
			return ResourceStrings.GetString(410326544) + pattern;

		// The marker is stripped only when it is on both ends.
		if (pattern.Length > 0 && pattern[0] == '\u00ff' && pattern[pattern.Length - 1] == '\u00ff')
			return pattern.Substring(1, pattern.Length - 2);

		return pattern;
	}
}

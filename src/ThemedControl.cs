using System.Windows.Forms;

/// <summary>
/// Base of TransparentLabel: a control whose text is drawn while _textVisible is set.
/// </summary>
internal class ThemedControl : Control
{
	protected bool _textVisible = true;
}

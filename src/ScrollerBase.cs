/*
 * Contract for receivers of a ScrollableView and mouse down, up and move events.
 */
using System.Windows.Forms;

internal interface ScrollerBase
{
	void HandleMouse(ScrollableView arg);
	void HandleMouseDown(MouseEventArgs arg);
	void HandleMouseUp(MouseEventArgs arg);
	void HandleMouseMove(MouseEventArgs arg);
}

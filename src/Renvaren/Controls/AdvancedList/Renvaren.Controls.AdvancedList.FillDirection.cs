/*
 * Public fill directions for this namespace: Horizontal is 0, Vertical is 1.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Forms;

namespace Renvaren.Controls.AdvancedList
{
	public enum FillDirection
	{
		Horizontal = 0,
		Vertical = 1
	}
}

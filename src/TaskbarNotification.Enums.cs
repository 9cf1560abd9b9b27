internal sealed partial class StateEventArgs
{
	internal enum StateKind
	{
		Active
	}
}

internal sealed partial class WndProcHook
{
	/// <summary>
	/// SetWindowLong index: GWL_WNDPROC.
	/// </summary>
	internal enum WindowLongIndex
	{
		WndProc = -4
	}

	/// <summary>
	/// Mode of the HTC navigation wheel. Gesture makes the wheel send its rotation as message
	/// WM_USER+200. The code does not show the HTC value; 4 is taken as the gesture mode.
	/// </summary>
	internal enum NavMode
	{
		Gesture = 4
	}
}

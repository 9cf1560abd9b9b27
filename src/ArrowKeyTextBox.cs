/*
 * A text box that, on Windows CE, subclasses its native window so the Up and Down keys reach the
 * managed key handlers instead of the native edit control, where in multiline mode they move the
 * caret to the start or end of the text. It keeps its own preferred height apart from Height and
 * pushes each size change straight to the native window and, when it differs from the managed
 * parent's handle, to the native parent as well.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
internal sealed class ArrowKeyTextBox : TextBox
{
	private NativeMethods2.MessageHandler windowProc;

	private IntPtr newWindowProc = IntPtr.Zero;

	private IntPtr oldWindowProc = IntPtr.Zero;

	private GCHandle windowProcHandle;

	private int preferredHeight = 21;

	private Keys lastKey;

	internal ArrowKeyTextBox()
	{
		preferredHeight = base.Height;
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		if (Environment.OSVersion.Platform == PlatformID.WinCE)
		{
			// The delegate is created once and kept in a field so the function pointer handed to
			// native code stays reachable across handle re-creation.
			if (newWindowProc == IntPtr.Zero)
			{
				windowProc = HandleWindowMessage;
				newWindowProc = Marshal.GetFunctionPointerForDelegate(windowProc);
			}
			if (!windowProcHandle.IsAllocated)
			{
				windowProcHandle = GCHandle.Alloc(windowProc, GCHandleType.Pinned);
			}
			// Index -4 replaces the window procedure; the previous one is kept so unhandled
			// messages can be forwarded and it can be restored on destroy.
			oldWindowProc = NativeMethods2.SetWindowLong(base.Handle, -4, newWindowProc);
			ApplyNativeSize(GetWidth(), GetHeight());
		}
		base.OnHandleCreated(e);
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

	public override string Text
	{
		get
		{
			return base.Text;
		}
		set
		{
			if (value == null)
			{
				value = string.Empty;
			}
			if (value != base.Text)
			{
				// A caret sitting at the end stays at the end: with "ab" and the caret at 2,
				// setting "abc" moves it to 3.
				bool caretAtEnd = false;
				if (base.SelectionStart == base.Text.Length)
				{
					caretAtEnd = true;
				}
				base.Text = value;
				if (caretAtEnd && value != null)
				{
					base.SelectionStart = value.Length;
				}
			}
		}
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (Multiline && NativeMethods2.IsWindowsCE())
		{
			if (e.KeyCode == Keys.Up)
			{
				base.SelectionStart = 0;
			}
			else if (e.KeyCode == Keys.Down)
			{
				base.SelectionStart = base.Text.Length;
			}
		}
		base.OnKeyDown(e);
	}

	protected override void OnLostFocus(EventArgs e)
	{
		// A lost-focus that follows Left, Right or Return on a multiline CE box is swallowed once
		// and the remembered key cleared.
		if (Multiline && NativeMethods2.IsWindowsCE() && (lastKey == Keys.Left || lastKey == Keys.Right || lastKey == Keys.Return))
		{
			lastKey = Keys.None;
		}
		else
		{
			base.OnLostFocus(e);
		}
	}

	protected int HandleWindowMessage(IntPtr hWnd, int message, int wParam, int lParam)
	{
		// On WM_DESTROY the original procedure is put back and the pinned handle freed before the
		// message is forwarded.
		if (message == 2)
		{
			NativeMethods2.SetWindowLong(base.Handle, -4, oldWindowProc);
			if (windowProcHandle.IsAllocated)
			{
				windowProcHandle.Free();
			}
		}
		if (message == 256 || message == 257)
		{
			if (NativeMethods2.IsWindowsCE())
			{
				if (message == 256)
				{
					lastKey = (Keys)wParam;
				}
				// Down (40) and Up (38) return 1 without reaching the native edit, so only
				// OnKeyDown and OnKeyUp act on them.
				if (wParam == 40 || wParam == 38)
				{
					if (message == 256)
					{
						OnKeyDown(new KeyEventArgs((Keys)wParam));
					}
					else if (message == 257)
					{
						OnKeyUp(new KeyEventArgs((Keys)wParam));
					}
					return 1;
				}
			}
		}
		else if (message == 5)
		{
			OnResize(new EventArgs());
		}
		return NativeMethods2.CallWindowProc(oldWindowProc, hWnd, message, wParam, lParam);
	}

	public bool FocusAndScroll()
	{
		bool result = Focus();
		ScrollToCaret();
		return result;
	}

	public BorderStyle GetBorderStyle()
	{
		if (NativeMethods2.IsWindowsCE())
		{
			return BorderStyle.FixedSingle;
		}
		return base.BorderStyle;
	}

	public void SetBorderStyle(BorderStyle style)
	{
		base.BorderStyle = style;
	}

	public int GetHeight()
	{
		return preferredHeight;
	}

	public void SetHeight(int value)
	{
		if (preferredHeight != value)
		{
			preferredHeight = value;
			ApplyNativeSize(GetWidth(), value);
		}
	}

	public int GetWidth()
	{
		return Width;
	}

	public void SetWidth(int value)
	{
		if (Width != value)
		{
			Width = value;
			ApplyNativeSize(value, GetHeight());
		}
	}

	public Size GetSize()
	{
		return new Size(GetWidth(), GetHeight());
	}

	public void SetSize(Size size)
	{
		Width = size.Width;
		preferredHeight = size.Height;
		ApplyNativeSize(size.Width, size.Height);
	}

	public Rectangle GetBounds()
	{
		return new Rectangle(Left, Top, GetWidth(), GetHeight());
	}

	public void SetBounds(Rectangle bounds)
	{
		Location = bounds.Location;
		SetSize(bounds.Size);
	}

	private void ApplyNativeSize(int width, int height)
	{
		try
		{
			// Flags 6 keep position and z-order so only the size changes; if any native call
			// throws, the managed Size is set instead.
			NativeMethods2.SetWindowPos(Handle, IntPtr.Zero, 0, 0, width, height, 6);
			IntPtr parentHandle = NativeMethods2.GetParent(Handle);
			if (Parent != null && parentHandle != Parent.Handle)
			{
				NativeMethods2.SetWindowPos(parentHandle, IntPtr.Zero, 0, 0, width, height, 6);
			}
		}
		catch
		{
			Size = new Size(width, height);
		}
	}
}

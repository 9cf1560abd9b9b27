using System;
using System.Runtime.InteropServices;

namespace TapiWrapper
{
	/// <summary>
	/// The LINEINITIALIZEEXPARAMS lineInitializeEx reads: messages come through lineGetMessage
	/// (LINEINITIALIZEEXOPTION_USEEVENT) with the given event.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class LINEINITIALIZEEXPARAMS
	{
		public int dwTotalSize;
		public int dwNeededSize;
		public int dwUsedSize;
		public int dwOptions = 2;
		public IntPtr hEvent;
		public int dwCompletionKey;

		public LINEINITIALIZEEXPARAMS(IntPtr hEvent)
		{
			this.hEvent = hEvent;
			dwTotalSize = Marshal.SizeOf(typeof(LINEINITIALIZEEXPARAMS));
		}
	}

	/// <summary>
	/// A LINECALLPARAMS buffer; Alloc writes the device-specific part's size @104 and offset @108.
	/// </summary>
	public class LINECALLPARAMS : ByteBuffer
	{
		public int dwDevSpecificSize;
		public int dwDevSpecificOffset;

		public LINECALLPARAMS(int totalSize) : base(totalSize)
		{
		}

		public override void Alloc()
		{
			base.Alloc();
			BitConverter.GetBytes(dwDevSpecificSize).CopyTo(buffer, 104);
			BitConverter.GetBytes(dwDevSpecificOffset).CopyTo(buffer, 108);
		}
	}
}

using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace TapiWrapper
{
	/// <summary>
	/// The <see cref="LINECALLPARAMSDEVSPECIFIC"/> holds device specific information when placing
	/// an outgoing call.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct LINECALLPARAMSDEVSPECIFIC 
	{
		/// <summary>
		/// The enum field marshals as its 32-bit underlying int, making the struct four bytes.
		/// </summary>
		public TapiWrapper.CALLER_ID_OPTIONS  cidoOptions;                 // caller ID options
	}
}

/*
 * Four 32-bit dialing values: pause, speed, digit duration and dial-tone wait. Sequential layout
 * keeps this field order when marshaled.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;


namespace TapiWrapper
{
	[StructLayout(LayoutKind.Sequential)]
	public struct LINEDIALPARAMS 
	{
		public Int32 dwDialPause;
		public Int32 dwDialSpeed;
		public Int32 dwDigitDuration;
		public Int32 dwWaitForDialtone;
	}
}

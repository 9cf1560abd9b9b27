/*
 * Static P/Invoke declarations for TAPI line functions in coredll, plus three cellular calls in
 * cellcore. Each returns the native result code as an int, and callers must check it themselves.
 * Handles for the line application, the line and calls flow from initialize, open and make-call
 * into the other calls. Byte-array parameters are buffers the caller allocates, which the native
 * side fills.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native TAPI entry points.
/// </summary>
public sealed class LineApi
{
	/// <summary>
	/// Changes whether the application owns or only monitors the call identified by hCall.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineSetCallPrivilege")]
	public static extern int LineSetCallPrivilege(IntPtr hCall, CallPrivilege privilege);

	/// <summary>
	/// apiVersion is passed by ref: the highest version the caller supports goes in, and the
	/// version in use comes back. numDevs returns how many line devices exist.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineInitializeEx")]
	public static extern int LineInitializeEx(out IntPtr lineApp, IntPtr instance, IntPtr callback, string appName, out int numDevs, ref int apiVersion, TapiWrapper.LINEINITIALIZEEXPARAMS initParams);

	/// <summary>
	/// This overload marshals a managed LINECALLPARAMS structure for the open request.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineOpen")]
	public static extern int LineOpen(IntPtr lineApp, int deviceId, out IntPtr hLine, int apiVersion, int extVersion, IntPtr callbackInstance, LineCallback privileges, TapiWrapper.LINEMEDIAMODE mediaModes, TapiWrapper.LINECALLPARAMS callParams);

	/// <summary>
	/// This overload takes the call parameters as a raw pointer, so a caller can pass IntPtr.Zero
	/// instead of building a structure.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineOpen")]
	public static extern int LineOpen(IntPtr lineApp, int deviceId, out IntPtr hLine, int apiVersion, int extVersion, IntPtr callbackInstance, LineCallback privileges, TapiWrapper.LINEMEDIAMODE mediaModes, IntPtr callParams);

	[DllImport("coredll", EntryPoint = "lineClose")]
	public static extern int LineClose(IntPtr hLine);

	/// <summary>
	/// TAPI structures such as LINECALLINFO begin with a total-size field that the caller must fill
	/// in before the call. The same holds for the other byte-array buffers below.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineGetCallInfo")]
	public static extern int LineGetCallInfo(IntPtr hCall, byte[] callInfo);

	/// <summary>
	/// Frees the call handle. A call should be dropped before its handle is deallocated.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineDeallocateCall")]
	public static extern int LineDeallocateCall(IntPtr hCall);

	/// <summary>
	/// Blocks for up to timeout milliseconds waiting for the next TAPI event for this line
	/// application.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineGetMessage")]
	public static extern int LineGetMessage(IntPtr lineApp, out LineMessage message, int timeout);

	[DllImport("coredll", EntryPoint = "lineShutdown")]
	public static extern int LineShutdown(IntPtr lineApp);

	/// <summary>
	/// Agrees on an API version within the given low–high range for one device. The result must be
	/// passed to the later open and caps calls.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineNegotiateAPIVersion")]
	public static extern int LineNegotiateAPIVersion(IntPtr lineApp, int deviceId, int apiLowVersion, int apiHighVersion, out int apiVersion, out ApiVersion extensionId);

	[DllImport("coredll", EntryPoint = "lineGetDevCaps")]
	public static extern int LineGetDevCaps(IntPtr lineApp, int deviceId, int apiVersion, int extVersion, byte[] lineDevCaps);

	[DllImport("coredll", EntryPoint = "lineMonitorDigits")]
	public static extern int LineMonitorDigits(IntPtr hCall, MonitorDigitsParams digitModes);

	/// <summary>
	/// Takes a device ID, not an open line handle, so it can be called before lineOpen.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineGetDevConfig")]
	public static extern int LineGetDevConfig(int deviceId, byte[] deviceConfig, string deviceClass);

	/// <summary>
	/// The call parameters go in as a raw byte buffer, laid out like LINECALLPARAMS.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineMakeCall")]
	public static extern int LineMakeCall(IntPtr hLine, out IntPtr hCall, string destAddress, int countryCode, byte[] callParams);

	[DllImport("coredll", EntryPoint = "lineHold")]
	public static extern int LineHold(IntPtr hCall);

	[DllImport("coredll", EntryPoint = "lineGetCallStatus")]
	public static extern int LineGetCallStatus(IntPtr hCall, byte[] callStatus);

	/// <summary>
	/// The user-user information string and its size are sent along with the drop.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineDrop")]
	public static extern int LineDrop(IntPtr hCall, string userUserInfo, int size);

	[DllImport("coredll", EntryPoint = "lineAnswer")]
	public static extern int LineAnswer(IntPtr hCall, string userUserInfo, int size);

	/// <summary>
	/// The deviceClass string selects which kind of ID is returned in the deviceId buffer.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineGetID")]
	public static extern int LineGetID(IntPtr hLine, int addressId, IntPtr hCall, DeviceClass select, byte[] deviceId, string deviceClass);

	[DllImport("coredll", EntryPoint = "lineGetLineDevStatus")]
	public static extern int LineGetLineDevStatus(IntPtr hLine, byte[] lineDevStatus);

	/// <summary>
	/// Fills callList with the handles of calls on the line or address that select picks.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineGetNewCalls")]
	public static extern int LineGetNewCalls(IntPtr hLine, int addressId, DeviceClass select, byte[] callList);

	[DllImport("coredll", EntryPoint = "lineGetAddressID")]
	public static extern int LineGetAddressID(IntPtr hLine, out int addressId, TapiWrapper.LINEADDRESSMODE addressMode, string address, int size);

	[DllImport("coredll", EntryPoint = "lineGetAddressCaps")]
	public static extern int LineGetAddressCaps(IntPtr lineApp, int deviceId, int addressId, int apiVersion, int extVersion, byte[] addressCaps);

	[DllImport("coredll", EntryPoint = "lineGetAddressStatus")]
	public static extern int LineGetAddressStatus(IntPtr hLine, int addressId, byte[] addressStatus);

	/// <summary>
	/// The two flag sets decide which line and address state changes produce messages through
	/// LineGetMessage.
	/// </summary>
	[DllImport("coredll", EntryPoint = "lineSetStatusMessages")]
	public static extern int LineSetStatusMessages(IntPtr hLine, DeviceStateFlags lineStates, AddressStateFlags addressStates);

	/// <summary>
	/// The equipment state and GPRS class calls come from cellcore, while the other entry points
	/// come from coredll.
	/// </summary>
	[DllImport("cellcore", EntryPoint = "lineSetEquipmentState")]
	public static extern int LineSetEquipmentState(IntPtr hLine, EquipmentState state);

	/// <summary>
	/// Returns both the current state and an information value in out parameters.
	/// </summary>
	[DllImport("cellcore", EntryPoint = "lineGetEquipmentState")]
	public static extern int LineGetEquipmentState(IntPtr hLine, out EquipmentState state, out EquipmentInfo info);

	[DllImport("cellcore", EntryPoint = "lineSetGPRSClass")]
	public static extern int LineSetGPRSClass(IntPtr hLine, GprsClass gprsClass);

	/// <summary>
	/// Every member is static, so an instance of this class carries no state.
	/// </summary>
	public LineApi()
	{
	}
}

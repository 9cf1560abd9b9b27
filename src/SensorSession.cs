/*
 * Opens the G-sensor through the HTC sensor library when an instance is created and reads its
 * current output on request. The constructor and Dispose each create a named event, signal it and
 * close their handle; the event names come from ResourceStrings. Dispose closes the sensor handle
 * and clears it, so a second call only signals its event again.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class SensorSession : System.IDisposable
{

	/// <summary>
	/// Import the open one.
	/// </summary>
	/// <param name="sensorType">Sensor we want open.</param>
	[DllImport("HTCSensorSDK", EntryPoint="HTCSensorOpen")]
	protected static extern IntPtr HTCSensorOpen(SensorKind sensorType);

	/// <summary>
	/// Import the close one.
	/// </summary>
	/// <param name="hSensor">handle</param>
	[DllImport("HTCSensorSDK", EntryPoint="HTCSensorClose")]
	protected static extern void HTCSensorClose(IntPtr hSensor);

	/// <summary>
	/// Query current data.
	/// </summary>
	[DllImport("HTCSensorSDK", EntryPoint="HTCSensorGetDataOutput")]
	private static extern IntPtr HTCSensorGetDataOutput(
		IntPtr hSensor, 
		out SensorData pSensorData);

	[DllImport("coredll", EntryPoint="CloseHandle")]
	private static extern bool CloseHandle(IntPtr hObject);
	[DllImport("coredll", EntryPoint="CreateEvent", SetLastError = true)]
	private static extern IntPtr CreateEvent( 
		IntPtr lpEventAttributes, 
		bool manualReset, 
		bool initialState, 
		string lpName );
	[DllImport("coredll", EntryPoint="EventModify", SetLastError = true)]
	private static extern bool EventModify( IntPtr hEvent, uint dwFunc );

	/// <summary>
	/// Field initialisers run before the constructor body, so the sensor is already open when the
	/// first event is signalled.
	/// </summary>
	IntPtr hSensor = HTCSensorOpen(SensorKind.GSensor);

	public SensorSession()
	{
		// A manual-reset event created unsignalled; the handle is closed right after signalling,
		// so only the signal itself outlasts the constructor.
		IntPtr hEvent = CreateEvent(IntPtr.Zero, true, false, ResourceStrings.GetString(410344541));

		// Signal
		SignalEvent( hEvent );

		// Release
		CloseHandle(hEvent);
	}

	/// <summary>
	/// Dispose the object
	/// </summary>
	public void Dispose()
	{
		if( hSensor != IntPtr.Zero )
		{
			HTCSensorClose( hSensor );
			// Clearing the handle keeps a repeated Dispose from closing it twice.
			hSensor = IntPtr.Zero;
		}

		IntPtr hEvent = CreateEvent(IntPtr.Zero, true, false, ResourceStrings.GetString(410344575));
		
		// Signal
		SignalEvent( hEvent );

		// Release
		CloseHandle(hEvent);
	}

	private static bool SignalEvent( IntPtr hEvent )
	{
		return EventModify( hEvent, 3 );
	}

	public SensorData ReadOutput()
	{
		SensorData sensorData;
		// The struct is returned by value, so each call gives the caller its own copy of one
		// reading.
		HTCSensorGetDataOutput( hSensor, out sensorData );

		return sensorData;
	}

}

/*
 * Event data carrying one SensorReading; the reading can be replaced from within the assembly
 * through SetReading.
 */
using System;

public sealed class ReadingEventArgs : EventArgs
{
	SensorReading reading;
	public ReadingEventArgs( SensorReading e )
	{
		this.reading = e;
	}

	public SensorReading GetReading()
	{
		return reading;
	}

	internal void SetReading( SensorReading value )
	{
		reading = value;
	}
}

using System;

/// <summary>
/// Wraps one SensorReading. The setter is internal so the same instance can be reused between
/// raises.
/// </summary>
public sealed class ReadingEventArgs : EventArgs
{
	SensorReading e;
	public ReadingEventArgs( SensorReading e )
	{
		this.e = e;
	}

	public SensorReading GetReading()
	{
		return e;
	}

	internal void SetReading( SensorReading value )
	{
		e = value;
	}
}

/// <summary>
/// The sensors HTCSensorOpen opens.
/// </summary>
internal enum SensorKind
{
    GSensor = 1
}

/// <summary>
/// One reading of a sensor, as ReadingEventArgs carries it.
/// </summary>
public struct SensorReading
{
}

/// <summary>
/// The state StateEventArgs2 carries.
/// </summary>
internal enum SessionState
{
}

/*
 * Four short edge values, followed by three integers: Id, Flags and Extra.
 */
using System;

internal struct SensorData
{
	public short Left;
	public short Top;
	public short Right;
	public short Bottom;
	public int Id;
	public int Flags;
	public int Extra;
}

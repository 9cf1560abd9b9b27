using System;

/// <summary>
/// Array fields are references, so a default TrailerRecord has them null until assigned.
/// </summary>
public struct TrailerRecord
{
	public int Version; 
	public int Flags; 
	[ec(128)] public byte[] HeaderBytes; 
	[ec(128)] public byte[] PayloadBytes; 
	public int Length; 
	public int Kind;
	[ec(64)] public byte[] TrailerBytes; 
	public int Count; 
	public Components FirstComponents; 
	public int Extra; 
	public Components SecondComponents; 
}

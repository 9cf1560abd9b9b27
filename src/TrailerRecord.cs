/*
 * Record that holds inline byte arrays of 128, 128 and 64 bytes between integer fields. Two
 * embedded Components values follow, all in declared order.
 */
using System;
using System.Runtime.InteropServices;

public struct TrailerRecord
{
	public int Version; 
	public int Flags; 
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)] public byte[] HeaderBytes; 
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)] public byte[] PayloadBytes; 
	public int Length; 
	public int Kind;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)] public byte[] TrailerBytes; 
	public int Count; 
	public Components FirstComponents; 
	public int Extra; 
	public Components SecondComponents; 
}

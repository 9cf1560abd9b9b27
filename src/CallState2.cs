/// <summary>
/// Call states marked as Flags, each a distinct power of two, so states can be combined bitwise.
/// </summary>
[System.Flags]
public enum CallState2
{
	IDLE = 1,
	OFFERING = 2,
	ACCEPTED = 4,
	DIALTONE = 8,
	DIALING = 0x10,
	RINGBACK = 0x20,
	BUSY = 0x40,
	SPECIALINFO = 0x80,
	CONNECTED = 0x100,
	PROCEEDING = 0x200,
	ONHOLD = 0x400,
	CONFERENCED = 0x800,
	ONHOLDPENDCONF = 0x1000,
	ONHOLDPENDTRANSFER = 0x2000,
	DISCONNECTED = 0x4000,
	UNKNOWN = 0x8000
}

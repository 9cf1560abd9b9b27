/*
 * TAPI call parameter flags, each a single bit, so several can be OR-combined into one value.
 */
namespace TapiWrapper
{
	public enum LINECALLPARAMFLAGS 
	{
		SECURE = 0x00000001,
		IDLE = 0x00000002,
		BLOCKID = 0x00000004,
		ORIGOFFHOOK = 0x00000008,
		DESTOFFHOOK = 0x00000010,
		NOHOLDCONFERENCE = 0x00000020,
		PREDICTIVEDIAL = 0x00000040,
		ONESTEPTRANSFER = 0x00000080
	}
}

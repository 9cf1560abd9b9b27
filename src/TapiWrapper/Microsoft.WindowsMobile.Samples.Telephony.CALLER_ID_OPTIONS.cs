/*
 * Caller ID choice held by LINECALLPARAMSDEVSPECIFIC: default, block or present.
 */
namespace TapiWrapper
{
	public enum CALLER_ID_OPTIONS 
	{
		DEFAULT = 0x00,
		BLOCK = 0x01,
		PRESENT = 0x02
	}
}

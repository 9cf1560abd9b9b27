/*
 * TAPI bearer mode bits, one power of two per mode, from VOICE to PASSTHROUGH.
 */
namespace TapiWrapper
{
	public enum LINEBEARERMODE 
	{
		VOICE = 0x00000001,
		SPEECH = 0x00000002,
		MULTIUSE = 0x00000004,
		DATA = 0x00000008,
		ALTSPEECHDATA = 0x00000010,
		NONCALLSIGNALING = 0x00000020,
		PASSTHROUGH = 0x00000040
	}
}

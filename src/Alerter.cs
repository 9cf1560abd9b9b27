using System.Runtime.InteropServices;

/// <summary>
/// The notification LEDs of the device, through the LED driver (NLed).
/// </summary>
internal sealed class Alerter
{
    internal enum LedState
    {
        Off = 0,
        On = 1
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct NLED_SETTINGS_INFO
    {
        public int LedNum;
        public int OffOnBlink;
        public int TotalCycleTime;
        public int OnTime;
        public int OffTime;
        public int MetaCycleOn;
        public int MetaCycleOff;
    }

    /// <summary>
    /// NLED_SETTINGS_INFO_ID: the request that sets a LED.
    /// </summary>
    private const int NLED_SETTINGS_INFO_ID = 2;

    [DllImport("coredll.dll")]
    private static extern bool NLedSetDevice(int nDeviceId, ref NLED_SETTINGS_INFO pInput);

    public Alerter()
    {
    }

    /// <summary>
    /// Turns LED led on or off.
    /// </summary>
    public void SetLed(int led, LedState state)
    {
        NLED_SETTINGS_INFO info = new NLED_SETTINGS_INFO();
        info.LedNum = led;
        info.OffOnBlink = (int)state;
        NLedSetDevice(NLED_SETTINGS_INFO_ID, ref info);
    }
}

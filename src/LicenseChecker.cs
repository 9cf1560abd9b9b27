using System;

/// <summary>
/// The licence check MainForm2 runs at start (its cc.atp() and cc.gct()).
/// </summary>
internal sealed partial class LicenseChecker
{
    /// <summary>
    /// Whether the licence server confirms this device. The server's answers are hidden texts; an
    /// answer that reads the same as the refusal or the failure answer confirms nothing.
    /// </summary>
    public static bool IsLicensed()
    {
        string answer = CheckLicense(string.Empty, string.Empty);
        return answer.Equals(ResourceStrings.GetString(410321594)) && !answer.Equals(ResourceStrings.GetString(410336051)) && !answer.Equals(ResourceStrings.GetString(410336019)) && !answer.Equals(ResourceStrings.GetString(410336217));
    }

    /// <summary>
    /// The device's id, which the licence request names; shown to the user with the question. As in
    /// CheckLicense, a device whose id cannot be read goes by the stand-in id.
    /// </summary>
    public static string GetDeviceCode()
    {
        try
        {
            string device_id = new DeviceInfo().GetDeviceId();
            if (!string.IsNullOrEmpty(device_id))
                return device_id;
        }
        catch (Exception)
        {
        }
        return ResourceStrings.GetString(410335705);
    }
}

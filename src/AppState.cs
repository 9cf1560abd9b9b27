using System.Collections.Generic;

/// <summary>
/// The program's switches and texts. Nothing sets the read-only ones: they are the program's
/// configuration. A feature switch is on where the program holds the screen or service it guards;
/// the call limit of an unlicensed copy (bfc) stays on. Texts and addresses the program does not
/// hold are empty, like every hidden text.
/// </summary>
internal static class AppState
{
    /// <summary>
    /// The program's title, logged at start and end and shown as the window caption.
    /// </summary>
    internal static readonly string AppTitle = typeof(AppState).Assembly.GetName().Name;

    /// <summary>
    /// Hides the in-call menu button. Off: the call menu form is held.
    /// </summary>
    internal static readonly bool HideCallMenuButton = false;
    /// <summary>
    /// Shows the balance label and fetches the balance after registering.
    /// </summary>
    internal static readonly bool ShowBalance = true;
    /// <summary>
    /// Turns the left soft key into the lookup of the typed number.
    /// </summary>
    internal static readonly bool IsNumberLookupEnabled = true;
    /// <summary>
    /// The SMS feature: the SMS button and the storing of received messages.
    /// </summary>
    internal static readonly bool IsSmsEnabled = true;
    /// <summary>
    /// Also requires the display name before the account counts as complete.
    /// </summary>
    internal static readonly bool RequireDisplayName = false;
    /// <summary>
    /// Sends lookups as a service message instead of the web lookup, and messages direct.
    /// </summary>
    internal static readonly bool UseServiceMessages = false;
    /// <summary>
    /// Replaces the account's port by the region id RegionLookup.GetRegionId works out.
    /// </summary>
    internal static readonly bool UseRegionAsPort = false;
    /// <summary>
    /// Takes outgoing mobile calls over (TAPI) and shows the auto-dial menu item.
    /// </summary>
    internal static readonly bool IsAutoDialEnabled = true;
    /// <summary>
    /// Shows the connection-test menu item.
    /// </summary>
    internal static readonly bool ShowConnectionTestMenu = true;
    /// <summary>
    /// Ends every call 30 s after it connects: the limit of an unlicensed copy.
    /// </summary>
    internal static readonly bool bfc = true;
    /// <summary>
    /// Shows the calling-card menu item.
    /// </summary>
    internal static readonly bool ShowCallingCardMenu = true;
    /// <summary>
    /// Shows the recharge menu item.
    /// </summary>
    internal static readonly bool ShowRechargeMenu = true;
    /// <summary>
    /// The encryption feature: the toggle button and the feature label.
    /// </summary>
    internal static readonly bool IsEncryptionEnabled = true;

    /// <summary>
    /// The eight codec and media switches handed to the engine in order; a switch that is off
    /// takes that codec out.
    /// </summary>
    internal static readonly bool IsG711Enabled = true;
    internal static readonly bool IsG722Enabled = true;
    internal static readonly bool IsOpusEnabled = true;
    internal static readonly bool IsIlbcEnabled = true;
    internal static readonly bool IsSpeexEnabled = true;
    internal static readonly bool IsGsmCodecEnabled = true;
    internal static readonly bool IsVideoEnabled = true;
    internal static readonly bool IsPresenceEnabled = true;

    /// <summary>
    /// The link rows of the options menu, each {title, url}.
    /// </summary>
    internal static readonly List<string[]> OptionsMenuLinks = new List<string[]>();

    /// <summary>
    /// What the calling-card dial string puts after the access number and after the password; a
    /// 'p' (pause) is turned into ',' before dialing.
    /// </summary>
    internal static string CallingCardAccessSuffix = string.Empty;
    internal static string CallingCardPasswordSuffix = string.Empty;

    /// <summary>
    /// The first argument of the recharge request.
    /// </summary>
    internal static readonly string RechargeRequestArgument = string.Empty;
    /// <summary>
    /// The connection-test address; the user name, password and entered text replace its
    /// placeholders.
    /// </summary>
    internal static readonly string ConnectionTestUrl = string.Empty;
    /// <summary>
    /// The address of the calling-card access number list.
    /// </summary>
    internal static readonly string ServiceListUrl = string.Empty;

    /// <summary>
    /// The provider; one provider checks the account again and starts the setup on its own page.
    /// </summary>
    internal static readonly string ProviderName = string.Empty;
    /// <summary>
    /// The setup starts with the registration page instead of the login page.
    /// </summary>
    internal static readonly bool IsRegistrationEnabled = true;
    /// <summary>
    /// The setup starts with the welcome page.
    /// </summary>
    internal static readonly bool IsFirstStart = true;

    /// <summary>
    /// The web lookup (WebLookup) and licence server (LicenseChecker) addresses, reply tags and
    /// request forms.
    /// </summary>
    internal static readonly string PhoneBookCalcHashURL = string.Empty;
    internal static readonly string PhoneBookCalcHashURL_EXT = string.Empty;
    internal static readonly string PhoneBookCalcHashURLOld = string.Empty;
    internal static readonly string PhoneBookCalcHashURLOld_EXT = string.Empty;
    internal static readonly string PhoneBookCustumXMLTagOLD = string.Empty;
    internal static readonly string PhoneBookLicenseTAG = string.Empty;
    internal static readonly string PhoneBookCustumXMLState = string.Empty;
    internal static readonly string PhoneBookReverseState = string.Empty;
    internal static readonly string PhoneBookEXTKey = string.Empty;
    internal static readonly bool PhoneBookMDStamped = false;
    internal static readonly bool PhoneBookMD5 = false;
}

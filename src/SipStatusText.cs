/// <summary>
/// Readable text for call status codes.
/// </summary>
internal sealed class SipStatusText
{
    /// <summary>
    /// Maps a status code to its text through a switch of resource lookups done on every call. The
    /// listed cases fall in the SIP response classes: 1xx provisional, 2xx success, 3xx
    /// redirection, 4xx request failure, 5xx server failure and 6xx global failure.
    /// </summary>
    public static string GetStatusText(int code)
    {
        // The empty start value is never returned, since the default branch covers every code
        // without a case.
        string text = string.Empty;
        // Only listed codes get their own text. Gaps such as 201, 411 or 492 fall to the default.
        switch (code)
        {
            // Provisional codes 100 and 180 to 183.
            case 100: text = ResourceStrings.GetString(410341766); break;
            case 180: text = ResourceStrings.GetString(410348373); break;
            case 181: text = ResourceStrings.GetString(410348379); break;
            case 182: text = ResourceStrings.GetString(410348345); break;
            case 183: text = ResourceStrings.GetString(410348332); break;
            // Success codes 200 and 202.
            case 200: text = ResourceStrings.GetString(410322289); break;
            case 202: text = ResourceStrings.GetString(410348293); break;
            // Redirection codes 300 to 380.
            case 300: text = ResourceStrings.GetString(410348298); break;
            case 301: text = ResourceStrings.GetString(410348515); break;
            case 302: text = ResourceStrings.GetString(410348507); break;
            case 305: text = ResourceStrings.GetString(410348467); break;
            case 380: text = ResourceStrings.GetString(410348451); break;
            // Request failures 400 to 493.
            case 400: text = ResourceStrings.GetString(410348421); break;
            case 401: text = ResourceStrings.GetString(410348151); break;
            case 402: text = ResourceStrings.GetString(410348128); break;
            case 403: text = ResourceStrings.GetString(410348121); break;
            case 404: text = ResourceStrings.GetString(410348105); break;
            case 405: text = ResourceStrings.GetString(410348089); break;
            case 406: text = ResourceStrings.GetString(410348048); break;
            case 407: text = ResourceStrings.GetString(410348047); break;
            case 408: text = ResourceStrings.GetString(410348267); break;
            case 410: text = ResourceStrings.GetString(410348225); break;
            case 413: text = ResourceStrings.GetString(410348234); break;
            case 414: text = ResourceStrings.GetString(410348203); break;
            case 415: text = ResourceStrings.GetString(410348172); break;
            case 416: text = ResourceStrings.GetString(410350947); break;
            case 420: text = ResourceStrings.GetString(410350918); break;
            case 421: text = ResourceStrings.GetString(410350898); break;
            case 422: text = ResourceStrings.GetString(410350869); break;
            case 423: text = ResourceStrings.GetString(410350859); break;
            case 480: text = ResourceStrings.GetString(410351074); break;
            case 481: text = ResourceStrings.GetString(410351040); break;
            case 482: text = ResourceStrings.GetString(410351022); break;
            case 483: text = ResourceStrings.GetString(410351002); break;
            case 484: text = ResourceStrings.GetString(410350710); break;
            case 485: text = ResourceStrings.GetString(410350697); break;
            case 486: text = ResourceStrings.GetString(410350681); break;
            case 487: text = ResourceStrings.GetString(410350665); break;
            case 488: text = ResourceStrings.GetString(410350624); break;
            case 489: text = ResourceStrings.GetString(410350618); break;
            case 490: text = ResourceStrings.GetString(410350602); break;
            case 491: text = ResourceStrings.GetString(410350816); break;
            case 493: text = ResourceStrings.GetString(410350814); break;
            // Server failures 500 to 580.
            case 500: text = ResourceStrings.GetString(410350773); break;
            case 501: text = ResourceStrings.GetString(410350761); break;
            case 502: text = ResourceStrings.GetString(410350727); break;
            case 503: text = ResourceStrings.GetString(410351473); break;
            case 504: text = ResourceStrings.GetString(410351467); break;
            case 505: text = ResourceStrings.GetString(410351425); break;
            case 513: text = ResourceStrings.GetString(410351397); break;
            case 580: text = ResourceStrings.GetString(410351389); break;
            // Global failures 600 to 606.
            case 600: text = ResourceStrings.GetString(410351606); break;
            case 603: text = ResourceStrings.GetString(410351596); break;
            case 604: text = ResourceStrings.GetString(410351570); break;
            case 606: text = ResourceStrings.GetString(410348048); break;
            default:
                // Any other code, including zero or negative values, is passed as the single
                // argument to a resource format string, so the result always carries the number
                // itself.
                text = string.Format(ResourceStrings.GetString(410351536), code);
                break;
        }
        return text;
    }
}

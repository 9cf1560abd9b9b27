/*
 * Holds the settings of one calling account as plain properties, with defaults for transport, port
 * and user agent. ResolvedServer turns the server into an IP string through a resource-defined
 * pattern check and a DNS lookup. FormatUri builds a URI text from a user name, the stored server
 * and the port.
 */
using System.Net;
using System.Text.RegularExpressions;

/// <summary>
/// Settings of a calling account.
/// </summary>
public sealed class ConnectionInfo
{
    private string userName;
    private string server;
    private string displayName;
    private string password;
    private string authUser;
    private string proxyAddress;
    private bool isEnabled;
    private bool registerOnStart;
    /// <summary>
    /// Stays -1 until assigned through the internal setter.
    /// </summary>
    private int accountId = -1;
    private string transport = ResourceStrings.GetString(410330246);
    private int port = 5060;
    private string userAgent = ResourceStrings.GetString(410329167);

    public ConnectionInfo()
    {
    }

    internal int AccountId
    {
        get { return accountId; }
        set { accountId = value; }
    }

    public string UserName
    {
        get { return userName; }
        set { userName = value; }
    }

    public string Server
    {
        get { return server; }
        set { server = value; }
    }

    /// <summary>
    /// Server address; a host name is resolved to its first IP address.
    /// </summary>
    public string ResolvedServer
    {
        get
        {
            // A null server throws ArgumentNullException inside IsIpAddress, while an empty one
            // counts as not an address and goes to the DNS lookup.
            if (!IsIpAddress(server))
            {
                // Blocks on DNS and throws SocketException when the name can't be resolved; the
                // first listed address is used, whichever address family it belongs to.
                IPAddress[] addresses = Dns.GetHostEntry(server).AddressList;
                if (addresses != null && addresses.Length > 0)
                    return addresses[0].ToString();
                return server;
            }
            return server;
        }
    }

    public string Transport
    {
        get { return transport; }
        set { transport = value; }
    }

    public string DisplayName
    {
        get { return displayName; }
        set { displayName = value; }
    }

    public int Port
    {
        get { return port; }
        set { port = value; }
    }

    public string Password
    {
        get { return password; }
        set { password = value; }
    }

    public string AuthUser
    {
        get { return authUser; }
        set { authUser = value; }
    }

    public string ProxyAddress
    {
        get { return proxyAddress; }
        set { proxyAddress = value; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    public bool RegisterOnStart
    {
        get { return registerOnStart; }
        set { registerOnStart = value; }
    }

    public string UserAgent
    {
        get { return userAgent; }
        set { userAgent = value; }
    }

    internal string FormatUri(string user)
    {
        // Passes user, the unresolved server and port as format arguments 0, 1 and 2.
        return string.Format(ResourceStrings.GetString(410347641), user, server, port);
    }

    private bool IsIpAddress(string address)
    {
        string pattern = ResourceStrings.GetString(410347607);
        // The pattern is fetched and compiled again on every call.
        Regex regex = new Regex(pattern);
        bool result = false;
        if (address == string.Empty)
            result = false;
        else
            result = regex.IsMatch(address, 0);
        return result;
    }
}

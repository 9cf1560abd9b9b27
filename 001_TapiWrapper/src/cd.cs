/// <summary>
/// The region of an account, whose id MainForm2 puts in place of the account's port when
/// AppState.bex is on. The program holds no region table, so no account has a region: -1.
/// </summary>
internal static class cd
{
    public static int atq(string user, string password)
    {
        return -1;
    }
}

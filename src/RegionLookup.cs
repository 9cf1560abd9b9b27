/// <summary>
/// The region of an account, whose id MainForm2 puts in place of the account's port when
/// AppState.UseRegionAsPort is on. The program holds no region table, so no account has a region: -1.
/// </summary>
internal static class RegionLookup
{
    public static int GetRegionId(string user, string password)
    {
        return -1;
    }
}

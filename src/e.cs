/// <summary>
/// The background worker MainForm2's constructor starts before the window exists. Its work is not
/// known: no caller, name or neighbour tells it, so the worker ends at once.
/// </summary>
internal static class e
{
    public static void fzm()
    {
    }
}

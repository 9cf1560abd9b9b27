/// <summary>
/// The item ItemEventArgs4 carries. Nothing creates or raises ItemEventArgs4, so the item has no
/// members.
/// </summary>
internal sealed class DataItem
{
}

using System.ComponentModel;

/// <summary>
/// Designer categories WrappedPropertyDescriptor gives GroupedListControl's properties; the
/// category names are those of the members.
/// </summary>
internal static class ImageResources
{
	internal static readonly CategoryAttribute DataGridCategory = new CategoryAttribute("DataGrid");
	internal static readonly CategoryAttribute ControlCategory = new CategoryAttribute("Control");
}

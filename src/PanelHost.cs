using System.Windows.Forms;

/// <summary>
/// Control that holds the ContainerPanel pages of a DockedPanelCollection in its Controls.
/// </summary>
internal sealed class PanelHost : Control
{
}

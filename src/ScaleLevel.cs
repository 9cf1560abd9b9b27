/// <summary>
/// Zoom level of ImageScaler in quarter steps: level n scales by (n + 1) / 4, so Original is 1.0.
/// </summary>
internal enum ScaleLevel
{
	Original = 3
}

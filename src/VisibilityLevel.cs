/// <summary>
/// Same three names and values as ContentVisibility: Content 0, Hidden 1, Visible 2.
/// </summary>
internal enum VisibilityLevel
{	
	Content = 0,
	
	Hidden = 1,	
	
	Visible = 2
}

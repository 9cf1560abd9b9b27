/// <summary>
/// Three visibility levels, Content, Hidden and Visible, numbered 0 to 2.
/// </summary>
internal enum ContentVisibility
{	
	Content = 0,
	
	Hidden = 1,	
	
	Visible = 2
}

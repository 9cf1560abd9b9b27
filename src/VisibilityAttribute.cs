using System;

/// <summary>
/// Says how a property is written to a layout (WrappedPropertyDescriptor.GetVisibility):
/// Content writes the items of the collection the property holds.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal sealed class VisibilityAttribute : Attribute
{
	internal static readonly VisibilityAttribute Content = new VisibilityAttribute(VisibilityLevel.Content);

	private readonly VisibilityLevel visibility;

	internal VisibilityAttribute(VisibilityLevel visibility)
	{
		this.visibility = visibility;
	}

	internal VisibilityLevel GetVisibility()
	{
		return visibility;
	}
}

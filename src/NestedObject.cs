/*
 * Narrows DrawContext to a single index: Index, ViewIndex and EffectiveIndex all read
 * CurrentIndex, so pending, fallback and cursor never steer descriptor choice. Fixed size is
 * always false, its setter and the view-index setter ignore input, and NotifySourceChanged does
 * nothing.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

public sealed class NestedObject : DrawContext
{
	public NestedObject()
	{
	}

	public NestedObject(int index, IList items) : base(index, index, items, RowSource.Default())
	{
	}

	[SpecialName]
	public override int Index()
	{
		return CurrentIndex;
	}

	[SpecialName]
	public override void Index(int value)
	{
		if (CurrentIndex != value)
		{
			CurrentIndex = value;
			// Changing the index is reported as a content change that clears caches, instead of a
			// Position event.
			OnValuesChanged();
		}
	}

	[SpecialName]
	public override int EffectiveIndex()
	{
		return CurrentIndex;
	}

	[SpecialName]
	public override int ViewIndex()
	{
		return CurrentIndex;
	}

	[SpecialName]
	public override void ViewIndex(int value)
	{
	}

	[SpecialName]
	public override bool IsFixedSize()
	{
		return false;
	}

	[SpecialName]
	public override void IsFixedSize(bool value)
	{
	}

	public override void NotifySourceChanged()
	{
	}

	[SpecialName]
	public override int PendingIndex()
	{
		return base.PendingIndex();
	}

	[SpecialName]
	public override int FallbackIndex()
	{
		return base.FallbackIndex();
	}

	[SpecialName]
	public override int CursorPosition()
	{
		return base.CursorPosition();
	}
}

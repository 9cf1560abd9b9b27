/*
 * Keeps a template's cells tied to it by overriding CollectionBase hooks. A cell that already
 * belongs to another template is rejected, owners are set on insert or replace and cleared on
 * remove or clear, and the owner's overflow flag is kept in step. When the owner has a renderer,
 * insert, set and clear are wrapped in BeginUpdate and EndUpdate so the list can batch its
 * updates.
 */
using System;
using System.Collections;
using System.Reflection;

public sealed partial class ItemListView
{
	/// <summary>
	/// Represents the collection of <see cref="CellBase"/> objects used by an <see cref="ItemListView"/>.
	/// </summary>
	[DefaultMemberAttribute("Item")]
	public sealed partial class ItemCollection : CollectionBase
	{
		internal ItemListView Owner;

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public ItemCollection(ItemListView owner)
		{
			Owner = owner;
		}
		#endregion Constructors

		protected override void OnInsert(int index, object value)
		{
			// A cell with no grid, or already on this owner, is accepted; one attached elsewhere
			// throws before the list changes.
			ItemListView grid = ((CellBase)value).GetGrid();
			if (grid != null && grid != Owner)
				throw new ArgumentException(ResourceStrings.GetString(410344879));
			if (Owner.itemRenderer != null)
				Owner.itemRenderer.BeginUpdate();
		}

		protected override void OnInsertComplete(int index, object value)
		{
			CellBase cell = (CellBase)value;
			cell.SetGrid(Owner);
			cell.SetBounds(cell.GetBounds());
			// Only an auto-height cell can turn overflow on, so other inserts skip the recount.
			if (cell.IsAutoHeight())
				Owner.UpdateOverflow();
			if (Owner.itemRenderer != null)
				Owner.itemRenderer.EndUpdate();
		}

		protected override void OnSet(int index, object oldValue, object newValue)
		{
			ItemListView grid = ((CellBase)newValue).GetGrid();
			if (grid != null && grid != Owner)
				throw new ArgumentException(ResourceStrings.GetString(410344879));
			if (Owner.itemRenderer != null)
				Owner.itemRenderer.BeginUpdate();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			CellBase cell = (CellBase)newValue;
			// The old cell is detached first, so a cell set over itself stays attached.
			((CellBase)oldValue).SetGrid(null);
			cell.SetGrid(Owner);
			cell.SetBounds(cell.GetBounds());
			// Overflow is recounted only when the replacement differs from the old cell in
			// auto-height.
			if (cell.IsAutoHeight() != ((CellBase)oldValue).IsAutoHeight())
				Owner.UpdateOverflow();
			if (Owner.itemRenderer != null)
				Owner.itemRenderer.EndUpdate();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			CellBase cell = (CellBase)value;
			cell.SetGrid(null);
			// Removing an auto-height cell matters only when overflow was on.
			if (Owner.hasOverflow && cell.IsAutoHeight())
				Owner.UpdateOverflow();
			if (Owner.itemRenderer != null)
				Owner.itemRenderer.EndUpdate();
		}

		protected override void OnClear()
		{
			if (Owner.itemRenderer != null)
				Owner.itemRenderer.BeginUpdate();
			// Cells are detached while base.List still holds them, since it is empty afterwards.
			foreach (CellBase cell in base.List)
				cell.SetGrid(null);
			base.OnClear();
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			// With every cell gone, overflow is cleared directly, without UpdateOverflow, so no
			// Refresh is sent.
			Owner.hasOverflow = false;
			if (Owner.itemRenderer != null)
				Owner.itemRenderer.EndUpdate();
		}
	}
}

using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Look of a CalendarPanel: gap between its wheels (spacing), border with its padding, title,
/// and the drawing of the wheels. Each wheel (PageScroller) shows five rows, the middle one
/// being its page (selected row); the rows move with the wheel's pixel offset.
/// </summary>
internal sealed class LayoutState
{
	private int spacing;
	private int padding;
	private bool border;
	private string title = string.Empty;
	private CalendarPanel owner;
	private ItemCollection items;

	internal int GetSpacing() { return spacing; }
	internal void SetSpacing(int value) { spacing = value; }
	internal int GetPadding() { return padding; }
	internal void SetPadding(int value) { padding = value; }
	internal bool HasBorder() { return border; }
	internal void SetBorder(bool value) { border = value; }
	internal string GetTitle() { return title; }
	internal void SetTitle(string value) { title = value; }
	internal void SetOwner(CalendarPanel value) { owner = value; }
	internal void SetItems(ItemCollection value) { items = value; }

	/// <summary>
	/// Forgets what depends on the panel's size; the wheels are placed again on the next paint.
	/// </summary>
	internal void ResetLayout()
	{
		if (owner != null)
		{
			owner.Invalidate();
		}
	}

	internal void Render(Graphics g, Rectangle bounds)
	{
		using (SolidBrush back = new SolidBrush(owner.BackColor))
		using (SolidBrush fore = new SolidBrush(owner.ForeColor))
		using (SolidBrush grey = new SolidBrush(SystemColors.GrayText))
		using (SolidBrush band = new SolidBrush(SystemColors.Highlight))
		using (SolidBrush bandText = new SolidBrush(SystemColors.HighlightText))
		using (Pen frame = new Pen(owner.ForeColor))
		{
			g.FillRectangle(back, bounds);
			// ArrangeItems insets the wheels from the top only (padding + 2), so the frame runs to the
			// bottom edge and the title goes in the strip above the frame.
			if (border)
			{
				g.DrawRectangle(frame, bounds.X + padding, bounds.Y + padding, bounds.Width - 2 * padding - 1, bounds.Height - padding - 1);
			}
			for (int i = 0; i < items.Count; i++)
			{
				PageScroller wheel = items.GetItem(i);
				Rectangle r = wheel.GetScaledBounds();
				int h = wheel.GetPageSize();
				int row = wheel.GetPageIndex();
				int middle = r.Y + wheel.GetTopMargin() + 2 * h - (wheel.GetOffset() - row * h);
				// Rows are clipped to the wheel's five-row band; the margin above it stays free.
				g.SetClip(new Rectangle(r.X, r.Y + wheel.GetTopMargin(), r.Width, 5 * h));
				g.FillRectangle(band, r.X, r.Y + wheel.GetTopMargin() + 2 * h, r.Width, h);
				List<OptionValue> rows = wheel.GetItemRange(row - 3, 7);
				for (int k = 0; k < rows.Count; k++)
				{
					int y = middle + (k - 3) * h;
					Brush brush = !rows[k].IsEnabled() ? grey : (k == 3 ? bandText : fore);
					g.DrawString(rows[k].GetValue(), wheel.GetFont(), brush, r.X + 2, y);
				}
				g.ResetClip();
			}
			if (title != null && title.Length > 0)
			{
				SizeF size = g.MeasureString(title, owner.Font);
				g.DrawString(title, owner.Font, fore, bounds.X + (bounds.Width - size.Width) / 2, bounds.Y);
			}
		}
	}
}

using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class ListsTests
{
    static void Call(Control c, string method, EventArgs e)
    {
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
    }

    static void Mouse(Control c, string method, int x, int y)
    {
        Call(c, method, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }

    static ScrollingImageView Strip(Form form, params ItemKind[] kinds)
    {
        ScrollingImageView view = new ScrollingImageView();
        view.Size = new Size(240, 60);
        form.Controls.Add(view);
        foreach (ItemKind kind in kinds)
        {
            LayoutItem item = new LayoutItem();
            item.Image(new Bitmap(50, 40));
            item.ImageScaling(kind);
            view.GetItems().Add(item);
        }
        form.Show();
        view.Refresh();
        return view;
    }

    [Fact]
    public void ImageStripLaysOutItemsAndSelectsThemWithTheKeys()
    {
        using (Form form = new Form())
        {
            ScrollingImageView view = Strip(form, ItemKind.Button, ItemKind.Button, ItemKind.Button, ItemKind.Button);
            view.GetItems().GetItemAt(1).Visible(false);
            int changes = 0, activations = 0;
            view.AddSelectionChangedHandler((s, e) => changes++);
            view.AddItemActivatedHandler((s, e) => activations++);
            view.Refresh();
            // Three visible 50-pixel items, centred in 240 x 60.
            Assert.Equal(new Rectangle(45, 10, 50, 40), view.GetItems().GetItemAt(0).Bounds());
            Assert.Equal(new Rectangle(95, 10, 50, 40), view.GetItems().GetItemAt(2).Bounds());
            Assert.Equal(new Rectangle(145, 10, 50, 40), view.GetItems().GetItemAt(3).Bounds());
            Call(view, "OnKeyDown", new KeyEventArgs(Keys.Right));
            Call(view, "OnKeyDown", new KeyEventArgs(Keys.Right));
            Assert.Equal(2, view.GetSelectedIndex());
            Assert.True(view.GetItems().GetItemAt(2).IsHovered());
            Assert.False(view.GetItems().GetItemAt(0).IsHovered());
            Call(view, "OnKeyDown", new KeyEventArgs(Keys.Left));
            Call(view, "OnKeyDown", new KeyEventArgs(Keys.Left));
            Call(view, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal(0, view.GetSelectedIndex());
            Assert.Equal(3, changes);
            Assert.Equal(1, activations);
        }
    }

    [Fact]
    public void ImageStripTapsSelectByItemKind()
    {
        using (Form form = new Form())
        {
            ScrollingImageView view = Strip(form, ItemKind.Button, ItemKind.None, ItemKind.Label);
            int activations = 0;
            view.AddItemActivatedHandler((s, e) => activations++);
            // An item of kind None is never selected.
            Mouse(view, "OnMouseDown", 120, 30);
            Mouse(view, "OnMouseUp", 120, 30);
            Assert.Equal(-1, view.GetSelectedIndex());
            Assert.Equal(0, activations);
            // A Label stays selected after its tap.
            Mouse(view, "OnMouseDown", 170, 30);
            Mouse(view, "OnMouseUp", 170, 30);
            Assert.Equal(2, view.GetSelectedIndex());
            // A Button is activated and released like a push button.
            Mouse(view, "OnMouseDown", 70, 30);
            Assert.Equal(0, view.GetSelectedIndex());
            Mouse(view, "OnMouseUp", 70, 30);
            Assert.Equal(-1, view.GetSelectedIndex());
            Assert.Equal(2, activations);
        }
    }

    [Fact]
    public void ImageStripDragScrollsWithinItsContentWithoutActivating()
    {
        using (Form form = new Form())
        {
            ScrollingImageView view = Strip(form, ItemKind.None, ItemKind.None, ItemKind.None, ItemKind.None, ItemKind.None, ItemKind.None);
            view.SetEndImage(new Bitmap(10, 10));
            int activations = 0;
            view.AddItemActivatedHandler((s, e) => activations++);
            view.SetSelectedIndex(0);
            // Released on the selected item, but after a drag: no activation.
            Mouse(view, "OnMouseDown", 45, 30);
            Mouse(view, "OnMouseMove", 5, 30);
            Mouse(view, "OnMouseUp", 5, 30);
            view.Refresh();
            Assert.Equal(-40, view.GetItems().GetItemAt(0).Bounds().X);
            // Content 300 wide in a 240 view: the offset stops at 60.
            Mouse(view, "OnMouseDown", 200, 30);
            Mouse(view, "OnMouseUp", 0, 30);
            view.Refresh();
            Assert.Equal(-60, view.GetItems().GetItemAt(0).Bounds().X);
            Assert.Equal(0, activations);
        }
        // Upright, an item taller than the view dragged into its middle is still drawn.
        using (Form form = new Form())
        {
            ScrollingImageView view = Strip(form, ItemKind.None);
            view.SetOrientation(Orientation2.Vertical);
            Bitmap red = new Bitmap(50, 200);
            using (Graphics g = Graphics.FromImage(red))
                g.Clear(Color.Red);
            view.GetItems().GetItemAt(0).Image(red);
            view.Refresh();
            Mouse(view, "OnMouseDown", 120, 50);
            Mouse(view, "OnMouseMove", 120, 10);
            Mouse(view, "OnMouseUp", 120, 10);
            using (Bitmap shown = new Bitmap(240, 60))
            {
                view.DrawToBitmap(shown, new Rectangle(0, 0, 240, 60));
                Assert.Equal(-40, view.GetItems().GetItemAt(0).Bounds().Y);
                Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(120, 30).ToArgb());
            }
        }
    }

    static ListItem Group(string key, params string[] entries)
    {
        ListItem group = new ListItem(key, key, -1);
        foreach (string label in entries)
        {
            ImageOptions entry = new ImageOptions();
            entry.SetLabel(label);
            group.GetItems().AddItem(entry);
        }
        return group;
    }

    [Fact]
    public void GroupBarAddsRemovesAndSelectsGroups()
    {
        using (UserControl owner = new UserControl())
        {
            owner.Size = new Size(200, 200);
            ItemCollection2 bar = new ItemCollection2(owner);
            int inserted = 0, removed = 0;
            SelectionEventArgs selected = null;
            bar.AddInserted((s, e) => inserted++);
            bar.AddRemoved((s, e) => removed++);
            bar.AddSelectedIndexChanged((s, e) => selected = e);
            bar.AddItem(Group("mail"));
            bar.AddItem(Group("calls"));
            ListItem last = Group("contacts");
            bar.AddItem(last);
            Assert.Equal(3, inserted);
            bar.SetSelectedIndex(0);
            Assert.Equal(0, selected.GetStartIndex());
            // Rows are 16 high; the selected group's entries fill the gap under its row, and the
            // rows after it sit at the bottom.
            using (Bitmap bitmap = new Bitmap(200, 200))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Pen pen = new Pen(Color.Black))
            {
                Assert.Equal(new Rectangle(0, 16, 200, 152), bar.DrawItems(g, new Rectangle(0, 0, 200, 200), pen));
            }
            bar.ForwardMouseDown(new Point(100, 190), owner.ClientRectangle);
            Assert.Equal(2, bar.GetSelectedIndex());
            bar.ForwardMouseDown(new Point(100, 5), owner.ClientRectangle);
            Assert.Equal(0, bar.GetSelectedIndex());
            bar.RemoveItem(last);
            Assert.Equal(1, removed);
            Assert.Equal(2, bar.Count);
            // Replacing the groups drops the selection, and the old groups no longer reach the bar.
            ListItem old = bar.GetItemAt(0);
            int changes = 0;
            bar.AddChanged((s, e) => changes++);
            bar.AddRange(new ListItem[] { Group("voicemail") });
            Assert.Equal(-1, bar.GetSelectedIndex());
            changes = 0;
            old.GetItems().RaiseChanged();
            Assert.Equal(0, changes);
        }
    }

    [Fact]
    public void GroupBarTapsReachTheGroupsEntriesAndLeaveThePressedGroupSelected()
    {
        using (UserControl owner = new UserControl())
        {
            owner.Size = new Size(200, 200);
            ItemCollection2 bar = new ItemCollection2(owner);
            bar.AddItem(Group("mail", "inbox", "sent", "drafts"));
            bar.AddItem(Group("calls"));
            bar.AddItem(Group("contacts"));
            bar.SetSelectedIndex(0);
            // A tap in the gap under the selected row picks the entry under it: second column, first row.
            bar.ForwardMouseDown(new Point(100, 40), owner.ClientRectangle);
            bar.ForwardMouseUp(new Point(100, 40), owner.ClientRectangle);
            Assert.Equal(1, bar.GetItemAt(0).GetSelectedIndex());
            // Pressed on the last row, released on the first: the pressed group is the selected one.
            bar.ForwardMouseDown(new Point(100, 190), owner.ClientRectangle);
            bar.ForwardMouseUp(new Point(100, 5), owner.ClientRectangle);
            Assert.Equal(2, bar.GetSelectedIndex());
            // In rows, the groups wrap as they are drawn: one a row here, so a tap on the bottom
            // row picks the third.
            ItemCollection2 rows = new ItemCollection2(owner);
            rows.SetLayout(LayoutStyle.Optimized);
            foreach (string key in new string[] { "one", "two", "six" })
                rows.AddItem(Group(key));
            using (Graphics g = owner.CreateGraphics())
                owner.Width = (g.MeasureString("one", rows.GetFont()).ToSize().Width + 7) * 3 / 2;
            Assert.Equal(3 * rows.GetItemHeight(), rows.MeasureContentExtent());
            rows.ForwardMouseDown(new Point(5, owner.Height - rows.GetItemHeight() / 2), owner.ClientRectangle);
            Assert.Equal(2, rows.GetSelectedIndex());
        }
    }

    [Fact]
    public void GroupBarRefusesWhatIsNotAGroupAndIndexesPastTheEnd()
    {
        ItemCollection2 bar = new ItemCollection2(new UserControl());
        ListItem only = Group("only");
        bar.AddItem(only);
        Assert.Throws<ArgumentException>(() => ((System.Collections.IList)bar).Add("not a group"));
        Assert.Throws<ArgumentOutOfRangeException>(() => bar.SetSelectedIndex(1));
        Assert.Throws<ArgumentOutOfRangeException>(() => bar.GetItemByKey("missing"));
        // Removing the selected group at the end moves the selection to the new last one;
        // removing the last group clears it.
        ListItem end = Group("end");
        bar.AddItem(end);
        bar.SetSelectedIndex(1);
        bar.RemoveItem(end);
        Assert.Equal(0, bar.GetSelectedIndex());
        bar.RemoveItem(only);
        Assert.Equal(-1, bar.GetSelectedIndex());
    }

    static int HostTwentyRowsInFive(Form form, UserControl list, System.Collections.ArrayList items, string sample)
    {
        form.Controls.Add(list);
        int row = list.CreateGraphics().MeasureString(sample, list.Font).ToSize().Height;
        list.ClientSize = new Size(120, 5 * row);
        for (int i = 0; i < 20; i++) items.Add("item " + i);
        form.Show();
        list.Refresh();
        return row;
    }

    [Fact]
    public void ItemListControlSelectsTheTappedRowAndScrollsTheNextPastTheEndIntoView()
    {
        using (Form form = new Form())
        {
            ItemListControl list = new ItemListControl();
            int row = HostTwentyRowsInFive(form, list, list.GetItems(), "Kalum");
            Mouse(list, "OnMouseDown", 10, 4 * row + 1);
            Assert.Equal(4, list.GetSelectedIndex());
            // Down from the last whole row scrolls one row, so the top row is now item 1.
            Call(list, "OnKeyDown", new KeyEventArgs(Keys.Down));
            Assert.Equal(5, list.GetSelectedIndex());
            Mouse(list, "OnMouseDown", 10, 1);
            Assert.Equal(1, list.GetSelectedIndex());
            // Rows added since the last paint: Down to a row past the old end scrolls to it.
            for (int i = 20; i < 40; i++) list.GetItems().Add("item " + i);
            list.SetSelectedIndex(30);
            Call(list, "OnKeyDown", new KeyEventArgs(Keys.Down));
            Assert.Equal(31, list.GetSelectedIndex());
        }
    }

    [Fact]
    public void ScrollableListBoxSelectsTheTappedRowAndScrollsTheNextPastTheEndIntoView()
    {
        using (Form form = new Form())
        {
            ScrollableListBox list = new ScrollableListBox();
            int row = HostTwentyRowsInFive(form, list, list.GetItems(), "Hj");
            Mouse(list, "OnMouseDown", 10, 4 * row + 1);
            Assert.Equal(4, list.GetSelectedIndex());
            Call(list, "OnKeyDown", new KeyEventArgs(Keys.Down));
            Assert.Equal(5, list.GetSelectedIndex());
            Mouse(list, "OnMouseDown", 10, 1);
            Assert.Equal(1, list.GetSelectedIndex());
            // Rows added since the last paint: Down to a row past the old end scrolls to it.
            for (int i = 20; i < 40; i++) list.GetItems().Add("item " + i);
            list.SetSelectedIndex(30);
            Call(list, "OnKeyDown", new KeyEventArgs(Keys.Down));
            Assert.Equal(31, list.GetSelectedIndex());
        }
    }
}

using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class ControlsTests
{
    // A left button message (0x201 down, 0x202 up) through the control's own window procedure.
    static void Mouse(Control control, int msg, int x, int y)
    {
        Message m = Message.Create(control.Handle, msg, msg == 0x201 ? (IntPtr)1 : IntPtr.Zero, (IntPtr)((y << 16) | x));
        typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
    }

    static Color CentrePixel(Control control)
    {
        using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
        {
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap.GetPixel(control.Width / 2, 2);
        }
    }

    [Fact]
    public void ImageButtonPaintsThePressedLookWhilePressedAndRaisesClick()
    {
        // Set up as MainForm2 sets up its call button.
        ImageButton button = new ImageButton();
        ((System.ComponentModel.ISupportInitialize)button).BeginInit();
        button.BorderColor = Color.Black;
        button.RoundCorners = true;
        button.Border = ImageButton.ButtonBorder.None;
        button.ShowFocus = false;
        button.NormalGradient = new GradientSpec(Color.FromArgb(0, 140, 0), Color.FromArgb(0, 32, 0), FillMode.Horizontal);
        button.PressedGradient = new GradientSpec(Color.Black, Color.LightGray, FillMode.Horizontal);
        button.Size = new Size(100, 35);
        int clicks = 0;
        button.Click += delegate { clicks++; };
        ((System.ComponentModel.ISupportInitialize)button).EndInit();
        using (Form form = new Form())
        {
            form.Controls.Add(button);
            form.Show();
            Assert.Equal(Color.FromArgb(0, 140, 0).ToArgb(), CentrePixel(button).ToArgb());

            Mouse(button, 0x201, 50, 10);
            Assert.Equal(Color.Black.ToArgb(), CentrePixel(button).ToArgb());

            Mouse(button, 0x202, 50, 10);
            Assert.Equal(1, clicks);
            Assert.Equal(Color.FromArgb(0, 140, 0).ToArgb(), CentrePixel(button).ToArgb());
        }
    }

    // A row template as MainForm2.InitializeComponent builds its four history templates.
    static ItemListView HistoryTemplate(Color back, Color fore, BackgroundStyle2 background, bool selectable, int icon)
    {
        ItemListView template = new ItemListView();
        template.SetBackColor(back);
        TextCell name = new TextCell();
        name.SetLocation(new Point(34, 0));
        name.SetSize(new Size(-1, 16));
        TextCell number = new TextCell();
        number.SetLocation(new Point(34, 16));
        number.SetSize(new Size(-1, 16));
        TextCell count = new TextCell();
        count.SetLocation(new Point(0, 16));
        count.SetSize(new Size(32, 16));
        ImageCell image = new ImageCell();
        image.SetUseColorKey(true);
        image.GetBinding().SetLiteral("");
        image.SetImageIndex(icon);
        image.SetImageListIndex(0);
        image.SetLocation(new Point(0, 0));
        image.SetSize(new Size(16, 16));
        template.GetItems().Add(name);
        template.GetItems().Add(number);
        template.GetItems().Add(count);
        template.GetItems().Add(image);
        template.SetForeColor(fore);
        template.SetBackground(background);
        template.SetItemHeight(32);
        template.SetText(null);
        if (selectable)
            template.SetSelectable(true);
        return template;
    }

    static CallList HistoryList()
    {
        CallList list = new CallList();
        list.BackColor = Color.FromArgb(20, 20, 20);
        list.BorderStyle = BorderStyle.FixedSingle;
        list.GetRows().Clear();
        list.ForeColor = Color.Black;
        list.SetScrollBarWidth(15);
        list.SetScrollStep(1);
        list.SetSelectionMode(RowSelectionMode.Single);
        list.SetScrollBarVisible(false);
        list.Size = new Size(240, 81);
        BackgroundStyle2 normal = new BackgroundStyle2(Color.FromArgb(30, 30, 30), Color.FromArgb(30, 30, 30), Color.FromArgb(20, 20, 20), Color.FromArgb(20, 20, 20), Renvaren.Controls.AdvancedList.FillDirection.Vertical);
        BackgroundStyle2 selected = new BackgroundStyle2(SystemColors.ControlLightLight, Color.Transparent, Color.Transparent, SystemColors.ControlLightLight, Renvaren.Controls.AdvancedList.FillDirection.Vertical);
        list.GetFields().Add(HistoryTemplate(Color.FromArgb(30, 30, 30), Color.White, normal, true, 0));
        list.GetFields().Add(HistoryTemplate(Color.FromArgb(30, 30, 30), Color.White, normal, true, 1));
        list.GetFields().Add(HistoryTemplate(Color.Black, Color.FromArgb(255, 255, 128), selected, false, 0));
        list.GetFields().Add(HistoryTemplate(Color.Black, Color.FromArgb(255, 255, 128), selected, false, 1));
        list.SetShowSelection(true);
        ImageList images = new ImageList();
        images.Images.Add(new Bitmap(16, 16));
        images.Images.Add(new Bitmap(16, 16));
        list.GetImageLists().Add(images);
        return list;
    }

    static Color Pixel(Control control, int x, int y)
    {
        using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
        {
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap.GetPixel(x, y);
        }
    }

    [Fact]
    public void HistoryListInsertsFindsAndRemovesRowsDrawnWithTheirTemplates()
    {
        CallList list = HistoryList();
        using (Form form = new Form())
        {
            form.Controls.Add(list);
            form.Show();
            // AddHistoryEntry: an outgoing row (template 0, selected template 2), then an incoming one on top.
            list.InsertRow(new DrawContext(0, 2, -1, -1, new string[] { "Ann", "5551", "" }), 0);
            list.InsertRow(new DrawContext(1, 3, -1, -1, new string[] { "Bob", "5552", "2" }), 0);
            Assert.Equal(2, list.GetRows().Count);
            Assert.Equal(Color.FromArgb(30, 30, 30).ToArgb(), Pixel(list, 200, 3).ToArgb());
            Assert.Equal(Color.FromArgb(20, 20, 20).ToArgb(), Pixel(list, 200, 28).ToArgb());

            DrawContext found = null;
            foreach (DrawContext row in list.GetRows())
                if (row.GetValue(1).ToString().Equals("5551") && row.Index() == 0)
                    found = row;
            Assert.Same(list.GetRows().GetItem(1), found);
            found.SetValue(2, "3");
            Assert.Equal("3", list.GetRows().GetItem(1).GetValue(2));

            list.GetRows().Remove(found);
            Assert.Equal(1, list.GetRows().Count);
            Assert.Equal("Bob", list.GetRows().GetItem(0).GetValue(0));
        }
    }

    [Fact]
    public void TappingAHistoryRowSelectsItAndRaisesTheSelectionEvent()
    {
        CallList list = HistoryList();
        DrawContext selected = null;
        list.AddSelectionChanged(delegate(object sender, ItemEventArgs2 e) { selected = list.GetSelectedRow(); });
        using (Form form = new Form())
        {
            form.Controls.Add(list);
            form.Show();
            list.InsertRow(new DrawContext(0, 2, -1, -1, new string[] { "Ann", "5551", "" }), 0);
            list.InsertRow(new DrawContext(1, 3, -1, -1, new string[] { "Bob", "5552", "" }), 1);
            Mouse(list, 0x201, 100, 40);
            Mouse(list, 0x202, 100, 40);
            Assert.Same(list.GetRows().GetItem(1), selected);
            Assert.Equal("5552", selected.GetValue(1));
            // The selected row is drawn with its view template (black), the other with its own.
            Assert.Equal(Color.Black.ToArgb(), Pixel(list, 200, 35).ToArgb());
            Assert.Equal(Color.FromArgb(30, 30, 30).ToArgb(), Pixel(list, 200, 3).ToArgb());
        }
    }

    [Fact]
    public void HistoryListRefusesAnIndexPastTheEndAndDrawsARowWithoutTemplateWithTheDefault()
    {
        CallList list = HistoryList();
        Assert.Throws<ArgumentOutOfRangeException>(() => list.InsertRow(new DrawContext(0, 2, -1, -1, new string[] { "Ann", "5551", "" }), 1));
        list.InsertRow(new DrawContext(7, 7, -1, -1, new string[] { "Ann", "5551", "" }), 0);
        Assert.Same(list.GetRows().GetItem(0), list.HitTest(0, ItemListView.GetInstance().GetItemHeight() - 1));
        Assert.Null(list.HitTest(0, ItemListView.GetInstance().GetItemHeight()));
    }

    // The keypad as MainForm2.InitializeComponent builds it: page 0 has the digit keys in rows of
    // three 80x25 keys, page 1 the three call-action keys on the bottom row.
    static TabStrip Keypad()
    {
        TabStrip keypad = new TabStrip();
        keypad.BackColor = Color.FromArgb(38, 38, 38);
        PanelItem digits = new PanelItem();
        string[] labels = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "*", "0", "#" };
        for (int i = 0; i < labels.Length; i++)
            digits.GetComponents().Add(Key(new Rectangle(80 * (i % 3), 25 * (i / 3), 80, 25), labels[i]));
        digits.SetName("");
        digits.SetInputMode(KeypadInputMode.Numeric);
        PanelItem actions = new PanelItem();
        for (int i = 0; i < 3; i++)
            actions.GetComponents().Add(Key(new Rectangle(80 * i, 75, 80, 25), ""));
        actions.SetInputMode(KeypadInputMode.Numeric);
        keypad.GetPages().Add(digits);
        keypad.GetPages().Add(actions);
        keypad.Location = new Point(0, 0);
        keypad.Size = new Size(240, 100);
        return keypad;
    }

    static PanelComponent Key(Rectangle bounds, string text)
    {
        PanelComponent key = new PanelComponent();
        key.SetBorderStyle(BorderStyle.None);
        key.SetBounds(bounds);
        key.SetForeColor(Color.White);
        key.SetBackground(new GradientSettings(Color.Gray, Color.FromArgb(60, 60, 60), Renvaren.Controls.Keyboard.FillDirection.Vertical));
        key.SetAlignment(PanelComponent.HorizontalTextAlignment.Center);
        key.SetPressedStartColor(Color.Moccasin);
        key.SetPressedEndColor(Color.FromArgb(255, 255, 128));
        key.SetText(text);
        key.SetLineAlignment(VerticalTextAlignment.Middle);
        return key;
    }

    [Fact]
    public void KeypadRaisesKeyDownAndKeyUpWithThePressedKey()
    {
        TabStrip keypad = Keypad();
        string down = null, up = null;
        keypad.AddKeyDownHandler(delegate(object sender, ListItemEventArgs e) { down = e.GetItem().GetText(); e.Handled = true; });
        // OnKeypadKeyUp on page 1 swaps a key's label; here the handler does the same on the key it gets.
        keypad.AddKeyUpHandler(delegate(object sender, ListItemEventArgs e) { up = e.GetItem().GetText(); e.GetItem().SetText("x"); });
        using (Form form = new Form())
        {
            form.Controls.Add(keypad);
            form.Show();
            Mouse(keypad, 0x201, 100, 30);
            Assert.Equal("5", down);
            Assert.Null(up);
            Assert.Equal(Color.Moccasin.ToArgb(), Pixel(keypad, 100, 30).ToArgb());
            Mouse(keypad, 0x202, 100, 30);
            Assert.Equal("5", up);
            Assert.Equal("x", keypad.GetPages().GetItem(0).GetComponents().GetItem(4).GetText());
            Assert.Equal(Color.Gray.ToArgb(), Pixel(keypad, 100, 30).ToArgb());
        }
    }

    [Fact]
    public void SwitchingTheKeypadPageChangesTheKeysShown()
    {
        TabStrip keypad = Keypad();
        PanelComponent pressed = null;
        keypad.AddKeyDownHandler(delegate(object sender, ListItemEventArgs e) { pressed = e.GetItem(); });
        using (Form form = new Form())
        {
            form.Controls.Add(keypad);
            form.Show();
            Assert.Equal(0, keypad.GetSelectedIndex());
            Assert.Equal(Color.Gray.ToArgb(), Pixel(keypad, 10, 10).ToArgb());
            keypad.SetSelectedIndex(1);
            Assert.Equal(1, keypad.GetSelectedIndex());
            Assert.Equal(Color.FromArgb(38, 38, 38).ToArgb(), Pixel(keypad, 10, 10).ToArgb());
            Mouse(keypad, 0x201, 10, 10);
            Assert.Null(pressed);
            Mouse(keypad, 0x202, 10, 10);
            Mouse(keypad, 0x201, 90, 80);
            Assert.Same(keypad.GetPages().GetItem(1).GetComponents().GetItem(1), pressed);
            Mouse(keypad, 0x202, 90, 80);
            Assert.Throws<ArgumentOutOfRangeException>(() => keypad.GetPages().GetItem(2));
        }
    }
}

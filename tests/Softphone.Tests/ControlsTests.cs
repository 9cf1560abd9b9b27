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
            Assert.True(button.IsPressed());
            Assert.Equal(Color.Black.ToArgb(), CentrePixel(button).ToArgb());

            Mouse(button, 0x202, 50, 10);
            Assert.False(button.IsPressed());
            Assert.Equal(1, clicks);
            Assert.Equal(Color.FromArgb(0, 140, 0).ToArgb(), CentrePixel(button).ToArgb());
        }
    }
}

// Stands in for Microsoft.WindowsCE.Forms.Notification (the shell's notification bubble): while
// Visible it shows Caption and Text in a small desktop window, for InitialDuration seconds.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class Notification : Component
    {
        private Form window;
        private Timer timer;

        public string Caption { get; set; }
        public string Text { get; set; }
        public Icon Icon { get; set; }
        /// <summary> Seconds the bubble shows. </summary>
        public int InitialDuration { get; set; }

        public bool Visible
        {
            get { return window != null; }
            set
            {
                if (value == Visible)
                    return;
                if (value)
                {
                    window = new Form();
                    window.Text = Caption;
                    window.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                    window.TopMost = true;
                    window.ShowInTaskbar = false;
                    window.Size = new Size(240, 120);
                    Label label = new Label();
                    label.Dock = DockStyle.Fill;
                    label.Text = Text;
                    window.Controls.Add(label);
                    window.Show();
                    if (InitialDuration > 0)
                    {
                        timer = new Timer();
                        timer.Interval = InitialDuration * 1000;
                        timer.Tick += delegate { Visible = false; };
                        timer.Start();
                    }
                }
                else
                {
                    if (timer != null)
                    {
                        timer.Dispose();
                        timer = null;
                    }
                    window.Dispose();
                    window = null;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Visible = false;
            base.Dispose(disposing);
        }
    }
}

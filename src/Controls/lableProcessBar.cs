using System.Drawing;
using System.Windows.Forms;

namespace LanroVel.Controls
{
    /// <summary>
    /// A caption beside a bar showing the battery level (0-100).
    /// </summary>
    public class lableProcessBar : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Left, Width = 140, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Fill };

        public lableProcessBar()
        {
            Controls.Add(bar);
            Controls.Add(label);
            Height = 24;
        }

        public string Caption
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public int Value
        {
            get { return bar.Value; }
            set { bar.Value = value; }
        }
    }
}

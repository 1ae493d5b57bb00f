using System.Drawing;
using System.Windows.Forms;

namespace LanroVel.Controls
{
    /// <summary>
    /// A caption on the left of a control that fills the rest.
    /// </summary>
    public abstract class CaptionedControl : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Left, Width = 140, TextAlign = ContentAlignment.MiddleLeft };

        protected CaptionedControl(Control control)
        {
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            Controls.Add(label);
            Height = 24;
        }

        public string Caption
        {
            get { return label.Text; }
            set { label.Text = value; }
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace LanroVel.Controls
{
    /// <summary>
    /// A caption beside a text box.
    /// </summary>
    public class LabelTextBox : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Left, Width = 140, TextAlign = ContentAlignment.MiddleLeft };
        protected readonly TextBox box = new TextBox { Dock = DockStyle.Fill };

        public event KeyPressEventHandler InputKeyPress;

        public LabelTextBox()
        {
            box.KeyPress += (s, e) => InputKeyPress?.Invoke(this, e);
            Controls.Add(box);
            Controls.Add(label);
            Height = 24;
        }

        public string Caption
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public string Value
        {
            get { return box.Text; }
            set { box.Text = value; }
        }

        public bool ValueEnabled
        {
            get { return box.Enabled; }
            set { box.Enabled = value; }
        }

        public Font ValueFont
        {
            get { return box.Font; }
            set { box.Font = value; }
        }

        public void SetMaxLen(int length)
        {
            box.MaxLength = length;
        }
    }

    /// <summary>
    /// The serial number box.
    /// </summary>
    public class LabelTextBoxSerial : LabelTextBox
    {
        public void SetFocus()
        {
            box.Focus();
            box.SelectAll();
        }
    }
}

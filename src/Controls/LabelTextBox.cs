/*
 * Puts a text box beside a caption and exposes its text, enabled state, font, length limit and key
 * presses. The serial variant adds focusing with all text selected.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LanroVel.Controls
{
    /// <summary>
    /// A caption beside a text box.
    /// </summary>
    public class LabelTextBox : CaptionedControl
    {
        protected readonly TextBox box;

        public event KeyPressEventHandler InputKeyPress;

        public LabelTextBox() : this(new TextBox())
        {
        }

        /// <summary>
        /// The box is taken as a parameter so the same instance goes to the base constructor and
        /// into the field.
        /// </summary>
        private LabelTextBox(TextBox box) : base(box)
        {
            this.box = box;
            // Key presses are raised again with this control as sender. The event args are shared,
            // so setting Handled still affects the inner box.
            box.KeyPress += (s, e) => InputKeyPress?.Invoke(this, e);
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
            // Selecting all after focusing lets the next keystrokes replace the whole serial
            // number.
            box.Focus();
            box.SelectAll();
        }
    }
}

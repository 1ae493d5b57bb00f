using System;
using System.Windows.Forms;

namespace LanroVel.Controls
{
    /// <summary>
    /// A caption beside a drop-down list; Text selects the item with that text.
    /// </summary>
    public class LabelComboBox : CaptionedControl
    {
        private readonly ComboBox combo;

        public event EventHandler SelectedIndexChanged;

        public LabelComboBox() : this(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList })
        {
        }

        private LabelComboBox(ComboBox combo) : base(combo)
        {
            this.combo = combo;
            combo.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e);
        }

        public override string Text
        {
            get { return combo.Text; }
            set { combo.Text = value; }
        }

        public int SelectedIndex
        {
            get { return combo.SelectedIndex; }
            set { combo.SelectedIndex = value; }
        }

        /// <summary>
        /// The text of the selected item.
        /// </summary>
        public string SelectedText
        {
            get { return combo.SelectedItem as string; }
        }

        public void AddItem(string item)
        {
            combo.Items.Add(item);
        }
    }
}

using System;
using System.Windows.Forms;

namespace LanroVel.Controls
{
    /// <summary>
    /// A caption beside a drop-down list; Text selects the item with that text.
    /// </summary>
    public class LabelComboBox : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Left, Width = 140, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private readonly ComboBox combo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public event EventHandler SelectedIndexChanged;

        public LabelComboBox()
        {
            combo.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e);
            Controls.Add(combo);
            Controls.Add(label);
            Height = 24;
        }

        public string Caption
        {
            get { return label.Text; }
            set { label.Text = value; }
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

using System;
using System.Windows.Forms;

namespace LanroVel.Controls
{
    /// <summary>
    /// Hours, minutes and seconds boxes; Value is the total in seconds.
    /// </summary>
    public class IntervalHMS : UserControl
    {
        protected readonly NumericUpDown hours;
        private readonly NumericUpDown minutes;
        private readonly NumericUpDown seconds;
        private bool setting;

        public event EventHandler SelectedChanged;

        public IntervalHMS()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            hours = AddBox(panel, 99, T._("时"));
            minutes = AddBox(panel, 59, T._("分"));
            seconds = AddBox(panel, 59, T._("秒"));
            Controls.Add(panel);
            Height = 26;
        }

        /// <summary>
        /// Adds a number box and its unit to a panel; a change raises SelectedChanged of the
        /// control that holds the panel, unless the control is setting its Value.
        /// </summary>
        internal static NumericUpDown AddBox(FlowLayoutPanel panel, decimal max, string unit, EventHandler changed = null)
        {
            var box = new NumericUpDown { Maximum = max, Width = 48, Margin = new Padding(0, 1, 0, 0) };
            if (changed != null) box.ValueChanged += changed;
            panel.Controls.Add(box);
            panel.Controls.Add(new Label { Text = unit, AutoSize = true, Margin = new Padding(2, 5, 6, 0) });
            return box;
        }

        private NumericUpDown AddBox(FlowLayoutPanel panel, decimal max, string unit)
        {
            return AddBox(panel, max, unit, (s, e) =>
            {
                if (!setting) SelectedChanged?.Invoke(this, e);
            });
        }

        public int Value
        {
            get { return (int)(hours.Value * 3600 + minutes.Value * 60 + seconds.Value); }
            set
            {
                setting = true;
                hours.Value = Math.Min(value / 3600, hours.Maximum);
                minutes.Value = value / 60 % 60;
                seconds.Value = value % 60;
                setting = false;
                SelectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

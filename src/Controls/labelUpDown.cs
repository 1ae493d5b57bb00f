using System.Drawing;
using System.Windows.Forms;

namespace LanroVel.Controls
{
    /// <summary>
    /// A caption beside a number box (one decimal place unless set otherwise).
    /// </summary>
    public class labelUpDown : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Left, Width = 140, TextAlign = ContentAlignment.MiddleLeft };
        private readonly NumericUpDown number = new NumericUpDown { Dock = DockStyle.Fill, DecimalPlaces = 1 };

        public labelUpDown()
        {
            Controls.Add(number);
            Controls.Add(label);
            Height = 24;
        }

        public string Caption
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public decimal Value
        {
            get { return number.Value; }
            set { number.Value = value; }
        }

        public decimal CalibrationRangMin
        {
            get { return number.Minimum; }
            set { number.Minimum = value; }
        }

        public decimal CalibrationRangMax
        {
            get { return number.Maximum; }
            set { number.Maximum = value; }
        }

        public decimal CalibrationIncrement
        {
            get { return number.Increment; }
            set { number.Increment = value; }
        }

        public void SetDecimalPlaces(int places)
        {
            number.DecimalPlaces = places;
        }
    }
}

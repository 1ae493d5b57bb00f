using System.Windows.Forms;

namespace LanroVel.Controls
{
    /// <summary>
    /// A caption beside a number box (one decimal place unless set otherwise).
    /// </summary>
    public class labelUpDown : CaptionedControl
    {
        private readonly NumericUpDown number;

        public labelUpDown() : this(new NumericUpDown { DecimalPlaces = 1 })
        {
        }

        private labelUpDown(NumericUpDown number) : base(number)
        {
            this.number = number;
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

using System;
using System.Linq;
using System.Windows.Forms;

namespace LanroVel.Forms.FDA
{
    /// <summary>
    /// The base of the FDA pages, which are shown inside the main window's pnlContainer.
    /// </summary>
    public class Base : Form
    {
        public Base()
        {
            TopLevel = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Mono draws no text in a right-aligned NumericUpDown.
            foreach (NumericUpDown number in Controls.OfType<NumericUpDown>())
            {
                number.TextAlign = HorizontalAlignment.Left;
            }
            base.OnLoad(e);
        }
    }
}

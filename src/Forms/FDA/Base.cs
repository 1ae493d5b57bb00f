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
    }
}

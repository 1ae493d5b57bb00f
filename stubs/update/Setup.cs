// Stand-in for the installer that the update server offers: it only shows that it ran.
using System.Windows.Forms;

namespace Stubs
{
    public static class Setup
    {
        public static void Main()
        {
            MessageBox.Show("The new version's setup ran (stand-in installer).", "Setup");
        }
    }
}

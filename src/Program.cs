using System;
using System.Windows.Forms;
using LanroVel.Consts;
using LanroVel.Utils;

namespace LanroVel
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Opens the database (its tables are created on first use) and loads the settings.
            Db.GetDb();
            Public.LoadConfig();

            Application.Run(new MainForm());
        }
    }
}

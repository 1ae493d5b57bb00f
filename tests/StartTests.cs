using System.Linq;
using System.Windows.Forms;
using LanroVel;
using LanroVel.Consts;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensTheMainWindow()
        {
            MainForm shown = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                shown = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                if (shown == null) return;
                timer.Stop();
                Default.ExitAppNoConfirm = true;
                shown.Close();
            };
            timer.Start();

            Program.Main();

            Assert.NotNull(shown);
            Assert.NotNull(shown.pnlContainer);
        }
    }
}

/*
 * Runs the program's entry point and closes the main window once it appears. It checks that the
 * exit question is the only message shown. The assembly attribute switches off parallel test runs,
 * because these tests share open windows, dialogs and static events.
 */
using System.Linq;
using System.Windows.Forms;
using LanroVel;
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
            // This WinForms timer ticks inside Main's message loop. It polls every 100 ms until
            // the main window is open, then closes it so that Main returns.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                shown = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                if (shown == null) return;
                timer.Stop();
                shown.Close();
            };
            timer.Start();

            using (var dialogs = new Dialogs(DialogResult.Yes))
            {
                Program.Main();
                // Closing the window asks the exit question, which is answered yes.
                Assert.Equal(new[] { T._("确定要退出吗？") }, dialogs.Texts);
            }

            Assert.NotNull(shown);
            Assert.NotNull(shown.pnlContainer);
        }
    }
}

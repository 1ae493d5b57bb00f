/*
 * Checks update discovery, the setup download and ignoring a release, all against files in a
 * temporary folder. Program writes Local.xml, which holds the installed and ignored versions and a
 * relative link to a server Update.xml. ServerUpdate.Find reads both files and returns the offered
 * release or null. The download test runs CDownloadSetupFileTask and waits for its static
 * completion event. The ignore test opens ShowNewVersion and reads what its ignore button writes
 * back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using LanroVel.Forms.AutoUpgrade;
using LanroVel.Tasks.AutoUpgrade;
using Xunit;

namespace Tests
{
    public class UpgradeTests : UiTest
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own folder. Repeated Program
        /// calls within one test overwrite the same files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lanrovel-upgrade-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A program folder holding UpgradeFile/Local.xml, and a server folder with a release
        /// description; returns Local.xml's path.
        /// </summary>
        private string Program(string version, string ignored, string release)
        {
            Directory.CreateDirectory(Path.Combine(folder, "UpgradeFile"));
            Directory.CreateDirectory(Path.Combine(folder, "server"));
            // The change log holds two entries separated by '$'.
            new XElement("ServerUpdate", new XElement("AppName", "LanroVel"), new XElement("ReleaseVersion", release),
                new XElement("ChangeLog", "one$two"), new XElement("ReleaseUrl", "setup.exe")).Save(Path.Combine(folder, "server", "Update.xml"));
            string local = Path.Combine(folder, "UpgradeFile", "Local.xml");
            new XElement("LocalUpdate", new XElement("Version", version), new XElement("IgnoreVersion", ignored),
                new XElement("UpdateUrl", "server/Update.xml")).Save(local);
            return local;
        }

        [Fact]
        public void OnlyANewerReleaseThatIsNotIgnoredIsOffered()
        {
            ServerUpdate update = ServerUpdate.Find(Program("1.0.0", "", "1.2.0"));
            Assert.Equal("1.2.0", update.ReleaseVersion);
            Assert.Equal("one$two", update.ChangeLog);
            // ReleaseUrl is resolved against the location of Update.xml, which gives a file URI in
            // the server folder.
            Assert.Equal(new Uri(Path.Combine(folder, "server", "setup.exe")).AbsoluteUri, update.ReleaseUrl);

            // Find returns null when the release is ignored, equal to the installed version, or
            // older. The 1.10.0 against 1.9.0 case shows that versions are compared part by part
            // as numbers, not as text.
            Assert.Null(ServerUpdate.Find(Program("1.0.0", "1.2.0", "1.2.0")));
            Assert.Null(ServerUpdate.Find(Program("1.2.0", "", "1.2.0")));
            Assert.Null(ServerUpdate.Find(Program("1.10.0", "", "1.9.0")));
            // A link to a missing server file surfaces as a WebException, not as null.
            Assert.ThrowsAny<System.Net.WebException>(() => ServerUpdate.Find(Break(Program("1.0.0", "", "1.2.0"))));
        }

        private static string Break(string local)
        {
            XDocument doc = XDocument.Load(local);
            doc.Root.Element("UpdateUrl").Value = "nowhere/Update.xml";
            doc.Save(local);
            return local;
        }

        [Fact]
        public void TheSetupFileIsDownloadedWithProgress()
        {
            Directory.CreateDirectory(folder);
            string source = Path.Combine(folder, "setup-source.exe"), target = Path.Combine(folder, "Temp", "setup.exe");
            // The file is 300000 bytes, each byte being its index cast to byte, so a shifted or
            // truncated copy fails the comparison.
            byte[] bytes = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(source, bytes);
            int read = 0, total = 0;
            // cancelled starts as true, so the assertion proves that completion reported false.
            bool done = false, cancelled = true;
            Exception error = null;
            Action<int, int, string> progress = (r, t, m) => { read = r; total = t; };
            Action<Exception, object, bool> completed = (e, s, c) => { error = e; cancelled = c; done = true; };
            // The handlers sit on static events and are removed in finally so that later tests do
            // not receive them.
            CDownloadSetupFileTask.EDownloadReportProgress += progress;
            CDownloadSetupFileTask.EDownloadReportCompleted += completed;
            try
            {
                new CDownloadSetupFileTask(new Uri(source).AbsoluteUri, target).Run();
                var sw = Stopwatch.StartNew();
                // Run returns before the download ends, so the loop pumps messages for up to ten
                // seconds until completion is reported.
                while (!done && sw.Elapsed < TimeSpan.FromSeconds(10))
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
            }
            finally
            {
                CDownloadSetupFileTask.EDownloadReportProgress -= progress;
                CDownloadSetupFileTask.EDownloadReportCompleted -= completed;
            }

            Assert.True(done);
            Assert.Null(error);
            Assert.False(cancelled);
            Assert.Equal(bytes.Length, read);
            Assert.Equal(bytes.Length, total);
            Assert.Equal(bytes, File.ReadAllBytes(target));
        }

        [Fact]
        public void IgnoreWritesTheReleaseAsIgnored()
        {
            string local = Program("1.0.0", "", "1.3.0");
            string working = Environment.CurrentDirectory;
            // The working directory is switched to the folder so that ServerUpdate.LocalFile finds
            // this test's Local.xml. The finally block restores it.
            Environment.CurrentDirectory = folder;
            try
            {
                var dialog = new ShowNewVersion(ServerUpdate.Find(ServerUpdate.LocalFile));
                Ui.KeepAlive.Add(dialog);
                dialog.Show();
                // The change log box shows the app name and the release, then each '$'-separated
                // entry on its own line.
                Assert.Equal(new[] { "LanroVel 1.3.0", "one", "two" }, Ui.Field<TextBox>(dialog, "txtChangeLog").Lines);

                Ui.Field<Button>(dialog, "btnIgnore").PerformClick();
            }
            finally
            {
                Environment.CurrentDirectory = working;
            }
            // Ignore stores the release as IgnoreVersion, after which Find offers nothing.
            Assert.Equal("1.3.0", (string)XDocument.Load(local).Root.Element("IgnoreVersion"));
            Assert.Null(ServerUpdate.Find(local));
        }
    }
}

using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using LanroVel.Forms.AutoUpgrade;
using LanroVel.Utils;

namespace LanroVel.Tasks.AutoUpgrade
{
    /// <summary>
    /// The newest release as the update server describes it; the change log has "$" between its
    /// lines.
    /// </summary>
    public class ServerUpdate
    {
        public string AppName { get; set; }
        public string ReleaseVersion { get; set; }
        public string ChangeLog { get; set; }
        public string ReleaseUrl { get; set; }

        /// <summary>
        /// UpgradeFile/Local.xml in the working folder: this program's version, the ignored
        /// release and the update URL (absolute, or relative to the working folder).
        /// </summary>
        public static string LocalFile
        {
            get { return Path.Combine(Environment.CurrentDirectory, "UpgradeFile", "Local.xml"); }
        }

        /// <summary>
        /// The release to offer: the server's, when it is newer than this program's version and
        /// not the ignored one; else null, as without an update URL.
        /// </summary>
        public static ServerUpdate Find(string localFile)
        {
            XElement local = XDocument.Load(localFile).Root;
            if ((string)local.Element("UpdateUrl") == string.Empty) return null;
            var url = new Uri(new Uri(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(localFile))) + Path.DirectorySeparatorChar), (string)local.Element("UpdateUrl"));
            XElement server;
            using (var client = new WebClient())
            {
                server = XDocument.Parse(client.DownloadString(url)).Root;
            }
            var update = new ServerUpdate
            {
                AppName = (string)server.Element("AppName"),
                ReleaseVersion = (string)server.Element("ReleaseVersion"),
                ChangeLog = (string)server.Element("ChangeLog"),
                ReleaseUrl = new Uri(url, (string)server.Element("ReleaseUrl")).AbsoluteUri,
            };
            bool newer = new Version(update.ReleaseVersion) > new Version((string)local.Element("Version"));
            return newer && update.ReleaseVersion != (string)local.Element("IgnoreVersion") ? update : null;
        }

        /// <summary>
        /// Looks for a newer release in the background and offers it over the window; a server
        /// that does not answer leaves only a trace line.
        /// </summary>
        public static void Check(Form owner)
        {
            new Thread(() =>
            {
                try
                {
                    ServerUpdate update = Find(LocalFile);
                    if (update == null) return;
                    // Not modal: Mono ends no modal loop on the Application.Exit that installing
                    // calls.
                    owner.BeginInvoke((Action)(() => new ShowNewVersion(update).Show(owner)));
                }
                catch (Exception ex)
                {
                    logger.Debug(Actions.SYSTEM_EVENT, ex.ToString());
                }
            }) { IsBackground = true }.Start();
        }
    }
}

/*
 * Shows an available update's change log and lets the user download and install it or skip that
 * version. Construction fills the text box and subscribes to the download task's static progress
 * and completion events; the Download button starts the task, whose reports arrive through those
 * events, are marshalled onto the UI thread and drive the progress bar and the final install
 * prompt. Ignoring writes the release version into the local update file. Closing the form
 * unsubscribes both handlers and cancels the download.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LanroVel.Utils;
using LanroVel.Tasks.AutoUpgrade;
using System.Xml;
using System.IO;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.AutoUpgrade
{
    public partial class ShowNewVersion : Form
    {
        private ServerUpdate serverUpdate;
        /// <summary>
        /// Static, so the path is fixed from the current directory at the time the type is first
        /// used, not when each form opens.
        /// </summary>
        private static string tempDir = Path.Combine(Environment.CurrentDirectory, "Temp");
        private static string setupFileSavePath = Path.Combine(tempDir, "setup.exe");
        private CDownloadSetupFileTask downloadTask;

        public ShowNewVersion(ServerUpdate serverUpdate)
        {
            InitializeComponent();

            this.serverUpdate = serverUpdate;
            this.Init();
        }

        private void LoadLang()
        {
            this.Text = T._("自动更新");
            this.lblTitle.Text = T._("发现新版本");
            this.btnIgnore.Text = T._("忽略");
            this.btnDownload.Text = T._("立即更新");
        }

        private void Init()
        {
            this.LoadLang();

            // The change log uses '$' as its line separator; e.g. "Fix A$ Add B" becomes the lines
            // "Fix A" and "Add B".
            var changeLog = serverUpdate.ChangeLog.Split('$');

            for (int i = 0; i < changeLog.Count(); i++)
            {
                changeLog[i] = changeLog[i].Trim();
            }

            this.txtChangeLog.Lines = changeLog;

            string msg = serverUpdate.AppName + " " + serverUpdate.ReleaseVersion + "\r\n";
            // Prepending after Lines is set yields, for the example above, "App 1.2", "Fix A",
            // "Add B" on separate lines.
            this.txtChangeLog.Text = msg + this.txtChangeLog.Text;

            this.downloadTask = new CDownloadSetupFileTask(serverUpdate.ReleaseUrl, setupFileSavePath);
            // The events are static, so they keep a reference to this form until the handlers are
            // removed in FormClosing.
            CDownloadSetupFileTask.EDownloadReportProgress += ReportProgress;
            CDownloadSetupFileTask.EDownloadReportCompleted += ReportCompleted;
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            this.pgbarDownload.Value = 0;
            this.pgbarDownload.Show();
            // Both buttons stay disabled for the rest of the download, so it cannot be started
            // twice or ignored midway.
            this.btnIgnore.Enabled = false;
            this.btnDownload.Enabled = false;
            this.downloadTask.Run();
        }

        private void ReportProgress(int readBytes, int totalBytes, string msg)
        {
            // Reports may come from a worker thread; the call re-enters this method on the UI
            // thread, and an Invoke failure such as a closed form is only logged.
            if (this.InvokeRequired)
            {
                DReportProgress d = ReportProgress;
                try
                {
                    this.Invoke(d, new object[] { readBytes, totalBytes, msg });
                }
                catch (Exception e)
                {
                    logger.Debug(Actions.SYSTEM_EVENT, e.ToString());
                }
                return;
            }

            // Maximum only grows; e.g. the first report with totalBytes 5000 raises it from the
            // default 100 to 5000 before Value is set.
            if (this.pgbarDownload.Maximum < totalBytes)
            {
                this.pgbarDownload.Maximum = totalBytes;
            }

            this.pgbarDownload.Value = readBytes;

            // Pumps pending messages so the bar repaints during the download.
            Application.DoEvents();
        }

        private void ReportCompleted(Exception ex, object userState, bool cancelled)
        {
            if (this.InvokeRequired)
            {
                DReportCompleted d = ReportCompleted;
                try
                {
                    this.Invoke(d, new object[] { ex, userState, cancelled });
                }
                catch (Exception e)
                {
                    logger.Debug(Actions.SYSTEM_EVENT, e.ToString());
                }
                return;
            }

            // Checks run in order: an error shows a message, then a cancellation (as from
            // CancelDownload in FormClosing) ends silently, and only a finished download reaches
            // the install prompt.
            if (ex != null)
            {
                Message.ShowError(T._("下载升级文件时出错") + ":\r\n" + ex.ToString());
                return;
            }

            if (cancelled)
            {
                return;
            }

            if (Message.ShowQuestion(T._("下载完成, 是否安装？")) == DialogResult.No)
            {
                this.Close();
                return;
            }

            //安装
            System.Diagnostics.Process.Start(setupFileSavePath);

            // Set before exiting so the application closes without asking for confirmation while
            // the installer runs.
            Consts.Default.ExitAppNoConfirm = true;

            Application.Exit();
        }

        //delegate
        private delegate void DReportCompleted(Exception ex, object userState, bool cancelled);

        // delegate
        private delegate void DReportProgress(int readBytes, int totalBytes, string msg);

        private void btnIgnore_Click(object sender, EventArgs e)
        {
            try
            {
                XmlDocument localDoc = new XmlDocument();
                // With no resolver, loading the file does not fetch external resources such as
                // DTDs.
                localDoc.XmlResolver = null;
                localDoc.Load(ServerUpdate.LocalFile);
                XmlNode ignoreVersionNode = localDoc.SelectSingleNode("LocalUpdate/IgnoreVersion");
                // If the LocalUpdate/IgnoreVersion node is missing, SelectSingleNode returns null
                // and this line throws, which the catch below reports.
                ignoreVersionNode.InnerText = serverUpdate.ReleaseVersion;
                localDoc.Save(ServerUpdate.LocalFile);

                this.Close();
            }
            catch (Exception ex)
            {

                // On any failure the form stays open after the error is logged and shown.
                logger.Debug(Actions.SYSTEM_EVENT, ex.ToString());
                Message.ShowError(ex.ToString());
            }
        }

        private void ShowNewVersion_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Removes the handlers before cancelling, so the cancellation's completion report no
            // longer reaches this form.
            CDownloadSetupFileTask.EDownloadReportProgress -= ReportProgress;
            CDownloadSetupFileTask.EDownloadReportCompleted -= ReportCompleted;
            downloadTask.CancelDownload();
        }
    }
}

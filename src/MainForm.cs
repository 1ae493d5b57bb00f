/*
 * Hosts the program's pages in one panel under a button bar and ties the bar to the USB device
 * monitor. Monitor events arrive off the UI thread and are marshalled through OnUi. A loaded
 * logger sets loggerParameters, enables the device buttons and shows that model's settings page; a
 * disconnect clears all of these. Download, stop and firmware update each enter a busy state that
 * shows the progress bar and a Cancel button bound to the matching monitor call, and the download
 * and firmware completion events return it to idle. Downloaded or opened datasets reach the data
 * view through ShowDataView, which replaces the current page via ShowPage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanroVel.Consts;
using LanroVel.Forms;
using LanroVel.Forms.FDA;
using LanroVel.Forms.FDA.User;
using LanroVel.Forms.Setting.USB;
using LanroVel.Models;
using LanroVel.Monitor;
using LanroVel.Utils;
using Message = LanroVel.Utils.Message;

namespace LanroVel
{
    /// <summary>
    /// The main window: a row of buttons above pnlContainer, where the program's pages are shown.
    /// </summary>
    public class MainForm : Form
    {
        public Panel pnlContainer;
        private FlowLayoutPanel pnlButtons;
        private Label lblStatus;
        private FFUI.FFButton btnDownload;
        private FFUI.FFButton btnStop;
        private FFUI.FFButton btnFirmware;
        private FFUI.FFButton btnCancel;
        private ProgressBar pgbProgress;
        /// <summary>
        /// This is the shared monitor instance; its events are subscribed in OnLoad and removed in
        /// OnHandleDestroyed.
        /// </summary>
        private readonly CUSB cusb = CUSB.GetInstance();

        /// <summary>
        /// The settings of the attached logger, null when there is none.
        /// </summary>
        private USBParameters loggerParameters;

        /// <summary>
        /// What Cancel stops: the download or the firmware update.
        /// </summary>
        private Action cancel;

        public MainForm()
        {
            InitializeComponent();
            Text = T._("温湿度记录仪管理软件");
            // A missing login counts as not an administrator, which hides the user and security
            // pages.
            bool admin = Public.LoginUser != null && Public.LoginUser.IsAdmin();
            if (admin)
            {
                AddButton(T._("用户管理"), (s, e) => ShowPage(new Manage()));
                AddButton(T._("安全策略"), (s, e) => ShowPage(new SecurityPolicy()));
            }
            btnDownload = AddButton(T._("下载数据"), (s, e) =>
            {
                Busy(cusb.DownloadCancel);
                cusb.Download(loggerParameters);
            });
            btnStop = AddButton(T._("停止记录"), (s, e) =>
            {
                Busy(cusb.DownloadCancel);
                cusb.SetStop(loggerParameters);
            });
            btnFirmware = AddButton(T._("固件升级"), (s, e) => UpdateFirmware());
            AddButton(T._("数据查询"), (s, e) => ShowPage(new Forms.Query.Base()));
            AddButton(T._("打开数据文件"), (s, e) => OpenDataFile());
            // With the FDA module on, only an administrator changes the program settings.
            if (admin || !Public.EnableFDAModule) AddButton(T._("设置"), (s, e) => new Config().ShowDialog(this));
            // The progress bar and Cancel button sit in the button bar after the buttons and stay
            // hidden until Busy shows them.
            pgbProgress = new ProgressBar { Width = 200, Margin = new Padding(12, 10, 3, 3), Visible = false };
            pnlButtons.Controls.Add(pgbProgress);
            // cancel is read at click time, so the button calls whichever action the last Busy
            // stored.
            btnCancel = AddButton(T._("取消"), (s, e) => cancel());
            btnCancel.Visible = false;
            lblStatus = new Label { AutoSize = true, Margin = new Padding(12, 10, 3, 3) };
            pnlButtons.Controls.Add(lblStatus);
            // The form starts with no logger, which disables the three device buttons until
            // parameters are loaded.
            SetLogger(null);
        }

        /// <summary>
        /// Follows the device monitor, whose events come from its own thread.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            cusb.EParametersLoaded += OnParametersLoaded;
            cusb.EDeviceDisconnected += OnDeviceDisconnected;
            cusb.ENotify += OnNotify;
            cusb.EDownloadProgress += OnProgress;
            cusb.EDownloadComplete += OnDownloadComplete;
            cusb.EFirmwareUpdateProgress += OnProgress;
            cusb.EFirmwareUpdateComplete += OnFirmwareUpdateComplete;
            // Because the handlers are attached first, events the monitor raises once it starts
            // reach them.
            Program.StartMonitor();
            Tasks.AutoUpgrade.ServerUpdate.Check(this);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Removing the handlers keeps the singleton monitor from calling into a destroyed
            // form.
            cusb.EParametersLoaded -= OnParametersLoaded;
            cusb.EDeviceDisconnected -= OnDeviceDisconnected;
            cusb.ENotify -= OnNotify;
            cusb.EDownloadProgress -= OnProgress;
            cusb.EDownloadComplete -= OnDownloadComplete;
            cusb.EFirmwareUpdateProgress -= OnProgress;
            cusb.EFirmwareUpdateComplete -= OnFirmwareUpdateComplete;
            base.OnHandleDestroyed(e);
        }

        private void OnUi(Action action)
        {
            // BeginInvoke queues the action on the UI thread without blocking the monitor's
            // thread. Events arriving before the handle exists or after disposal are dropped.
            if (IsHandleCreated && !IsDisposed) BeginInvoke(action);
        }

        private void SetLogger(USBParameters p)
        {
            loggerParameters = p;
            // The device buttons need a logger, since their handlers pass loggerParameters to the
            // monitor.
            btnDownload.Enabled = btnStop.Enabled = btnFirmware.Enabled = p != null;
        }

        /// <summary>
        /// Shows the model's settings page of an attached logger; saving it writes the logger.
        /// </summary>
        private void OnParametersLoaded(USBParameters p, string dsn)
        {
            OnUi(() =>
            {
                SetLogger(p);
                // The page class is looked up by name in BaseOld's namespace: a ModelDesc of X
                // loads the type X in that namespace and builds it with the parameters as its one
                // constructor argument. The type found must derive from BaseOld for the cast to
                // succeed.
                var page = (BaseOld)Activator.CreateInstance(typeof(BaseOld).Assembly.GetType(typeof(BaseOld).Namespace + "." + p.ModelDesc), p);
                // Saving on the page hands the new settings straight to the monitor's
                // SetParameters.
                page.EShowSetParameters += cusb.SetParameters;
                ShowPage(page);
                lblStatus.Text = dsn;
            });
        }

        private void OnDeviceDisconnected(string dsn)
        {
            OnUi(() =>
            {
                SetLogger(null);
                // Only a settings page is closed; a data view or query page stays open after the
                // logger is removed.
                if (pnlContainer.Controls.Count > 0 && pnlContainer.Controls[0] is BaseOld)
                {
                    pnlContainer.Controls[0].Dispose();
                }
                lblStatus.Text = string.Empty;
            });
        }

        /// <summary>
        /// Shows what the monitor reports; after a failure the shown page, which saving disabled,
        /// is given back to the user with what was typed.
        /// </summary>
        private void OnNotify(bool error, string text)
        {
            OnUi(() =>
            {
                // ShowPage leaves at most one page in pnlContainer, so index 0 is the current
                // page.
                if (error && pnlContainer.Controls.Count > 0) pnlContainer.Controls[0].Enabled = true;
                if (error) Message.ShowError(text);
                else Message.ShowInfo(text);
            });
        }

        private void Busy(Action cancelAction)
        {
            cancel = cancelAction;
            pgbProgress.Value = 0;
            pgbProgress.Visible = btnCancel.Visible = true;
        }

        private void Idle()
        {
            pgbProgress.Visible = btnCancel.Visible = false;
        }

        private void OnProgress(int current, int total, string message)
        {
            OnUi(() =>
            {
                // A total of 0 becomes 1 so Maximum stays valid, and current is clamped because
                // Value may not exceed Maximum; for example, 120 of 100 shows as full.
                pgbProgress.Maximum = Math.Max(total, 1);
                pgbProgress.Value = Math.Min(current, pgbProgress.Maximum);
            });
        }

        /// <summary>
        /// Saves downloaded records and shows them; an empty logger or a cancelled download shows
        /// nothing.
        /// </summary>
        private void OnDownloadComplete(USBParameters p)
        {
            OnUi(() =>
            {
                Idle();
                // The dataset is saved first, and the value SaveData returns is given to the view
                // as its id.
                if (p.RecordDT.Rows.Count > 0) ShowDataView(new List<Parameters> { p }, Db.GetDb().SaveData(p));
            });
        }

        private void UpdateFirmware()
        {
            using (var ofd = new OpenFileDialog { Filter = T._("固件文件") + "(*.bin)|*.bin" })
            {
                if (ofd.ShowDialog() != DialogResult.OK) return;
                Busy(cusb.CancelUpdateFirmware);
                // The whole firmware file is read into memory and passed to the monitor in one
                // call.
                cusb.UpdateFirmware(loggerParameters, File.ReadAllBytes(ofd.FileName));
            }
        }

        /// <summary>
        /// Tells how the update ended; other failures the monitor reports itself.
        /// </summary>
        private void OnFirmwareUpdateComplete(USBParameters p)
        {
            // Both flags are read from the monitor's current command on the event's own thread,
            // before the work moves to the UI thread.
            bool done = cusb.currCmd != null && cusb.currCmd.Flag;
            // A failure is recognised only by this exact message text.
            bool failed = cusb.currCmd != null && cusb.currCmd.Message == "update firmware fail";
            OnUi(() =>
            {
                Idle();
                if (done) Message.ShowInfo(T._("固件升级成功"));
                else if (failed) Message.ShowError(T._("固件升级失败"));
            });
        }

        /// <summary>
        /// Shows datasets in the data view; id is the database id of a single saved dataset, 0
        /// otherwise.
        /// </summary>
        public void ShowDataView(List<Parameters> datasets, int id)
        {
            var view = new Forms.DataView.Base(datasets, id);
            // The view reports each filter result, and the status shows the total row count across
            // all filtered datasets; for example, datasets of 40 and 60 records give 100.
            view.EFilterResult += filtered => lblStatus.Text = T._("筛选结果：{0} 条记录", filtered.Sum(p => p.RecordDT.Rows.Count));
            lblStatus.Text = string.Empty;
            ShowPage(view);
        }

        /// <summary>
        /// Opens a data file written by the export into the data view, with the signatures and
        /// the log it holds.
        /// </summary>
        private void OpenDataFile()
        {
            using (var ofd = new OpenFileDialog { Filter = T._("数据文件") + "(*.elt)|*.elt" })
            {
                if (ofd.ShowDialog() != DialogResult.OK) return;
                Parameters p;
                try
                {
                    // Any failure while reading or parsing the file ends in the same error
                    // message.
                    p = Parameters.FromBytes(File.ReadAllBytes(ofd.FileName));
                }
                catch (Exception)
                {
                    Message.ShowError(T._("打开数据文件失败"));
                    return;
                }
                // The id is 0 because a dataset from a file is not a saved database row.
                ShowDataView(new List<Parameters> { p }, 0);
            }
        }

        private FFUI.FFButton AddButton(string text, EventHandler click)
        {
            var button = new FFUI.FFButton { Text = text, AutoSize = true, MinimumSize = new Size(90, 30) };
            button.Click += click;
            pnlButtons.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Shows a page (a form with TopLevel false) in pnlContainer in place of the current one.
        /// </summary>
        public void ShowPage(Form page)
        {
            foreach (Control c in pnlContainer.Controls)
            {
                c.Dispose();
            }
            pnlContainer.Controls.Clear();
            // A form must have TopLevel false before it can be added as a child control; the
            // border is also removed so the page fills the panel.
            page.TopLevel = false;
            page.FormBorderStyle = FormBorderStyle.None;
            page.Dock = DockStyle.Fill;
            pnlContainer.Controls.Add(page);
            page.Show();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The question is asked only when the user closes the window and the setting does not
            // skip it; closes from other causes go straight through.
            if (!Default.ExitAppNoConfirm && e.CloseReason == CloseReason.UserClosing
                && Message.ShowQuestion(T._("确定要退出吗？")) == DialogResult.No)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            pnlButtons = new FlowLayoutPanel();
            pnlContainer = new Panel();
            SuspendLayout();
            pnlButtons.Dock = DockStyle.Top;
            pnlButtons.AutoSize = true;
            pnlButtons.Padding = new Padding(4);
            pnlButtons.Name = "pnlButtons";
            pnlContainer.Dock = DockStyle.Fill;
            pnlContainer.Name = "pnlContainer";
            Controls.Add(pnlContainer);
            Controls.Add(pnlButtons);
            ClientSize = new Size(1200, 760);
            Font = Default.EnFont;
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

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
using LanroVel.Models;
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

        public MainForm()
        {
            InitializeComponent();
            Text = T._("温湿度记录仪管理软件");
            if (Public.LoginUser != null && Public.LoginUser.IsAdmin())
            {
                AddButton(T._("用户管理"), (s, e) => ShowPage(new Manage()));
                AddButton(T._("安全策略"), (s, e) => ShowPage(new SecurityPolicy()));
            }
            AddButton(T._("打开数据文件"), (s, e) => OpenDataFile());
            AddButton(T._("设置"), (s, e) => new Config().ShowDialog(this));
            lblStatus = new Label { AutoSize = true, Margin = new Padding(12, 10, 3, 3) };
            pnlButtons.Controls.Add(lblStatus);
        }

        /// <summary>
        /// Shows datasets in the data view; id is the database id of a single saved dataset, 0
        /// otherwise.
        /// </summary>
        public void ShowDataView(List<Parameters> datasets, int id)
        {
            var view = new Forms.DataView.Base(datasets, id);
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
                    p = Parameters.FromBytes(File.ReadAllBytes(ofd.FileName));
                }
                catch (Exception)
                {
                    Message.ShowError(T._("打开数据文件失败"));
                    return;
                }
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
            page.TopLevel = false;
            page.FormBorderStyle = FormBorderStyle.None;
            page.Dock = DockStyle.Fill;
            pnlContainer.Controls.Add(page);
            page.Show();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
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

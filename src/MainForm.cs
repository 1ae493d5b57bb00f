using System;
using System.Drawing;
using System.Windows.Forms;
using LanroVel.Consts;
using LanroVel.Forms;
using LanroVel.Forms.FDA;
using LanroVel.Forms.FDA.User;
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

        public MainForm()
        {
            InitializeComponent();
            Text = T._("温湿度记录仪管理软件");
            if (Public.LoginUser != null && Public.LoginUser.IsAdmin())
            {
                AddButton(T._("用户管理"), (s, e) => ShowPage(new Manage()));
                AddButton(T._("安全策略"), (s, e) => ShowPage(new SecurityPolicy()));
            }
            AddButton(T._("设置"), (s, e) => new Config().ShowDialog(this));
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

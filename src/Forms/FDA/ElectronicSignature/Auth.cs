using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LanroVel.Consts;
using LanroVel.Utils;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.FDA.ElectronicSignature
{
    /// <summary>
    /// Asks for a username and password. OK gives AuthUser; a locked user is refused; after
    /// SecurityPolicy.MaxTryLoginCount wrong passwords the user is locked and the dialog ends with
    /// Abort.
    /// </summary>
    public class Auth : Dialog
    {
        private Label lblUsername;
        private Label lblPassword;
        private TextBox txtUsername;
        private TextBox txtPassword;
        private FFUI.FFButton btnOK;
        private FFUI.FFButton btnCancel;
        private readonly Dictionary<string, int> failures = new Dictionary<string, int>();

        public Models.User AuthUser { get; private set; }

        public Auth()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Asks the given user only.
        /// </summary>
        public Auth(string username) : this()
        {
            txtUsername.Text = username;
            txtUsername.ReadOnly = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Db db = Db.GetDb();
            string username = txtUsername.Text.Trim();
            Models.User user = db.GetUser(username);
            if (user != null && user.Locked)
            {
                Message.ShowError(T._("用户 {0} 已被锁定", username));
                return;
            }
            if (user != null && db.CheckPassword(username, txtPassword.Text))
            {
                AuthUser = user;
                DialogResult = DialogResult.OK;
                return;
            }
            int count;
            failures.TryGetValue(username, out count);
            failures[username] = ++count;
            txtPassword.Text = string.Empty;
            if (user != null && count >= Default.SecurityPolicy.MaxTryLoginCount)
            {
                db.LockUser(username);
                logger.Info(Actions.LOCK_USER, T._("用户 {0} 登录失败 {1} 次，已被锁定", username, count));
                Message.ShowError(T._("用户 {0} 登录失败 {1} 次，已被锁定", username, count));
                DialogResult = DialogResult.Abort;
                return;
            }
            Message.ShowWarning(T._("用户名或密码错误"));
        }

        private void InitializeComponent()
        {
            lblUsername = new Label { Text = T._("用户名"), Location = new Point(30, 28), AutoSize = true };
            txtUsername = new TextBox { Location = new Point(120, 24), Width = 200 };
            lblPassword = new Label { Text = T._("密码"), Location = new Point(30, 64), AutoSize = true };
            txtPassword = new TextBox { Location = new Point(120, 60), Width = 200, PasswordChar = '*' };
            btnOK = new FFUI.FFButton { Text = T._("确定"), Location = new Point(90, 108), Size = new Size(90, 30) };
            btnCancel = new FFUI.FFButton { Text = T._("取消"), Location = new Point(200, 108), Size = new Size(90, 30), DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { lblUsername, txtUsername, lblPassword, txtPassword, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(370, 160);
            StartPosition = FormStartPosition.CenterScreen;
            Text = T._("身份验证");
        }
    }
}

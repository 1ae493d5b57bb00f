using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LanroVel.Utils;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.FDA.User
{
    /// <summary>
    /// The user dialog that adding the first administrator, adding a user and editing a user
    /// share: username, full name, password twice and the user type.
    /// </summary>
    public class UserForm : Dialog
    {
        protected Label lblUsername;
        protected Label lblFullname;
        protected Label lblPassword;
        protected Label lblConfirm;
        protected Label lblUserType;
        protected TextBox txtUsername;
        protected TextBox txtFullname;
        protected TextBox txtPassword;
        protected TextBox txtConfirm;
        protected TableLayoutPanel tableLayoutPanel2;
        protected RadioButton rbtnAdmin;
        protected RadioButton rbtnUser;
        protected FFUI.FFButton btnSaveUser;
        protected FFUI.FFButton btnCancel;

        /// <summary>
        /// Raised after a user is added or updated.
        /// </summary>
        public event Action EUserAdded;

        /// <summary>
        /// True for a forced password change, where a new password is needed.
        /// </summary>
        private bool passwordRequired;

        public UserForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks the typed data; a new user needs a password and a username not yet taken, an
        /// edited one keeps the old password when none is typed, unless a new one is required.
        /// </summary>
        public bool CheckUserInfo(bool isNew)
        {
            string error = null;
            if (!Regex.IsMatch(txtUsername.Text, "^[A-Za-z0-9_]{1,32}$"))
                error = T._("用户名只能由字母、数字和下划线组成");
            else if (txtFullname.Text.Trim() == string.Empty)
                error = T._("真实姓名不可为空");
            else if ((isNew || passwordRequired || txtPassword.Text != string.Empty) && txtPassword.Text.Length < 6)
                error = T._("密码长度至少 {0} 位", 6);
            else if (txtPassword.Text != txtConfirm.Text)
                error = T._("两次输入的密码不一致");
            else if (isNew && Db.GetDb().GetUser(txtUsername.Text) != null)
                error = T._("用户名已存在");
            if (error != null) Message.ShowWarning(error);
            return error == null;
        }

        private Models.User TypedUser(bool isAdmin)
        {
            return new Models.User { Username = txtUsername.Text, Fullname = txtFullname.Text.Trim(), Administrator = isAdmin };
        }

        public void AddUser(bool isAdmin)
        {
            Models.User user = TypedUser(isAdmin);
            if (Db.GetDb().AddUser(user, txtPassword.Text))
            {
                logger.Info(Actions.ADD_USER, T._("新增用户 {0} 成功", user.Username));
                Message.ShowInfo(T._("新增用户成功"));
                Saved();
            }
            else
            {
                Message.ShowError(T._("新增用户失败"));
            }
        }

        public void LoadUser(string username)
        {
            Models.User user = Db.GetDb().GetUser(username);
            txtUsername.Text = user.Username;
            txtFullname.Text = user.Fullname;
            rbtnAdmin.Checked = user.IsAdmin();
            rbtnUser.Checked = !user.IsAdmin();
        }

        /// <summary>
        /// The username stays as loaded; a password typed replaces the old one.
        /// </summary>
        public void SetEditMode()
        {
            txtUsername.ReadOnly = true;
            lblPassword.Text = T._("新密码");
        }

        /// <summary>
        /// For a forced password change: the user type stays as loaded and a new password is
        /// needed.
        /// </summary>
        public void SetPasswordChangeMode()
        {
            tableLayoutPanel2.Enabled = false;
            passwordRequired = true;
        }

        public void UpdateUser()
        {
            if (!CheckUserInfo(false)) return;
            Models.User user = TypedUser(rbtnAdmin.Checked);
            if (Db.GetDb().UpdateUser(user, txtPassword.Text))
            {
                logger.Info(Actions.UPDATE_USER, T._("修改用户 {0} 成功", user.Username));
                Message.ShowInfo(T._("修改用户成功"));
                Saved();
            }
            else
            {
                Message.ShowError(T._("修改用户失败"));
            }
        }

        private void Saved()
        {
            EUserAdded?.Invoke();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            lblUsername = new Label { Text = T._("用户名"), Location = new Point(40, 24), AutoSize = true };
            txtUsername = new TextBox { Location = new Point(150, 20), Width = 220, MaxLength = 32 };
            lblFullname = new Label { Text = T._("真实姓名"), Location = new Point(40, 56), AutoSize = true };
            txtFullname = new TextBox { Location = new Point(150, 52), Width = 220, MaxLength = 64 };
            lblPassword = new Label { Text = T._("密码"), Location = new Point(40, 88), AutoSize = true };
            txtPassword = new TextBox { Location = new Point(150, 84), Width = 220, PasswordChar = '*' };
            lblConfirm = new Label { Text = T._("确认密码"), Location = new Point(40, 120), AutoSize = true };
            txtConfirm = new TextBox { Location = new Point(150, 116), Width = 220, PasswordChar = '*' };
            lblUserType = new Label { Text = T._("用户类型"), Location = new Point(40, 152), AutoSize = true };
            rbtnAdmin = new RadioButton { Text = T._("管理员"), AutoSize = true };
            rbtnUser = new RadioButton { Text = T._("普通用户"), AutoSize = true, Checked = true };
            tableLayoutPanel2 = new TableLayoutPanel { Location = new Point(150, 146), Size = new Size(220, 26), ColumnCount = 2 };
            tableLayoutPanel2.Controls.Add(rbtnAdmin, 0, 0);
            tableLayoutPanel2.Controls.Add(rbtnUser, 1, 0);
            btnSaveUser = new FFUI.FFButton { Text = T._("保存"), Location = new Point(84, 196), Size = new Size(100, 30) };
            btnCancel = new FFUI.FFButton { Text = T._("取消"), Location = new Point(210, 196), Size = new Size(100, 30), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lblUsername, txtUsername, lblFullname, txtFullname, lblPassword, txtPassword, lblConfirm,
                txtConfirm, lblUserType, tableLayoutPanel2, btnSaveUser, btnCancel });
            AcceptButton = btnSaveUser;
            CancelButton = btnCancel;
            ClientSize = new Size(420, 251);
            Text = T._("新增用户");
        }
    }
}

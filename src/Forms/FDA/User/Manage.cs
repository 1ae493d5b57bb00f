/*
 * Lists all users in a UserList grid and offers add, edit, lock, unlock and password reset for the
 * selected user. The grid's selection event enables or disables the action buttons, and a double
 * click reuses the edit button. Add and edit open modal dialogs whose EUserAdded event reloads the
 * list, while lock and unlock reload it themselves after success. Each successful lock, unlock or
 * reset is written to the operation log.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;
using LanroVel.Controls;
using LanroVel.Models;
using LanroVel.Utils;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.FDA.User
{
    public class Manage : Base
    {
        private TableLayoutPanel tlpActions;
        private FFUI.FFButton btnEdit;
        private FFUI.FFButton btnAdd;
        private FFUI.FFButton btnLock;
        private UserList dgvUsers;
        private FFUI.FFButton btnUnlock;
        private FFUI.FFButton btnResetPassword;
        private ToolTip toolTip1;
        private IContainer components = null;

        public Manage()
        {
            InitializeComponent();

            init();
        }

        private void init()
        {
            loadLang();

            // The handlers are attached after the first load, so the buttons keep their designer
            // state, with all but Add disabled, until the grid raises EUserChanged.
            dgvUsers.LoadAllUsers();

            dgvUsers.EUserChanged += new Action<Models.User>(userChanged);

            dgvUsers.EDoubleClick += new Action<Models.User>(doubleClick);
        }

        /// <summary>
        /// 加载UI多语言
        /// </summary>
        private void loadLang()
        {
            btnAdd.Text = T._("新增用户");
            btnEdit.Text = T._("修改用户");
            btnLock.Text = T._("锁定用户");
            btnUnlock.Text = T._("解锁用户");
            btnResetPassword.Text = T._("重置密码");

            toolTip1.SetToolTip(btnAdd, T._("新增用户帐号"));
            toolTip1.SetToolTip(btnEdit, T._("修改用户信息"));
            toolTip1.SetToolTip(btnLock, T._("锁定用户帐号"));
            toolTip1.SetToolTip(btnUnlock, T._("解锁用户帐号"));
            toolTip1.SetToolTip(btnResetPassword, T._("重置用户密码"));
        }

        /// <summary>
        /// 刷新用户列表
        /// </summary>
        private void refreshUsers()
        {
            dgvUsers.LoadAllUsers();
        }

        /// <summary>
        /// 点击新增用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            Forms.FDA.User.AddUserForm userForm = new AddUserForm();

            // The handler has to be attached before the call to ShowDialog, because that call
            // blocks until the dialog closes.
            userForm.EUserAdded += new Action(refreshUsers);

            userForm.ShowDialog();
        }

        /// <summary>
        /// 点击锁定用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLock_Click(object sender, EventArgs e)
        {
            if (dgvUsers.LockUser())
            {
                Message.ShowInfo(T._("锁定用户成功"));

                #region 操作日志
                // The username is read from the current selection before LoadAllUsers reloads the
                // grid below.
                logger.Info(
                    Actions.LOCK_USER,
                    String.Format(T._("锁定用户 {0} 成功", dgvUsers.GetSelUser().Username))
                );
                #endregion

                dgvUsers.LoadAllUsers();
            }
        }

        /// <summary>
        /// 点击解锁用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUnlock_Click(object sender, EventArgs e)
        {
            if (dgvUsers.UnlockUser())
            {
                Message.ShowInfo(T._("解锁用户成功"));

                #region 操作日志
                logger.Info(
                    Actions.UNLOCK_USER,
                    String.Format(T._("解锁用户 {0} 成功", dgvUsers.GetSelUser().Username))
                );
                #endregion

                dgvUsers.LoadAllUsers();
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            string username = dgvUsers.GetSelUser().Username;

            // With nothing selected the username is null or empty, and then no dialog opens.
            if(username == null || username == "")
            {
                return;
            }

            EditUserForm editUserForm = new EditUserForm(username);

            editUserForm.EUserAdded += new Action(refreshUsers);

            editUserForm.ShowDialog();
        }

        private void doubleClick(Models.User user)
        {
            // The double click goes through PerformClick, so it follows the same path as the edit
            // button, including its empty-selection check.
            btnEdit.PerformClick();
        }

        private void userChanged(Models.User user)
        {
            // A user counts as selected only when the username is non-empty. Lock and unlock are
            // also disabled for administrators, while edit and reset stay available for them.
            bool state = user.Username != null && user.Username != "";

            btnEdit.Enabled = state;
            btnLock.Enabled = state && !user.IsAdmin();
            btnUnlock.Enabled = state && !user.IsAdmin();
            btnResetPassword.Enabled = state;
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnResetPassword_Click(object sender, EventArgs e)
        {

            string username = dgvUsers.GetSelUser().Username;

            // Any answer other than Cancel goes ahead with the reset.
            if (Message.ShowConfirm(T._("您确定要重置用户 {0} 的密码吗", username)) == DialogResult.Cancel)
            {
                return;
            }

            // The password is reset to a random value, shown once in the message below. The log
            // records only the username.
            byte[] random = new byte[8];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(random);
            // Each byte is reduced modulo 32 to index the 32-character alphabet, and because 256
            // is a multiple of 32 every character is equally likely. For example, byte 200 gives
            // 200 % 32 = 8, the ninth character, J. Eight bytes give an eight-character password.
            string password = new string(Array.ConvertAll(random, b => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[b % 32]));
            if (Db.GetDb().ResetUserPassword(username, password))
            {
                Message.ShowInfo(T._("重置密码成功，新密码：{0}", password));

                logger.Info(Actions.CHANGE_PASSWORD, T._("重置用户 {0} 的密码成功", username));
            }
            else
            {
                Message.ShowError(T._("重置密码失败"));

                // Failures are logged under the same action as successes and differ only in the
                // message text.
                logger.Info(Actions.CHANGE_PASSWORD, T._("重置用户 {0} 的密码失败", username));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Five equal 20% columns hold the buttons in the order add, edit, lock, unlock, reset. The
        /// panel is anchored bottom-right and the grid to all four sides, so resizing grows the
        /// grid and keeps the buttons at the bottom edge.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            tlpActions = new TableLayoutPanel();
            btnResetPassword = new FFUI.FFButton();
            btnUnlock = new FFUI.FFButton();
            btnAdd = new FFUI.FFButton();
            btnEdit = new FFUI.FFButton();
            btnLock = new FFUI.FFButton();
            dgvUsers = new UserList();
            toolTip1 = new ToolTip(components);
            tlpActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpActions
            // 
            tlpActions.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            tlpActions.ColumnCount = 5;
            tlpActions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tlpActions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tlpActions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tlpActions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tlpActions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tlpActions.Controls.Add(btnResetPassword, 4, 0);
            tlpActions.Controls.Add(btnUnlock, 3, 0);
            tlpActions.Controls.Add(btnAdd, 0, 0);
            tlpActions.Controls.Add(btnEdit, 1, 0);
            tlpActions.Controls.Add(btnLock, 2, 0);
            tlpActions.Location = new Point(216, 479);
            tlpActions.Margin = new Padding(3, 4, 3, 4);
            tlpActions.Name = "tlpActions";
            tlpActions.RowCount = 1;
            tlpActions.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpActions.Size = new Size(576, 51);
            tlpActions.TabIndex = 3;
            // 
            // btnResetPassword
            // 
            btnResetPassword.AutoSize = true;
            btnResetPassword.Enabled = false;
            btnResetPassword.Location = new Point(463, 4);
            btnResetPassword.Margin = new Padding(3, 4, 3, 4);
            btnResetPassword.Name = "btnResetPassword";
            btnResetPassword.Size = new Size(100, 42);
            btnResetPassword.TabIndex = 5;
            btnResetPassword.Text = "重置密码";
            btnResetPassword.UseVisualStyleBackColor = true;
            btnResetPassword.Click += new EventHandler(btnResetPassword_Click);
            // 
            // btnUnlock
            // 
            btnUnlock.AutoSize = true;
            btnUnlock.Enabled = false;
            btnUnlock.Location = new Point(348, 4);
            btnUnlock.Margin = new Padding(3, 4, 3, 4);
            btnUnlock.Name = "btnUnlock";
            btnUnlock.Size = new Size(99, 42);
            btnUnlock.TabIndex = 4;
            btnUnlock.Text = "解锁";
            btnUnlock.UseVisualStyleBackColor = true;
            btnUnlock.Click += new EventHandler(btnUnlock_Click);
            // 
            // btnAdd
            // 
            btnAdd.AutoSize = true;
            btnAdd.Location = new Point(3, 4);
            btnAdd.Margin = new Padding(3, 4, 3, 4);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(99, 42);
            btnAdd.TabIndex = 2;
            btnAdd.Text = "新增用户";
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += new EventHandler(btnAdd_Click);
            // 
            // btnEdit
            // 
            btnEdit.AutoSize = true;
            btnEdit.Enabled = false;
            btnEdit.Location = new Point(118, 4);
            btnEdit.Margin = new Padding(3, 4, 3, 4);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new Size(99, 42);
            btnEdit.TabIndex = 3;
            btnEdit.Text = "修改用户";
            btnEdit.UseVisualStyleBackColor = true;
            btnEdit.Click += new EventHandler(btnEdit_Click);
            // 
            // btnLock
            // 
            btnLock.AutoSize = true;
            btnLock.Enabled = false;
            btnLock.Location = new Point(233, 4);
            btnLock.Margin = new Padding(3, 4, 3, 4);
            btnLock.Name = "btnLock";
            btnLock.Size = new Size(99, 42);
            btnLock.TabIndex = 0;
            btnLock.Text = "锁定";
            btnLock.UseVisualStyleBackColor = true;
            btnLock.Click += new EventHandler(btnLock_Click);
            // 
            // dgvUsers
            // 
            dgvUsers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvUsers.Location = new Point(12, 12);
            dgvUsers.Margin = new Padding(3, 4, 3, 4);
            dgvUsers.Name = "dgvUsers";
            dgvUsers.Size = new Size(780, 459);
            dgvUsers.TabIndex = 4;
            // 
            // Manage
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(801, 540);
            this.Controls.Add(dgvUsers);
            this.Controls.Add(tlpActions);
            this.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "Manage";
            this.Padding = new Padding(6, 6, 6, 6);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "User";
            tlpActions.ResumeLayout(false);
            tlpActions.PerformLayout();
            this.ResumeLayout(false);
        }

    }//Class Manage
}

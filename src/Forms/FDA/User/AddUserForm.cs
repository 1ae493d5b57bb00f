using System;

namespace LanroVel.Forms.FDA.User
{
    /// <summary>
    /// Adds a user, an administrator or an ordinary one.
    /// </summary>
    public class AddUserForm : UserForm
    {
        public AddUserForm()
        {
            btnSaveUser.Click += btnSaveUser_Click;
        }

        private void btnSaveUser_Click(object sender, EventArgs e)
        {
            if (!CheckUserInfo(true)) return;

            AddUser(rbtnAdmin.Checked);
        }
    }
}

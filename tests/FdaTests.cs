/*
 * Tests the FDA features: user management, the security policy page, login with its try limit and
 * lock, forced change of an expired password, and who gets the settings button. Users get unique
 * names through NewUser, so tests can share the one database. Log counts are taken before and
 * after an action, so each action must add exactly one entry. Static switches
 * (Public.EnableFDAModule, Public.LoginUser, the stored config) are turned back after use. Modal
 * forms are answered through Dialogs while a button press or Program.Login blocks.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LanroVel;
using LanroVel.Consts;
using LanroVel.Controls;
using LanroVel.Forms;
using LanroVel.Forms.FDA;
using LanroVel.Forms.FDA.User;
using LanroVel.Models;
using LanroVel.Utils;
using Xunit;

namespace Tests
{
    public class FdaTests : UiTest
    {
        private static readonly Db db = Db.GetDb();

        /// <summary>
        /// A new user with password "secret1", with a name no other test uses.
        /// </summary>
        public static string NewUser(bool admin, string prefix)
        {
            // Eight hex characters of a fresh GUID keep names apart across runs that use the same
            // database. AddUser must report success.
            string name = prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.True(db.AddUser(new User { Username = name, Fullname = "Full " + name, Administrator = admin }, "secret1"));
            return name;
        }

        /// <summary>
        /// Passing null as the username leaves that field untouched, as when editing. The password
        /// goes into both the password and confirm boxes, so they always match.
        /// </summary>
        private static void Fill(Form form, string username, string fullname, string password)
        {
            if (username != null) Ui.Field<TextBox>(form, "txtUsername").Text = username;
            Ui.Field<TextBox>(form, "txtFullname").Text = fullname;
            Ui.Field<TextBox>(form, "txtPassword").Text = Ui.Field<TextBox>(form, "txtConfirm").Text = password;
            Ui.Field<Button>(form, "btnSaveUser").PerformClick();
        }

        private static void Select(UserList list, string username)
        {
            // The selection is cleared first, so the target row is the only row selected. First
            // throws if the user is not listed.
            list.ClearSelection();
            list.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == username).Selected = true;
        }

        private static int LogCount(string action)
        {
            return db.GetLogs().Count(l => l.Action == action);
        }

        [Fact]
        public void ManageAddsEditsLocksUnlocksAndResetsUsers()
        {
            var manage = Ui.Open(new Manage());
            var list = Ui.Field<UserList>(manage, "dgvUsers");
            string name = "added" + Guid.NewGuid().ToString("N").Substring(0, 6);
            int adds = LogCount(Actions.ADD_USER), updates = LogCount(Actions.UPDATE_USER), locks = LogCount(Actions.LOCK_USER),
                unlocks = LogCount(Actions.UNLOCK_USER), resets = LogCount(Actions.CHANGE_PASSWORD);

            using (new Dialogs(onForm: f => Fill(f, name, "First Name", "abcdef")))
            {
                Ui.Field<Button>(manage, "btnAdd").PerformClick();
            }
            Assert.Equal("First Name", db.GetUser(name).Fullname);
            Assert.Contains(list.Rows.Cast<DataGridViewRow>(), r => (string)r.Cells[0].Value == name);

            Select(list, name);
            // An empty password while editing keeps the old one: "abcdef" must still be accepted
            // afterwards.
            using (new Dialogs(onForm: f => Fill(f, null, "Second Name", "")))
            {
                Ui.Field<Button>(manage, "btnEdit").PerformClick();
            }
            Assert.Equal("Second Name", db.GetUser(name).Fullname);
            Assert.True(db.CheckPassword(name, "abcdef"));

            Select(list, name);
            string shown;
            // The default OK reply answers any box that lock, unlock or reset shows. The list is
            // selected again before each button.
            using (var dialogs = new Dialogs())
            {
                Ui.Field<Button>(manage, "btnLock").PerformClick();
                Assert.True(db.GetUser(name).Locked);
                Select(list, name);
                Ui.Field<Button>(manage, "btnUnlock").PerformClick();
                Assert.False(db.GetUser(name).Locked);
                Select(list, name);
                Ui.Field<Button>(manage, "btnResetPassword").PerformClick();
                // The reset message is formatted with an empty argument, and its length gives the
                // prefix before the new password. That works because the placeholder comes last.
                // The rest must be an 8-character password that the database accepts.
                shown = dialogs.Texts.Last().Substring(T._("重置密码成功，新密码：{0}", "").Length);
            }
            Assert.False(db.CheckPassword(name, "123456"));
            Assert.Equal(8, shown.Length);
            Assert.True(db.CheckPassword(name, shown));
            Assert.Equal(new[] { adds + 1, updates + 1, locks + 1, unlocks + 1, resets + 1 }, new[] { LogCount(Actions.ADD_USER),
                LogCount(Actions.UPDATE_USER), LogCount(Actions.LOCK_USER), LogCount(Actions.UNLOCK_USER), LogCount(Actions.CHANGE_PASSWORD) });
        }

        [Fact]
        public void AdministratorsCannotBeLockedFromManage()
        {
            string admin = NewUser(true, "admin");
            var manage = Ui.Open(new Manage());
            Select(Ui.Field<UserList>(manage, "dgvUsers"), admin);

            // An administrator can be edited but not locked or unlocked: both buttons stay
            // disabled.
            Assert.True(Ui.Field<Button>(manage, "btnEdit").Enabled);
            Assert.False(Ui.Field<Button>(manage, "btnLock").Enabled);
            Assert.False(Ui.Field<Button>(manage, "btnUnlock").Enabled);
        }

        [Fact]
        public void SecurityPolicyIsSavedAndShownAgain()
        {
            var page = Ui.Open(new SecurityPolicy());
            Ui.Field<NumericUpDown>(page, "nudMaxTryLoginCount").Value = 5;
            Ui.Field<NumericUpDown>(page, "nudInactiveTimeout").Value = 30;
            Ui.Field<NumericUpDown>(page, "nudPasswordExpires").Value = 60;
            using (var dialogs = new Dialogs())
            {
                Ui.Field<Button>(page, "btnSave").PerformClick();
                Assert.Equal(new[] { T._("保存成功") }, dialogs.Texts);
            }
            // Saving takes effect at once. A non-zero inactive timeout (30) turns
            // IsHookSystemMessage on, and a timeout of 0 at the later save turns it off.
            Assert.Equal(30, Default.SecurityPolicy.InactiveTimeout);
            Assert.True(Default.IsHookSystemMessage);

            // A new page must load the saved values 5, 30 and 60 again.
            page = Ui.Open(new SecurityPolicy());
            Assert.Equal(new decimal[] { 5, 30, 60 }, new[] { Ui.Field<NumericUpDown>(page, "nudMaxTryLoginCount").Value,
                Ui.Field<NumericUpDown>(page, "nudInactiveTimeout").Value, Ui.Field<NumericUpDown>(page, "nudPasswordExpires").Value });

            Ui.Field<NumericUpDown>(page, "nudInactiveTimeout").Value = 0;
            Ui.Field<NumericUpDown>(page, "nudMaxTryLoginCount").Value = 3;
            using (new Dialogs())
            {
                Ui.Field<Button>(page, "btnSave").PerformClick();
            }
            Assert.False(Default.IsHookSystemMessage);
        }

        /// <summary>
        /// Runs the start's login with the FDA module on, typing the user and password into the
        /// login dialog each time it is free; cancels after the given number of tries. The user
        /// dialog of a forced password change goes to edit.
        /// </summary>
        private static bool Login(string username, string password, int tries, Dialogs[] seen, Action<Form> edit = null)
        {
            Public.EnableFDAModule = true;
            int typed = 0;
            // Each time the login dialog is free, the user and password are typed again, up to the
            // given number of tries. After that the dialog is cancelled. An EditUserForm opened
            // for a forced password change goes to the edit handler instead.
            var dialogs = new Dialogs(onForm: f =>
            {
                if (f is EditUserForm)
                {
                    edit(f);
                    return;
                }
                if (++typed > tries)
                {
                    f.DialogResult = DialogResult.Cancel;
                    return;
                }
                Ui.Field<TextBox>(f, "txtUsername").Text = username;
                Ui.Field<TextBox>(f, "txtPassword").Text = password;
                Ui.Field<Button>(f, "btnOK").PerformClick();
            });
            using (dialogs)
            {
                // The Dialogs object is created inside this method, so it is handed out through
                // the array. That lets the caller's edit handler read the messages shown so far
                // while Login is still running.
                seen[0] = dialogs;
                try
                {
                    return Program.Login();
                }
                finally
                {
                    Public.EnableFDAModule = false;
                }
            }
        }

        [Fact]
        public void LoginChecksPasswordLockAndTryLimit()
        {
            Default.SecurityPolicy = LanroVel.Conf.SecurityPolicy.Default();
            var seen = new Dialogs[1];
            string user = NewUser(false, "login");

            Assert.True(Login(user, "secret1", 1, seen));
            Assert.Equal(user, Public.LoginUser.Username);

            // Three wrong tries give two error messages, and the third locks the user, naming the
            // count 3. After that even the correct password only shows the locked message.
            Assert.False(Login(user, "wrong", 3, seen));
            Assert.Equal(new[] { T._("用户名或密码错误"), T._("用户名或密码错误"), T._("用户 {0} 登录失败 {1} 次，已被锁定", user, 3) }, seen[0].Texts);
            Assert.True(db.GetUser(user).Locked);

            Assert.False(Login(user, "secret1", 1, seen));
            Assert.Equal(new[] { T._("用户 {0} 已被锁定", user) }, seen[0].Texts);
            Public.LoginUser = null;
        }

        [Fact]
        public void AnExpiredPasswordIsChangedWithTheUserTypeKept()
        {
            Default.SecurityPolicy = LanroVel.Conf.SecurityPolicy.Default();
            var seen = new Dialogs[1];
            string user = NewUser(false, "expired");
            // Setting the password date one day beyond PasswordExpires makes the correct password
            // count as expired.
            db.Execute("UPDATE users SET password_set_at = @p1 WHERE username = @p0", user, DateTime.Now.AddDays(-Default.SecurityPolicy.PasswordExpires - 1).ToString("o"));
            bool typeEnabled = true;
            Assert.True(Login(user, "secret1", 1, seen, f =>
            {
                typeEnabled &= Ui.Field<RadioButton>(f, "rbtnAdmin").Enabled;
                // On the first pass only the expiry message has been shown, so an empty password
                // is submitted and rejected as shorter than 6. The second pass sets "newpass1".
                // The administrator option stays disabled both times, so the user remains
                // non-administrator.
                Fill(f, null, "Full name", seen[0].Texts.Count == 1 ? "" : "newpass1");
            }));

            Assert.Equal(new[] { T._("密码已过期，请修改密码"), T._("密码长度至少 {0} 位", 6), T._("修改用户成功") }, seen[0].Texts);
            Assert.False(typeEnabled);
            Assert.False(db.GetUser(user).Administrator);
            Assert.True(db.CheckPassword(user, "newpass1"));
            Public.LoginUser = null;
        }

        [Fact]
        public void WithTheModuleOnOnlyAnAdministratorGetsTheSettingsWhichShowTheStoredSwitch()
        {
            // Reads the button captions of the most recently kept window, here the MainForm just
            // built.
            Func<string[]> buttons = () => Ui.Field<FlowLayoutPanel>(Ui.KeepAlive.Last(), "pnlButtons").Controls.Cast<Control>().Select(c => c.Text).ToArray();
            Public.LoginUser = db.GetUser(NewUser(false, "plain"));
            Public.EnableFDAModule = true;
            Ui.KeepAlive.Add(new MainForm());
            // With the module on, a non-administrator gets no settings button. With it off, the
            // button is there.
            Assert.DoesNotContain(T._("设置"), buttons());
            Public.EnableFDAModule = false;
            Ui.KeepAlive.Add(new MainForm());
            Assert.Contains(T._("设置"), buttons());
            Public.LoginUser = null;

            // The stored config is read first and written back in finally, so the FDA switch saved
            // here does not carry into other runs.
            string stored = db.ReadConfig("Config");
            try
            {
                var config = new Config();
                Ui.KeepAlive.Add(config);
                config.Show();
                Ui.Field<CheckBox>(config, "chkFDA").Checked = true;
                using (var dialogs = new Dialogs())
                {
                    Ui.Field<Button>(config, "btnSave").PerformClick();
                    Assert.Equal(new[] { T._("保存成功，重启程序后 FDA 模块的设置生效") }, dialogs.Texts);
                }
                Ui.KeepAlive.Add(config = new Config());
                // The stored switch shows as checked in a new Config page. Public.EnableFDAModule
                // stays false, because the module's setting only takes effect after a restart.
                Assert.True(Ui.Field<CheckBox>(config, "chkFDA").Checked);
                Assert.False(Public.EnableFDAModule);
            }
            finally
            {
                db.SaveConfig("Config", stored);
            }
        }
    }
}

using System;
using System.Linq;
using System.Windows.Forms;
using LanroVel.Consts;
using LanroVel.Forms.FDA.ElectronicSignature;
using LanroVel.Forms.FDA.User;
using LanroVel.Monitor;
using LanroVel.Utils;
using Newtonsoft.Json;
using Message = LanroVel.Utils.Message;

namespace LanroVel
{
    public static class Program
    {
        private static IdleFilter idleFilter;
        private static bool monitoring;

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Opens the database (its tables are created on first use) and loads the settings.
            Db db = Db.GetDb();
            Public.LoadConfig();
            Default.SecurityPolicy = JsonConvert.DeserializeObject<Conf.SecurityPolicy>(db.ReadConfig("SecurityPolicy")) ?? Conf.SecurityPolicy.Default();

            if (!Login()) return;
            if (Public.EnableFDAModule && Default.SecurityPolicy.InactiveTimeout > 0)
            {
                AddMessageFilter();
                Default.IsHookSystemMessage = true;
            }

            Application.Run(new MainForm());
        }

        /// <summary>
        /// With the FDA module on: creates the first administrator when there is no user yet, asks
        /// for a login and has an expired password changed. False when the program must end.
        /// </summary>
        public static bool Login()
        {
            if (!Public.EnableFDAModule) return true;
            Db db = Db.GetDb();
            if (db.GetAllUsers().Count == 0)
            {
                new AddAdmin().ShowDialog();
                // The administrator dialog can switch the FDA module off in its settings.
                Public.LoadConfig();
                if (!Public.EnableFDAModule) return true;
                if (db.GetAllUsers().Count == 0) return false;
            }

            using (var auth = new Auth())
            {
                if (auth.ShowDialog() != DialogResult.OK) return false;
                Public.LoginUser = auth.AuthUser;
            }

            string username = Public.LoginUser.Username;
            if (IsPasswordExpired(Public.LoginUser))
            {
                Message.ShowWarning(T._("密码已过期，请修改密码"));
                using (var form = new EditUserForm(username))
                {
                    form.SetPasswordChangeMode();
                    form.ShowDialog();
                }
                if (IsPasswordExpired(db.GetUser(username))) return false;
            }
            logger.Info(Actions.SYSTEM_EVENT, T._("用户 {0} 登录", username));
            return true;
        }

        /// <summary>
        /// Starts the device monitor, once.
        /// </summary>
        public static void StartMonitor()
        {
            if (monitoring) return;
            monitoring = true;
            CUSB.GetInstance().Run();
        }

        private static bool IsPasswordExpired(Models.User user)
        {
            return (DateTime.Now - user.PasswordSetAt).TotalDays > Default.SecurityPolicy.PasswordExpires;
        }

        /// <summary>
        /// Starts watching keyboard and mouse activity; after SecurityPolicy.InactiveTimeout idle
        /// minutes the main window locks until the logged-in user authenticates again.
        /// </summary>
        public static void AddMessageFilter()
        {
            if (idleFilter != null) return;
            idleFilter = new IdleFilter();
            Application.AddMessageFilter(idleFilter);
        }

        public static void RemoveMessageFilter()
        {
            if (idleFilter == null) return;
            Application.RemoveMessageFilter(idleFilter);
            idleFilter.Dispose();
            idleFilter = null;
        }

        private sealed class IdleFilter : IMessageFilter, IDisposable
        {
            private const int WM_KEYFIRST = 0x100, WM_KEYLAST = 0x109, WM_MOUSEFIRST = 0x200, WM_MOUSELAST = 0x20E;
            private readonly Timer timer = new Timer { Interval = 1000 };
            private DateTime lastActivity = DateTime.Now;
            private bool locked;

            public IdleFilter()
            {
                timer.Tick += (s, e) =>
                {
                    if (!locked && DateTime.Now - lastActivity >= TimeSpan.FromMinutes(Default.SecurityPolicy.InactiveTimeout)) Lock();
                };
                timer.Start();
            }

            public bool PreFilterMessage(ref System.Windows.Forms.Message m)
            {
                if (m.Msg >= WM_KEYFIRST && m.Msg <= WM_KEYLAST || m.Msg >= WM_MOUSEFIRST && m.Msg <= WM_MOUSELAST)
                {
                    lastActivity = DateTime.Now;
                }
                return false;
            }

            /// <summary>
            /// Hides the main window and asks the logged-in user to authenticate; a wrong or
            /// cancelled authentication ends the program.
            /// </summary>
            private void Lock()
            {
                locked = true;
                Form main = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                main?.Hide();
                using (var auth = new Auth(Public.LoginUser.Username))
                {
                    if (auth.ShowDialog() != DialogResult.OK)
                    {
                        Default.ExitAppNoConfirm = true;
                        Application.Exit();
                        return;
                    }
                }
                main?.Show();
                lastActivity = DateTime.Now;
                locked = false;
            }

            public void Dispose()
            {
                timer.Dispose();
            }
        }
    }
}

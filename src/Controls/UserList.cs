/*
 * Shows database users in a read-only grid that selects one full row at a time, and acts on that
 * row. Each row's Tag holds its User. GetSelUser reads it to feed both events and the lock and
 * unlock calls.
 */
using System;
using System.Windows.Forms;
using LanroVel.Models;
using LanroVel.Utils;

namespace LanroVel.Controls
{
    /// <summary>
    /// The grid of users; it acts on the selected one.
    /// </summary>
    public class UserList : DataGridView
    {
        public event Action<User> EUserChanged;
        public event Action<User> EDoubleClick;

        public UserList()
        {
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            MultiSelect = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Columns.Add("Username", T._("用户名"));
            Columns.Add("Fullname", T._("真实姓名"));
            Columns.Add("Type", T._("用户类型"));
            Columns.Add("State", T._("状态"));
            // Handlers always receive a User; with nothing selected, it is GetSelUser's unnamed
            // one.
            SelectionChanged += (s, e) => EUserChanged?.Invoke(GetSelUser());
            CellDoubleClick += (s, e) =>
            {
                // A header double-click has RowIndex -1 and is ignored.
                if (e.RowIndex >= 0) EDoubleClick?.Invoke(GetSelUser());
            };
        }

        /// <summary>
        /// Fills the grid from the database, with no user selected.
        /// </summary>
        public void LoadAllUsers()
        {
            Rows.Clear();
            foreach (User u in Db.GetDb().GetAllUsers())
            {
                int i = Rows.Add(u.Username, u.Fullname, u.IsAdmin() ? T._("管理员") : T._("普通用户"), u.Locked ? T._("已锁定") : T._("正常"));
                // The Tag keeps the User object, so a row maps back to it without parsing cell
                // text.
                Rows[i].Tag = u;
            }
            // Both the current cell and the selection are cleared, so GetSelUser yields an unnamed
            // user until a row is picked.
            CurrentCell = null;
            ClearSelection();
        }

        /// <summary>
        /// The selected user, or a user without a name when none is selected.
        /// </summary>
        public User GetSelUser()
        {
            // A row whose Tag is not a User gives null through as, which also falls back to a new
            // User.
            return (SelectedRows.Count > 0 ? SelectedRows[0].Tag as User : null) ?? new User();
        }

        public bool LockUser()
        {
            User user = GetSelUser();
            // An unnamed user (null Username) returns false without a database call.
            return user.Username != null && Db.GetDb().LockUser(user.Username);
        }

        public bool UnlockUser()
        {
            User user = GetSelUser();
            return user.Username != null && Db.GetDb().UnlockUser(user.Username);
        }
    }
}

using System;

namespace LanroVel.Models
{
    /// <summary>
    /// A user of the program (FDA module). An administrator holds every permission, an ordinary
    /// user none.
    /// </summary>
    public class User
    {
        public string Username { get; set; }
        public string Fullname { get; set; }
        public bool Administrator { get; set; }
        public bool Locked { get; set; }
        public DateTime PasswordSetAt { get; set; }

        public bool IsAdmin()
        {
            return Administrator;
        }

        public bool HasPermission(string name)
        {
            return IsAdmin() && Enum.IsDefined(typeof(Permissions), name);
        }
    }
}

/*
 * One audit entry as GetLogs reads it from the logs table: the time, the user, the action and the
 * details.
 */
using System;

namespace LanroVel.Models
{
    /// <summary>
    /// One audit entry.
    /// </summary>
    [Serializable]
    public class UserLog
    {
        public DateTime CreatedAt { get; set; }
        public string Username { get; set; }
        public string Action { get; set; }
        public string Details { get; set; }
    }
}

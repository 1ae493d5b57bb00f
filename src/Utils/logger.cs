using System;
using System.Diagnostics;

namespace LanroVel.Utils
{
    /// <summary>
    /// Info stores an audit entry; Debug writes a trace line.
    /// </summary>
    public static class logger
    {
        public static void Info(string action, string details)
        {
            Db.GetDb().AddLog(action, details);
        }

        public static void Debug(string action, string details)
        {
            Trace.WriteLine(DateTime.Now.ToString(Consts.Default.DateTimeFormat) + " " + action + " " + details);
        }
    }
}

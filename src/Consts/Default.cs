using System;
using System.Drawing;

namespace LanroVel.Consts
{
    /// <summary>
    /// Fixed values and program-wide state that many parts read.
    /// </summary>
    public static class Default
    {
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        public const string OneDecimalPoint = "0.0";

        public const string NotApplicable = "N/A";

        /// <summary>
        /// A record value that marks a sensor fault.
        /// </summary>
        public const float ErrorValueSoftware = -1000f;

        public const string illuminationSymbol = "*";

        /// <summary>
        /// A time earlier than any record.
        /// </summary>
        public static readonly DateTime ZeroDateTime = new DateTime(1970, 1, 1);

        /// <summary>
        /// Microsoft YaHei for Chinese, Arial for other languages.
        /// </summary>
        public static readonly Font EnFont = new Font(T.CurrLang.StartsWith("zh") ? "Microsoft YaHei" : "Arial", 9F);

        public static readonly Font TempUnitFont = new Font("Arial", 9F);

        /// <summary>
        /// Set when the program must close without asking first (e.g. to run an update).
        /// </summary>
        public static bool ExitAppNoConfirm;

        /// <summary>
        /// The security policy in force, read at start.
        /// </summary>
        public static Conf.SecurityPolicy SecurityPolicy = Conf.SecurityPolicy.Default();

        /// <summary>
        /// True while the idle-lock message filter is installed.
        /// </summary>
        public static bool IsHookSystemMessage;
    }
}

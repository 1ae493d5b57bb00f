namespace LanroVel.Conf
{
    /// <summary>
    /// The login-attempt limit, the idle lock time in minutes (0: no lock) and the password
    /// expiry in days.
    /// </summary>
    public class SecurityPolicy
    {
        public int MaxTryLoginCount { get; set; }
        public int InactiveTimeout { get; set; }
        public int PasswordExpires { get; set; }

        public static SecurityPolicy Default()
        {
            return new SecurityPolicy { MaxTryLoginCount = 3, InactiveTimeout = 0, PasswordExpires = 90 };
        }
    }
}

namespace LanroVel.Utils
{
    /// <summary>
    /// The action keys stored with each audit entry; they are shown through T._.
    /// </summary>
    public static class Actions
    {
        public const string CONFIGURE_DEVICE = "CONFIGURE_DEVICE";
        public const string SIGN_DATA = "SIGN_DATA";
        public const string CHANGE_SECURITY_POLICY = "CHANGE_SECURITY_POLICY";
        public const string ADD_USER = "ADD_USER";
        public const string UPDATE_USER = "UPDATE_USER";
        public const string LOCK_USER = "LOCK_USER";
        public const string UNLOCK_USER = "UNLOCK_USER";
        public const string CHANGE_PASSWORD = "CHANGE_PASSWORD";
        public const string SYSTEM_EVENT = "SYSTEM_EVENT";
    }
}

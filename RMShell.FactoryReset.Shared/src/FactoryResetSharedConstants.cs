namespace RMShell.FactoryReset.Shared
{
    public static class FactoryResetSharedConstants
    {
        /// <summary>
        /// The auto login user of scripts converted from version 1.x, which has no such field.
        /// </summary>
        public const string DEFAULT_AUTO_LOGIN_USER = "Administrator";

        public const string RECOVERY_VOLUME_LABEL = "RECOVERY";

        public const string WINDOWS_VOLUME_LABEL = "WINDOWS";

        /// <summary>
        /// Only the first character is used as drive letter.
        /// </summary>
        public const string IMAGE_DRIVE_LETTER = "I";

        public const string IMAGE_INFO_DRIVE_LETTER = "J";

        /// <summary>
        /// TCP port of the status report host on the device during a factory reset.
        /// </summary>
        public const int STATUS_REPORT_HOST_PORT = 8024;
    }
}

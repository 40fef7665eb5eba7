namespace VisuNetServiceContracts
{
    /// <summary>
    /// Every setting has a minimum, a default and a maximum. Callers should clamp configured values
    /// into that range.
    /// </summary>
    public static class VisunetCCDefaults
    {
        #region public constants

        public const int OPEN_CLOSE_TIMEOUT_MIN = 1; // s
        public const int OPEN_CLOSE_TIMEOUT_DEFAULT = 10; // s
        public const int OPEN_CLOSE_TIMEOUT_MAX = 60; // s

        public const int TCP_SEND_TIMEOUT_MIN = 1; // s
        /// <summary>
        /// The default equals the maximum, so the send timeout can only be lowered.
        /// </summary>
        public const int TCP_SEND_TIMEOUT_DEFAULT = 300; // s
        public const int TCP_SEND_TIMEOUT_MAX = 300; // s

        // To allow any command/reply (e.g. Installation) that has very long run times, we need very long timeouts
        public const int TCP_RECEIVE_TIMEOUT_MIN = 60 * 1; // s
        /// <summary>
        /// The default is 600 s, which is 10 minutes, inside the range of 60 to 900 s.
        /// </summary>
        public const int TCP_RECEIVE_TIMEOUT_DEFAULT = 60 * 10; // s
        public const int TCP_RECEIVE_TIMEOUT_MAX = 60 * 15; // s

        public const int MEX_SEND_RECEIVE_TIMEOUT_MIN = 1; // s
        public const int MEX_SEND_RECEIVE_TIMEOUT_DEFAULT = 60; // s
        public const int MEX_SEND_RECEIVE_TIMEOUT_MAX = 60; // s

        public const int MAX_CLOCK_SKEW_MIN = 5; // min
        /// <summary>
        /// The default is 1440 minutes, which is one day. It equals the maximum.
        /// </summary>
        public const int MAX_CLOCK_SKEW_DEFAULT = 1440; // min
        public const int MAX_CLOCK_SKEW_MAX = 1440; // min

        public const int CREDENTIAL_CACHE_EXPIRATION_MIN = 10; // s
        /// <summary>
        /// The default is 600 s, which is 10 minutes. The range is 10 to 1800 s.
        /// </summary>
        public const int CREDENTIAL_CACHE_EXPIRATION_DEFAULT = 600; // s
        public const int CREDENTIAL_CACHE_EXPIRATION_MAX = 1800; // s

        #endregion
    }
}

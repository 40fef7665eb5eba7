namespace VisuNetCC4.Shared.Services
{
    public enum PasswordVerificationResult
    {
        /// <summary>
        /// Failed is 0, so a default value means Failed.
        /// </summary>
        Failed,
        Success
    }
}

namespace VisuNetCC.DataTypes
{
    /// <summary>
    /// Old and new password item.
    /// </summary>
    public class OldAndNewPasswordItem
    {
        /// <summary>
        /// Gets or sets the old password.
        /// </summary>
        /// <value>The old password.</value>
        public string OldPassword { get; set; }

        /// <summary>
        /// Gets or sets the new password.
        /// </summary>
        /// <value>The new password.</value>
        public string NewPassword { get; set; }
    }
}

/*
 * Holds the new password and its repetition and reports whether they match.
 */
namespace VisuNetCC.Dialogs
{
    using DevExpress.Mvvm;

    internal class ChangePasswordDialogViewModel : ViewModelBase
    {
        private string password;

        private string password2;

        public string Password
        {
            get
            {
                return this.password;
            }

            set
            {
                // A change also refreshes PasswordValid and PasswordsMatch, which depend on this
                // value.
                if (value != this.password)
                {
                    this.SetProperty(ref this.password, value);

                    this.RaisePropertyChanged(() => this.PasswordValid);
                    this.RaisePropertyChanged(() => this.PasswordsMatch);
                }
            }
        }

        public string Password2
        {
            get
            {
                return this.password2;
            }

            set
            {
                if (value != this.password2)
                {
                    this.SetProperty(ref this.password2, value);

                    // Only the match state depends on the repeated password, so only it is
                    // refreshed.
                    this.RaisePropertyChanged(() => this.PasswordsMatch);
                }
            }
        }

        public bool PasswordValid
        {
            get
            {
                return true;
            }
        }

        public bool PasswordsMatch
        {
            get
            {
                // Uses ordinal string equality, so case matters. Both fields are null at the
                // start, which counts as a match.
                return this.password == this.password2;
            }
        }
    }
}

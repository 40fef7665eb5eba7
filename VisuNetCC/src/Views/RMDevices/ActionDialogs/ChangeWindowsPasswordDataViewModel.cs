/*
 * Validates input for a password change dialog: an old password and a new password typed twice.
 * Create returns a DevExpress POCO proxy. The hand-written setters store each value and then
 * notify the derived flags HasError and HasPasswordNotMatchError. Those flags are computed on
 * every read rather than stored, so bindings refresh as the user types.
 */
using System;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    [POCOViewModel]
    public class ChangeWindowsPasswordDataViewModel : ViewModelBase
    {
        #region Init

        public static ChangeWindowsPasswordDataViewModel Create(int deviceId)
        {
            return ViewModelSource.Create(() => new ChangeWindowsPasswordDataViewModel(deviceId));
        }


        public ChangeWindowsPasswordDataViewModel(int deviceId)
        {
        }
        #endregion

        #region Properties

        public virtual string Username { get; set; }
        public virtual string OldPassword
        {
            get => this.oldPassword;
            set
            {
                if (this.oldPassword != value)
                {
                    this.SetProperty(ref this.oldPassword, value, nameof(this.OldPassword));
                    // The old password plays no part in the match check, so only HasError is
                    // refreshed.
                    this.RaisePropertyChanged(nameof(HasError));
                }
            }
        }
        public virtual string NewPassword1
        {
            get => this.newPassword1;
            set
            {
                if (this.newPassword1 != value)
                {
                    this.SetProperty(ref this.newPassword1, value, nameof(this.NewPassword1));
                    this.RaisePropertiesChanged(nameof(HasError), nameof(HasPasswordNotMatchError));
                }
            }
        }

        public virtual string NewPassword2
        {
            get => this.newPassword2;
            set
            {
                if (this.newPassword2 != value)
                {
                    this.SetProperty(ref this.newPassword2, value, nameof(this.NewPassword2));
                    this.RaisePropertiesChanged(nameof(HasError), nameof(HasPasswordNotMatchError));
                }
            }
        }

        /// <summary>
        /// Reports a mismatch only once both new fields hold non-whitespace text, so no mismatch
        /// shows while the second is still empty; e.g. "abc" vs "" gives false, "abc" vs "abd"
        /// gives true. The comparison is ordinal and case-sensitive.
        /// </summary>
        public virtual bool HasPasswordNotMatchError
        {
            get
            {
                if (String.IsNullOrWhiteSpace(this.NewPassword1) || String.IsNullOrWhiteSpace(this.NewPassword2))
                {
                    return false;
                }

                if (!String.Equals(this.NewPassword1, this.NewPassword2))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True when any of the three fields is null, empty or whitespace, or when the new
        /// passwords differ; e.g. old "x" with new "abc" and "abc" gives false, while a blank old
        /// password gives true even if the new ones match.
        /// </summary>
        public virtual bool HasError
        {
            get
            {
                if (String.IsNullOrWhiteSpace(this.OldPassword)||
                String.IsNullOrWhiteSpace(this.NewPassword1) ||
                String.IsNullOrWhiteSpace(this.NewPassword2))
                {
                    return true;
                }

                if (!String.Equals(NewPassword1, this.NewPassword2))
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        private string oldPassword;
        private string newPassword1;
        private string newPassword2;

    }
}

/*
 * Holds the state for a dialog step that takes an old password and a new password entered twice,
 * and checks the new pair against the injected validator. Changing either new password raises a
 * notification for IsPasswordValid. Reading that property runs the check and, as a side effect,
 * sets PasswordErrorText.
 */
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Properties;

namespace VisuNetCC.Dialogs
{
	public class CredentialWizardChangeOldAndNewPasswordViewModel : ViewModelBase
	{
		private string description;
		private string password1 = string.Empty;
		private string password2 = string.Empty;
		private string passwordErrorText;
		private readonly PasswordValidatorBase passwordValidator;
		private string passwordPolicy;
		private string oldPassword1;
		private string oldPasswordErrorText;

		public CredentialWizardChangeOldAndNewPasswordViewModel(int countOfSelectedDevices, PasswordValidatorBase passwordValidator)
		{
			this.passwordValidator = passwordValidator;
			// Inserts the count of selected devices into the resource text.
			Description = string.Format(Strings.CredentialWizardChangePasswordViewModel_Description, countOfSelectedDevices);
			PasswordPolicy = string.Format(Strings.CredentialWizardChangePasswordViewModel_PasswordPolicy0, this.passwordValidator.PasswordPolicy);
		}

		public string Description
		{
			get => description;
			set => SetProperty(ref description, value, () => Description);
		}

		public string PasswordPolicy
		{
			get => passwordPolicy;
			set => SetProperty(ref passwordPolicy, value, () => PasswordPolicy);
		}

		public string Password1
		{
			get => password1;
			set
			{
				// Skipping equal values keeps a same-text write-back from re-running validation.
				if (value != password1)
				{
					SetProperty(ref password1, value, () => Password1);
					RaisePropertiesChanged(() => IsPasswordValid);
				}
			}
		}

		public string Password2
		{
			get => password2;
			set
			{
				if (value != password2)
				{
					SetProperty(ref password2, value, () => Password2);
					RaisePropertiesChanged(() => IsPasswordValid);
				}
			}
		}

		public string OldPassword1
		{
			get => oldPassword1;
			set
			{
				if (value != oldPassword1)
				{
					SetProperty(ref oldPassword1, value, () => OldPassword1);
				}
			}
		}
		/// <summary>
		/// Each read overwrites PasswordErrorText, so the error text refreshes only when a binding
		/// re-reads this after a setter's notification.
		/// </summary>
		public bool IsPasswordValid
		{
			get
			{
				var error = CheckIfPasswordsAreValid();
				if (error == null)
				{
					PasswordErrorText = string.Empty;
					return true;
				}
				else
				{
					PasswordErrorText = error;
					return false;
				}
			}
		}

		public string PasswordErrorText
		{
			get => passwordErrorText;
			set => SetProperty(ref passwordErrorText, value, () => PasswordErrorText);
		}

		public string OldPasswordErrorText
		{
			get => oldPasswordErrorText;
			set => SetProperty(ref oldPasswordErrorText, value, () => OldPasswordErrorText);
		}

		/// <summary>
		/// Returns null when both entries are valid. Otherwise it returns the first error in this
		/// order: Password1's policy message, then Password2's, then the mismatch text. For
		/// example, "Abc1" and "abc1" that both pass the policy give the mismatch text, because the
		/// comparison is ordinal and case-sensitive.
		/// </summary>
		string CheckIfPasswordsAreValid()
		{
			var error1 = passwordValidator.Validate(Password1);
			var error2 = passwordValidator.Validate(Password2);
			if (error1 != null) return error1;
			if (error2 != null) return error2;
			if (!string.Equals(Password1, Password2)) return Strings.CheckIfPasswordsAreValid_PasswordsDoNotMatch;
			return null;
		}
	}
}

/*
 * Holds the inputs for changing a project password: a WPF user control and a DevExpress POCO view
 * model with the old password and two entries of the new one. Each password setter stores the
 * value and then re-raises the two computed flags, so bindings to HasError and
 * HasPasswordNotMatchError re-read them after any input changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Db;

namespace VisuNetCC.Dialogs
{
	/// <summary>
	/// Interaction logic for ChangeProjectPasswordDialog.xaml
	/// </summary>
	public partial class ChangeProjectPasswordDialog : UserControl
	{
		public ChangeProjectPasswordDialog()
		{
			this.InitializeComponent();
		}
	}

	[POCOViewModel]
	public class ChangeProjectPasswordViewModel : ViewModelBase
	{
		private string newPassword1;
		private string newPassword2;
		private string oldPassword;

		/// <summary>
		/// Goes through ViewModelSource so the instance is the runtime-generated POCO descendant
		/// that the attributes here are written for.
		/// </summary>
		public static ChangeProjectPasswordViewModel Create()
		{
			return ViewModelSource.Create<ChangeProjectPasswordViewModel>();
		}

		public ChangeProjectPasswordViewModel()
		{
		}

		#region Commands


		[Command]
		public void OnViewLoaded()
		{
		}

		[Command]
		public void OnViewUnloaded()
		{
		}
		#endregion
		#region Properties


		public virtual string OldPassword
		{
			get
			{
				return oldPassword;
			}
			set
			{
				if (this.oldPassword != value)
				{
					this.SetProperty<string>(ref this.oldPassword, value, () => this.OldPassword);
					// The flags have no setters, so only these calls tell bindings to re-read
					// them; the inequality check above skips raising when the value is unchanged.
					this.RaisePropertiesChanged(new string[] { "HasError", "HasPasswordNotMatchError" });
				}
			}
		}

		public virtual string NewPassword1
		{
			get
			{
				return newPassword1;
			}
			set
			{
				if (this.newPassword1 != value)
				{
					this.SetProperty<string>(ref this.newPassword1, value, () => this.NewPassword1);
					this.RaisePropertiesChanged(new string[] { "HasError", "HasPasswordNotMatchError" });
				}
			}
		}

		public virtual bool NewPassword1IsChanged
		{
			get;
			set;
		}


		public virtual string NewPassword2
		{
			get
			{
				return newPassword2;
			}
			set
			{
				if (this.newPassword2 != value)
				{
					this.SetProperty<string>(ref this.newPassword2, value, () => this.NewPassword2);
					this.RaisePropertiesChanged(new string[] { "HasError", "HasPasswordNotMatchError" });
				}
			}
		}

		/// <summary>
		/// Blank or whitespace-only entries count as no mismatch, e.g. "abc" against "" gives
		/// false, so the flag stays off until both new fields hold text.
		/// </summary>
		public virtual bool HasPasswordNotMatchError
		{
			get
			{
				if (string.IsNullOrWhiteSpace(this.NewPassword1) 
					|| string.IsNullOrWhiteSpace(this.NewPassword2))
				{
					return false;
				}

				if (!string.Equals(this.NewPassword1, this.NewPassword2))
				{
					return true;
				}

				return false;
			}
		}



		public virtual bool NewPassword2IsChanged
		{
			get;
			set;
		}

		#endregion


		/// <summary>
		/// True if any field is blank or the new entries differ; string.Equals is ordinal and
		/// case-sensitive, so "a" against "A" gives true.
		/// </summary>
		public virtual bool HasError
		{
			get
			{
				if (string.IsNullOrWhiteSpace(this.OldPassword)
					|| string.IsNullOrWhiteSpace(this.NewPassword1)
					|| string.IsNullOrWhiteSpace(this.NewPassword2))
				{
					return true;
				}

				if (!string.Equals(this.NewPassword1, this.NewPassword2))
				{
					return true;
				}

				return false;
			}
		}

		
	}
}

/*
 * Pairs a view type with a view model type and builds that view model at run time. CreateViewModel
 * uses reflection to close the private generic Create over ViewModelType. Create then hands
 * DevExpress ViewModelSource a lambda that calls the model's (ProfileItem, int) constructor.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Dialogs.Profile.Common
{
	public class EditProfileDialogInfo
	{
		public Type ViewType { get; }
		public Type ViewModelType { get; }

		public EditProfileDialogInfo(Type viewType, Type viewModelType)
		{
			ViewType = viewType;
			ViewModelType = viewModelType;
		}

		public EditProfileBaseViewModel CreateViewModel(ProfileItem profile, int deviceId)
		{
			var genericCreateMethod = GetType()
				.GetMethod(nameof(Create), BindingFlags.NonPublic | BindingFlags.Instance)
				.MakeGenericMethod(ViewModelType);

			// Exceptions thrown inside Create reach the caller wrapped in
			// TargetInvocationException.
			return (EditProfileBaseViewModel) genericCreateMethod.Invoke(this, new object[] {profile, deviceId});
		}

		EditProfileBaseViewModel Create<TViewModel>(ProfileItem profile, int deviceId) where TViewModel : EditProfileBaseViewModel => (EditProfileBaseViewModel) ViewModelSource.Create<TViewModel>(GetConstructorExpression<TViewModel>(profile, deviceId)); 

		Expression<Func<TViewModel>> GetConstructorExpression<TViewModel>(ProfileItem profile, int deviceId) where TViewModel : class
		{
			var constructorInfo = GetConstructorThatTakesProfileItem<TViewModel>();
			// The profile and device id are captured as constants in the expression tree.
			var parameters = new Expression[] { Expression.Constant(profile), Expression.Constant(deviceId)};
			return Expression.Lambda<Func<TViewModel>>(Expression.New(constructorInfo, parameters), Array.Empty<ParameterExpression>());
		}

		/// <summary>
		/// Single throws unless exactly one public constructor takes (ProfileItem, int) in that
		/// order.
		/// </summary>
		ConstructorInfo GetConstructorThatTakesProfileItem<TViewModel>() => typeof(TViewModel)
			.GetConstructors()
			.Single(c => c.GetParameters().Length == 2 && c.GetParameters()[0].ParameterType == typeof(ProfileItem) && c.GetParameters()[1].ParameterType == typeof(int));
	}
}

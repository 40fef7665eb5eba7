/*
 * Pairs a view type with a view model type and builds the view model at run time. The type is
 * known only as a Type value, so CreateViewModel uses reflection to close the private generic
 * Create over it. Create then builds an expression that calls the constructor taking (ProfileItem,
 * int) and hands it to DevExpress ViewModelSource.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using DevExpress.Mvvm.POCO;

using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.ProfileDialogs.Common
{

    /// <summary>
    /// Pairs a view type with its view model type and creates the view model
    /// for a given profile and device.
    /// </summary>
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
            // GetMethod finds the private instance Create by name; MakeGenericMethod throws if
            // ViewModelType breaks the EditProfileBaseViewModel constraint, and Invoke wraps any
            // exception thrown inside in a TargetInvocationException.
            var method = GetType().GetMethod("Create",
                BindingFlags.Instance | BindingFlags.NonPublic);
            var generic = method.MakeGenericMethod(ViewModelType);
            return (EditProfileBaseViewModel)generic.Invoke(this,
                new object[] { profile, deviceId });
        }

        private EditProfileBaseViewModel Create<TViewModel>(ProfileItem profile, int deviceId)
            where TViewModel : EditProfileBaseViewModel
        {
            var expression = GetConstructorExpression<TViewModel>(profile, deviceId);
            // ViewModelSource.Create builds the view model by running the constructor call held in
            // the expression.
            return (EditProfileBaseViewModel)ViewModelSource.Create(expression);
        }

        private Expression<Func<TViewModel>> GetConstructorExpression<TViewModel>(ProfileItem profile, int deviceId) where TViewModel : class
        {
            
            // The profile and device id go in as constant nodes, so the lambda always rebuilds
            // with these same two arguments.
            ConstructorInfo constructor = GetConstructorThatTakesProfileItem<TViewModel>();
            Expression[] arguments =
                {
                    Expression.Constant(profile),
                    Expression.Constant(deviceId)
                };
            NewExpression body = Expression.New(constructor, arguments);
            return Expression.Lambda<Func<TViewModel>>(body);
        }

        private ConstructorInfo GetConstructorThatTakesProfileItem<TViewModel>()
        {
            // GetConstructors returns public constructors only, and Single throws unless exactly
            // one has the signature (ProfileItem, int).
            return
                typeof(TViewModel).GetConstructors().Single(
                    c => c.GetParameters().Length == 2 &&
                         c.GetParameters()[0].ParameterType == typeof(ProfileItem) &&
                         c.GetParameters()[1].ParameterType == typeof(int));
        }
    }

}

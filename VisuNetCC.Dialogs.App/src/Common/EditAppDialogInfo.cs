/*
 * Holds the view and view model types for one app editor and builds the view model at runtime.
 * CreateViewModel uses reflection to close the generic Create over ViewModelType. Create builds an
 * expression that calls the constructor taking (AppItem, int). ViewModelSource.Create then
 * constructs the DevExpress POCO view model from that expression.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Dialogs.App.Common
{
    public class EditAppDialogInfo
    {
        public Type ViewType { get; }
        public Type ViewModelType { get; }

        public EditAppDialogInfo(Type viewType, Type viewModelType)
        {
            ViewType = viewType;
            ViewModelType = viewModelType;
        }

        /// <summary>
        /// Reflection turns the runtime Type into a generic argument. Exceptions thrown by the
        /// constructor arrive wrapped in TargetInvocationException.
        /// </summary>
        public EditAppBaseViewModel CreateViewModel(AppItem app, int deviceId)
        {
            return (EditAppBaseViewModel) GetType().GetMethod(nameof(Create), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .MakeGenericMethod(ViewModelType)
                .Invoke(this, new object[] { app, deviceId });
        }

        private EditAppBaseViewModel Create<TViewModel>(AppItem app, int deviceId)
            where TViewModel : EditAppBaseViewModel
        {
            return ViewModelSource.Create(GetConstructorExpression<TViewModel>(app, deviceId));
        }

        private Expression<Func<TViewModel>> GetConstructorExpression<TViewModel>(AppItem app, int deviceId)
            where TViewModel : class
        {
            // The app and deviceId are embedded as constants, so the lambda needs no parameters.
            return Expression.Lambda<Func<TViewModel>>(Expression.New(GetConstructorThatTakesAppItem<TViewModel>(), Expression.Constant(app), Expression.Constant(deviceId)));
        }

        private System.Reflection.ConstructorInfo GetConstructorThatTakesAppItem<TViewModel>()
        {
            // Single throws when the view model has no constructor of exactly (AppItem, int), or
            // more than one.
            return typeof(TViewModel).GetConstructors().Single(c => c.GetParameters().Length == 2 &&
                c.GetParameters()[0].ParameterType == typeof(AppItem) && c.GetParameters()[1].ParameterType == typeof(int));
        }
    }
}

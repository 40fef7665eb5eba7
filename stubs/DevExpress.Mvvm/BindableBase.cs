// Stand-in for DevExpress MVVM (BindableBase), written from the program's callers alone.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DevExpress.Mvvm
{
    [Serializable] // the program deep-copies its [Serializable] items (DeviceItem) by DataContractSerializer
    public abstract class BindableBase : INotifyPropertyChanged
    {
        private Dictionary<string, object> propertyBag;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private static string GetPropertyName(LambdaExpression expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return ((MemberExpression)body).Member.Name;
        }

        protected T GetProperty<T>(Expression<Func<T>> expression)
        {
            return propertyBag != null && propertyBag.TryGetValue(GetPropertyName(expression), out var value) ? (T)value : default(T);
        }

        protected bool SetProperty<T>(Expression<Func<T>> expression, T value)
        {
            if (EqualityComparer<T>.Default.Equals(GetProperty(expression), value)) return false;
            var name = GetPropertyName(expression);
            (propertyBag ??= new Dictionary<string, object>())[name] = value;
            RaisePropertyChanged(name);
            return true;
        }

        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> expression)
        {
            return SetProperty(ref storage, value, GetPropertyName(expression));
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected bool SetProperty<T>(ref T storage, T value, Action changedCallback, [CallerMemberName] string propertyName = null)
        {
            if (!SetProperty(ref storage, value, propertyName)) return false;
            changedCallback?.Invoke();
            return true;
        }

        protected void RaisePropertyChanged()
        {
            RaisePropertiesChanged();
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> expression)
        {
            RaisePropertyChanged(GetPropertyName(expression));
        }

        protected void RaisePropertiesChanged(params string[] propertyNames)
        {
            if (propertyNames == null || propertyNames.Length == 0)
            {
                RaisePropertyChanged(string.Empty);
                return;
            }
            foreach (var name in propertyNames) RaisePropertyChanged(name);
        }

        protected void RaisePropertiesChanged<T1, T2>(Expression<Func<T1>> expression1, Expression<Func<T2>> expression2)
        {
            RaisePropertyChanged(expression1);
            RaisePropertyChanged(expression2);
        }
    }
}

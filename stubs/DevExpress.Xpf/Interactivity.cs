// Stand-in for DevExpress (WPF part), written from the program's callers: behaviors attached to elements in XAML.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace DevExpress.Mvvm.UI.Interactivity
{
    // A Freezable in a FreezableCollection set on the element, so bindings (ElementName, DataContext) resolve.
    [RuntimeNameProperty(nameof(Name))]
    public abstract class AttachableObjectBase : Animatable
    {
        public string Name { get; set; }

        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject obj)
        {
            AssociatedObject = obj;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class Behavior<T> : AttachableObjectBase where T : DependencyObject
    {
        /// <summary>
        /// An element that is not a T is accepted on attach here and fails with
        /// InvalidCastException only when this property is read; DevExpress checks the type as the
        /// behavior attaches.
        /// </summary>
        public new T AssociatedObject => (T)base.AssociatedObject;
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("BehaviorsInternal", typeof(FreezableCollection<AttachableObjectBase>), typeof(Interaction));

        public static FreezableCollection<AttachableObjectBase> GetBehaviors(DependencyObject obj)
        {
            var behaviors = (FreezableCollection<AttachableObjectBase>)obj.GetValue(BehaviorsProperty);
            if (behaviors != null) return behaviors;
            behaviors = new FreezableCollection<AttachableObjectBase>();
            ((INotifyCollectionChanged)behaviors).CollectionChanged += (s, e) =>
            {
                foreach (AttachableObjectBase old in e.OldItems ?? new object[0]) old.Detach();
                foreach (AttachableObjectBase added in e.NewItems ?? new object[0]) added.Attach(obj);
            };
            obj.SetValue(BehaviorsProperty, behaviors);
            return behaviors;
        }
    }
}

/*
 * Subscribe takes the property name from a lambda such as () => obj.Prop and passes it, with the
 * handler, to a Subscription that listens to the source's PropertyChanged. The subscription keeps
 * only the handler's method and a weak reference to its target, and rebuilds the delegate on each
 * matching change. Once the target has been collected, the next matching change removes the
 * subscription from the source.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Melsatra
{
    /// <summary>
    /// Calls a handler on every change notification of one property. The handler's target is held
    /// weakly, so a subscription does not keep its subscriber alive; Dispose unsubscribes.
    /// </summary>
    public static class PropertyWeakSubscription
    {
        public static IDisposable Subscribe<TSource, TProp>(this TSource source, Expression<Func<TProp>> property, Action handler)
            where TSource : INotifyPropertyChanged
        {
            // The cast throws when the lambda's body is not a plain member access, for example ()
            // => obj.Prop + 1.
            return new Subscription(source, ((MemberExpression)property.Body).Member.Name, handler);
        }

        private class Subscription : IDisposable
        {
            private INotifyPropertyChanged _source;
            private readonly string _propertyName;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;

            public Subscription(INotifyPropertyChanged source, string propertyName, Action handler)
            {
                _source = source;
                _propertyName = propertyName;
                _target = new WeakReference(handler.Target);
                _method = handler.Method;
                // Through the event, the source holds this subscription strongly, but it does not
                // hold the handler's target.
                _source.PropertyChanged += OnPropertyChanged;
            }

            private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName != _propertyName)
                {
                    return;
                }
                object target = _target.Target;
                // A static handler has no target, so a null target means collection only for an
                // instance method.
                if (target == null && !_method.IsStatic)
                {
                    Dispose();
                    return;
                }
                ((Action)Delegate.CreateDelegate(typeof(Action), target, _method))();
            }

            public void Dispose()
            {
                if (_source != null)
                {
                    // Clearing _source makes a second Dispose do nothing.
                    _source.PropertyChanged -= OnPropertyChanged;
                    _source = null;
                }
            }
        }
    }
}

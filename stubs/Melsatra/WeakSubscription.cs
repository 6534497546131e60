// Stand-in for the maker's framework Melsatra (not available): the weak subscriptions the views
// make to business objects and collections, written from their callers.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Melsatra
{
    /// <summary>
    /// Runs a handler when one property of an observable object changes; disposing the result
    /// unsubscribes. Called as PropertyWeakSubscription.Subscribe(obj, () =&gt; obj.P, handler) or as
    /// obj.Subscribe(() =&gt; obj.P, handler).
    /// </summary>
    public static class PropertyWeakSubscription
    {
        public static IDisposable Subscribe<TSource, TProperty>(this TSource source, Expression<Func<TProperty>> property, Action handler)
            where TSource : INotifyPropertyChanged
        {
            return Watch(source, property, handler, null);
        }

        /// <summary>
        /// The handler is given state back.
        /// </summary>
        public static IDisposable Subscribe<TSource, TProperty>(TSource source, Expression<Func<TProperty>> property, Action<object> handler, object state)
            where TSource : INotifyPropertyChanged
        {
            return Watch(source, property, handler, new[] { state });
        }

        public static IDisposable PropertyWeakSubscribe<TSource, TProperty>(this TSource source, Expression<Func<TProperty>> property, Action<object> handler, object state)
            where TSource : INotifyPropertyChanged
        {
            return Watch(source, property, handler, new[] { state });
        }

        private static IDisposable Watch(INotifyPropertyChanged source, LambdaExpression property, Delegate handler, object[] args)
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            var subscription = new WeakSubscription(handler);
            PropertyChangedEventHandler changed = (sender, e) =>
            {
                if (e.PropertyName == name)
                    subscription.Run(args);
            };
            source.PropertyChanged += changed;
            subscription.Unsubscribe = () => source.PropertyChanged -= changed;
            return subscription;
        }
    }

    /// <summary>
    /// Runs a handler when a collection changes; disposing the result unsubscribes.
    /// </summary>
    public static class CollectionWeakSubscription
    {
        public static IDisposable Subscribe(INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler)
        {
            var subscription = new WeakSubscription(handler);
            NotifyCollectionChangedEventHandler changed = (sender, e) => subscription.Run(new[] { sender, e });
            collection.CollectionChanged += changed;
            subscription.Unsubscribe = () => collection.CollectionChanged -= changed;
            return subscription;
        }
    }

    /// <summary>
    /// Holds the handler's object weakly, so a subscription keeps no view alive: once that object
    /// is collected, or is a destroyed Unity object, the subscription drops itself instead of
    /// calling it.
    /// </summary>
    internal sealed class WeakSubscription : IDisposable
    {
        private readonly WeakReference _target;
        private readonly MethodInfo _method;

        internal Action Unsubscribe;

        internal WeakSubscription(Delegate handler)
        {
            _target = handler.Target == null ? null : new WeakReference(handler.Target);
            _method = handler.Method;
        }

        internal void Run(object[] args)
        {
            var target = _target == null ? null : _target.Target;
            var destroyed = target is UnityEngine.Object && (UnityEngine.Object)target == null;
            if (_target != null && (target == null || destroyed))
                Dispose();
            else
                _method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        public void Dispose()
        {
            if (Unsubscribe != null)
                Unsubscribe();
            Unsubscribe = null;
        }
    }
}

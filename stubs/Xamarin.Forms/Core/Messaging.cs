// Stand-in for Xamarin.Forms (not served by NuGet here): MessagingCenter, DependencyService and the assembly attributes (Dependency, ExportRenderer).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IMessagingCenter
    {
        void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class;
        void Send<TSender>(TSender sender, string message) where TSender : class;
        void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class;
        void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class;
        void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class;
        void Unsubscribe<TSender>(object subscriber, string message) where TSender : class;
    }

    /// <summary>Publish/subscribe by (message, sender type, args type); a subscriber is known by reference.</summary>
    public class MessagingCenter : IMessagingCenter
    {
        public static IMessagingCenter Instance { get; } = new MessagingCenter();

        sealed class Subscription
        {
            /// <summary>
            /// Subscriber and callback are held by strong reference in this stub, so a subscriber
            /// stays alive and keeps receiving messages until it unsubscribes. Xamarin.Forms holds
            /// subscribers weakly and drops the subscriptions of collected ones.
            /// </summary>
            public object Subscriber;
            public Action<object, object> Callback;
            public object Source;
        }

        readonly Dictionary<(string, Type, Type), List<Subscription>> _subscriptions = new Dictionary<(string, Type, Type), List<Subscription>>();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
            => Instance.Send(sender, message, args);

        public static void Send<TSender>(TSender sender, string message) where TSender : class
            => Instance.Send(sender, message);

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
            => Instance.Subscribe(subscriber, message, callback, source);

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
            => Instance.Subscribe(subscriber, message, callback, source);

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
            => Instance.Unsubscribe<TSender, TArgs>(subscriber, message);

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
            => Instance.Unsubscribe<TSender>(subscriber, message);

        void IMessagingCenter.Send<TSender, TArgs>(TSender sender, string message, TArgs args)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            InnerSend(message, typeof(TSender), typeof(TArgs), sender, args);
        }

        void IMessagingCenter.Send<TSender>(TSender sender, string message)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            InnerSend(message, typeof(TSender), null, sender, null);
        }

        void IMessagingCenter.Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            InnerSubscribe(subscriber, message, typeof(TSender), typeof(TArgs), source, (s, a) => callback((TSender)s, (TArgs)a));
        }

        void IMessagingCenter.Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            InnerSubscribe(subscriber, message, typeof(TSender), null, source, (s, a) => callback((TSender)s));
        }

        void IMessagingCenter.Unsubscribe<TSender, TArgs>(object subscriber, string message) => InnerUnsubscribe(message, typeof(TSender), typeof(TArgs), subscriber);

        void IMessagingCenter.Unsubscribe<TSender>(object subscriber, string message) => InnerUnsubscribe(message, typeof(TSender), null, subscriber);

        void InnerSubscribe(object subscriber, string message, Type senderType, Type argType, object source, Action<object, object> callback)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            var key = (message, senderType, argType);
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(key, out List<Subscription> list)) _subscriptions[key] = list = new List<Subscription>();
                list.Add(new Subscription { Subscriber = subscriber, Callback = callback, Source = source });
            }
        }

        void InnerSend(string message, Type senderType, Type argType, object sender, object args)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            var key = (message, senderType, argType);
            List<Subscription> snapshot;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(key, out List<Subscription> list)) return;
                snapshot = list.ToList();
            }
            foreach (Subscription sub in snapshot)
            {
                bool stillSubscribed;
                lock (_subscriptions) stillSubscribed = _subscriptions.TryGetValue(key, out List<Subscription> list) && list.Contains(sub);
                if (!stillSubscribed) continue;
                if (sub.Source != null && !ReferenceEquals(sub.Source, sender)) continue;
                sub.Callback(sender, args);
            }
        }

        void InnerUnsubscribe(string message, Type senderType, Type argType, object subscriber)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (message == null) throw new ArgumentNullException(nameof(message));
            var key = (message, senderType, argType);
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(key, out List<Subscription> list)) return;
                list.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber));
                if (list.Count == 0) _subscriptions.Remove(key);
            }
        }

        /// <summary>Drops every subscription (stand-in only, for tests that start over).</summary>
        public static void ClearSubscribers()
        {
            var mc = (MessagingCenter)Instance;
            lock (mc._subscriptions) mc._subscriptions.Clear();
        }
    }

    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        internal Type Implementor { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target) { Handler = handler; Target = target; }
        /// <summary>
        /// The supportedVisuals argument is dropped in this stub. Xamarin.Forms keeps it so that a
        /// renderer can be picked per Visual.
        /// </summary>
        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : this(handler, target) { }
        public Type Handler { get; }
        public Type Target { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportEffectAttribute : Attribute
    {
        public ExportEffectAttribute(Type effectType, string uniqueName) { EffectType = effectType; UniqueName = uniqueName; }
        public Type EffectType { get; }
        public string UniqueName { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResolutionGroupNameAttribute : Attribute
    {
        public ResolutionGroupNameAttribute(string name) { ShortName = name; }
        public string ShortName { get; }
    }

    /// <summary>Resolves platform services registered with Register or [assembly: Dependency]; null when none implements the type.</summary>
    public static class DependencyService
    {
        static readonly List<Type> s_types = new List<Type>();
        static readonly Dictionary<Type, Type> s_mapped = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> s_instances = new Dictionary<Type, object>();
        static readonly HashSet<Assembly> s_scanned = new HashSet<Assembly>();

        public static void Register<T>() where T : class
        {
            lock (s_types) if (!s_types.Contains(typeof(T))) s_types.Add(typeof(T));
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (s_types) s_mapped[typeof(T)] = typeof(TImpl);
        }

        public static void RegisterSingleton<T>(T instance) where T : class
        {
            lock (s_types)
            {
                s_mapped[typeof(T)] = instance.GetType();
                s_instances[instance.GetType()] = instance;
            }
        }

        public static T Resolve<T>(DependencyFetchTarget fallbackFetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
            => Get<T>(fallbackFetchTarget);

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            Type impl;
            lock (s_types)
            {
                ScanAssemblies();
                if (!s_mapped.TryGetValue(typeof(T), out impl))
                    impl = s_types.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                if (impl == null) return null;
                if (fetchTarget == DependencyFetchTarget.GlobalInstance)
                {
                    if (!s_instances.TryGetValue(impl, out object instance))
                        s_instances[impl] = instance = Activator.CreateInstance(impl, true);
                    return (T)instance;
                }
            }
            return (T)Activator.CreateInstance(impl, true);
        }

        /// <summary>Forgets registrations and shared instances (stand-in only, for tests that start over).</summary>
        public static void Reset()
        {
            lock (s_types)
            {
                s_types.Clear();
                s_mapped.Clear();
                s_instances.Clear();
                s_scanned.Clear();
            }
        }

        static void ScanAssemblies()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!s_scanned.Add(assembly) || assembly.IsDynamic) continue;
                try
                {
                    foreach (DependencyAttribute attribute in assembly.GetCustomAttributes<DependencyAttribute>())
                        if (attribute.Implementor != null && !s_types.Contains(attribute.Implementor)) s_types.Add(attribute.Implementor);
                }
                catch (Exception) { }
            }
        }
    }
}

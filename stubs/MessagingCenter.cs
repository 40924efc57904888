// Stand-in for Microsoft.Maui.Controls.MessagingCenter, which Microsoft.Maui.Controls 10 made
// internal. A small working replacement with only the members the app calls: a message reaches
// each subscriber registered for that message name with the same sender and argument types, until
// it unsubscribes. As before, a subscriber is held weakly when its callback holds only it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Maui.Controls
{
    public static class MessagingCenter
    {
        class Subscription
        {
            public WeakReference Subscriber;
            public Delegate Callback;
            public MethodInfo Method;
        }

        static readonly Dictionary<(string, Type, Type), List<Subscription>> subscriptions = new();

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            foreach (var callback in Callbacks<Action<TSender>>(message, typeof(TSender), null))
                callback(sender);
        }

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            foreach (var callback in Callbacks<Action<TSender, TArgs>>(message, typeof(TSender), typeof(TArgs)))
                callback(sender, args);
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback) where TSender : class =>
            Add(subscriber, message, typeof(TSender), null, callback);

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback) where TSender : class =>
            Add(subscriber, message, typeof(TSender), typeof(TArgs), callback);

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class =>
            Remove(subscriber, message, typeof(TSender), null);

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class =>
            Remove(subscriber, message, typeof(TSender), typeof(TArgs));

        static void Add(object subscriber, string message, Type senderType, Type argsType, Delegate callback)
        {
            // A callback bound to the subscriber alone is kept as its method, so it does not keep
            // the subscriber alive.
            var subscription = ReferenceEquals(callback.Target, subscriber)
                ? new Subscription { Subscriber = new WeakReference(subscriber), Method = callback.Method }
                : new Subscription { Subscriber = new WeakReference(subscriber), Callback = callback };
            lock (subscriptions)
            {
                var key = (message, senderType, argsType);
                if (!subscriptions.TryGetValue(key, out var list))
                    subscriptions[key] = list = new List<Subscription>();
                list.Add(subscription);
            }
        }

        static void Remove(object subscriber, string message, Type senderType, Type argsType)
        {
            lock (subscriptions)
            {
                if (subscriptions.TryGetValue((message, senderType, argsType), out var list))
                    list.RemoveAll(s => !s.Subscriber.IsAlive || ReferenceEquals(s.Subscriber.Target, subscriber));
            }
        }

        static IEnumerable<TCallback> Callbacks<TCallback>(string message, Type senderType, Type argsType) where TCallback : Delegate
        {
            List<Subscription> list, current;
            lock (subscriptions)
            {
                if (!subscriptions.TryGetValue((message, senderType, argsType), out list))
                    yield break;
                list.RemoveAll(s => !s.Subscriber.IsAlive);
                current = list.ToList();
            }
            // A callback may unsubscribe others; each runs only while its subscription stands.
            foreach (var subscription in current)
            {
                object subscriber;
                lock (subscriptions)
                {
                    subscriber = subscription.Subscriber.Target;
                    if (subscriber == null || !list.Contains(subscription))
                        continue;
                }
                yield return (TCallback)(subscription.Callback ?? subscription.Method.CreateDelegate(typeof(TCallback), subscriber));
            }
        }
    }
}

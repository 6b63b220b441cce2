// 替身：代替 Prism 4 的事件聚合器（Prism 4 不在 NuGet 上），只含本程序调用的成员。
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : new();
    }

    /// <summary>
    /// 每个事件类型只有一个实例
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> events = new Dictionary<Type, object>();

        public TEventType GetEvent<TEventType>() where TEventType : new()
        {
            lock (events)
            {
                object existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// 订阅者在发布者的线程上执行
    /// </summary>
    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

        /// <summary>
        /// This stub keeps a strong reference and returns nothing, unlike Prism. There,
        /// Subscribe(Action) holds a weak reference by default and returns a SubscriptionToken.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            lock (subscribers)
                subscribers.Add(action);
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] current;
            lock (subscribers)
                current = subscribers.ToArray();
            foreach (var action in current)
                action(payload);
        }
    }
}

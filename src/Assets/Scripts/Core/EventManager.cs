using System;
using System.Collections.Generic;
using System.Reflection;

// Events by name ("net:chat", "gui:close_all_window", ...): subscribers get the arguments the notifier passes.
public static class EventManager
{
    private class Subscription : ISubscriber
    {
        public string m_eventName;
        public Action<object[]> m_handler;
        public bool m_subscribed = true;

        public Action<object[]> Handler
        {
            set { m_handler = value; }
        }

        public void Unsubscribe()
        {
            if (!m_subscribed)
            {
                return;
            }
            m_subscribed = false;
            List<Subscription> subs;
            if (ms_subscriptions.TryGetValue(m_eventName, out subs))
            {
                subs.Remove(this);
            }
        }
    }

    private static Dictionary<string, List<Subscription>> ms_subscriptions = new Dictionary<string, List<Subscription>>();

    public static ISubscriber Subscribe(string eventName)
    {
        List<Subscription> subs;
        if (!ms_subscriptions.TryGetValue(eventName, out subs))
        {
            subs = new List<Subscription>();
            ms_subscriptions.Add(eventName, subs);
        }
        Subscription sub = new Subscription();
        sub.m_eventName = eventName;
        subs.Add(sub);
        return sub;
    }

    public static void Notify(string eventName, params object[] args)
    {
        List<Subscription> subs;
        if (!ms_subscriptions.TryGetValue(eventName, out subs))
        {
            return;
        }
        // a handler may subscribe or unsubscribe while the event is delivered
        foreach (Subscription sub in subs.ToArray())
        {
            // the handler of a behaviour that was destroyed is gone with it
            UnityEngine.Object owner = sub.m_handler == null ? null : sub.m_handler.Target as UnityEngine.Object;
            if (!ReferenceEquals(owner, null) && owner == null)
            {
                continue;
            }
            if (sub.m_subscribed && sub.m_handler != null)
            {
                sub.m_handler(args);
            }
        }
    }

    // Sends the events of one part of the game: Notify(evt) notifies "Name:evt".
    public abstract class Publisher
    {
        public abstract string Name { get; }

        protected void Notify(string evt, params object[] args)
        {
            EventManager.Notify(Name + ":" + evt, args);
        }
    }

    // Marks the fields of an object that an Observer watches.
    [AttributeUsage(AttributeTargets.Field)]
    public class Observe : Attribute
    {
    }

    // Watches the [Observe] fields of its target; Update() notifies "Name:valueChanged" (target, field name)
    // for each field whose value changed since the last Update.
    public abstract class Observer
    {
        private object m_target;
        private FieldInfo[] m_fields;
        private object[] m_values;

        public Observer(object target)
        {
            m_target = target;
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsDefined(typeof(Observe), true))
                {
                    fields.Add(f);
                }
            }
            m_fields = fields.ToArray();
            m_values = new object[m_fields.Length];
            for (int i = 0; i < m_fields.Length; i++)
            {
                m_values[i] = m_fields[i].GetValue(m_target);
            }
        }

        public abstract string Name { get; }

        public void Update()
        {
            for (int i = 0; i < m_fields.Length; i++)
            {
                object value = m_fields[i].GetValue(m_target);
                if (!Equals(value, m_values[i]))
                {
                    m_values[i] = value;
                    EventManager.Notify(Name + ":valueChanged", m_target, m_fields[i].Name);
                }
            }
        }
    }
}

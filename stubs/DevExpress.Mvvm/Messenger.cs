// Stand-in for DevExpress MVVM (messenger), written from the program's callers alone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevExpress.Mvvm
{
    public interface IMessenger
    {
        void Register<TMessage>(object recipient, object token, Action<TMessage> action);
        void Send<TMessage>(TMessage message);
        void Send<TMessage>(TMessage message, object token);
        void Unregister<TMessage>(object recipient, object token, Action<TMessage> action);
    }

    public static class MessengerExtensions
    {
        public static void Register<TMessage>(this IMessenger messenger, object recipient, Action<TMessage> action)
        {
            messenger.Register(recipient, null, action);
        }

        public static void Unregister<TMessage>(this IMessenger messenger, object recipient, Action<TMessage> action)
        {
            messenger.Unregister(recipient, null, action);
        }
    }

    // Delivers synchronously to handlers registered for exactly the sent message type whose token
    // equals the sent token (untokened handlers get untokened sends only). Recipients are held
    // weakly; a handler whose target is the recipient is kept as a method, not as a delegate, so it
    // keeps nothing alive. Unregister matches recipient, message type, handler method and (when
    // given) token.
    public class Messenger : IMessenger
    {
        private sealed class Registration
        {
            public Type MessageType;
            public object Token;
            public WeakReference Recipient;
            public MethodInfo Method;
            public Delegate Action;
        }

        private readonly List<Registration> registrations = new List<Registration>();

        public static IMessenger Default { get; set; } = new Messenger();

        public void Register<TMessage>(object recipient, object token, Action<TMessage> action)
        {
            var registration = new Registration
            {
                MessageType = typeof(TMessage),
                Token = token,
                Recipient = new WeakReference(recipient),
                Method = action.Method,
                Action = action.Target == recipient ? null : action
            };
            lock (registrations) registrations.Add(registration);
        }

        public void Send<TMessage>(TMessage message)
        {
            Send(message, null);
        }

        public void Send<TMessage>(TMessage message, object token)
        {
            var handlers = new List<Action<TMessage>>();
            lock (registrations)
            {
                registrations.RemoveAll(r => !r.Recipient.IsAlive);
                foreach (var r in registrations.Where(r => r.MessageType == typeof(TMessage) && Equals(r.Token, token)))
                {
                    var recipient = r.Recipient.Target;
                    if (recipient == null) continue;
                    handlers.Add((Action<TMessage>)r.Action ?? (Action<TMessage>)Delegate.CreateDelegate(typeof(Action<TMessage>), recipient, r.Method));
                }
            }
            foreach (var handler in handlers) handler(message);
        }

        public void Unregister<TMessage>(object recipient, object token, Action<TMessage> action)
        {
            lock (registrations)
            {
                registrations.RemoveAll(r => !r.Recipient.IsAlive || (r.Recipient.Target == recipient && r.MessageType == typeof(TMessage)
                    && r.Method == action.Method && (token == null || Equals(r.Token, token))));
            }
        }
    }
}

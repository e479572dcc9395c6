// Stand-in for UI.Core.EventMessenger: delivers each sent object to the handlers subscribed to
// its type, one handler per message type and subscriber type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UI.Core.EventMessenger
{
    public class Messenger
    {
        private readonly Dictionary<(Type Message, Type Subscriber), Action<object>> _handlers =
            new Dictionary<(Type Message, Type Subscriber), Action<object>>();

        public static Messenger Instance { get; } = new Messenger();

        public void Subscribe<T>(Type subscriber, Action<T> handler)
        {
            lock (_handlers)
            {
                _handlers[(typeof(T), subscriber)] = message => handler((T)message);
            }
        }

        public void UnSubscribe<T>(Type subscriber)
        {
            lock (_handlers)
            {
                _handlers.Remove((typeof(T), subscriber));
            }
        }

        public void Send(object message)
        {
            List<Action<object>> handlers;
            lock (_handlers)
            {
                handlers = _handlers.Where(x => x.Key.Message.IsInstanceOfType(message)).Select(x => x.Value).ToList();
            }

            handlers.ForEach(handler => handler(message));
        }
    }
}

// Stand-in for UI.Core.EventMessenger: delivers each sent object to the handlers subscribed to
// its type, one handler per message type and subscriber type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UI.Core.Converters;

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

        private readonly List<(int ParameterId, WeakReference Target, Action<object> Apply)> _bindings = new List<(int ParameterId, WeakReference Target, Action<object> Apply)>();

        /// <summary>
        /// Binds a property of the target to a parameter: each value published for the parameter
        /// is turned by the converter, with the rule's values, into the property's new value. The
        /// binding does not keep its target alive.
        /// </summary>
        public void Subscribe<TTarget, TValue>(TTarget target, Expression<Func<TTarget, TValue>> property, int parameterId,
            DependencyConverter<TValue> converter, string values)
        {
            var propertyInfo = (PropertyInfo)((MemberExpression)property.Body).Member;
            var reference = new WeakReference(target);
            lock (_bindings)
            {
                _bindings.Add((parameterId, reference, value =>
                {
                    var alive = reference.Target;
                    if (alive != null)
                    {
                        propertyInfo.SetValue(alive, converter.Convert(value, values));
                    }
                }));
            }
        }

        /// <summary>
        /// Delivers a parameter's new value to the property bindings on it.
        /// </summary>
        public void Publish(int parameterId, object value)
        {
            List<Action<object>> bindings;
            lock (_bindings)
            {
                bindings = _bindings.Where(x => x.ParameterId == parameterId).Select(x => x.Apply).ToList();
            }

            bindings.ForEach(apply => apply(value));
        }

        /// <summary>
        /// Drops the bindings whose targets are gone, such as the controls of the pages that a new
        /// menu replaced.
        /// </summary>
        public void UnRegisterUnbinded()
        {
            lock (_bindings)
            {
                _bindings.RemoveAll(x => !x.Target.IsAlive);
            }
        }
    }
}

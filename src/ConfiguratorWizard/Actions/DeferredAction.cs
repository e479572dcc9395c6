using System;
using System.Windows;
using System.Windows.Threading;

namespace FMB.Configurator.ConfiguratorWizard.Actions
{
    /// <summary>
    /// Class for executing actions with a delay.
    /// </summary>
    public class DeferredAction : IDisposable
    {
        /// <summary>
        /// Internal timer for managing the time execution.
        /// </summary>
        System.Threading.Timer _timer;

        /// <summary>
        /// Create a new DeferredAction for the supplied action.
        /// </summary>
        /// <param name="action">Action that will executed deferred.</param>
        /// <returns>New instance of DeferredAction</returns>
        public static DeferredAction Create(Action action)
        {
            if (action == null)
            {
                // Rejecting null here keeps the timer callback from failing later on a background
                // thread.
                throw new ArgumentNullException("action");
            }

            return new DeferredAction(action);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeferredAction" /> class.
        /// </summary>
        /// <param name="action">default action.</param>
        DeferredAction(Action action)
        {
            // The timer is created without a start time, so nothing runs until Defer is called;
            // the callback is marshalled to the UI dispatcher because the timer fires on a thread
            // pool thread.
            _timer = new System.Threading.Timer(a => Application.Current.Dispatcher.Invoke(action));
        }

        /// <summary>
        /// Delay the invocation of action for a defined period of time.
        /// Subsequence calls will reset the timer.
        /// </summary>
        /// <param name="delay">Length of the deplay.</param>
        public void Defer(TimeSpan delay)
        {
            // An infinite period makes the timer fire once; each call restarts the countdown, so
            // rapid calls run the action only once, a delay after the last call.
            _timer.Change(delay, System.Threading.Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Disposes timers instance.
        /// </summary>
        public void Dispose()
        {
            // Makes Dispose safe to call twice; Defer after Dispose throws because the timer is
            // null.
            if (_timer == null)
            {
                return;
            }

            _timer.Dispose();
            _timer = null;
        }
    }
}

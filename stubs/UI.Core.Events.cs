// Stand-in for UI.Core.Events: the events the configurator's pages send.
namespace UI.Core.Events
{
    /// <summary>
    /// The seconds a log or accelerometer capture has left; negative once it overruns.
    /// </summary>
    public class CaptureLogEventArgs
    {
        public CaptureLogEventArgs(int secondsLeft)
        {
            SecondsLeft = secondsLeft;
        }

        public int SecondsLeft { get; }
    }
}

using Teltonika.WPF.Base;

namespace FMB.Configurator.FirmwareUpdate
{
    /// <summary>
    /// Bindable state for one update session. Every setter goes through SetProperty so bound views
    /// are notified. Nothing here validates values, so Percentage is not clamped to 0–100 and Timer
    /// is shown exactly as the caller formatted it.
    /// </summary>
    public class FirmwareUpdateModel : Model
    {
        private string _message;
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value, () => Message); }
        }

        private string _waitMessage;
        public string WaitMessage
        {
            get { return _waitMessage; }
            set { SetProperty(ref _waitMessage, value, () => WaitMessage); }
        }

        private bool _isError;
        public bool IsError
        {
            get { return _isError; }
            set { SetProperty(ref _isError, value, () => IsError); }
        }

        private bool _showPercentage;
        public bool ShowPercentage
        {
            get { return _showPercentage; }
            set { SetProperty(ref _showPercentage, value, () => ShowPercentage); }
        }

        private bool _showWait;
        public bool ShowWait
        {
            get { return _showWait; }
            set { SetProperty(ref _showWait, value, () => ShowWait); }
        }

        private bool _showTimer;
        public bool ShowTimer
        {
            get { return _showTimer; }
            set { SetProperty(ref _showTimer, value, () => ShowTimer); }
        }

        private int _percentage;
        public int Percentage
        {
            get { return _percentage; }
            set { SetProperty(ref _percentage, value, () => Percentage); }
        }

        private string _portName;
        public string PortName
        {
            get { return _portName; }
            set { SetProperty(ref _portName, value, () => PortName); }
        }

        private string _timer;
        public string Timer
        {
            get { return _timer; }
            set { SetProperty(ref _timer, value, () => Timer); }
        }
    }
}

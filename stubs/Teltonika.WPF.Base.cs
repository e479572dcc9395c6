// Stand-in for the vendor WPF.Base library: change-notifying Model and ViewModel bases and the
// RelayCommand/AsyncCommand ICommands. No field or signature holds a WPF type, so code built on
// them loads anywhere; only the commands' CanExecuteChanged accessors hand on to WPF's
// CommandManager, and the grid's text box, RowNumberedTextBox, is a WPF control.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Teltonika.WPF.Base
{
    public abstract class Model : INotifyPropertyChanged, INotifyPropertyChanging
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            OnPropertyChanging(propertyName);
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected bool SetProperty<T>(ref T field, T value, Expression<Func<T>> property)
        {
            return SetProperty(ref field, value, GetName(property));
        }

        /// <summary>
        /// Runs onChanged after the new value is stored and announced.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, Action onChanged, [CallerMemberName] string propertyName = null)
        {
            if (!SetProperty(ref field, value, propertyName))
            {
                return false;
            }

            onChanged();
            return true;
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(GetName(property));
        }

        protected void OnPropertyChanging(string propertyName)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        protected void OnPropertyChanging<T>(Expression<Func<T>> property)
        {
            OnPropertyChanging(GetName(property));
        }

        private static string GetName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }

    /// <summary>
    /// The constructor runs DesignTimeConstructor inside a designer and RunTimeConstructor
    /// otherwise.
    /// </summary>
    public abstract class ViewModel : Model
    {
        protected ViewModel()
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                DesignTimeConstructor();
            }
            else
            {
                RunTimeConstructor();
            }
        }

        public virtual bool HasErrors => false;

        public virtual void DesignTimeConstructor()
        {
        }

        public virtual void RunTimeConstructor()
        {
        }

        /// <summary>
        /// Called when the page becomes the shown one.
        /// </summary>
        public virtual void OnChangedInit()
        {
        }

        /// <summary>
        /// Called when the page stops being the shown one.
        /// </summary>
        public virtual void OnChangeCleanup()
        {
        }
    }

    /// <summary>
    /// Runs the action whatever the parameter.
    /// </summary>
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action execute)
            : base(parameter => execute())
        {
        }
    }

    /// <summary>
    /// WPF asks CanExecute again whenever its command manager suggests a requery.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }

    /// <summary>
    /// Runs each execution with a token of its own, which Cancel cancels.
    /// </summary>
    public class AsyncCommand : ICommand
    {
        private readonly Func<object, CancellationToken, Task> _execute;
        private readonly Func<bool> _canExecute;
        private CancellationTokenSource _cancellationTokenSource;

        public AsyncCommand(Func<CancellationToken, Task> execute, Func<bool> canExecute = null)
            : this((parameter, token) => execute(token), canExecute)
        {
        }

        protected AsyncCommand(Func<object, CancellationToken, Task> execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public Task ExecuteAsync(object parameter = null)
        {
            _cancellationTokenSource = new CancellationTokenSource();
            return _execute(parameter, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Cancels the token of the last execution.
        /// </summary>
        public void Cancel()
        {
            _cancellationTokenSource?.Cancel();
        }
    }

    public class AsyncCommand<T> : AsyncCommand
    {
        public AsyncCommand(Func<T, CancellationToken, Task> execute)
            : base((parameter, token) => execute((T)parameter, token), null)
        {
        }
    }
}

namespace Teltonika.WPF.Base.Utils
{
    /// <summary>
    /// Names the view that shows the view model it marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DynamicContentAttribute : Attribute
    {
        public DynamicContentAttribute(Type viewType)
        {
            ViewType = viewType;
        }

        public Type ViewType { get; }
    }
}

namespace Teltonika.WPF.Base.Tools
{
    /// <summary>
    /// How a reboot ended: failed, done with the reconnecting left to the user, or reconnected.
    /// </summary>
    public enum DeviceRebootState
    {
        Failed,
        Success,
        Connected
    }
}

namespace Teltonika.WPF.Base.UserControls.RowNumberedTextBox
{
    /// <summary>
    /// A text box in a grid's cell, which knows the grid it is in.
    /// </summary>
    public class RowNumberedTextBox : System.Windows.Controls.TextBox
    {
        public System.Windows.Controls.DataGrid DataGridElement
        {
            get
            {
                System.Windows.DependencyObject element = this;
                while (element != null && !(element is System.Windows.Controls.DataGrid))
                {
                    element = System.Windows.Media.VisualTreeHelper.GetParent(element);
                }

                return (System.Windows.Controls.DataGrid)element;
            }
        }
    }
}

/*
 * Always-enabled ICommand wrappers around a delegate that differ in how they pass the parameter.
 * The reference-typed form uses "as", so a parameter of the wrong type reaches the action as null.
 * The value form casts, so a mismatch throws. The parameterless form ignores the parameter. None
 * of them raise CanExecuteChanged in the code shown.
 */
using System;
using System.Windows.Input;

namespace PlayerViewModel.Utils
{
    public class UiDelegateCommand<T> : ICommand where T : class
    {
        private readonly Action<T> _action;
        public event EventHandler CanExecuteChanged;

        public UiDelegateCommand(Action<T> action)
        {
            _action = action;
        }

        public void Execute(object parameter)
        {
            // A null or wrongly typed parameter reaches the action as null, so the action must
            // handle null.
            _action(parameter as T);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }


    public class UiDelegateValueCommand<T> : ICommand 
    {
        private readonly Action<T> _action;
        public event EventHandler CanExecuteChanged;

        public UiDelegateValueCommand(Action<T> action)
        {
            _action = action;
        }

        public void Execute(object parameter)
        {
            // An unboxing cast: the wrong type throws InvalidCastException, and null throws
            // NullReferenceException for a value type T.
            _action((T)parameter);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }


    public class UiDelegateCommand : ICommand
    {
        private readonly Action _action;
        public event EventHandler CanExecuteChanged;

        public UiDelegateCommand(Action action)
        {
            _action = action;
        }

        public void Execute(object parameter)
        {
            // CanExecute always returns true, so the action always runs.
            if (CanExecute(parameter))
                _action();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}

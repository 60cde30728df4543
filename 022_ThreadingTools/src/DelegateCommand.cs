/*
 * Adapts delegates into commands. Proceed invokes the stored action with any stored arguments.
 * Drop invokes the drop action when one was given, or else falls back to the base Drop. Each
 * variant reports a name for logging, built from the proceed delegate's declaring type and method
 * name.
 */
using System;

namespace ThreadingTools
{
    public class DelegateCommand : SequencedCommand
    {
        private string _name;
        private readonly Action _proceed;
        private readonly Action _drop;

        public DelegateCommand(Action proceed, Action drop, string name)
        {
            _proceed = proceed;
            _drop = drop;
            _name = name;
        }
        public DelegateCommand(Action proceed, Action drop)
        {
            _proceed = proceed;
            _drop = drop;

        }
        public override string GetName()
        {
            #region [.getting command name.]
            // The name is built on the first call and cached. It stays null when no name was given
            // and proceed is null or has no declaring type. Example: a proceed bound to method Run
            // on type App.Jobs yields App.Jobs.Run.
            if (string.IsNullOrEmpty(_name))
            {
                if ((_proceed != null) && (_proceed.Method.DeclaringType != null))
                {
                    _name = _proceed.Method.DeclaringType.FullName + "." + _proceed.Method.Name;
                }
            }
            #endregion
            return _name;
        }

        public override void Proceed()
        {
            _proceed();
        }

        public override void Drop()
        {

            // A null drop action falls back to SequencedCommand.Drop, which does nothing.
            if (_drop == null)
            {
                base.Drop();
            }
            else
            {
                _drop();
            }
        }
    }

    public class DelegateCommand<T> : SequencedCommand
    {
        private readonly string _name;
        private readonly Action<T> _proceed;
        private readonly Action<T> _drop;
        private readonly T _param;

        public DelegateCommand(Action<T> proceed, Action<T> drop, T param)
        {
            _proceed = proceed;
            _drop = drop;
            // The name is built in the constructor, so proceed must not be null here; the
            // parameter type's short name is appended, e.g. App.Jobs.Run(Int32) for T = int.
            _name = _proceed.Method.DeclaringType.FullName + "." + _proceed.Method.Name + "(" + typeof(T).Name + ")";
            _param = param;
        }

        public override string GetName()
        {
            return _name;
        }

        public override void Proceed()
        {
            _proceed(_param);
        }


        public override void Drop()
        {

            if (_drop == null)
            {
                base.Drop();
            }
            else
            {
                // The drop action receives the same stored parameter that Proceed would have used.
                _drop(_param);
            }
        }
    }

    public class DelegateCommand<T1, T2> : SequencedCommand
    {
        private string _name;
        private readonly Action<T1, T2> _proceed;
        private readonly Action<T1, T2> _drop;
        private readonly T1 _param1;
        private readonly T2 _param2;

        public DelegateCommand(Action<T1, T2> proceed, Action<T1, T2> drop, T1 param1, T2 param2)
        {
            _proceed = proceed;
            _drop = drop;
            _param1 = param1;
            _param2 = param2;
        }

        public override string GetName()
        {
            #region [.getting command name.]
            if (string.IsNullOrEmpty(_name))
            {
                if ((_proceed != null) && (_proceed.Method.DeclaringType != null))
                {
                    // Same lazy naming as the parameterless variant, with both type names, e.g.
                    // App.Jobs.Run(String, Int32).
                    _name = _proceed.Method.DeclaringType.FullName + "." + _proceed.Method.Name + "(" + typeof(T1).Name + ", " + typeof(T2).Name + ")";
                }
            }
            #endregion
            return _name;
        }

        public override void Proceed()
        {
            _proceed(_param1, _param2);
        }


        public override void Drop()
        {

            if (_drop == null)
            {
                base.Drop();
            }
            else
            {
                _drop(_param1, _param2);
            }
        }
    }
}

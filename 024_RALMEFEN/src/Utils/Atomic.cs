/*
 * Holds a value whose every read and write goes through one private lock; SetValue compares and
 * stores in a single locked step and reports whether the value changed. AtomicFlag specializes it
 * for bool, so Raize and Lower return true only for the call that actually flipped the flag.
 */
using System;

namespace RALMEFEN.Utils
{
    public class Atomic<T>
    {
        protected object m_syncRoot = new object();
        protected T m_value = default(T);

        public Atomic() : this(default(T)) { }

        public Atomic(T _value)
        {
            this.m_value = _value;
        }

        public T GetValue()
        {
            lock (this.m_syncRoot)
            {
                return this.m_value;
            }
        }

        public bool SetValue(T _newValue)
        {
            T oe = default(T);

            return this.SetValue(_newValue, out oe);
        }

        public bool SetValue(T _newValue, out T _oldValue)
        {
            lock (this.m_syncRoot)
            {
                _oldValue = this.m_value;
                // object.Equals treats two nulls as equal and uses value equality for value types.
                // For example, with 5 stored, SetValue(5) returns false and keeps the value, while
                // the old value is reported through _oldValue in both cases.
                if (!object.Equals(this.m_value, _newValue))
                {
                    this.m_value = _newValue;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads under the lock; converting a null Atomic throws NullReferenceException.
        /// </summary>
        public static implicit operator T(Atomic<T> _value)
        {
            return _value.GetValue();
        }
    }

    public class AtomicFlag : Atomic<bool>
    {
        public bool Raized
        {
            get
            {
                return this.GetValue();
            }
            set
            {
                // The setter discards whether the value changed; use Raize or Lower to learn that.
                this.SetValue(value);
            }
        }

        public AtomicFlag() { }

        public AtomicFlag(bool _value) : base (_value) { }

        public bool Lower()
        {
            return this.SetValue(false);
        }

        public bool Raize()
        {
            return this.SetValue(true);
        }
    }
}

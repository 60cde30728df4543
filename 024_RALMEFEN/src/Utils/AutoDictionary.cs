/*
 * Dictionary that creates a missing value on first lookup through ValueFactory and stores it, so
 * later GetValue calls for that key return the stored value. The default factory throws
 * NotImplementedException, so GetValue on a missing key fails until ValueFactory is set.
 */
using System;
using System.Collections.Generic;

namespace RALMEFEN.Utils
{
    public class AutoDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        private Func<TKey, TValue> m_valueFactory = delegate(TKey x) { throw new NotImplementedException(); };
        public Func<TKey, TValue> ValueFactory
        {
            get { return m_valueFactory; }
            set { m_valueFactory = value; }
        }

        public TValue GetValue(TKey _key)
        {
            TValue value = default(TValue);
            if (!this.TryGetValue(_key, out value))
                this.Add(_key, value = ValueFactory(_key));

            return value;
        }
    }
}

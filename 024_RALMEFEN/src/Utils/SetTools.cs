/*
 * Set difference that leaves the source untouched, returning a new set of the elements of _set not
 * in _other.
 */
using System.Collections.Generic;

namespace RALMEFEN.Utils
{
    public static class SetTools
    {
        #region Public Methods

        public static HashSet<T> Subtract<T>(this HashSet<T> _set, IEnumerable<T> _other)
        {
            var set = new HashSet<T>(_set);
            set.ExceptWith(_other);
            return set;
        }

        #endregion
    }
}

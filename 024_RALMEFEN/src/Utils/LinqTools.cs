/*
 * Wraps one value in a lazily evaluated single-element sequence; a null value yields one null
 * element.
 */
using System.Collections.Generic;

namespace RALMEFEN.Utils
{
    public static class LinqTools
    {
        #region Public Methods

        public static IEnumerable<T> ToEnumerable<T>(this T _single)
        {
            yield return _single;
        }

        #endregion       
    }
}

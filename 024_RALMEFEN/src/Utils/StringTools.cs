/*
 * Formatting helpers for readable text dumps and formatted StringBuilder lines.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;

namespace RALMEFEN.Utils
{
    public static class StringTools
    {
        #region Public Methods

        public static object ToStringOrNull(this Object _object)
        {
            // Strings are tested before IEnumerable because a string is also a sequence of chars
            // and would otherwise print as joined characters.
            if (_object is string) { return _object as string; }
            // Example: an int array {1, 2} becomes "1, 2".
            if (_object is IEnumerable) { return string.Join(", ", (_object as IEnumerable).Cast<object>()); }
            if (_object != null) { return _object.ToString(); }

            // Null gives the literal text "null".
            return "null";
        }

        public static string ToStringWithOffset(this Object _object, string _name)
        {
            return string.Format("{0}    {1}: {2}", Environment.NewLine, _name, _object.ToStringOrNull());
        }

        public static StringBuilder AppendLine(this StringBuilder _builder, string _format, params object[] _params)
        {
            return _builder.AppendLine(string.Format(_format, _params));
        }

        #endregion
    }
}

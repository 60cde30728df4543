/*
 * Parses semicolon-separated KEY=value pairs, such as CustomActionData, into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CustomActionHelper
{
    public static class StringReader
    {
        public static Dictionary<string, string> ReadCustomActionData(string customActionData)
        {
            string[] props =
                customActionData.Split(
                    new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Only the first '=' splits a pair, so "A=1;B=x=y;" maps A to 1 and B to x=y, and the
            // empty tail is skipped. A part without '=' throws IndexOutOfRangeException, and a
            // repeated key throws ArgumentException.
            return
                props.Select(part => part.Split(new char[] { '=' }, 2))
                     .ToDictionary(split => split[0], split => split[1]);
        }
    }
}

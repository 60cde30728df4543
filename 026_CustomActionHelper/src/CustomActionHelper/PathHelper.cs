/*
 * Canonicalizes a path for string comparison, so "c:\Temp\" becomes "C:\TEMP"; input that new Uri
 * cannot parse, such as a relative path, throws UriFormatException.
 */
using System;
using System.IO;

namespace CustomActionHelper
{
    public static class PathHelper
    {
        public static string NormalizePath(string path)
        {
            return
                Path.GetFullPath(new Uri(path).LocalPath)
                    .TrimEnd(Path.DirectorySeparatorChar,
                        Path.AltDirectorySeparatorChar)
                    .ToUpperInvariant();
        }
    }
}

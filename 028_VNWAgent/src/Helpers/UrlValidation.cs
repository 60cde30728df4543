/*
 * WPF validation rule for the server address: it expands environment variables, then rejects any
 * character outside a fixed ASCII set.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace VNWAgent.Helpers
{
    public class UrlValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string url;
            // A non-string value fails the cast and null fails the expansion; either way the
            // invalid-format result is returned.
            try
            {
                url = Environment.ExpandEnvironmentVariables((string)value);
            }
            catch (Exception)
            {
                return new ValidationResult(false, "Неверный фомат данных!");
            }

            // The negated class matches any disallowed character, so a space, a Cyrillic letter or
            // a leftover % makes the value invalid. An empty string passes.
            if (Regex.IsMatch(url, "[^a-zA-Z0-9'~\\\\/\\-_.&@:?!()$#^]"))
            {
                return new ValidationResult(false, "При указании пути к серверу можно использовать только английские символы без пробелов.");
            }
            return new ValidationResult(true, null);
        }
    }
}

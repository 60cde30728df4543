// Stand-in for the Windows Installer host (msi.dll and its managed API), which does not exist on
// Linux. It holds what the custom actions of 012_SetupUtilNetCmd and 026_CustomActionHelper call:
// a session with installer properties and a log, the CustomActionData of a deferred action, the
// CustomAction attribute and the action results. The caller plays the installer: it sets the
// properties; the log goes to the console.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult
    {
        Success,
        Failure
    }

    /// <summary>
    /// Marks a method that the installer calls as a custom action.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    /// <summary>
    /// The data handed to a deferred action, written "KEY=value;KEY2=value2". A value may hold '=',
    /// and a ';' inside it is written doubled; of a repeated key the first is kept.
    /// </summary>
    public sealed class CustomActionData : Dictionary<string, string>
    {
        public CustomActionData(string data)
        {
            var pair = new StringBuilder();
            data = (data ?? "") + ";";
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] != ';')
                    pair.Append(data[i]);
                else if (i + 1 < data.Length && data[i + 1] == ';')
                    pair.Append(data[++i]);
                else
                {
                    var parts = pair.ToString().Split(new[] { '=' }, 2);
                    if (pair.Length > 0 && !ContainsKey(parts[0]))
                        this[parts[0]] = parts.Length > 1 ? parts[1] : "";
                    pair.Clear();
                }
            }
        }
    }

    public class Session
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        /// <summary>
        /// An installer property; one that was never set reads as an empty string.
        /// </summary>
        public string this[string property]
        {
            get { return properties.TryGetValue(property, out var value) ? value : ""; }
            set { properties[property] = value; }
        }

        /// <summary>
        /// A deferred action sees only the property named CustomActionData.
        /// </summary>
        public CustomActionData CustomActionData
        {
            get { return new CustomActionData(this["CustomActionData"]); }
        }

        /// <summary>
        /// The installer log: here the console.
        /// </summary>
        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }

        public void Log(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }
    }
}

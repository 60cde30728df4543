/*
 * Abstracts the installer session for custom actions: every session can log, the immediate form
 * also reads and writes properties by name, and the deferred form exposes CustomActionData.
 */
using System.Collections.Generic;
using Microsoft.Deployment.WindowsInstaller;

namespace CustomActionHelper
{
    public interface ISession
    {
        void Log(string entry);
        void Log(string format, params object[] args);
    }

    public interface ISessionImmediate : ISession
    {
        string this[string key] { get; set; }
    }

    public interface ISessionDeferred : ISession
    {
        IDictionary<string, string> CustomActionData { get; }
    }
}

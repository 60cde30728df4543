/*
 * Adds immediate-mode property access to a wrapped Session: each get and set goes straight to the
 * session's indexer, with logging inherited.
 */
using Microsoft.Deployment.WindowsInstaller;

namespace CustomActionHelper
{
    public sealed class SessionWrapperImmediate : SessionWrapper, ISessionImmediate
    {
        public SessionWrapperImmediate(Session session)
            : base(session)
        {
        }

        public string this[string key]
        {
            get
            { return session[key]; }
            set
            { session[key] = value; }
        }
    }
}

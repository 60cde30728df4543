/*
 * Forwards both Log overloads to the wrapped installer Session, kept in a protected field so the
 * immediate and deferred subclasses can add property access.
 */
using Microsoft.Deployment.WindowsInstaller;

namespace CustomActionHelper
{
    public class SessionWrapper : ISession
    {
        protected Session session;

        public SessionWrapper(Session session)
        {
            this.session = session;
        }

        public void Log(string entry)
        {
            session.Log(entry);
        }

        public void Log(string format, params object[] args)
        {
            session.Log(format, args);
        }
    }
}

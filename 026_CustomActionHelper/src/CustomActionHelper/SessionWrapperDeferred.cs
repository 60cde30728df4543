/*
 * Adds deferred-mode access to a wrapped Session: CustomActionData is read from the session on
 * every get, with logging inherited from SessionWrapper.
 */
using System.Collections.Generic;
using Microsoft.Deployment.WindowsInstaller;

namespace CustomActionHelper
{
    public sealed class SessionWrapperDeferred : SessionWrapper, ISessionDeferred
    {
        public SessionWrapperDeferred(Session session)
            : base(session)
        {
        }

        public IDictionary<string, string> CustomActionData
        {
            get
            { return session.CustomActionData; }
        }
    }
}

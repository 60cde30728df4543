/*
 * Holds start page and mail settings as plain properties over private fields. It is marked
 * Serializable, so its fields are written by serializers that honour that attribute.
 */
using System;

namespace UserProfile
{
    [Serializable]
    public class StartPageOptions
    {
        /// <summary>
        /// Visibility and default-feed use start as true. The count starts at 5, the update period
        /// at 30, and the SMTP port at 25, the standard SMTP port.
        /// </summary>
        private bool m_IsStartPageVisible = true;
        public bool IsStartPageVisible
        {
            get { return m_IsStartPageVisible; }
            set { m_IsStartPageVisible = value; }
        }

        /// <summary>
        /// The string settings (RssUri, SMTPServer, UserName, Password) have no initializer and
        /// stay null until set.
        /// </summary>
        private string m_RssUri;
        public string RssUri
        {
            get { return m_RssUri; }
            set { m_RssUri = value; }
        }

        /// <summary>
        /// This field backs IsDefaultRss, although its name differs from the property's.
        /// </summary>
        private bool m_UseDefaultRss = true;
        public bool IsDefaultRss
        {
            get { return m_UseDefaultRss; }
            set { m_UseDefaultRss = value; }
        }

        private int m_RssMaxCount = 5;
        public int RssMaxCount
        {
            get { return m_RssMaxCount; }
            set { m_RssMaxCount = value; }
        }

        private int m_UpdatePeriod = 30;
        public int UpdatePeriod
        {
            get { return m_UpdatePeriod; }
            set { m_UpdatePeriod = value; }
        }

        private string m_SMTPServer;
        public string SMTPServer
        {
            get { return m_SMTPServer; }
            set { m_SMTPServer = value; }
        }

        private int m_SMTPPort = 25;
        public int SMTPPort
        {
            get { return m_SMTPPort; }
            set { m_SMTPPort = value; }
        }

        private bool m_IsRequiresAuthorization;
        public bool IsRequiresAuthorization
        {
            get { return m_IsRequiresAuthorization; }
            set { m_IsRequiresAuthorization = value; }
        }

        private string m_UserName;
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        private string m_Password;
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }
    }
}

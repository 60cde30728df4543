/*
 * Holds a session id with its cookie container, plus error and result fields; SessionId can be set
 * only through the one-argument constructor.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace EMSWrapper
{
    public class EMSToken
    {
        public string SessionId { get; private set; }

        public Boolean isError { get; set; }

        public String ErrorMessage { get; set; }

        public Dictionary<string, Object> resultSet { get; set; }

        public CookieContainer cookieContainer { get; set; }

        public EMSToken():base()
        { 
        
        }
         
        public EMSToken(string SessionId)
        {
            this.SessionId = SessionId;
        }
    }
}

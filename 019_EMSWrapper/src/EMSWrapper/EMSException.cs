/*
 * Exception holding a service error code and description; the constructor takes the description
 * first, then the code.
 */
using System;

namespace EMSWrapper
{
    public class EMSException:System.Exception
    {
        public string errorCode { get; private set; }
        public string errorDesc { get; private set; }

        public EMSException(string errorDesc, string errorCode)
        {
            this.errorCode = errorCode;
            this.errorDesc = errorDesc;

        }

    }
}

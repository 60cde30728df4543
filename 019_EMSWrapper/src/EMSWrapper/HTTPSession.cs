/*
 * Sends one HTTP request to the service and turns the reply into a result. The constructor
 * validates the method name, reads the SSL flag and base path from app settings, sets TLS 1.2 and
 * a certificate check, then stores the relative URI, parameters and token. processRequest
 * dispatches to the GET, PUT, DELETE or POST helper; each builds the address from the base path,
 * adds the session cookie when the token holds a session id, and turns any WebException into an
 * EMSException with code "0". A 200 reply is parsed as XML, and a POST that receives a JSESSIONID
 * cookie replaces the token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Web.Script.Serialization;
using System.IO;
using System.Reflection;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using log4net;
using System.Net.Security;
using System.Xml;

namespace EMSWrapper
{
    public class HTTPSession
    {
        /// <summary>
        /// httpPost replaces this when the response sets a JSESSIONID cookie, so after a POST
        /// callers read the new session from here.
        /// </summary>
        public EMSToken token { get; set; }

        private String Uri;
        private String httpMethod;
        private Dictionary<string, string> requestParameters;
        /// <summary>
        /// Per-instance cookie store for POST requests; a token built from a POST response shares
        /// this same container.
        /// </summary>
        CookieContainer cookieContainer = new CookieContainer();
        /// <summary>
        /// Body of the last GET, including an error body read from a failed response just before it
        /// is rethrown as EMSException.
        /// </summary>
        public string sOutput;

        private Boolean useSSL;
        private String httpPath;
        private String httpsPath;

        /// <summary>
        /// Static, so every instance sees only the last parsed 200 response; both fields refer to
        /// the same document.
        /// </summary>
        public static System.Xml.XmlDocument XmlActOut;
        public static System.Xml.XmlDocument XmlPKOutXML;
        /// <summary>
        /// Proxy values read by httpGet from Proxy_Settings.xml and applied only to GET requests;
        /// being static, values from an earlier read remain in effect when the file is later
        /// absent.
        /// </summary>
        public static string ProxyStateValue;
        public static string HostValue;
        public static string UserNameValue;
        public static string PasswordValue;

        public HTTPSession(String Uri, Dictionary<string, string> requestParameters, EMSToken token, String httpMethod)
        {
            // Method names are compared case-sensitively here, so "get" is rejected even though
            // processRequest upper-cases before dispatch.
            if (!httpMethod.Equals("GET") && !httpMethod.Equals("POST") && !httpMethod.Equals("PUT") && !httpMethod.Equals("DELETE"))
                throw new Exception("Invalid HttpMethod. Valid values are GET, POST, PUT or DELETE");
            this.httpMethod = httpMethod;
            // Configuration is read before the URI and token are stored; a missing useSSL key or
            // missing base path makes the constructor throw.
            initializeHttpParameters();
            // Both settings are process-wide on ServicePointManager and affect every later request
            // in the process; each construction adds one more handler to the callback.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(ValidateRemoteCertificate);
            this.Uri = Uri;
            this.token = token;
            this.requestParameters = requestParameters;
        }

        /// <summary>
        /// Returns an XmlDocument for status 200, the created Id for a PUT answered 201 with a
        /// numeric Location, true for a DELETE answered 204, and null for any other outcome; a 200
        /// body that is not XML makes LoadXml throw.
        /// </summary>
        public Object processRequest()
        {
            string result = null;
            Int32 Id = 0;
            String DeleteResult = "";
            // Every helper sets status before returning normally and throws otherwise, so this
            // starting value is never what the checks below see.
            HttpStatusCode status = HttpStatusCode.NoContent;
            if (httpMethod.ToUpper().Equals("GET"))
                result = httpGet(out status);
            else if (httpMethod.ToUpper().Equals("PUT"))
                result = httpPut(out status, out Id);
            else if (httpMethod.ToUpper().Equals("DELETE"))
            {
                result = httpDelete(out status);
                if (status == HttpStatusCode.NoContent)
                {
                    DeleteResult = "Deleted";
                }
            }
            else
                result = httpPost(out status);

            if (status == HttpStatusCode.OK)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // A null resolver keeps the parser from fetching external entities or DTDs
                // referenced by the response.
                doc.XmlResolver = null;
                doc.LoadXml(result);

                HTTPSession.XmlActOut = doc;
                HTTPSession.XmlPKOutXML = doc;

                return doc;
            }
            
            else if (Id > 0)
                return Id;
            else if (DeleteResult == "Deleted")
                return true;
            else
                return null;
        }

        /// <summary>
        /// Joins entries with &amp; in dictionary order, e.g. {a=1, b=2} gives "a=1&amp;b=2"; an
        /// entry keyed XML adds only its raw value, values are appended as given, and null
        /// parameters give an empty builder.
        /// </summary>
        private StringBuilder buildQueryParameters()
        {
            StringBuilder postData = new StringBuilder();

            
            if (requestParameters != null)
            {
                foreach (KeyValuePair<String, String> kvPair in requestParameters)
                {
                    if (postData.Length > 0)
                    { postData.Append("&"); }
                    if (kvPair.Key == "XML")
                        postData = postData.Append(kvPair.Value);
                    else
                        postData = postData.AppendFormat("{0}={1}", kvPair.Key, kvPair.Value);
                }
            }
            return postData;
        }

        private void initializeHttpParameters()
        {
            // Boolean.Parse accepts only true or false, in any case; any other text throws
            // FormatException.
            String allowSSL = ConfigurationManager.AppSettings["useSSL"];
            if (allowSSL == null)
                throw new Exception("useSSL key not found in config file");
            
            useSSL = Boolean.Parse(allowSSL);
            // Only the path for the chosen mode is read and required, so the other key may be
            // absent from the config.
            if (useSSL)
            {
                httpsPath = ConfigurationManager.AppSettings["httpsPath"];
                if (httpsPath == null)
                    throw new Exception("httpsPath for EMS not defined in config file");
            }
            else
            {
                httpPath = ConfigurationManager.AppSettings["httpPath"];
                if (httpPath == null)
                    throw new Exception("httpPath for EMS not defined in config file");
            }
        }

        /// <summary>
        /// Plain concatenation with nothing added between the parts, so any separating slash must
        /// already be in the base path or the relative URI.
        /// </summary>
        private String getCompleteURI()
        {
            if (useSSL)
            {
                return httpsPath + Uri;
            }
            else
            {
                return httpPath + Uri;
            }
        }

        public String httpGet(out System.Net.HttpStatusCode status)
        {
            StringBuilder postData = buildQueryParameters();
            String completeURI = getCompleteURI();
            

            // Parameters travel in the query string; with none, the URL still ends in a bare
            // question mark.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(String.Format("{0}?{1}", completeURI, postData));

            // The proxy file is looked for beside the entry assembly and re-read on every call;
            // when it exists, each of the four tags must be present, or Item(0) returns null and
            // reading InnerXml throws.
            string proxy_config_path = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + "\\Proxy_Settings.xml";
            String textFromFile;
            if (File.Exists(proxy_config_path))
            {
                textFromFile = "";
                textFromFile = System.IO.File.ReadAllText(proxy_config_path);

                // Initializers run in order, so the resolver is cleared before assigning InnerXml
                // parses the text.
                System.Xml.XmlDocument textFromDoc = new System.Xml.XmlDocument { XmlResolver = null, InnerXml = textFromFile };

                ProxyStateValue = textFromDoc.GetElementsByTagName("proxyState").Item(0).InnerXml;
                HostValue = textFromDoc.GetElementsByTagName("host").Item(0).InnerXml;
                UserNameValue = textFromDoc.GetElementsByTagName("userName").Item(0).InnerXml;
                PasswordValue = textFromDoc.GetElementsByTagName("password").Item(0).InnerXml;
            }
            else
            {
                textFromFile = "";
                Logger.Fatal("Failed to read proxy settings from: {0}",proxy_config_path);
            }

            


            // Only the exact lowercase text enable turns the proxy on; HostValue must then be an
            // absolute URI or the Uri constructor throws.
            if (ProxyStateValue == "enable")
            {
                WebProxy pry = new WebProxy();
                Uri newUri = new Uri(HostValue);
                pry.Address = newUri;
                pry.Credentials = new NetworkCredential(UserNameValue, PasswordValue);
                httpWebRequest.Proxy = pry;
            }

            httpWebRequest.Method = "GET";
            httpWebRequest.Accept = "application/vnd.ems.v12";
            // The session id goes out as an explicit Cookie header, and the token's own container
            // is attached as well.
            if ((token != null) && (token.SessionId != null))
            {
                httpWebRequest.Headers.Add("Cookie", String.Format("JSESSIONID={0}", token.SessionId));
                httpWebRequest.CookieContainer = token.cookieContainer;
            }

            // A GET sends no body here, yet the content type still depends on whether an XML entry
            // is present.
            if (requestParameters != null && requestParameters.ContainsKey("XML"))
                httpWebRequest.ContentType = "text/xml";
            else
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            
            HttpWebResponse response = null;
            StreamReader reader = null;
            sOutput = "";
            // A WebException without a response is reported by its message; otherwise the error
            // response body becomes the description, always with code "0". Other exception types
            // pass through unchanged.
            try
            {
                response = (HttpWebResponse)httpWebRequest.GetResponse();
                status = response.StatusCode;
                var encoding = System.Text.Encoding.UTF8;
                reader = new StreamReader(response.GetResponseStream(), encoding);
                sOutput = reader.ReadToEnd();
            }
            catch (WebException e)
            {                


                if (e.Response == null)
                    throw new EMSException(e.Message, "0");
                using (var sr = new StreamReader(@e.Response.GetResponseStream()))
                {
                    sOutput = sr.ReadToEnd();
                }

                
                throw new EMSException(sOutput, "0");
              

            }
            // Reached only on success, where both objects are set; the response is closed before
            // the reader that wraps its stream.
            response.Close();
            reader.Close();

            return sOutput;
        }

        /// <summary>
        /// Same as httpGet but without proxy handling: parameters go in the query string, the
        /// content type is always form-encoded, and failures are rethrown as EMSException the same
        /// way.
        /// </summary>
        private String httpDelete(out System.Net.HttpStatusCode status)
        {
            StringBuilder postData = buildQueryParameters();
            String completeURI = getCompleteURI();
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(String.Format("{0}?{1}", completeURI, postData));
           
            httpWebRequest.Method = "DELETE";
            httpWebRequest.Accept = "application/vnd.ems.v12";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            if ((token != null) && (token.SessionId != null))
            {
                httpWebRequest.Headers.Add("Cookie", String.Format("JSESSIONID={0}", token.SessionId));
                httpWebRequest.CookieContainer = token.cookieContainer;
            }
            HttpWebResponse response = null;
            StreamReader reader = null;
            string DltResult = "";
            try
            {
                response = (HttpWebResponse)httpWebRequest.GetResponse();
                status = response.StatusCode;
                var encoding = System.Text.Encoding.UTF8;
                reader = new StreamReader(response.GetResponseStream(), encoding);
                DltResult = reader.ReadToEnd();
            }
            catch (WebException e)
            {
                
                if (e.Response == null)
                    throw new EMSException(e.Message, "0");
                using (var sr = new StreamReader(@e.Response.GetResponseStream()))
                {
                    DltResult = sr.ReadToEnd();
                }


                throw new EMSException(DltResult, "0");
                
            }
            response.Close();
            reader.Close();

            return DltResult;
        }

        /// <summary>
        /// Unlike GET and DELETE, the parameters go in the UTF-8 request body and the URL has no
        /// query string; Id is assigned only on the success path, as failures throw.
        /// </summary>
        private String httpPut(out System.Net.HttpStatusCode status, out int Id)
        {
            StringBuilder postData = buildQueryParameters();
            String completeURI = getCompleteURI();            
            
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(completeURI);

            httpWebRequest.Method = "PUT";
            httpWebRequest.Accept = "application/vnd.ems.v12";
            if ((token != null) && (token.SessionId != null))
            {
                httpWebRequest.Headers.Add("Cookie", String.Format("JSESSIONID={0}", token.SessionId));
                httpWebRequest.CookieContainer = token.cookieContainer;
            }
            if (requestParameters != null && requestParameters.ContainsKey("XML"))
                httpWebRequest.ContentType = "text/xml";
            else
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";

            // ContentLength must be the byte count rather than the character count, so multibyte
            // characters are counted correctly, and it must be set before the request stream is
            // opened.
            byte[] requestBytes = Encoding.UTF8.GetBytes(postData.ToString());
            httpWebRequest.ContentLength = requestBytes.Length;
            Stream requestStream = null;

            // A write failure happens before any response exists, so only the exception message is
            // reported; the finally block closes the stream whether or not Write succeeded.
            try
            {
                // Send the data.
                requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(requestBytes, 0, requestBytes.Length);
            }
            catch (WebException e)
            {
                throw new EMSException(e.Message, "0");
            }
            finally
            {
                if (requestStream != null)
                    requestStream.Close();
            }
            HttpWebResponse response = null;
            StreamReader reader = null;
            string result = "";
            try
            {

                response = (HttpWebResponse)httpWebRequest.GetResponse();
                status = response.StatusCode;
                // An Id is set only on 201 Created, read from the last path segment of the
                // Location header. A missing header or a segment that is not a number gives 0.
                string location = response.Headers["Location"];
                int createdId;
                // Example: a Location ending in /products/42/ is trimmed to /products/42 and gives
                // 42, while one ending in /products/abc gives 0.
                Id = (status == HttpStatusCode.Created && location != null && Int32.TryParse(location.TrimEnd('/').Substring(location.TrimEnd('/').LastIndexOf('/') + 1), out createdId)) ? createdId : 0;
                var encoding = System.Text.Encoding.UTF8;
                reader = new StreamReader(response.GetResponseStream(), encoding);
                result = reader.ReadToEnd();
            }
            catch (WebException e)
            {
               

                if (e.Response == null)
                    throw new EMSException(e.Message, "0");
                using (var sr = new StreamReader(@e.Response.GetResponseStream()))
                {
                    result = sr.ReadToEnd();
                }

                throw new EMSException(result, "0");
               
            }
            response.Close();
            reader.Close();
            return result;
        }

        /// <summary>
        /// Same body handling as httpPut, plus session capture: the instance container is attached
        /// first and is replaced by the token's container when the token already holds a session
        /// id.
        /// </summary>
        private String httpPost(out System.Net.HttpStatusCode status)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(getCompleteURI());

            httpWebRequest.Method = "POST";
            httpWebRequest.Accept = "application/vnd.ems.v12";
            // Attaching a container makes HttpWebResponse fill response.Cookies, which the
            // session-cookie check below depends on.
            httpWebRequest.CookieContainer = cookieContainer;

            StringBuilder postData = buildQueryParameters();
            if ((token != null) && (token.SessionId != null))
            {
                httpWebRequest.Headers.Add("Cookie", String.Format("JSESSIONID={0}", token.SessionId)); //add in the cookie
                httpWebRequest.CookieContainer = token.cookieContainer;
            }
            if (requestParameters != null && requestParameters.ContainsKey("XML"))
                httpWebRequest.ContentType = "text/xml";
            else
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";

            byte[] requestBytes = Encoding.UTF8.GetBytes(postData.ToString());
            httpWebRequest.ContentLength = requestBytes.Length;
            Stream requestStream = null;

            try
            {
                // Send the data.
                requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(requestBytes, 0, requestBytes.Length);

            }
            catch (WebException e)
            {
                throw new EMSException(e.Message, "0");
            }
            finally
            {
                if (requestStream != null)
                    requestStream.Close();
            }
            HttpWebResponse response = null;
            StreamReader reader = null;
            string result = "";
            try
            {
                response = (HttpWebResponse)httpWebRequest.GetResponse();
                status = response.StatusCode;
                //Handling the new token while login
                
                
                
                if (response.Cookies.Count > 0)
                {
                    // A new token is made only when the response carries a JSESSIONID cookie;
                    // otherwise the existing token, possibly null, stays unchanged.
                    Cookie sessionCookie = response.Cookies["JSESSIONID"];
                    var SessionId = (sessionCookie != null) ? sessionCookie.Value : null;
                    if (SessionId != null)
                    {
                        // The new token holds only the session id and the instance container; its
                        // error and result fields stay unset.
                        token = new EMSToken(SessionId);
                        token.cookieContainer = cookieContainer;
                    }
                }
               
                


                var encoding = System.Text.Encoding.UTF8;
                reader = new StreamReader(response.GetResponseStream(), encoding);
                result = reader.ReadToEnd();

            }
            catch (WebException e)
            {
                

              

                if (e.Response == null)
                    throw new EMSException(e.Message, "0");
                using (var sr = new StreamReader(@e.Response.GetResponseStream()))
                {
                    result = sr.ReadToEnd();
                }

                throw new EMSException(result, "0");
               
            }
            
            response.Close();
            reader.Close();

            return result;
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reports no policy errors, so name
        /// mismatches, unavailable certificates and untrusted chains are all rejected.
        /// </summary>
        private static bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
        {
            return policyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Copies the stream into memory in fixed-size chunks until Read returns zero or less; the
        /// first data array is then replaced by the collected bytes, so an empty stream yields an
        /// empty array.
        /// </summary>
        private static byte[] ReadStream(Stream responseStream)
        {
            byte[] data = new byte[32768];
            byte[] buffer = new byte[32768];
            using (MemoryStream ms = new MemoryStream())
            {
                bool exit = false;
                while (!exit)
                {
                    int read = responseStream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                    {
                        data = ms.ToArray();
                        exit = true;
                    }
                    else
                    {
                        ms.Write(buffer, 0, read);
                    }
                }
            }
            return data;
        }

}
}

/*
 * Builds HTTP requests to the server's web-service path with XML content headers, an optional
 * proxy and, when given, an XML body. The constructor fixes the base address, the body overload
 * reuses the header overload, and GetProxy turns a host:port setting into the proxy for each
 * request.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using VNWAgent.XmlJob;
using log4net;
using LogLib;

namespace VNWAgent.Managers
{
    public class RequestManager
    {
        readonly static ILog m_logger = Logger.GetLogger(typeof(RequestManager));
        private static ILog Log { get { return m_logger;} }

        public string m_vnContext = string.Empty;
        private string _proxy;

        public RequestManager(string url, string proxy)
        {
            // Joined without a separator, so the base address is expected to end with a slash for
            // ws/ to form its own path segment.
            m_vnContext = url + @"ws/";
            _proxy = proxy;
        }

        // Вариант построевой заргузки с юрлом
        public WebRequest GetRequest(string _requestString, string _method, bool _print = true)
        {
            string url = m_vnContext + _requestString;
            if (_print) Log.DebugFormat("GetRequest(): url = {0}", url);
            HttpWebRequest res = (HttpWebRequest)WebRequest.Create(url);
            // A null proxy turns off proxying for this request, including any system default.
            res.Proxy = GetProxy();
            res.KeepAlive = true;
            res.ContentType = "application/xml; charset=\"utf-8\"";
            res.Accept = "application/xml; charset=\"utf-8\"";
            res.Method = _method;
            return res;
        }

        // создать запрос
        public WebRequest GetRequest(string _requestString, string _method, string _xmlStruct)
        {
            if (string.IsNullOrEmpty(_xmlStruct))
            {
                // An empty body falls back to a header-only request.
                return GetRequest(_requestString, _method, true);
            }

            Log.DebugFormat("GetRequest(): requestString = {0}, method = {1}, xml = {2}", 
                _requestString, _method, XmlHandler.ReplaceNode(_xmlStruct, XmlHandler.SOUND, "...some sound..."));

            // Passes false so the URL is not logged a second time.
            HttpWebRequest res = (HttpWebRequest)GetRequest(_requestString, _method, false);
            byte[] arr = Encoding.UTF8.GetBytes(_xmlStruct);
            // ContentLength is set before the request stream is opened, as HttpWebRequest
            // requires, and disposing the stream completes the body.
            res.ContentLength = arr.Length;

            using (Stream stream = res.GetRequestStream())
            {
                stream.Write(arr, 0, arr.Length);
            }
            return res;
        }

        public IWebProxy GetProxy()
        {
            try
            {
                if (!String.IsNullOrEmpty(_proxy))
                {
                    // Example: "host:3128" gives a proxy on port 3128. A value with no colon, or
                    // with a non-numeric port, returns null; any exception is logged and also
                    // returns null.
                    string[] proxyData = _proxy.Split(':');
                    if (proxyData.Length > 1)
                    {
                        int tryPort;
                        if (Int32.TryParse(proxyData[1], out tryPort))
                            return new WebProxy(proxyData[0], tryPort);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            return null;
        }
    }
}

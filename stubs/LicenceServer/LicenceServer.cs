// Stand-in for the licence server whose web services (v71/ws/*.ws) 019_EMSWrapper calls. It
// listens on the address that the client's own appSettings name (httpPath, on this machine) and
// refuses every request: no session, no key details, no activation. It answers 403 with an XML
// body holding stat "fail" and the reason.
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;

namespace LicenceServer
{
    public sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <param name="prefix">Where to listen, ending in "/": the client's httpPath.</param>
        public Server(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) // the listener was closed
                {
                    return;
                }
                Refuse(context);
            }
        }

        private static void Refuse(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                reader.ReadToEnd();
            }
            var reason = string.Format("Сервер лицензий отклонил запрос {0} {1}.",
                context.Request.HttpMethod, context.Request.Url.AbsolutePath);
            var body = Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><EMSResponse><stat>fail</stat><code>403</code><desc>"
                + SecurityElement.Escape(reason) + "</desc></EMSResponse>");
            var response = context.Response;
            response.StatusCode = (int)HttpStatusCode.Forbidden;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}

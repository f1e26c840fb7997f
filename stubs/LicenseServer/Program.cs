// Stand-in for the program's licence server, which can't be had. It listens on loopback only and
// refuses every request: each answer is 403 Forbidden with a one-line reason, and, like any HTTP
// answer, carries the server's clock in its Date header (which the program reads as the trusted
// time). Run: mono LicenseServer.exe [port] (default 7790, the LicenseServerUrl setting's default).
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenseServer
{
    public class RefusingLicenseServer
    {
        private readonly HttpListener listener = new HttpListener();

        public RefusingLicenseServer(int port)
        {
            listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                byte[] body = Encoding.UTF8.GetBytes("refused: " + context.Request.Url.AbsolutePath + " is not granted by this server\n");
                context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.Headers[HttpResponseHeader.Date] = DateTime.UtcNow.ToString("r", CultureInfo.InvariantCulture);
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 7790;
            new RefusingLicenseServer(port).Start();
            Console.WriteLine("Licence server stand-in refusing on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

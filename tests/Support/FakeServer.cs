using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Tests.Support
{
    /// <summary>
    /// Plays a server on 127.0.0.1: records each request and answers with the handler's status and body.
    /// </summary>
    public sealed class FakeServer : IDisposable
    {
        public class Request
        {
            public string Method, Path, Query, Body;
            public WebHeaderCollection Headers;
            public byte[] Bytes;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<Request, (int status, string body)> _handler;
        public readonly List<Request> Requests = new List<Request>();
        /// <summary>Headers added to every response.</summary>
        public readonly Dictionary<string, string> ResponseHeaders = new Dictionary<string, string>();
        public readonly string BaseAddress;

        public FakeServer(Func<Request, (int, string)> handler)
        {
            _handler = handler;
            // Port 0 lets the OS pick a free port. The probe is stopped at once so that
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = "http://127.0.0.1:" + port + "/";
            // HttpListener only accepts prefixes ending in "/".
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            Task.Run(Loop);
        }

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                // After Dispose closes the listener, GetContextAsync throws, and that ends the
                // loop.
                try { ctx = await _listener.GetContextAsync(); }
                catch { return; }
                var ms = new MemoryStream();
                // The body is read in full before the handler sees the request.
                ctx.Request.InputStream.CopyTo(ms);
                var request = new Request
                {
                    Method = ctx.Request.HttpMethod,
                    Path = ctx.Request.Url.AbsolutePath,
                    Query = ctx.Request.Url.Query,
                    Headers = new WebHeaderCollection { ctx.Request.Headers },
                    Bytes = ms.ToArray(),
                    Body = Encoding.UTF8.GetString(ms.ToArray())
                };
                // Locked because the loop runs on the thread pool while the test reads Requests.
                // The request is recorded before the handler runs.
                lock (Requests) Requests.Add(request);
                var (status, body) = _handler(request);
                ctx.Response.StatusCode = status;
                foreach (var header in ResponseHeaders) ctx.Response.Headers[header.Key] = header.Value;
                // A null body is sent as an empty one.
                var data = Encoding.UTF8.GetBytes(body ?? "");
                // The length must be set before the body is written.
                ctx.Response.ContentLength64 = data.Length;
                ctx.Response.OutputStream.Write(data, 0, data.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}

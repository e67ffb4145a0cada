// Stand-in for the server of the offline speedcams database, which OfflineSpeedcamsUpdater downloads:
// it listens on 127.0.0.1 and serves the database file it is given, with an ETag made from the file's
// content, and answers 304 Not Modified when If-None-Match carries that ETag.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Stubs
{
    public sealed class SpeedcamDbServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string file;

        /// <summary>Serves the file at Address, read anew for each request.</summary>
        public SpeedcamDbServer(string file)
        {
            this.file = file;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Address = "http://127.0.0.1:" + port + "/offlinecams/cameras.db";
            Task.Run(Serve);
        }

        public string Address { get; }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var content = File.ReadAllBytes(file);
                var etag = "\"" + Convert.ToHexString(SHA256.HashData(content)).ToLowerInvariant() + "\"";
                var response = context.Response;
                response.Headers["ETag"] = etag;
                // If-None-Match may list several ETags, separated by commas.
                if ((context.Request.Headers["If-None-Match"] ?? "").Split(',').Select(t => t.Trim()).Contains(etag))
                {
                    response.StatusCode = (int)HttpStatusCode.NotModified;
                }
                else
                {
                    response.ContentLength64 = content.Length;
                    response.OutputStream.Write(content, 0, content.Length);
                }
                response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}

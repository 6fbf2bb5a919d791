// Stand-in for the game's servers: an HTTP server on 127.0.0.1 that answers the endpoints the game calls.
// Requests that carry "X-Unity-Response: True" (the game's backend handlers) get HTTP 200 with the envelope
// {"status":..,"headers":..,"body":..} that the game unwraps; others get the status itself. WWW can only
// GET and POST, so "X-HTTP-Method-Override" names the method meant (PUT for the data sync, GET with a body
// for the passport user query).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server : IDisposable
    {
        private readonly int requestedPort;
        private HttpListener listener;
        private Task loop;

        public Server(int port = 0)
        {
            requestedPort = port;
            State = new GameState();
            Routes = new Routes(State);
        }

        /// <summary>What the server has been sent: accounts, progress, items, messages, scores, devices.</summary>
        public GameState State { get; }

        public Routes Routes { get; }

        public int Port { get; private set; }

        /// <summary>e.g. http://127.0.0.1:5000 (no trailing slash); the value for GAME_SERVER_URL.</summary>
        public string BaseUrl => "http://127.0.0.1:" + Port;

        public Server Start()
        {
            if (listener != null) return this;
            Port = requestedPort != 0 ? requestedPort : FreePort();
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            loop = Task.Run(AcceptLoop);
            return this;
        }

        public void Stop()
        {
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
            listener = null;
            try { loop?.Wait(2000); } catch (AggregateException) { }
        }

        public void Dispose() => Stop();

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task AcceptLoop()
        {
            HttpListener current = listener;
            while (current != null && current.IsListening)
            {
                HttpListenerContext context;
                try { context = await current.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            Reply reply;
            try
            {
                string method = request.Headers["X-HTTP-Method-Override"] ?? request.HttpMethod;
                string body;
                using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                    body = reader.ReadToEnd();
                var call = new Call(method.ToUpperInvariant(), request.Url.AbsolutePath.TrimEnd('/'),
                                    request.QueryString, request.Headers["Authorization"], body);
                reply = Routes.Answer(call);
            }
            catch (Exception e)
            {
                reply = Reply.Error(500, e.GetType().Name + ": " + e.Message);
            }

            bool envelope = string.Equals(request.Headers["X-Unity-Response"], "True", StringComparison.OrdinalIgnoreCase);
            JToken payload = envelope
                ? new JObject
                {
                    ["status"] = reply.Status,
                    ["headers"] = new JObject { ["Content-Type"] = "application/json" },
                    ["body"] = reply.Body
                }
                : reply.Body;

            byte[] bytes = Encoding.UTF8.GetBytes(payload.ToString(Newtonsoft.Json.Formatting.None));
            HttpListenerResponse response = context.Response;
            try
            {
                response.StatusCode = envelope ? 200 : reply.Status;
                response.ContentType = "application/json";
                response.Headers["Date"] = DateTime.UtcNow.ToString("r");
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.OutputStream.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }
    }
}

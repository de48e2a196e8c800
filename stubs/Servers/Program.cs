// Stand-in for the remote services the program calls over HTTP: forward links, the sign-in service,
// the entitlement token service, the entitled-products licence server and the registration server.
// Plain code on HttpListener, loopback only; every reply is computed from the request.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /// <summary>Console entry: <c>mono Servers.exe &lt;port&gt;</c> serves on http://127.0.0.1:&lt;port&gt;/ until killed.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port) || port < 1 || port > 65535)
            {
                Console.Error.WriteLine("usage: mono Servers.exe <port>");
                return 2;
            }

            using (var host = StandInServers.Start(port))
            {
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                Console.WriteLine("stand-in servers listening on http://127.0.0.1:" + port + "/");
                stop.WaitOne();
            }
            return 0;
        }
    }

    /// <summary>In-process entry for tests: starts all stand-ins on one loopback port; dispose to stop.</summary>
    public static class StandInServers
    {
        public static IDisposable Start(int port)
        {
            return new StandInHost(port);
        }
    }

    /// <summary>An incoming request, read once: method, path, query, headers and body text.</summary>
    internal sealed class Request
    {
        public string Method;
        public string Path;
        public NameValueCollection Query;
        public NameValueCollection Headers;
        public string Body;

        public string Header(string name)
        {
            return Headers[name];
        }
    }

    /// <summary>A reply: status, JSON body and extra headers.</summary>
    internal sealed class Reply
    {
        public int Status;
        public JToken Body;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static Reply Json(int status, JToken body)
        {
            return new Reply { Status = status, Body = body };
        }

        public Reply With(string header, string value)
        {
            Headers[header] = value;
            return this;
        }

        public static Reply Error(int status, string error, string message)
        {
            return Json(status, new JObject { { "error", error }, { "message", message } });
        }
    }

    /// <summary>Parses request JSON as written: dates and numbers stay as the caller sent them.</summary>
    internal static class JsonText
    {
        /// <summary>The JSON value of the text; throws JsonException when it is not exactly one JSON value.</summary>
        public static JToken Parse(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text ?? "")) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
            {
                var token = JToken.ReadFrom(reader);
                if (reader.Read())
                {
                    throw new JsonReaderException("Unexpected content after the JSON value");
                }
                return token;
            }
        }
    }

    /// <summary>Owns the listener and routes each request to its stand-in.</summary>
    internal sealed class StandInHost : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread loop;
        private readonly string baseUrl;
        private readonly SignInService signIn = new SignInService();
        private readonly EntitlementServices entitlement;
        private readonly RegistrationServer registration = new RegistrationServer();

        /// <summary>Forward link name -> path of the stand-in endpoint it names.</summary>
        private static readonly Dictionary<string, string> ForwardLinks = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "activate-client", SignInService.ClientsPath },
            { "bearer-token", SignInService.BearerPath },
            { "entitled-products", EntitlementServices.EntitledProductsPath },
            { "entitled-product-activations", EntitlementServices.EntitledProductActivationsPath },
            { "entitlement-tokens", EntitlementServices.EntitlementTokensPath },
        };

        public StandInHost(int port)
        {
            baseUrl = "http://127.0.0.1:" + port;
            entitlement = new EntitlementServices(signIn);
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            loop = new Thread(Accept) { IsBackground = true, Name = "stand-in servers :" + port };
            loop.Start();
        }

        private void Accept()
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
                    return; // listener stopped
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                var request = Read(context.Request);
                Reply reply;
                try
                {
                    reply = Route(request);
                }
                catch (Exception ex)
                {
                    reply = Reply.Error(500, "InternalError", ex.GetType().Name + ": " + ex.Message);
                }
                Write(context.Response, reply);
            }
            catch (Exception)
            {
                try { context.Response.Abort(); } catch (Exception) { }
            }
        }

        private static Request Read(HttpListenerRequest http)
        {
            string body;
            using (var reader = new StreamReader(http.InputStream, http.ContentEncoding ?? Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var path = http.Url.AbsolutePath;
            if (path.Length > 1 && path.EndsWith("/", StringComparison.Ordinal))
            {
                path = path.TrimEnd('/');
            }
            return new Request
            {
                Method = http.HttpMethod,
                Path = Uri.UnescapeDataString(path),
                Query = http.QueryString,
                Headers = http.Headers,
                Body = body,
            };
        }

        private static void Write(HttpListenerResponse http, Reply reply)
        {
            var bytes = Encoding.UTF8.GetBytes(reply.Body == null ? "" : reply.Body.ToString(Formatting.None));
            http.StatusCode = reply.Status;
            http.ContentType = "application/json; charset=utf-8";
            foreach (var header in reply.Headers)
            {
                if (string.Equals(header.Key, "Location", StringComparison.OrdinalIgnoreCase))
                {
                    http.RedirectLocation = header.Value;
                }
                else
                {
                    http.AddHeader(header.Key, header.Value);
                }
            }
            http.ContentLength64 = bytes.Length;
            http.OutputStream.Write(bytes, 0, bytes.Length);
            http.OutputStream.Close();
        }

        internal Reply Route(Request request)
        {
            const string fwlink = "/fwlink/";
            if (request.Path.StartsWith(fwlink, StringComparison.Ordinal))
            {
                return Only(request, "GET", () => ForwardLink(request.Path.Substring(fwlink.Length)));
            }
            if (request.Path.StartsWith(RegistrationServer.RegistrationPath + "/", StringComparison.Ordinal))
            {
                return Only(request, "GET", () => registration.Find(request.Path.Substring(RegistrationServer.RegistrationPath.Length + 1)));
            }
            switch (request.Path)
            {
                case SignInService.ClientsPath:
                    return Only(request, "POST", () => signIn.ActivateClient(request));
                case SignInService.BearerPath:
                    return Only(request, "POST", () => signIn.IssueBearerToken(request));
                case EntitlementServices.EntitlementTokensPath:
                    return Only(request, "POST", () => entitlement.CreateToken(request));
                case EntitlementServices.EntitledProductsPath:
                case EntitlementServices.EntitledProductActivationsPath:
                    return Only(request, "GET", () => entitlement.Refuse(request));
                case RegistrationServer.RegistrationPath:
                    return Only(request, "POST", () => registration.Handle(request));
            }
            return Reply.Error(404, "NotFound", "No service at " + request.Path);
        }

        private static Reply Only(Request request, string method, Func<Reply> handler)
        {
            if (!string.Equals(request.Method, method, StringComparison.OrdinalIgnoreCase))
            {
                return Reply.Error(405, "MethodNotAllowed", request.Method + " is not allowed on " + request.Path + "; use " + method);
            }
            return handler();
        }

        /// <summary>GET /fwlink/&lt;name&gt;: 200 with a Location naming this stand-in's endpoint for the name.</summary>
        private Reply ForwardLink(string name)
        {
            string path;
            if (!ForwardLinks.TryGetValue(name, out path))
            {
                return Reply.Error(404, "UnknownLink", "No forward link named '" + name + "'");
            }
            var location = baseUrl + path;
            return Reply.Json(200, new JObject { { "name", name }, { "location", location } }).With("Location", location);
        }

        public void Dispose()
        {
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            loop.Join(5000);
        }
    }
}

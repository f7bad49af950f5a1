// STAND-IN: plays the team server and the local SCM daemon (DaemonPart) for the client's own code,
// because neither can be had here. It is not the product's server: it answers exactly the requests
// the project's code sends, in the envelope its Deserializer reads, computing each answer from an
// in-memory model loaded from stubs/data/*.json and changed by the POSTs.
// Start: StandInServer.exe <port> [dataDirectory]   (listens on http://127.0.0.1:<port>/jazz/)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;

// the tests set up the model's data (a workspace's flow target) as a user would in the repository
[assembly: InternalsVisibleTo("Tests")]

namespace com.ibm.team.stubs
{
    /// <summary>
    /// One part of the server (repository, process, work items, SCM): it loads its data and adds its routes.
    /// Parts are found by reflection, so each lives in a file of its own.
    /// </summary>
    public interface IServerPart
    {
        void Register(StandInServer server);
    }

    /// <summary>A failure the server answers with a JSON error body.</summary>
    public class ServerError : Exception
    {
        public ServerError(int status, string message, string errorClass)
            : base(message)
        {
            Status = status;
            ErrorClass = errorClass;
        }

        public int Status { get; private set; }

        public string ErrorClass { get; private set; }
    }

    /// <summary>A request as the routes see it: verb, path, parameters (query and form) and the logged in user.</summary>
    public class Request
    {
        public string Method;
        public string Path;
        public Dictionary<string, List<string>> Parameters = new Dictionary<string, List<string>>();
        public string Body;
        public string UserId;
        public HttpListenerResponse Response;

        /// <returns>the first value of the parameter, or null</returns>
        public string Get(string name)
        {
            List<string> values;
            return Parameters.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
        }

        public List<string> GetAll(string name)
        {
            List<string> values;
            return Parameters.TryGetValue(name, out values) ? values : new List<string>();
        }
    }

    public class StandInServer : IDisposable
    {
        public const string AUTH_HEADER = "X-com-ibm-team-repository-web-auth-msg";
        public const string RETURN_VALUES = "com.ibm.team.repository.dtos";

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<Request, object>> routes = new Dictionary<string, Func<Request, object>>();
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly List<IServerPart> parts = new List<IServerPart>();
        private Thread thread;

        public StandInServer(int port, string dataDirectory)
        {
            DataDirectory = dataDirectory;
            Url = "http://127.0.0.1:" + port + "/jazz/";
            Json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            foreach (Type type in typeof(StandInServer).Assembly.GetTypes())
            {
                if (typeof(IServerPart).IsAssignableFrom(type) && !type.IsInterface && !type.IsAbstract)
                {
                    IServerPart part = (IServerPart) Activator.CreateInstance(type);
                    parts.Add(part);
                    part.Register(this);
                }
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>The repository URL: http://127.0.0.1:port/jazz/</summary>
        public string Url { get; private set; }

        public string DataDirectory { get; private set; }

        /// <summary>The paths of the routes, e.g. "service/com.x.IFooService/Bar".</summary>
        public List<string> RoutePaths
        {
            get { return routes.Keys.ToList(); }
        }

        public JavaScriptSerializer Json { get; private set; }

        public T Part<T>() where T : IServerPart
        {
            return parts.OfType<T>().First();
        }

        /// <summary>Reads data/&lt;name&gt;.json as dictionaries and lists.</summary>
        public Dictionary<string, object> LoadData(string name)
        {
            return Json.Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(DataDirectory, name + ".json")));
        }

        /// <summary>Adds a route: a path under /jazz/, e.g. "service/com.x.IFooService/Bar" or "repo/repositoryId".</summary>
        public void Route(string path, Func<Request, object> handler)
        {
            routes[path] = handler;
        }

        /// <summary>Adds the routes of a modelled service; the method names are the URL's last segment.</summary>
        public void Service(string serviceName, string method, Func<Request, object> handler)
        {
            Route("service/" + serviceName + "/" + method, handler);
        }

        public string NewSession(string userId)
        {
            string id = Guid.NewGuid().ToString("N");
            lock (sessions)
            {
                sessions[id] = userId;
            }
            return id;
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "StandInServer" };
            thread.Start();
        }

        public void Dispose()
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
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                Request request = Read(context);
                Func<Request, object> handler;
                if (!routes.TryGetValue(request.Path, out handler))
                {
                    throw new ServerError(404, "No service at " + request.Path, "com.ibm.team.repository.common.TeamRepositoryException");
                }
                object result = handler(request);
                Write(response, 200, result is string ? (string) result : Json.Serialize(result));
            }
            catch (ServerError e)
            {
                Write(response, e.Status, Json.Serialize(new Dictionary<string, object>
                {
                    { "errorMessage", e.Message }, { "errorCode", e.Status.ToString() }, { "errorClass", e.ErrorClass }
                }));
            }
            catch (Exception e)
            {
                Write(response, 500, Json.Serialize(new Dictionary<string, object>
                {
                    { "errorMessage", e.Message }, { "errorClass", e.GetType().FullName }
                }));
            }
        }

        private Request Read(HttpListenerContext context)
        {
            HttpListenerRequest http = context.Request;
            Request request = new Request { Method = http.HttpMethod, Response = context.Response };
            string path = http.Url.AbsolutePath;
            request.Path = path.StartsWith("/jazz/") ? path.Substring(6) : path.TrimStart('/');
            using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8))
            {
                request.Body = reader.ReadToEnd();
            }
            AddParameters(request, http.Url.Query.TrimStart('?'));
            if (http.HttpMethod != "GET" && (http.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
            {
                AddParameters(request, request.Body);
            }
            Cookie cookie = http.Cookies["JSESSIONID"];
            if (cookie != null)
            {
                lock (sessions)
                {
                    sessions.TryGetValue(cookie.Value, out request.UserId);
                }
            }
            return request;
        }

        private static void AddParameters(Request request, string encoded)
        {
            foreach (string pair in encoded.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = System.Web.HttpUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : System.Web.HttpUtility.UrlDecode(pair.Substring(eq + 1));
                if (!request.Parameters.ContainsKey(key))
                {
                    request.Parameters[key] = new List<string>();
                }
                request.Parameters[key].Add(value);
            }
        }

        private static void Write(HttpListenerResponse response, int status, string body)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                response.StatusCode = status;
                response.ContentType = "text/json; charset=UTF-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        /// <summary>Requires a logged in user: the session cookie of j_security_check.</summary>
        public string RequireUser(Request request)
        {
            if (request.UserId == null)
            {
                request.Response.AddHeader(AUTH_HEADER, "authrequired");
                throw new ServerError(401, "Authentication required", "com.ibm.team.repository.common.AuthenticationRequiredException");
            }
            return request.UserId;
        }

        /// <summary>A handler that needs a logged in user and sees the part's model (the gate) alone.</summary>
        public Func<Request, object> Locked(object gate, Func<Request, object> handler)
        {
            return request =>
            {
                RequireUser(request);
                lock (gate)
                {
                    return handler(request);
                }
            };
        }

        /// <returns>the list of dictionaries under the key of the data, empty when there is none</returns>
        public static List<Dictionary<string, object>> List(Dictionary<string, object> parent, string key)
        {
            object list;
            return parent.TryGetValue(key, out list) && list != null ? ((System.Collections.IEnumerable) list).Cast<Dictionary<string, object>>().ToList() : new List<Dictionary<string, object>>();
        }

        // ---- the response envelope the client's Deserializer reads ----

        /// <summary>A DTO: its fields and its "_eQualifiedClassName" ("namespace:Class").</summary>
        public static Dictionary<string, object> Dto(string qualifiedClassName, IDictionary<string, object> fields)
        {
            Dictionary<string, object> dto = new Dictionary<string, object> { { "_eQualifiedClassName", qualifiedClassName } };
            foreach (KeyValuePair<string, object> field in fields)
            {
                if (field.Key != "_eQualifiedClassName")
                {
                    dto[field.Key] = field.Value;
                }
            }
            return dto;
        }

        private static Dictionary<string, object> Envelope(Dictionary<string, object> returnValue)
        {
            return new Dictionary<string, object>
            {
                { "soapenv:Body", new Dictionary<string, object> { { "response", new Dictionary<string, object> { { "returnValue", returnValue } } } } }
            };
        }

        public static Dictionary<string, object> Complex(Dictionary<string, object> dto)
        {
            if (dto == null)
            {
                return Null();
            }
            return Envelope(new Dictionary<string, object> { { "_eQualifiedClassName", RETURN_VALUES + ":ComplexDataArg" }, { "value", dto } });
        }

        public static Dictionary<string, object> ComplexArray(IEnumerable<Dictionary<string, object>> dtos)
        {
            return Envelope(new Dictionary<string, object> { { "_eQualifiedClassName", RETURN_VALUES + ":ComplexArrayDataArg" }, { "values", dtos.ToList() } });
        }

        /// <summary>A string, number or boolean (type "BOOLEAN" for booleans, sent as "true"/"false").</summary>
        public static Dictionary<string, object> Primitive(object value)
        {
            string type = value is bool ? "BOOLEAN" : value is string ? "STRING" : "NUMBER";
            object sent = value is bool ? ((bool) value ? "true" : "false") : value;
            return Envelope(new Dictionary<string, object> { { "_eQualifiedClassName", RETURN_VALUES + ":PrimitiveDataArg" }, { "type", type }, { "value", sent } });
        }

        public static Dictionary<string, object> Null()
        {
            return Envelope(new Dictionary<string, object> { { "_eQualifiedClassName", RETURN_VALUES + ":NullDataArg" } });
        }

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            using (StandInServer server = new StandInServer(port, data))
            {
                server.Start();
                Console.WriteLine("Stand-in server at " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}

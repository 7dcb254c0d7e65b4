// Stand-in for ServiceStack (the web-service framework Sitefinity hosts at /restapi): the app host, its routes and the request dispatch.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServiceStack
{
    /// <summary>
    /// The process-wide app host: plugins register their services and routes here, and <see cref="Execute"/> serves a request.
    /// </summary>
    public sealed class AppHost : IAppHost, IServiceRoutes
    {
        private const string JsonContentType = "application/json; charset=utf-8";
        private readonly object sync = new object();
        private readonly List<Type> services = new List<Type>();
        private readonly List<Type> plugins = new List<Type>();
        private readonly List<Route> routes = new List<Route>();

        /// <summary>
        /// The app host mounted at /restapi.
        /// </summary>
        public static AppHost Instance { get; } = new AppHost();

        /// <inheritdoc />
        public IServiceRoutes Routes
        {
            get { return this; }
        }

        /// <summary>
        /// Lets the plugin register its services and routes; a plugin type already loaded is not loaded again.
        /// </summary>
        public void LoadPlugin(IPlugin plugin)
        {
            lock (this.sync)
            {
                if (this.plugins.Contains(plugin.GetType()))
                {
                    return;
                }

                this.plugins.Add(plugin.GetType());
                plugin.Register(this);
            }
        }

        /// <inheritdoc />
        public void RegisterService(Type serviceType)
        {
            lock (this.sync)
            {
                this.services.Add(serviceType);
            }
        }

        /// <inheritdoc />
        public IServiceRoutes Add<TRequest>(string restPath, string verbs)
        {
            lock (this.sync)
            {
                this.routes.Add(new Route { RequestType = typeof(TRequest), Segments = restPath.Trim('/').Split('/'), Verbs = verbs.Split(',') });
            }

            return this;
        }

        /// <summary>
        /// Serves one request: <paramref name="path"/> is below /restapi (e.g. "/gathercontent/status"),
        /// <paramref name="body"/> the JSON body or null. Returns the status code, content type and JSON text of the response.
        /// </summary>
        public ServiceResult Execute(string verb, string path, NameValueCollection query, string body)
        {
            var segments = (path ?? string.Empty).Trim('/').Split('/');
            Route route;
            MethodInfo method = null;
            lock (this.sync)
            {
                route = this.routes.FirstOrDefault(r => r.Matches(verb, segments));
                if (route != null)
                {
                    var name = verb.Substring(0, 1).ToUpperInvariant() + verb.Substring(1).ToLowerInvariant();
                    // This stub looks only for a public instance method named after the verb, such
                    // as Get or Post, whose single parameter has the route's request type. It has
                    // no fallback to a method named Any, unlike ServiceStack, where Any serves
                    // every verb that has no method of its own.
                    method = this.services
                        .SelectMany(s => s.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == route.RequestType);
                }
            }

            if (method == null)
            {
                return Error(404, "NotFound", string.Format("No service for {0} {1}", verb, path));
            }

            try
            {
                var request = Bind(route, segments, query, string.Equals(verb, "GET", StringComparison.OrdinalIgnoreCase) ? null : body);
                // Each request gets a new service made through its parameterless constructor, with
                // no dependencies injected. ServiceStack instead resolves services through its IoC
                // container.
                var result = method.Invoke(Activator.CreateInstance(method.DeclaringType), new[] { request });
                var header = method.GetCustomAttribute<AddHeaderAttribute>();
                // The body is always JSON here, whatever format the client asks for. ServiceStack
                // picks the response format from the request's Accept header or format parameter.
                return new ServiceResult
                {
                    StatusCode = 200,
                    ContentType = header != null && header.ContentType != null ? header.ContentType : JsonContentType,
                    Body = method.ReturnType == typeof(void) ? string.Empty : JsonConvert.SerializeObject(result)
                };
            }
            catch (Exception ex)
            {
                while ((ex is TargetInvocationException || ex is AggregateException) && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                var clientError = ex is ArgumentException || ex is InvalidOperationException;
                return Error(clientError ? 400 : 500, ex.GetType().Name, ex.Message);
            }
        }

        private static object Bind(Route route, string[] segments, NameValueCollection query, string body)
        {
            try
            {
                var json = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                var values = new List<KeyValuePair<string, string>>();
                if (query != null)
                {
                    values.AddRange(query.AllKeys.Where(k => k != null).Select(k => new KeyValuePair<string, string>(k, query[k])));
                }

                values.AddRange(route.Segments
                    .Select((s, i) => new KeyValuePair<string, string>(s.Trim('{', '}'), segments[i]))
                    .Where((p, i) => route.Segments[i].StartsWith("{")));

                foreach (var pair in values)
                {
                    var property = route.RequestType.GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (property != null && (property.PropertyType == typeof(string) || !string.IsNullOrEmpty(pair.Value)))
                    {
                        json.Property(property.Name, StringComparison.OrdinalIgnoreCase)?.Remove();
                        json[property.Name] = pair.Value;
                    }
                }

                return json.ToObject(route.RequestType);
            }
            catch (Exception ex) when (ex is JsonException || ex is FormatException)
            {
                throw new ArgumentException("Could not read the request: " + ex.Message, ex);
            }
        }

        private static ServiceResult Error(int statusCode, string errorCode, string message)
        {
            return new ServiceResult
            {
                StatusCode = statusCode,
                ContentType = JsonContentType,
                Body = JsonConvert.SerializeObject(new { ResponseStatus = new ResponseStatus { ErrorCode = errorCode, Message = message } })
            };
        }

        private class Route
        {
            public Type RequestType;
            public string[] Segments;
            public string[] Verbs;

            public bool Matches(string verb, string[] segments)
            {
                return this.Verbs.Contains(verb, StringComparer.OrdinalIgnoreCase)
                    && segments.Length == this.Segments.Length
                    && this.Segments.Zip(segments, (r, s) => r.StartsWith("{") || string.Equals(r, s, StringComparison.OrdinalIgnoreCase)).All(m => m);
            }
        }
    }

    /// <summary>
    /// A served response: status code, content type and body text.
    /// </summary>
    public class ServiceResult
    {
        /// <summary>
        /// The HTTP status code.
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// The content type.
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// The JSON body, empty for a void service method.
        /// </summary>
        public string Body { get; set; }
    }
}

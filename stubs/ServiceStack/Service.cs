// Stand-in for ServiceStack (the web-service framework Sitefinity hosts at /restapi): the types a module's service and plugin use.
using System;

namespace ServiceStack
{
    /// <summary>
    /// Base class of a web service: its public Get/Post/Put/Delete methods take a request DTO and return the response.
    /// </summary>
    public abstract class Service
    {
    }

    /// <summary>
    /// A plugin that registers services and routes with the app host.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Registers the plugin's services and routes.
        /// </summary>
        void Register(IAppHost appHost);
    }

    /// <summary>
    /// The application host that services are registered with.
    /// </summary>
    public interface IAppHost
    {
        /// <summary>
        /// The route table.
        /// </summary>
        IServiceRoutes Routes { get; }

        /// <summary>
        /// Registers a service type whose methods handle request DTOs.
        /// </summary>
        void RegisterService(Type serviceType);
    }

    /// <summary>
    /// The route table: maps a path below /restapi and its verbs to a request DTO type.
    /// </summary>
    public interface IServiceRoutes
    {
        /// <summary>
        /// Adds a route (e.g. "/items/{Id}") for the verbs (comma separated, e.g. "GET,POST") bound to <typeparamref name="TRequest"/>.
        /// </summary>
        IServiceRoutes Add<TRequest>(string restPath, string verbs);
    }

    /// <summary>
    /// Sets a response header of the service method it decorates.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class AddHeaderAttribute : Attribute
    {
        /// <summary>
        /// The response's content type.
        /// </summary>
        public string ContentType { get; set; }
    }

    /// <summary>
    /// The status of a response: a message, and the error code when it failed.
    /// </summary>
    public class ResponseStatus
    {
        /// <summary>
        /// The error code (the exception's type name) or null.
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// The message.
        /// </summary>
        public string Message { get; set; }
    }
}

// Stand-in for ServiceStack (the web-service framework Sitefinity hosts at /restapi): the ASP.NET handler for restapi/*.
using System.IO;
using System.Web;

namespace ServiceStack
{
    /// <summary>
    /// Serves the requests below /restapi through <see cref="AppHost.Execute"/>; Web.config maps it to path "*" in a location "restapi".
    /// </summary>
    public class RestHandler : IHttpHandler
    {
        /// <summary>
        /// The path below which the routes live.
        /// </summary>
        public const string BasePath = "/restapi";

        /// <inheritdoc />
        public bool IsReusable
        {
            get { return true; }
        }

        /// <inheritdoc />
        public void ProcessRequest(HttpContext context)
        {
            var request = context.Request;
            var path = request.AppRelativeCurrentExecutionFilePath.TrimStart('~') + request.PathInfo;
            if (path.StartsWith(BasePath, System.StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(BasePath.Length);
            }

            string body;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
            {
                body = reader.ReadToEnd();
            }

            var result = AppHost.Instance.Execute(request.HttpMethod, path, request.QueryString, body);
            context.Response.StatusCode = result.StatusCode;
            context.Response.ContentType = result.ContentType;
            context.Response.Write(result.Body);
        }
    }
}

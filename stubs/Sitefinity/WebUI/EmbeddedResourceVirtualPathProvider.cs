// Stand-in for Sitefinity CMS (the host program): the virtual path provider that serves the files of the
// configured virtual paths from embedded resources of the assemblies that the entries name.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Caching;
using System.Web.Hosting;
using Telerik.Sitefinity.Abstractions.VirtualPath.Configuration;
using Telerik.Sitefinity.Configuration;

namespace Telerik.Sitefinity.Abstractions.VirtualPath
{
    /// <summary>
    /// Serves <c>~/Prefix/name</c> from the embedded resource <c>name</c> of the assembly named by the
    /// <see cref="VirtualPathSettingsConfig"/> entry "~/Prefix/*" whose resolver is "EmbeddedResourceResolver".
    /// </summary>
    public class EmbeddedResourceVirtualPathProvider : VirtualPathProvider
    {
        /// <inheritdoc />
        public override bool FileExists(string virtualPath)
        {
            return this.Find(virtualPath) != null || this.Previous.FileExists(virtualPath);
        }

        /// <inheritdoc />
        public override VirtualFile GetFile(string virtualPath)
        {
            var resource = this.Find(virtualPath);
            return resource != null ? new EmbeddedFile(virtualPath, resource.Item1, resource.Item2) : this.Previous.GetFile(virtualPath);
        }

        /// <inheritdoc />
        public override CacheDependency GetCacheDependency(string virtualPath, IEnumerable virtualPathDependencies, DateTime utcStart)
        {
            return this.Find(virtualPath) != null ? null : this.Previous.GetCacheDependency(virtualPath, virtualPathDependencies, utcStart);
        }

        private Tuple<Assembly, string> Find(string virtualPath)
        {
            var path = VirtualPathUtility.ToAppRelative(virtualPath);
            foreach (var element in Config.Get<VirtualPathSettingsConfig>().VirtualPaths.Values)
            {
                if (element.ResolverName != "EmbeddedResourceResolver" || !element.VirtualPath.EndsWith("*"))
                {
                    continue;
                }

                var prefix = VirtualPathUtility.ToAppRelative(element.VirtualPath.TrimEnd('*'));
                if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    var name = path.Substring(prefix.Length);
                    var assembly = Assembly.Load(element.ResourceLocation);
                    if (assembly.GetManifestResourceNames().Contains(name))
                    {
                        return Tuple.Create(assembly, name);
                    }
                }
            }

            return null;
        }

        private class EmbeddedFile : VirtualFile
        {
            private readonly Assembly assembly;
            private readonly string name;

            public EmbeddedFile(string virtualPath, Assembly assembly, string name)
                : base(virtualPath)
            {
                this.assembly = assembly;
                this.name = name;
            }

            public override Stream Open()
            {
                return this.assembly.GetManifestResourceStream(this.name);
            }
        }
    }
}

// Stand-in for Sitefinity CMS (the host program): the one default site, the current context and site regions (not multisite).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Localization.Configuration;
using Telerik.Sitefinity.Multisite.Model;
using Telerik.Sitefinity.Services;

namespace Telerik.Sitefinity.Multisite
{
    /// <summary>
    /// How the site of a region is resolved.
    /// </summary>
    public enum SiteContextResolutionTypes
    {
        /// <summary>All ways.</summary>
        All,

        /// <summary>From the backend, falling back to the IP.</summary>
        BackendIPFallback
    }

    /// <summary>
    /// The current context: the current site and the multisite flag.
    /// </summary>
    public class MultisiteContext
    {
        private static readonly AsyncLocal<Site> RegionSite = new AsyncLocal<Site>();

        private readonly Lazy<Site> defaultSite = new Lazy<Site>(() => new Site(new Guid("F669D9A7-009D-4D83-DDAA-000000000010"), "Default site", SiteInitializer.CurrentFrontendRootNodeId));

        /// <summary>
        /// Gets the current site: the site of the innermost <see cref="SiteRegion"/>, otherwise the default site.
        /// </summary>
        public Site CurrentSite
        {
            get { return RegionSite.Value ?? this.defaultSite.Value; }
        }

        /// <summary>
        /// Gets whether several sites are served (never, in this host).
        /// </summary>
        public bool IsMultisiteMode
        {
            get { return false; }
        }

        internal IEnumerable<Site> Sites
        {
            get { return new[] { this.defaultSite.Value }; }
        }

        internal static Site EnterRegion(Site site)
        {
            var previous = RegionSite.Value;
            RegionSite.Value = site;
            return previous;
        }

        /// <summary>
        /// A data source (provider) linked to a site.
        /// </summary>
        public class SiteDataSourceLinkProxy
        {
            /// <summary>Gets or sets the provider name.</summary>
            public string ProviderName { get; set; }
        }
    }

    /// <summary>
    /// Makes a site the current one until disposed.
    /// </summary>
    public class SiteRegion : IDisposable
    {
        private readonly Site previous;

        private SiteRegion(Site site)
        {
            this.previous = MultisiteContext.EnterRegion(site);
        }

        /// <summary>
        /// Makes the site with the id the current site until the region is disposed.
        /// </summary>
        public static SiteRegion FromSiteId(Guid siteId, SiteContextResolutionTypes resolutionType)
        {
            var site = SystemManager.CurrentContext.Sites.FirstOrDefault(s => s.Id == siteId);
            if (site == null)
            {
                throw new ArgumentException(string.Format("No site with id '{0}'.", siteId));
            }

            return new SiteRegion(site);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            MultisiteContext.EnterRegion(this.previous);
        }
    }

    /// <summary>
    /// Gives the sites and their data source links.
    /// </summary>
    public class MultisiteManager
    {
        /// <summary>
        /// Gets the multisite manager.
        /// </summary>
        public static MultisiteManager GetManager()
        {
            return new MultisiteManager();
        }

        /// <summary>
        /// Gets the sites.
        /// </summary>
        public IQueryable<Site> GetSites()
        {
            return SystemManager.CurrentContext.Sites.AsQueryable();
        }

        /// <summary>
        /// Gets the links between sites and data sources (none: the one site uses every provider).
        /// </summary>
        public IQueryable<SiteDataSourceLink> GetSiteDataSourceLinks()
        {
            return Enumerable.Empty<SiteDataSourceLink>().AsQueryable();
        }
    }
}

namespace Telerik.Sitefinity.Multisite.Model
{
    /// <summary>
    /// A site: id, name, front-end root page node and cultures.
    /// </summary>
    public class Site
    {
        internal Site(Guid id, string name, Guid siteMapRootNodeId)
        {
            this.Id = id;
            this.Name = name;
            this.SiteMapRootNodeId = siteMapRootNodeId;
        }

        /// <summary>Gets the id.</summary>
        public Guid Id { get; private set; }

        /// <summary>Gets the name.</summary>
        public string Name { get; private set; }

        /// <summary>Gets the id of the front-end root page node.</summary>
        public Guid SiteMapRootNodeId { get; private set; }

        /// <summary>Gets the keys of the site's cultures.</summary>
        public IList<string> CultureKeys
        {
            get { return Config.Get<ResourcesConfig>().Cultures.Keys.ToList(); }
        }

        /// <summary>Gets the site's content cultures.</summary>
        public CultureInfo[] PublicContentCultures
        {
            get { return Config.Get<ResourcesConfig>().Cultures.Values.Select(c => CultureInfo.GetCultureInfo(c.Culture)).ToArray(); }
        }

        /// <summary>Gets the data source links of the site: null, the one site uses every provider.</summary>
        public IEnumerable<MultisiteContext.SiteDataSourceLinkProxy> SiteDataSourceLinks
        {
            get { return null; }
        }

        /// <summary>
        /// Tells whether the module can be used on the site (every module can, with one site).
        /// </summary>
        public bool IsModuleAccessible(IModule module)
        {
            return module != null;
        }
    }

    /// <summary>
    /// A link between a site and a data provider.
    /// </summary>
    public class SiteDataSourceLink
    {
        /// <summary>Gets or sets the site id.</summary>
        public Guid SiteId { get; set; }

        /// <summary>Gets or sets the data source name.</summary>
        public string DataSourceName { get; set; }

        /// <summary>Gets or sets the provider name.</summary>
        public string ProviderName { get; set; }

        /// <summary>Gets or sets whether it is the default provider of the data source.</summary>
        public bool IsDefault { get; set; }
    }
}

// Stand-in for Sitefinity CMS (the host program): taxonomies (Categories, Tags, ...) and their taxa.
using System;
using System.Collections.Generic;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Taxonomies.Model;

namespace Telerik.Sitefinity.Taxonomies.Model
{
    /// <summary>
    /// A taxonomy: a named set of taxa.
    /// </summary>
    public interface ITaxonomy : IDataItem
    {
    }

    /// <summary>
    /// The base of taxonomies.
    /// </summary>
    public abstract class Taxonomy : ITaxonomy
    {
        private readonly List<Taxon> taxa = new List<Taxon>();

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the taxa.
        /// </summary>
        public IList<Taxon> Taxa
        {
            get { return this.taxa; }
        }
    }

    /// <summary>
    /// A taxonomy of unrelated taxa (e.g. Tags).
    /// </summary>
    public class FlatTaxonomy : Taxonomy
    {
    }

    /// <summary>
    /// A taxonomy whose taxa form a tree (e.g. Categories).
    /// </summary>
    public class HierarchicalTaxonomy : Taxonomy
    {
    }

    /// <summary>
    /// The base of taxa.
    /// </summary>
    public abstract class Taxon : IDataItem
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public Lstring Title { get; set; }

        /// <summary>
        /// Gets or sets the URL name.
        /// </summary>
        public Lstring UrlName { get; set; }

        /// <summary>
        /// Gets or sets the taxonomy the taxon belongs to.
        /// </summary>
        public ITaxonomy Taxonomy { get; set; }
    }

    /// <summary>
    /// A taxon of a flat taxonomy.
    /// </summary>
    public class FlatTaxon : Taxon
    {
    }

    /// <summary>
    /// A taxon of a hierarchical taxonomy.
    /// </summary>
    public class HierarchicalTaxon : Taxon
    {
    }
}

namespace Telerik.Sitefinity.Taxonomies
{
    /// <summary>
    /// The provider of taxonomies and taxa.
    /// </summary>
    public class TaxonomyDataProvider : DataProviderBase
    {
    }

    /// <summary>
    /// Manages taxonomies and taxa.
    /// </summary>
    public partial class TaxonomyManager : ManagerBase<TaxonomyDataProvider>
    {
        /// <summary>
        /// The id of the built-in Categories taxonomy (hierarchical).
        /// </summary>
        public static readonly Guid CategoriesTaxonomyId = new Guid("0f43c47d-6a6b-4f6e-9a0c-2d4e6b8a1c01");

        /// <summary>
        /// The id of the built-in Tags taxonomy (flat).
        /// </summary>
        public static readonly Guid TagsTaxonomyId = new Guid("0f43c47d-6a6b-4f6e-9a0c-2d4e6b8a1c02");

        /// <summary>
        /// Creates the manager with the named provider in a named transaction.
        /// </summary>
        public TaxonomyManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        /// <inheritdoc />
        public override string ModuleName
        {
            get { return "Taxonomies"; }
        }

        /// <summary>
        /// Gets the manager with the default provider.
        /// </summary>
        public static TaxonomyManager GetManager()
        {
            return GetManager<TaxonomyManager>();
        }

        /// <summary>
        /// Gets the manager with the named provider.
        /// </summary>
        public static TaxonomyManager GetManager(string providerName)
        {
            return GetManager<TaxonomyManager>(providerName);
        }

        /// <summary>
        /// Gets a taxonomy; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public ITaxonomy GetTaxonomy(Guid id)
        {
            return (ITaxonomy)this.GetItem(typeof(ITaxonomy), id);
        }

        /// <summary>
        /// Gets a taxonomy of type T; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public T GetTaxonomy<T>(Guid id) where T : class, ITaxonomy
        {
            return (T)this.GetItem(typeof(T), id);
        }

        /// <summary>
        /// Gets the taxonomy a site uses for a taxonomy (all sites share the taxonomies here).
        /// </summary>
        public T GetSiteTaxonomy<T>(Guid rootTaxonomyId, Guid? siteId) where T : class, ITaxonomy
        {
            return this.GetTaxonomy<T>(rootTaxonomyId);
        }

        /// <summary>
        /// Creates a taxonomy of type T with the given id.
        /// </summary>
        public T CreateTaxonomy<T>(Guid id) where T : Taxonomy
        {
            return (T)this.CreateItem(typeof(T), id);
        }

        /// <summary>
        /// Creates a taxon of type T (added to its taxonomy by the caller).
        /// </summary>
        public T CreateTaxon<T>() where T : Taxon
        {
            return (T)this.CreateItem(typeof(T));
        }

        /// <summary>
        /// Gets a taxon; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public Taxon GetTaxon(Guid id)
        {
            return (Taxon)this.GetItem(typeof(Taxon), id);
        }
    }
}

namespace Telerik.Sitefinity.Taxonomies.Configuration
{
    /// <summary>
    /// Names of the built-in taxonomies.
    /// </summary>
    public static class TaxonomyConfigConstants
    {
    }
}

namespace Telerik.Sitefinity.Modules.Taxonomies
{
    /// <summary>
    /// The built-in module of taxonomies.
    /// </summary>
    public class TaxonomyModule : Telerik.Sitefinity.Services.ModuleBase
    {
    }
}

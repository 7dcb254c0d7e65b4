// Stand-in for Sitefinity CMS (the host program): the generic content module, its shared content blocks and manager.
using System;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services;

namespace Telerik.Sitefinity.GenericContent.Model
{
    /// <summary>
    /// A shared content block.
    /// </summary>
    public partial class ContentItem : Content
    {
        /// <summary>
        /// Gets or sets the HTML content.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.LongText)]
        public Lstring Content
        {
            get { return this.GetLstring("Content"); }
            set { this.SetLstring("Content", value); }
        }

        /// <summary>
        /// Gets or sets the author.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring Author
        {
            get { return this.GetLstring("Author"); }
            set { this.SetLstring("Author", value); }
        }
    }
}

namespace Telerik.Sitefinity.Modules.GenericContent
{
    /// <summary>
    /// The provider of shared content blocks.
    /// </summary>
    public class ContentDataProvider : DataProviderBase
    {
    }

    /// <summary>
    /// The built-in module of shared content blocks.
    /// </summary>
    public class ContentModule : ModuleBase
    {
    }

    /// <summary>
    /// Manages shared content blocks.
    /// </summary>
    public partial class ContentManager : ContentManagerBase<ContentDataProvider>
    {
        /// <summary>
        /// Creates the manager with the named provider in a named transaction.
        /// </summary>
        public ContentManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        /// <inheritdoc />
        public override string ModuleName
        {
            get { return "GenericContent"; }
        }

        /// <summary>
        /// Gets the manager with the default provider.
        /// </summary>
        public static ContentManager GetManager()
        {
            return GetManager<ContentManager>();
        }

        /// <summary>
        /// Gets the manager with the named provider.
        /// </summary>
        public static ContentManager GetManager(string providerName)
        {
            return GetManager<ContentManager>(providerName);
        }

        /// <summary>
        /// Gets one of the shared content blocks; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public ContentItem GetContentItem(Guid id)
        {
            return (ContentItem)this.GetItem(typeof(ContentItem), id);
        }
    }
}

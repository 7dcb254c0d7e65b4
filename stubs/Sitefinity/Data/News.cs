// Stand-in for Sitefinity CMS (the host program): the News module, its news items and manager.
using System;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.News.Model;

namespace Telerik.Sitefinity.News.Model
{
    /// <summary>
    /// A news item.
    /// </summary>
    public partial class NewsItem : Content, ILocatable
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
        /// Gets or sets the summary.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.LongText)]
        public Lstring Summary
        {
            get { return this.GetLstring("Summary"); }
            set { this.SetLstring("Summary", value); }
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

        /// <summary>
        /// Gets or sets the source site.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public string SourceSite { get; set; }

        /// <summary>
        /// Gets or sets the source name.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring SourceName
        {
            get { return this.GetLstring("SourceName"); }
            set { this.SetLstring("SourceName", value); }
        }

        /// <summary>
        /// Gets or sets the default URL of the item.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring ItemDefaultUrl
        {
            get { return this.GetLstring("ItemDefaultUrl"); }
            set { this.SetLstring("ItemDefaultUrl", value); }
        }
    }
}

namespace Telerik.Sitefinity.Modules.News
{
    /// <summary>
    /// The provider of news items.
    /// </summary>
    public class NewsDataProvider : DataProviderBase
    {
    }

    /// <summary>
    /// The built-in module of news items.
    /// </summary>
    public class NewsModule : ModuleBase
    {
    }

    /// <summary>
    /// Manages news items.
    /// </summary>
    public partial class NewsManager : ContentManagerBase<NewsDataProvider>
    {
        /// <summary>
        /// Creates the manager with the named provider in a named transaction.
        /// </summary>
        public NewsManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        /// <inheritdoc />
        public override string ModuleName
        {
            get { return "News"; }
        }

        /// <summary>
        /// Gets the manager with the default provider.
        /// </summary>
        public static NewsManager GetManager()
        {
            return GetManager<NewsManager>();
        }

        /// <summary>
        /// Gets the manager with the named provider.
        /// </summary>
        public static NewsManager GetManager(string providerName)
        {
            return GetManager<NewsManager>(providerName);
        }

        /// <summary>
        /// Gets one of the news items; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public NewsItem GetNewsItem(Guid id)
        {
            return (NewsItem)this.GetItem(typeof(NewsItem), id);
        }
    }
}

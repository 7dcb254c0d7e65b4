// Stand-in for Sitefinity CMS (the host program): the Lists module, its lists, list items and manager.
using System;
using System.Linq;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Lists.Model;

namespace Telerik.Sitefinity.Lists.Model
{
    /// <summary>
    /// A list: the parent of list items.
    /// </summary>
    public partial class List : Content, ILocatable
    {
    }

    /// <summary>
    /// An item of a list.
    /// </summary>
    public partial class ListItem : Content, ILocatable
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
        /// Gets or sets the list.
        /// </summary>
        public List Parent { get; set; }
    }
}

namespace Telerik.Sitefinity.Modules.Lists
{
    /// <summary>
    /// The provider of lists and list items.
    /// </summary>
    public class ListsDataProvider : DataProviderBase
    {
    }

    /// <summary>
    /// The built-in module of lists and list items.
    /// </summary>
    public class ListsModule : ModuleBase
    {
    }

    /// <summary>
    /// Manages lists and list items.
    /// </summary>
    public partial class ListsManager : ContentManagerBase<ListsDataProvider>
    {
        /// <summary>
        /// Creates the manager with the named provider in a named transaction.
        /// </summary>
        public ListsManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        /// <inheritdoc />
        public override string ModuleName
        {
            get { return "Lists"; }
        }

        /// <summary>
        /// Gets the manager with the default provider.
        /// </summary>
        public static ListsManager GetManager()
        {
            return GetManager<ListsManager>();
        }

        /// <summary>
        /// Gets the manager with the named provider.
        /// </summary>
        public static ListsManager GetManager(string providerName)
        {
            return GetManager<ListsManager>(providerName);
        }

        /// <summary>
        /// Queries the lists (all lifecycle versions).
        /// </summary>
        public IQueryable<List> GetLists()
        {
            return this.GetItems<List>();
        }

        /// <summary>
        /// Gets one of the lists; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public List GetList(Guid id)
        {
            return (List)this.GetItem(typeof(List), id);
        }

        /// <summary>
        /// Creates one of the lists.
        /// </summary>
        public List CreateList()
        {
            return (List)this.CreateItem(typeof(List));
        }

        /// <summary>
        /// Gets one of the list items; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public ListItem GetListItem(Guid id)
        {
            return (ListItem)this.GetItem(typeof(ListItem), id);
        }
    }
}

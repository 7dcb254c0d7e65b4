// Stand-in for Sitefinity CMS (the host program): the Blogs module, its blogs, posts and manager.
using System;
using System.Linq;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Blogs.Model;

namespace Telerik.Sitefinity.Blogs.Model
{
    /// <summary>
    /// A blog: the parent of blog posts.
    /// </summary>
    public partial class Blog : Content
    {
    }

    /// <summary>
    /// A blog post.
    /// </summary>
    public partial class BlogPost : Content, ILocatable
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
        /// Gets or sets the default URL of the item.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring ItemDefaultUrl
        {
            get { return this.GetLstring("ItemDefaultUrl"); }
            set { this.SetLstring("ItemDefaultUrl", value); }
        }

        /// <summary>
        /// Gets or sets the blog.
        /// </summary>
        public Blog Parent { get; set; }
    }
}

namespace Telerik.Sitefinity.Modules.Blogs
{
    /// <summary>
    /// The provider of blogs and blog posts.
    /// </summary>
    public class BlogsDataProvider : DataProviderBase
    {
    }

    /// <summary>
    /// The built-in module of blogs and blog posts.
    /// </summary>
    public class BlogsModule : ModuleBase
    {
    }

    /// <summary>
    /// Manages blogs and blog posts.
    /// </summary>
    public partial class BlogsManager : ContentManagerBase<BlogsDataProvider>
    {
        /// <summary>
        /// Creates the manager with the named provider in a named transaction.
        /// </summary>
        public BlogsManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        /// <inheritdoc />
        public override string ModuleName
        {
            get { return "Blogs"; }
        }

        /// <summary>
        /// Gets the manager with the default provider.
        /// </summary>
        public static BlogsManager GetManager()
        {
            return GetManager<BlogsManager>();
        }

        /// <summary>
        /// Gets the manager with the named provider.
        /// </summary>
        public static BlogsManager GetManager(string providerName)
        {
            return GetManager<BlogsManager>(providerName);
        }

        /// <summary>
        /// Queries the blogs (all lifecycle versions).
        /// </summary>
        public IQueryable<Blog> GetBlogs()
        {
            return this.GetItems<Blog>();
        }

        /// <summary>
        /// Gets one of the blogs; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public Blog GetBlog(Guid id)
        {
            return (Blog)this.GetItem(typeof(Blog), id);
        }

        /// <summary>
        /// Creates one of the blogs.
        /// </summary>
        public Blog CreateBlog()
        {
            return (Blog)this.CreateItem(typeof(Blog));
        }

        /// <summary>
        /// Gets one of the blog posts; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public BlogPost GetBlogPost(Guid id)
        {
            return (BlogPost)this.GetItem(typeof(BlogPost), id);
        }
    }
}

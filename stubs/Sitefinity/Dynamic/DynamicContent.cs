// Stand-in for Sitefinity CMS (the host program): dynamic-module content, its manager and the CLR types made at run time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.DynamicModules.Model;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Utilities.TypeConverters;

namespace Telerik.Sitefinity.DynamicModules.Model
{
    /// <summary>
    /// An item of a dynamic-module type; the CLR type of each dynamic-module type derives from it. Its fields other than
    /// the content properties (Title, UrlName, ...) are custom fields, read and written with GetValue/SetValue.
    /// </summary>
    public class DynamicContent : Content, ILocatable
    {
        /// <summary>
        /// Gets or sets the id of the parent item (an item of the parent type), empty for a top-level item.
        /// </summary>
        public Guid SystemParentId { get; set; }

        /// <summary>
        /// Gets or sets the full name of the parent item's type.
        /// </summary>
        public string SystemParentType { get; set; }
    }
}

namespace Telerik.Sitefinity.DynamicModules
{
    /// <summary>
    /// Manages the items of the dynamic-module types, kept in memory per provider, with a lifecycle like other content.
    /// </summary>
    public class DynamicModuleManager : ContentManagerBase<DynamicModuleDataProvider>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicModuleManager"/> class with the named provider.
        /// </summary>
        public DynamicModuleManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        /// <inheritdoc />
        public override string ModuleName
        {
            get { return "DynamicModules"; }
        }

        /// <summary>
        /// Gets the manager with the default provider.
        /// </summary>
        public static DynamicModuleManager GetManager()
        {
            return GetManager<DynamicModuleManager>();
        }

        /// <summary>
        /// Gets the manager with the named provider (the default one when empty).
        /// </summary>
        public static DynamicModuleManager GetManager(string providerName)
        {
            return GetManager<DynamicModuleManager>(providerName);
        }

        /// <summary>
        /// Gets an item; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public DynamicContent GetDataItem(Type itemType, Guid id)
        {
            return (DynamicContent)this.GetItem(itemType, id);
        }

        /// <summary>
        /// Gets the items (all lifecycle versions) of the dynamic-module type.
        /// </summary>
        public IQueryable<DynamicContent> GetDataItems(Type itemType)
        {
            return this.GetItems<DynamicContent>().Where(i => itemType.IsInstanceOfType(i));
        }
    }

    /// <summary>
    /// The provider that keeps the items of the dynamic-module types in memory.
    /// </summary>
    public class DynamicModuleDataProvider : DataProviderBase
    {
    }

    /// <summary>
    /// Makes the CLR types of the dynamic-module types: public classes deriving from DynamicContent, registered with the
    /// type resolution service under their full names.
    /// </summary>
    internal static class DynamicTypeEmitter
    {
        internal static readonly object Sync = new object();

        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

        private static ModuleBuilder module;

        internal static Type GetOrEmit(string fullName)
        {
            lock (Sync)
            {
                Type type;
                if (!Types.TryGetValue(fullName, out type))
                {
                    module = module ?? AppDomain.CurrentDomain
                        .DefineDynamicAssembly(new AssemblyName("Telerik.Sitefinity.DynamicTypes"), AssemblyBuilderAccess.Run)
                        .DefineDynamicModule("Telerik.Sitefinity.DynamicTypes");
                    var builder = module.DefineType(fullName, TypeAttributes.Public | TypeAttributes.Class, typeof(DynamicContent));
                    builder.DefineDefaultConstructor(MethodAttributes.Public);
                    type = builder.CreateType();
                    Types[fullName] = type;
                    TypeResolutionService.RegisterType(type);
                }

                return type;
            }
        }
    }

    /// <summary>
    /// Start of the dynamic modules: maps the dynamic-module types to the DynamicModuleManager.
    /// </summary>
    internal static class StandInDynamic
    {
        internal static void Initialize()
        {
            ManagerBase.RegisterMappedManager(t => typeof(DynamicContent).IsAssignableFrom(t), DynamicModuleManager.GetManager);
        }
    }
}

// Stand-in for Sitefinity CMS (the host program): the system manager (started modules, current context, restart, elevated runs).
using System;
using System.Collections.Generic;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Multisite;
using Telerik.Sitefinity.Utilities.TypeConverters;

namespace Telerik.Sitefinity.Services
{
    /// <summary>
    /// A method run with elevated privileges.
    /// </summary>
    public delegate void RunWithElevatedPrivilegeDelegate(object[] parameters);

    /// <summary>
    /// The system manager: the started application modules and the current context.
    /// </summary>
    public static class SystemManager
    {
        internal static readonly object Sync = new object();

        private static readonly Dictionary<string, IModule> Modules = new Dictionary<string, IModule>();

        private static readonly MultisiteContext Context = new MultisiteContext();

        /// <summary>
        /// Gets the started application modules by name, the built-in ones included.
        /// </summary>
        public static IDictionary<string, IModule> ApplicationModules
        {
            get
            {
                lock (Sync)
                {
                    return new Dictionary<string, IModule>(Modules);
                }
            }
        }

        /// <summary>
        /// Gets the current context (current site, cultures).
        /// </summary>
        public static MultisiteContext CurrentContext
        {
            get { return Context; }
        }

        /// <summary>
        /// Gets the started module with the name, or null.
        /// </summary>
        public static IModule GetModule(string moduleName)
        {
            lock (Sync)
            {
                IModule module;
                return Modules.TryGetValue(moduleName, out module) ? module : null;
            }
        }

        /// <summary>
        /// Restarts the application: starts the application modules that are listed but not started yet.
        /// </summary>
        public static void RestartApplication(OperationReason reason, SystemRestartFlags flags = SystemRestartFlags.Default, bool throwException = false)
        {
            Log.Write(string.Format("Restarting the application ({0}).", reason?.Key), ConfigurationPolicy.Trace);
            StartModules();
        }

        /// <summary>
        /// Runs the method with elevated privileges.
        /// </summary>
        public static void RunWithElevatedPrivilege(RunWithElevatedPrivilegeDelegate methodToRun, params object[] parameters)
        {
            methodToRun(parameters);
        }

        /// <summary>
        /// Starts each listed module not started yet: creates it, initializes it, installs it the first time
        /// and upgrades it when it was installed with an older version.
        /// </summary>
        internal static void StartModules()
        {
            lock (Sync)
            {
                foreach (var settings in Config.Get<SystemConfig>().ApplicationModules.Values)
                {
                    if (settings.StartupType != StartupType.Disabled && !Modules.ContainsKey(settings.Name))
                    {
                        StartModule(settings);
                    }
                }
            }
        }

        private static void StartModule(ModuleSettings settings)
        {
            try
            {
                var type = TypeResolutionService.ResolveType(settings.Type);
                var module = (IModule)Activator.CreateInstance(type, true);
                module.Initialize(settings);
                Modules[settings.Name] = module;

                var version = type.Assembly.GetName().Version;
                if (settings.Version == null)
                {
                    module.Install(new SiteInitializer());
                    settings.Version = version;
                }
                else if (settings.Version < version)
                {
                    module.Upgrade(new SiteInitializer(), settings.Version);
                    settings.Version = version;
                }
            }
            catch (Exception ex)
            {
                Modules.Remove(settings.Name);
                Log.Write(new InvalidOperationException(string.Format("Module '{0}' failed to start.", settings.Name), ex), ConfigurationPolicy.ErrorLog);
            }
        }
    }
}

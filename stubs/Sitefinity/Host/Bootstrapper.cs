// Stand-in for Sitefinity CMS (the host program): the start of the application and its log.
using System;
using System.Web.Hosting;
using Telerik.Sitefinity.Abstractions.VirtualPath;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.DynamicModules;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.Services;

namespace Telerik.Sitefinity.Abstractions
{
    /// <summary>
    /// Starts the application: configuration, default site, built-in data, then the application modules.
    /// </summary>
    public static class Bootstrapper
    {
        private static bool bootstrapped;

        /// <summary>
        /// Raised during the start; with command "RegisterRoutes" once the data is initialized.
        /// </summary>
        public static event EventHandler<ExecutedEventArgs> Initialized;

        /// <summary>
        /// Gets whether the data (built-in content, pages, dynamic types) is initialized.
        /// </summary>
        public static bool IsDataInitialized { get; private set; }

        /// <summary>
        /// Starts the application once; later calls do nothing.
        /// </summary>
        public static void Bootstrap()
        {
            lock (SystemManager.Sync)
            {
                if (bootstrapped)
                {
                    return;
                }

                bootstrapped = true;
                Config.Get<SystemConfig>();
                var site = SystemManager.CurrentContext.CurrentSite;

                StandInData.Initialize();
                StandInPages.Initialize();
                StandInDynamic.Initialize();
                IsDataInitialized = true;

                Initialized?.Invoke(null, new ExecutedEventArgs("RegisterRoutes"));

                SystemManager.StartModules();

                if (HostingEnvironment.IsHosted)
                {
                    HostingEnvironment.RegisterVirtualPathProvider(new EmbeddedResourceVirtualPathProvider());
                }

                Log.Write(string.Format("Started site '{0}' with modules: {1}.", site.Name, string.Join(", ", SystemManager.ApplicationModules.Keys)), ConfigurationPolicy.Trace);
            }
        }
    }

    /// <summary>
    /// Arguments of <see cref="Bootstrapper.Initialized"/>.
    /// </summary>
    public class ExecutedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutedEventArgs"/> class.
        /// </summary>
        public ExecutedEventArgs(string commandName)
        {
            this.CommandName = commandName;
        }

        /// <summary>
        /// Gets the name of the executed command.
        /// </summary>
        public string CommandName { get; }
    }

    /// <summary>
    /// The log a message goes to.
    /// </summary>
    public enum ConfigurationPolicy
    {
        /// <summary>The error log.</summary>
        ErrorLog,

        /// <summary>The trace log.</summary>
        Trace
    }

    /// <summary>
    /// Writes to the host's log (the standard error stream).
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Writes the message to the log of the policy (the error log by default).
        /// </summary>
        public static void Write(object message, ConfigurationPolicy policy = ConfigurationPolicy.ErrorLog)
        {
            Console.Error.WriteLine("[{0:u}] {1}: {2}", DateTime.UtcNow, policy, message);
        }
    }
}

/*
 * Holds process-wide import status in static properties, so every caller sees one shared state;
 * BeginImport marks a run as started and EndImport clears it.
 */
using System;

namespace GatherContentConnector.Impl
{
    public static class ImportStatusManager
    {
        public static string CurrentAction { get; set; }
        public static bool IsImportInProgress { get; set; }
        public static string ImportName { get; set; }
        public static bool Success { get; set; }

        /// <summary>
        /// Call before import of resource
        /// </summary>
        public static void BeginImport()
        {
            IsImportInProgress = true;
            ImportName = string.Format("Import {0}", DateTime.Now);
            // Each run starts out marked successful.
            Success = true;
        }

        /// <summary>
        /// Call after import of resource
        /// </summary>
        public static void EndImport()
        {
            // Success is left untouched here, so the run's outcome can still be read after it
            // ends.
            IsImportInProgress = false;
            ImportName = string.Empty;
            CurrentAction = string.Empty;
        }
    }
}

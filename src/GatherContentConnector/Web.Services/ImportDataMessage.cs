/*
 * Holds the items to import as an array, an integer status value and a flag marking a hierarchy
 * import.
 */
using GatherContentConnector.Web.Services.Model;

namespace GatherContentConnector.Web.Services
{
    public class ImportDataMessage
    {
        public GatherContentImportItemInfo[] GatherContentImportItemInfos { get; set; }
        public int GatherContentStatus { get; set; }
        public bool IsHierarchyImport { get; set; }
    }
}

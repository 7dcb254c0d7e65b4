/*
 * Plain settable-property message naming a mapping, its template and site, with integer Skip and
 * Take values alongside; it has no behaviour of its own.
 */
namespace GatherContentConnector.Web.Services
{
    public class GatherContentMappingMessage
    {
        public string MappingName { get; set; }
        public string MappingId { get; set; }
        public int TemplateId { get; set; }
        public string SitefinitySiteId { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}

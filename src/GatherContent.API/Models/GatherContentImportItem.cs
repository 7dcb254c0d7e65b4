namespace GatherContent.API.Models
{
    /// <summary>
    /// This class represents an item coming from the GatherContent API
    /// </summary>
    public class GatherContentImportItem
    {
        /// <summary>
        /// There is no JsonProperty attribute, so this binds to the JSON "type" key by its own
        /// name.
        /// </summary>
        public string type { get; set; }
    }
}

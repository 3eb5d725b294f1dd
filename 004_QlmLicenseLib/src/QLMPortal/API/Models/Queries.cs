/*
 * Holds one saved query definition as a plain property bag with no behaviour; every member is a
 * public get/set property.
 */
namespace QLMPortal.API.Models
{
    public class Queries
    {
        public long id { get; set; }
        public string queryName { get; set; }
        public string tableName { get; set; }
        public string sqlStatement { get; set; }
        public string tooltip { get; set; }
        /// <summary>
        /// These flags are nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? favorite { get; set; }
        public bool? separator { get; set; }
        public string image { get; set; }
        public string visibleToUserGroups { get; set; }
        public string localizedCaptions { get; set; }
        public string distinctField { get; set; }
        public string uniqueIDField { get; set; }
    }
}

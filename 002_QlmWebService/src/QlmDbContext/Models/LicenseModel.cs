/*
 * Pairs a long id with an optional text caption, with no logic.
 */
namespace QlmDbContext.Models
{
    public class LicenseModel
    {
        public long LicenseModelId { get; set; }
        public string? LicenseModelCaption { get; set; }
    }

}

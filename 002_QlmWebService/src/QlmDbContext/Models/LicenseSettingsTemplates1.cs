/*
 * Stores a named template with category and LicenseInfo text; only TemplateId is non-nullable.
 */
namespace QlmDbContext.Models
{
    public class LicenseSettingsTemplates1
    {
        public int TemplateId { get; set; }
        public string? TemplateName { get; set; }
        public string? TemplateCategory { get; set; }
        public string? LicenseInfo { get; set; }
    }

}

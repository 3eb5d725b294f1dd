using QlmLicenseLib;

namespace QlmLicenseLib
{
    /// <summary>
    /// QlmLicenseSettingsTemplate class
    /// </summary>
    public class QlmLicenseSettingsTemplate
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public QlmLicenseSettingsTemplate()
        {
        }
        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="id">Template ID</param>
        /// <param name="name">Template name</param>
        /// <param name="category">Template category</param>
        /// <param name="licenseInfoXml">License info in XML format - see <see cref="QlmLicense.LicenseInfo"/></param>
        public QlmLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
        {
            TemplateID = id;
            TemplateName = name;
            TemplateCategory = category;
            LicenseInfo = licenseInfoXml;
        }
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="src">Source object</param>
        public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src)
        {
            // All members are strings or an int, so this copy shares no mutable state with src.
            TemplateID = src.TemplateID;
            TemplateName = src.TemplateName;
            TemplateCategory = src.TemplateCategory;
            LicenseInfo = src.LicenseInfo;
        }
        /// <summary>
        /// Human-readable string representation
        /// </summary>
        /// <returns>Template name, prefixed by its category if one is set</returns>
        public override string ToString()
        {
            // Both null and empty count as "no category", and the bare name is returned.
            if (!string.IsNullOrEmpty(TemplateCategory))
            {
                // Category and name are joined with "::". For example, category "Pro" and name
                // "Yearly" give "Pro::Yearly".
                return string.Format("{1}{0}{2}", "::", TemplateCategory, TemplateName);
            }
            return TemplateName;
        }
        /// <summary>
        /// Helper function to support sorting in a list by <see cref="IQlmProductProperty.Name"/>
        /// </summary>
        /// <param name="obj">Other object in comparison</param>
        /// <returns>-1, 1 or 0 to indicate sorting order depending on whether <paramref name="obj"/> is greater or less than the current instance</returns>
        public int CompareTo(IQlmProductProperty obj)
        {
            // This uses the current culture, case-sensitive string.Compare. A null obj throws; a
            // null name sorts before any string.
            return string.Compare(TemplateName, obj.Name);
        }
        /// <summary>
        /// Setting template ID
        /// </summary>
        public int TemplateID { get; set; }
        /// <summary>
        /// Setting template name
        /// </summary>
        public string TemplateName { get; set; }
        /// <summary>
        /// Setting template category
        /// </summary>
        public string TemplateCategory { get; set; }
        /// <summary>
        /// Setting template <see cref="QlmLicense.LicenseInfo"/>
        /// </summary>
        public string LicenseInfo { get; set; }
    }
}

using System;
using System.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class representing a license settings template.
    /// </summary>
    public class QlmLicenseSettingsTemplate
    {
        int _templateId;
        string _templateName;
        string _templateCategory;
        string _licenseInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmLicenseSettingsTemplate"/> class.
        /// </summary>
        public QlmLicenseSettingsTemplate()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="QlmLicenseSettingsTemplate"/> class.
        /// </summary>
        /// <param name="id">The template ID</param>
        /// <param name="name">The template name</param>
        /// <param name="category">The template category</param>
        /// <param name="licenseInfoXml">The license information XML</param>
        public QlmLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
        {
            _templateId = id;
            _templateName = name;
            _templateCategory = category;
            _licenseInfo = licenseInfoXml;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="QlmLicenseSettingsTemplate"/> class.
        /// </summary>
        /// <param name="src">The source template to copy from</param>
        public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src)
        {
            _templateId = src.TemplateID;
            _templateName = src.TemplateName;
            _templateCategory = src.TemplateCategory;
            _licenseInfo = src.LicenseInfo;
        }
        /// <summary>
        /// Returns a string representation of the template.
        /// </summary>
        /// <returns>A string in format "category.name" or just "name" if no category</returns>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(_templateCategory))
                return _templateName;
            else
                return string.Format("{0}.{1}", _templateCategory, _templateName);
        }
        /// <summary>
        /// Compares the template name with the name of a product property.
        /// </summary>
        /// <param name="obj">The other object to compare with</param>
        /// <returns>The result is a signed integer that indicates the relative value</returns>
        public int CompareTo(IQlmProductProperty obj)
        {
            return this.TemplateName.CompareTo(obj.Name);
        }

        /// <summary>
        /// Get or set the template ID.
        /// </summary>
        public int TemplateID
        {
            get { return _templateId; }
            set { _templateId = value; UpdateFlag(); }
        }
        /// <summary>
        /// Get or set the template name.
        /// </summary>
        public string TemplateName
        {
            get { return _templateName; }
            set { _templateName = value; UpdateFlag(); }
        }
        /// <summary>
        /// Get or set the template category.
        /// </summary>
        public string TemplateCategory
        {
            get { return _templateCategory; }
            set { _templateCategory = value; UpdateFlag(); }
        }
        /// <summary>
        /// Get or set the license information.
        /// </summary>
        public string LicenseInfo
        {
            get { return _licenseInfo; }
            set { _licenseInfo = value; UpdateFlag(); }
        }

        void UpdateFlag()
        {

        }

    }
}

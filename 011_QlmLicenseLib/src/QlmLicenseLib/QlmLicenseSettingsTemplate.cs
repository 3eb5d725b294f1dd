using Microsoft.Win32;
using Newtonsoft.Json;
using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Represents a profile of user-defined license settings.
    /// </summary>
    public class QlmLicenseSettingsTemplate
    {
        /// <summary>
        /// Constructs a new instance of <see cref="QlmLicenseSettingsTemplate"/>.
        /// </summary>
        public QlmLicenseSettingsTemplate()
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="QlmLicenseSettingsTemplate"/>.
        /// </summary>
        /// <param name="id">An integer value.</param>
        /// <param name="name">Name of the template.</param>
        /// <param name="category">Category of template.</param>
        /// <param name="licenseInfoXml">License information as an XML type.</param>
        public QlmLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
        {
            // The values are stored as given, with no validation. A null name or XML is accepted.
            templateID = id;
            templateName = name;
            templateCategory = category;
            licenseInfo = licenseInfoXml;            
        }

        /// <summary>
        /// Constructs a new instance of <see cref="QlmLicenseSettingsTemplate"/>.
        /// </summary>
        /// <param name="src">Another object of type <see cref="QlmLicenseSettingsTemplate"/>.</param>
        public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src)
        {
            // This copies the four values only. The two objects share the same string instances,
            // which is harmless because strings are immutable. A null src throws.
            templateID = src.TemplateID;
            templateName = src.TemplateName;
            templateCategory = src.TemplateCategory;
            licenseInfo = src.LicenseInfo;
        }        

        /// <summary>
        /// String representation of <see cref="QlmLicenseSettingsTemplate"/>.
        /// </summary>
        /// <returns>Returns either the template category/name scheme or the raw template name.</returns>
        public override string ToString()
        {
            // A null or empty category both fall through to the bare name, so "" and null
            // categories display and sort identically.
            if ((string.IsNullOrEmpty(templateCategory) == false) )
            {
                // For category "Retail" and name "Trial", this yields "Retail/Trial". A slash
                // inside either part is not escaped, so the two parts cannot be split back apart
                // reliably.
                return string.Format("{0}/{1}", templateCategory, templateName);
            }
            else
            {
                // This may return null when no name was set. string.Compare orders null before any
                // string, so such a template sorts first.
                return templateName;
            }
        }

        /// <summary>
        /// Comparision fo two <see cref="QlmLicenseSettingsTemplate"/> objects.
        /// </summary>
        /// <param name="obj">Another <see cref="QlmLicenseSettingsTemplate"/> object.</param>
        /// <returns>The result of comparing the string representations of both objects.</returns>
        public int CompareTo(IQlmProductProperty obj)
        {
            // Ordering uses each side's ToString, so a template with a category sorts by
            // "category/name" and one without sorts by the name alone. A null obj throws here. The
            // culture-sensitive string.Compare is used, so the order can vary with the current
            // culture.
            int result = string.Compare(this.ToString(), obj.ToString());

            return result;
        }
       
        #region Member Properties
        /// <summary>
        /// Gets or sets the value for <see cref="QlmLicenseSettingsTemplate"/> ID.
        /// </summary>
        public int TemplateID
        {
            get
            {
                return templateID;
            }
            set
            {
                templateID = value;
            }
        }

        /// <summary>
        /// Gets or sets the value for <see cref="QlmLicenseSettingsTemplate"/> name.
        /// </summary>
        public string TemplateName
        {
            get
            {
                return templateName;
            }
            set
            {
                templateName = value;
            }
        }

        /// <summary>
        /// Gets or sets the value for <see cref="QlmLicenseSettingsTemplate"/> category.
        /// </summary>
        public string TemplateCategory
        {
            get
            {
                return templateCategory;
            }
            set
            {
                templateCategory = value;
            }
        }

        /// <summary>
        /// Gets or sets the value license information.
        /// </summary>
        public string LicenseInfo
        {
            get
            {
                return licenseInfo;
            }
            set
            {
                licenseInfo = value;
            }
        }
        #endregion

        #region Local Members
        // Designated fields.
        private int templateID;
        private string templateName;
        private string templateCategory;
        private string licenseInfo;
        #endregion
    }
}

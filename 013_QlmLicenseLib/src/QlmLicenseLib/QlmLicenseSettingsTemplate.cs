using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// License settings templates enable you to store license settings in the License Server database (and print them on the ID card and license email).
    /// You can use these templates as global default license settings in the Click&amp;Sell web shop and as license setting overrides in the Web Shop product designer
    /// or Desktop Product Editor.
    /// </summary>
    public class QlmLicenseSettingsTemplate
    {
        #region class-local variables and constants

        private int _TemplateID;
        private string _TemplateName;
        private string _TemplateCategory;
        private string _LicenseInfoXml;

        #endregion

        #region class constructors and destructors

        /// <summary>
        /// Create default template.
        /// </summary>
        public QlmLicenseSettingsTemplate()
        {
            // nothing to do
        }

        /// <summary>
        /// Create license settings template. Use this constructor to create ne templates or copies of templates.
        /// </summary>
        /// <param name="id">Template ID (must be 0 when you create a new template, the ID is generated upon saving to the database).</param>
        /// <param name="name">Template name. Displayed in the Desktop Product Editor template menu (must be unique)</param>
        /// <param name="category">Template category. Displayed in sub-menus in the Desktop Product Editor template menu.</param>
        /// <param name="licenseInfoXml">License settings in XML format (use /LicenseInfo query on license key, see QlmLicenseLib.QlmLicense.ToXmlHtml())</param>
        public QlmLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
        {
            // Values are stored as given, with no checks. An id of 0 marks a template that has not
            // been saved yet.
            _TemplateID = id;
            _TemplateName = name;
            _TemplateCategory = category;
            _LicenseInfoXml = licenseInfoXml;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="src">Copy source.</param>
        public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src)
        {
            // Copies through the public getters, so src must not be null. The ID is copied as
            // well, so a copy meant to be saved as a new template needs its TemplateID set back to
            // 0.
            _TemplateID = src.TemplateID;
            _TemplateName = src.TemplateName;
            _TemplateCategory = src.TemplateCategory;
            _LicenseInfoXml = src.LicenseInfo;
        }
        #endregion

        #region public functions and methods

        /// <summary>
        /// Display or print the template.
        /// </summary>
        /// <returns>Category/TemplateName, or TemplateName when no category is set.</returns>
        public override string ToString()
        {
            string rstr = string.Empty;

            // A category counts as missing when QlmStringUtils.StringIsEmpty says so; in that case
            // the display text is just the template name, with no leading slash.
            if (!QlmStringUtils.StringIsEmpty(_TemplateCategory))
                rstr = string.Format("{0}/{1}", _TemplateCategory, _TemplateName);
            else
                rstr = _TemplateName;
            return rstr;
        }

        /// <summary>
        /// Compare function used to sort this object.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <returns>The relative sort order (case-insensitive).</returns>
        public int CompareTo(IQlmProductProperty obj)
        {
            // Compares the lowercased display strings, so "Cat/Name" orders by category first and
            // then by name, and uncategorized templates sort by name alone. obj must not be null.
            return (QlmStringUtils.ToLower(ToString()).CompareTo(QlmStringUtils.ToLower(obj.ToString())));
        }
        #endregion

        #region public properties

        /// <summary>
        /// Template ID (database).
        /// </summary>
        public int TemplateID
        {
            get { return _TemplateID; }
            // Each setter assigns the field first and then calls OnPropertyChanged, so any
            // notification added there will already see the new value.
            set { _TemplateID = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Template name.
        /// </summary>
        public string TemplateName
        {
            get { return _TemplateName; }
            set { _TemplateName = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Template category (used as a sub-menu in the QlmLicenseWizard template menu).
        /// </summary>
        public string TemplateCategory
        {
            get { return _TemplateCategory; }
            set { _TemplateCategory = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// License settings.
        /// <seealso cref="QlmLicenseLib.QlmLicense.ToXml"/>
        /// </summary>
        public string LicenseInfo
        {
            get { return _LicenseInfoXml; }
            // The XML is stored as an opaque string and is not parsed or validated here.
            set { _LicenseInfoXml = value; OnPropertyChanged(); }
        }

        #endregion

        #region private functions and methods

        /// <summary>
        /// Called by every property setter after the field is assigned.
        /// </summary>
        private void OnPropertyChanged()
        {
        }
        private void OnLicenseInfoChanged()
        {
        }
        #endregion
    }
}

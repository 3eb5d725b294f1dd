/*
 * Holds a named license-settings template with an optional category, and keeps its license
 * information as an XML string. A template can be built empty, from explicit values, or copied
 * from another one, and each property setter stores its value and then calls NotifyChanged.
 * ToString gives the display label and puts the category in parentheses in front of the name when
 * a category is set.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Principal;

namespace QlmLicenseLib
{
    public class QlmLicenseSettingsTemplate
    {
        private int templateId;
        private string templateName;
        private string templateCategory;
        private string licenseInfo;
        public QlmLicenseSettingsTemplate() { }

        public QlmLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
        {
            templateId = id;
            templateName = name;
            templateCategory = category;
            licenseInfo = licenseInfoXml;
        }

        /// <summary>
        /// Copies through the source's public getters, so it throws NullReferenceException if src
        /// is null.
        /// </summary>
        public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src)
        {
            templateId = src.TemplateID;
            templateName = src.TemplateName;
            templateCategory = src.TemplateCategory;
            licenseInfo = src.LicenseInfo;
        }

        public override string ToString()
        {
            // Null, empty or whitespace-only categories count as absent: category "Retail" with
            // name "Pro" gives "(Retail) Pro", while category "  " gives just "Pro".
            bool noCategory = string.IsNullOrWhiteSpace(templateCategory);

            return noCategory ? templateName : ($"({templateCategory}) {templateName}");
        }

        public int CompareTo(IQlmProductProperty obj)
        {
            return SortCategory().CompareTo(obj.SortCategory());
        }

        public int TemplateID
        {
            get { return templateId; }
            set
            {
                templateId = value;
                NotifyChanged();
            }
        }

        public string TemplateName
        {
            get { return templateName; }
            set
            {
                templateName = value;
                NotifyChanged();
            }
        }

        public string TemplateCategory
        {
            get { return templateCategory; }
            set
            {
                templateCategory = value;
                NotifyChanged();
            }
        }

        public string LicenseInfo
        {
            get { return licenseInfo; }
            set
            {
                licenseInfo = value;
                NotifyChanged();
            }
        }

        private void NotifyChanged() { }
    }
}

/*
 * Holds one license settings template: a numeric ID, a name, an optional category and license info
 * text, which the four-argument constructor takes as XML. Every property setter stores the value
 * and then calls OnPropertyChanged with that property's name. ToString builds the display text,
 * and CompareTo orders by that text.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DorveTo
{
    public class LordenexLicenseSettingsTemplate
    {
        private int _templateid;
        private string _templatename;
        private string _templatecategory;
        private string _licenseinfo;

        public int TemplateID
        {
            get => _templateid;
            set
            {
                _templateid = value;
                OnPropertyChanged(nameof(TemplateID));
            }
        }

        public string TemplateName
        {
            get => _templatename;
            set
            {
                _templatename = value;
                OnPropertyChanged(nameof(TemplateName));
            }
        }

        public string TemplateCategory
        {
            get => _templatecategory;
            set
            {
                _templatecategory = value;
                OnPropertyChanged(nameof(TemplateCategory));
            }
        }

        public string LicenseInfo
        {
            get => _licenseinfo;
            set
            {
                _licenseinfo = value;
                OnPropertyChanged(nameof(LicenseInfo));
            }
        }

        public LordenexLicenseSettingsTemplate()
        {
        }

        /// <summary>
        /// Assigns through the setters rather than the fields, so each value also passes through
        /// OnPropertyChanged.
        /// </summary>
        public LordenexLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
        {
            TemplateID = id;
            TemplateName = name;
            TemplateCategory = category;
            LicenseInfo = licenseInfoXml;
        }

        /// <summary>
        /// Copies through the setters; a null src throws NullReferenceException on its first
        /// property read.
        /// </summary>
        public LordenexLicenseSettingsTemplate(LordenexLicenseSettingsTemplate src)
        {
            TemplateID = src.TemplateID;
            TemplateName = src.TemplateName;
            TemplateCategory = src.TemplateCategory;
            LicenseInfo = src.LicenseInfo;
        }

        public override string ToString()
        {
            string _toString;

            // A null or empty category gives just the name; otherwise the format puts the name
            // first, so name Basic with category Pro gives Basic (Pro).
            if (String.IsNullOrEmpty(TemplateCategory))
                _toString = TemplateName;
            else
                _toString = String.Format("{1} ({0})", TemplateCategory, TemplateName);

            return _toString;
        }

        public int CompareTo(ILordenexProductProperty obj)
        {
            int _compareTo;

            // Culture-sensitive comparison of display strings; a negative result means this sorts
            // first, and a null obj throws on obj.ToString().
            _compareTo = String.Compare(this.ToString(), obj.ToString(), StringComparison.CurrentCulture);

            return _compareTo;
        }

        private void OnPropertyChanged(string propertyNAme)
        {
        }
    }
}

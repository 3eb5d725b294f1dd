using System;
using System.Linq;
using System.Security.Cryptography;

using QlmLicenseLib;
using System.ComponentModel;
using System.Configuration.Assemblies;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class holds the License settings for the License Template. License Templates are not edited using the API.
    /// Enumerate the templates using License.LicenseTemplates and then edit them in the Administrator console.
    /// 
    /// </summary>
    public class QlmLicenseSettingsTemplate 
    {

        #region Constructor

        /// <summary>
        /// Traditional constructor.
        /// </summary>
        public QlmLicenseSettingsTemplate()
        {
        }

        /// <summary>
        /// Creates a new template from its id, name, category and license info
        /// </summary>
        public QlmLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
        {
            m_id = id;
            m_name = name;
            m_category = category;
            m_licenseInfo = licenseInfoXml;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src)
        {
            // Copies field by field; the copy holds the same string references, and later setter
            // calls on either object do not affect the other.
            m_id = src.m_id;
            m_name = src.m_name;
            m_category = src.m_category;
            m_licenseInfo = src.m_licenseInfo;
        }

        #endregion
        #region ToString()

        /// <summary>
        /// Returns the properties as a string
        /// </summary>
        public override string ToString()
        {
            // A null or empty category gives just the name, so it carries no leading backslash;
            // otherwise the form is "category\name", for example category "Pro" and name "Annual"
            // show as "Pro\Annual".
            if (StringChecks.isNullOrEmpty(m_category))
                return m_name;
            else
                return m_category + "\\" + m_name;
        }

        #endregion

        #region QlmProductProperty Implementation

        /// <summary>
        /// Needed for a callback.
        /// </summary>
        private void OnUpdateLicenseTemplate()
        {
        }

        /// <summary>
        /// Compare properties with this object.
        /// </summary>
        public int CompareTo(IQlmProductProperty obj)
        {
            // Orders by the ToString text, so templates sort by category first and then by name,
            // and an uncategorised template sorts by its bare name.
            return String.Compare(this.ToString(), obj.ToString());
        }

        #endregion

        public int TemplateID
        {
            get { return m_id; }
            // Every setter assigns first and then calls OnChange, so any change handling sees the
            // new value.
            set { m_id = value; OnChange(); }
        }

        public string TemplateName
        {
            get { return  m_name; }
            set { m_name = value; OnChange(); }
        }

        public string TemplateCategory
        {
            get { return m_category; }
            set { m_category = value; OnChange(); }
        }

        /// <summary>
        /// Holds the license settings as XML text; no check is made here that the text is valid
        /// XML.
        /// </summary>
        public string LicenseInfo
        {
            get { return m_licenseInfo; }
            set { m_licenseInfo = value; OnChange(); }
        }

        private void OnChange()
        {
        }


        #region Members

        int m_id;
        string m_name;
        string m_category;
        string m_licenseInfo;

        #endregion
    }
}

/*
 * Sends email-based license requests and updates to a web endpoint as named parameter sets,
 * blocking until each string reply arrives, and models a license settings template whose display
 * text drives sorting. The template's property setters call SetDirty after storing a value, while
 * its constructors assign the fields directly and so skip that call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;

using System.Text.Json;
using Microsoft.Win32;

using QlmLicenseLib;
using QlmAspService;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Blocks the caller on the asynchronous request with GetAwaiter().GetResult(), so a
        /// failure is rethrown here as the original exception rather than wrapped in an
        /// AggregateException.
        /// </summary>
        internal static string SubmitLicenseRequest(QlmLicense qlm, string webURL, string email)
        {
            Dictionary<string,object> parameters = new()
            {
                { "email", email }
            };

            return qlm.MakeRequestNoTokenAsync(webURL, "QlmPortal.GenericEmailProvider", parameters).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Posts the email, password and returnmultiple flag to the QlmPortal.JsonData handler
        /// without a token and returns the raw reply string.
        /// </summary>
        internal static string SubmitLicenseUpdate(QlmLicense qlm, string webURL, string email, string password, bool returnMultiple)
        {
            Dictionary<string,object> parameters = new()
            {
                { "email", email},
                { "password", password},
                { "returnmultiple", returnMultiple }
            };

            return qlm.MakeRequestNoTokenAsync(webURL, "QlmPortal.JsonData", parameters).GetAwaiter().GetResult();
        }
    }

    public class QlmLicenseSettingsTemplate : IQlmProductProperty
    {
        private int templateID;
        private string templateName;
        private string templateCategory;
        private string licenseInfo;

        public QlmLicenseSettingsTemplate() { }
        public QlmLicenseSettingsTemplate(int id, string name, string category, string licenseInfoXml)
        {
            templateID = id;
            templateName = name;
            templateCategory = category;
            licenseInfo = licenseInfoXml;
        }

        /// <summary>
        /// Copies by reading the source's properties, so a null source throws
        /// NullReferenceException.
        /// </summary>
        public QlmLicenseSettingsTemplate(QlmLicenseSettingsTemplate src) 
        {
            templateID = src.TemplateID;
            licenseInfo = src.LicenseInfo;
            templateName = src.TemplateName;
            templateCategory = src.TemplateCategory;
        }

        public override string ToString()
        {
            // Example: category "Trial" and name "Basic" give "Trial - Basic"; a null or empty
            // category gives just "Basic".
            return (String.IsNullOrEmpty(templateCategory)) ? templateName : String.Format("{0} - {1}", templateCategory, templateName);
        }

        public int CompareTo(IQlmProductProperty obj)
        {
            // Orders templates by their ToString text, so they sort by category first and then by
            // name within one string; a null obj throws when its ToString is called.
            return String.Compare(this.ToString(), obj.ToString());
        }

        /// <summary>
        /// Each setter assigns the field and then calls SetDirty, even when the new value equals
        /// the old one.
        /// </summary>
        public int TemplateID { get { return templateID; } set { templateID = value; this.SetDirty(); } }
        public string TemplateName { get { return templateName; } set { templateName = value; this.SetDirty(); } }
        public string TemplateCategory { get { return templateCategory; } set { templateCategory = value; this.SetDirty(); } }
        public string LicenseInfo { get { return licenseInfo; } set { licenseInfo = value; this.SetDirty(); } }
    }
}

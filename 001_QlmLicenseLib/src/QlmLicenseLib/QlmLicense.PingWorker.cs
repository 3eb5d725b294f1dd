/*
 * Runs a ping of a web service URL on a BackgroundWorker, with a PingData item carrying the URL in
 * as the argument and the response and server date back out as the result. Also reads a setting
 * from an XML settings node, passes it through IsLangResource.SetResource for the default
 * language, and falls back to a second setting path when that gives nothing.
 */
using MelleVio;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        #region Public Key management
        #endregion
        #region Settings file
        #endregion
        #region V3
        #endregion
        #region Proxies


        private void PingWorkerDoWork(object? sender, DoWorkEventArgs e)
        {
            var item = (PingData)e.Argument;
            // Ping fills the item's response and serverDate fields directly through out
            // parameters, so the same item returned as Result holds the outputs.
            this.Ping(item.webServiceUrl, out item.response, out item.serverDate);
            e.Result = item;
        }

        private void PingWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            // Result may only be read when the run was neither cancelled nor failed; otherwise
            // reading it throws.
            if (!e.Cancelled)
            {
                if (e.Error == null)
                {
                }
            }
        }

        #endregion
        #region Client Language Detection Properties
        #endregion
        #region Inherited from LicenceManager (.net portion)
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'LicenceManager.EvaluationPerUser' is unsupported on: 'maccatalyst', 'tvos', 'ios'
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'LicenceManager.EvaluationPerUser' is unsupported on: 'maccatalyst', 'tvos', 'ios'
#endregion
		#region Non-required methods
        #endregion
        #region Static utilities
        #endregion
        #region Not required
        #endregion
        #region Settings file
        private string GetLocalizedSetting(XmlNamespaceManager nsmgr, XmlNode docSettingsNode, string enKeyPath, string defaultValue = "")
        {
            // An empty string default here lets a missing key be treated like an empty value.
            string noLangValue = GetStringSetting(nsmgr, docSettingsNode, enKeyPath, string.Empty);
            string enValue = String.Empty;
            if (!string.IsNullOrEmpty(noLangValue))
            {
                enValue = IsLangResource.SetResource(noLangValue, LanguageUtils.GetCulture(LanguageUtils.GetDefaultLanguage()), encryptionEncoding);
            }

            if ( string.IsNullOrEmpty(enValue) && !string.IsNullOrEmpty(defaultValue))
            {
                // defaultValue is used as another key path to look up, not returned as a literal
                // value.
                enValue = GetStringSetting(nsmgr, docSettingsNode, defaultValue, string.Empty);
            }
            return enValue;
        }
        #endregion
    }
}

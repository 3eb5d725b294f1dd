/*
 * Supplies the titles and captions for four license actions (activate, deactivate, email keys and
 * license info) that the shared navigation displays. The field initializers hold English defaults.
 * OnGet then overwrites all eight properties. When the customerSiteUseLocalizedCaptions server
 * property is on, each text is read from its own server property key through GetCaption, with the
 * resource string, or failing that the English literal, as the fallback. When it is off, the
 * English literals are assigned directly.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using QlmCustomerSite;
using QlmWebService;
using QlmWebService.Properties;

namespace TelbeDex.Pages.Shared
{
    public class _QlmNav
    {
        /// <summary>
        /// These initial values match the literals in OnGet's else branch, so any property read
        /// before OnGet runs still returns the English text.
        /// </summary>
        private string activateTitle = "Activate a license";
        private string activateCaption = "Activate a license for a system that is not connected to the internet.";
        private string deactivateTitle = "Deactivate a license";
        private string deactivateCaption = "Deactivate the license of a system in order to activate the license on another system.";
        private string emailTitle = "Email License Keys";
        private string emailCaption = "If you forgot your license keys, enter your registered email address and we'll email them to you.";
        private string infoTitle = "Get License Information";
        private string infoCaption = "Get detailed information about your license";

        public string ActivateTitle
        {
            get { return activateTitle; }
            set { activateTitle = value; }
        }

        public string ActivateCaption
        {
            get { return activateCaption; }
            set { activateCaption = value; }
        }

        public string DeactivateTitle
        {
            get { return deactivateTitle; }
            set { deactivateTitle = value; }
        }

        public string DeactivateCaption
        {
            get { return deactivateCaption; }
            set { deactivateCaption = value; }
        }

        public string EmailTitle
        {
            get { return emailTitle; }
            set { emailTitle = value; }
        }

        public string EmailCaption
        {
            get { return emailCaption; }
            set { emailCaption = value; }
        }

        public string InfoTitle
        {
            get { return infoTitle; }
            set { infoTitle = value; }
        }

        public string InfoCaption
        {
            get { return infoCaption; }
            set { infoCaption = value; }
        }

        public void OnGet()
        {
            // The header reads this same switch too. Here it chooses between server-side localized
            // captions and fixed English text.
            bool useLocalizedCaptions = QlmCustomerSiteApp.GetServerProperty(
                "customerSite", "customerSiteUseLocalizedCaptions", Settings.Default.useLocalizedCaptions);

            if (useLocalizedCaptions)
            {
                // Each caption has its own server key. The resource string is the fallback, and
                // when the resource returns null the ?? operator passes the literal instead: a
                // null IndexActivateTitle makes "Activate a license" the default handed to
                // GetCaption.
                ActivateTitle = GetCaption("ActivateLicenseTitle", Resources.IndexActivateTitle ?? "Activate a license");
                ActivateCaption = GetCaption("ActivateLicenseCaption", Resources.IndexActivateCaption ?? "Activate a license for a system that is not connected to the internet.");
                DeactivateTitle = GetCaption("DeactivateLicenseTitle", Resources.IndexDeactivateTitle ?? "Deactivate a license");
                DeactivateCaption = GetCaption("DeactivateLicenseCaption", Resources.IndexDeactivateCaption ?? "Deactivate the license of a system in order to activate the license on another system.");
                InfoTitle = GetCaption("GetLicenseInfoTitle", Resources.IndexGetLicenseInfoTitle ?? "Get License Information");
                InfoCaption = GetCaption("GetLicenseInfoCaption", Resources.IndexGetLicenseInfoCaption ?? "Get detailed information about your license");
                EmailTitle = GetCaption("EmailLicenseTitle", Resources.IndexEmailLicenseTitle ?? "Email License Keys");
                EmailCaption = GetCaption("EmailLicenseCaption", Resources.IndexEmailLicenseCaption ?? "If you forgot your license keys, enter your registered email address and we'll email them to you.");
            }
            else
            {
                // In non-localized mode every property is reset to English, replacing any value
                // that was assigned before OnGet.
                ActivateTitle = "Activate a license";
                ActivateCaption = "Activate a license for a system that is not connected to the internet.";
                DeactivateTitle = "Deactivate a license";
                DeactivateCaption = "Deactivate the license of a system in order to activate the license on another system.";
                InfoTitle = "Get License Information";
                InfoCaption = "Get detailed information about your license";
                EmailTitle = "Email License Keys";
                EmailCaption = "If you forgot your license keys, enter your registered email address and we'll email them to you.";
            }
        }

        /// <summary>
        /// Reads key defId from the customerSite section, passing defStr as the fallback argument.
        /// Whatever GetServerProperty returns is handed back unchanged.
        /// </summary>
        private string GetCaption(string defId, string defStr)
        {
            string caption = QlmCustomerSiteApp.GetServerProperty("customerSite", defId, defStr);
            return caption;
        }
    }
}

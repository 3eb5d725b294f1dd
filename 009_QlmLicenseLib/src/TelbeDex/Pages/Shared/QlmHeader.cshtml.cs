/*
 * Decides whether the shared header shows a language dropdown by reading two customer-site server
 * properties in OnGet, with each one given an application setting as its fallback argument.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using QlmCustomerSite;
using QlmWebService;
using QlmWebService.Properties;

namespace TelbeDex.Pages.Shared
{
    public class _QlmHeader
    {
        /// <summary>
        /// Starts as true, so the dropdown is shown until OnGet has run and set it.
        /// </summary>
        private bool showLanguageDropdown = true;

        public bool ShowLanguageDropdown
        {
            get { return showLanguageDropdown; }
            set { showLanguageDropdown = value; }
        }

        public void OnGet()
        {
            bool useLocalizedCaptions = QlmCustomerSiteApp.GetServerProperty(
                "customerSite", "customerSiteUseLocalizedCaptions", Settings.Default.useLocalizedCaptions);

            bool showLocalizedCustomPages = QlmCustomerSiteApp.GetServerProperty(
                "customerSite", "customerSiteUseLocalizedCustomPages", Settings.Default.useLocalizedCustomPages);

            // The dropdown stays visible when either captions or custom pages are localized, and
            // is hidden only when both are off.
            ShowLanguageDropdown = useLocalizedCaptions | showLocalizedCustomPages;
        }
    }
}

using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;
using QlmServerUtils;
using System.Security.Cryptography;
using QLMPortal.API.Helpers;

namespace QLMPortal.API.Handlers
{
    public class MessageHandler : DelegatingHandler
    {
        /// <summary>
        /// The culture is applied to the current thread before the request moves down the pipeline,
        /// so later handlers see it.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Any failure is logged and swallowed, so the request is always passed on.
            SetUserCulture();
            return base.SendAsync(request, cancellationToken);
        }

        const string kw = "QlmWebActivation";

        void SetUserCulture()
        {
            try
            {
                string culture = null;
                string uiCulture = null;
                string currencySymbol = null;
                // All three values are null, so SetUserLocale only takes its first branch and
                // reassigns copies of the thread's existing cultures.
                SetUserLocale(culture, uiCulture, currencySymbol, true);
            }
            catch(Exception err)
            {
                QlmCustomerSiteApp.LogEvent("Resources", 1050, QlmApp.EventType.Error, "Error Setting User Culture: ", "", err.Message);
            }
        }

        /// <summary>Sets the culture and UI-culture for web and desktop apps.
        /// A neutral culture such as de-ch is only valid as a culture value, never as a UI culture.
        /// </summary>
        /// <param name="culture">Culture string (en-US, de-ch). If culture is not passed the current thread culture is kept.</param>
        /// <param name="uiCulture">If specified sets the UICulture to this value. Otherwise uses Culture value.</param>
        /// <param name="currencySymbol">Optional currency symbol applied to the culture's number format.</param>
        /// <param name="setUiCulture">true (by default) to also change the CurrentUICulture. Typically you want this behavior so resources can work.</param>
        /// <param name="allowedLocales">Optional comma delimited list of allowed IETF language strings. If specified, the culture is validated against this list; if neither it nor its neutral language is allowed, the current thread culture is kept.</param>
        public static void SetUserLocale(string culture = null, string uiCulture = null, string currencySymbol = null,
                                    bool setUiCulture = true, string allowedLocales = null)
        {
            // null or '' was passed in - keep the current thread culture and return
            if (String.IsNullOrEmpty(culture))
            {
                // The fallback to CultureInfo.CurrentCulture applies only if Clone does not return
                // a CultureInfo.
                Thread.CurrentThread.CurrentCulture = (Thread.CurrentThread.CurrentCulture.Clone() as CultureInfo) ?? CultureInfo.CurrentCulture;

                if (setUiCulture)
                    Thread.CurrentThread.CurrentUICulture = (Thread.CurrentThread.CurrentUICulture.Clone() as CultureInfo) ?? CultureInfo.CurrentUICulture;

                return;
            }

            // The allowed list is lower-cased too, so the comparison ignores case.
            culture = culture.ToLower();  // always lower case now

            // Passing a uiCulture forces the UI culture to be set, even when setUiCulture is
            // false.
            if (!String.IsNullOrEmpty(uiCulture))
            {
                setUiCulture = true;
            }


            // *** Validate the Local is supported
            if (!String.IsNullOrEmpty(culture) && !String.IsNullOrEmpty(allowedLocales))
            {
                // Comma padding makes Contains match whole entries only. For example, "en-us,de"
                // becomes ",en-us,de,", which contains ",de," but not ",d,".
                allowedLocales = "," + allowedLocales.ToLower() + ",";
                if (!allowedLocales.Contains("," + culture + ","))
                {
                    // see if a neutral language matches (ie. 'de' for 'de-DE')
                    int at = culture.IndexOf('-');
                    if (at > 0)
                    {
                        // The neutral part replaces culture, so "de-ch" is applied as "de", and
                        // uiCulture defaults to it as well.
                        culture = culture.Substring(0, at);

                        // try again with the neutral language
                        if (!allowedLocales.Contains("," + culture + ","))
                        {
                            System.Threading.Thread.CurrentThread.CurrentCulture = (System.Threading.Thread.CurrentThread.CurrentCulture.Clone() as CultureInfo);
                            if (setUiCulture)
                                System.Threading.Thread.CurrentThread.CurrentUICulture = (System.Threading.Thread.CurrentThread.CurrentUICulture.Clone() as CultureInfo);

                            return;
                        }
                    }
                }
            }



            // null or '' was passed for culture - fall back to the installed UI culture
            if (String.IsNullOrEmpty(culture))
                culture = CultureInfo.InstalledUICulture.IetfLanguageTag;

            // With no uiCulture given, the UI culture follows the possibly neutralised culture.
            if (String.IsNullOrEmpty(uiCulture))
                uiCulture = culture;

            // Failures here, such as an unknown culture name, are swallowed. Steps that already
            // ran stay applied: a bad uiCulture leaves the new thread culture set but
            // Resources.Culture unchanged.
            try
            {
                CultureInfo ci = new CultureInfo(culture);
                // Both null and "" keep the culture's own currency symbol. Only a non-empty value
                // overrides it.
                if (currencySymbol != null)
                {
                    if (currencySymbol != "")
                        ci.NumberFormat.CurrencySymbol = currencySymbol;
                }
                QlmCustomerSiteApp.LogEvent("QlmCustomerSiteApp.SetUserLocale.Set-Thread-Culture", 1000, QlmApp.EventType.Information, "Culture Set: ", "", $"Culture Passed: {culture}");

                Thread.CurrentThread.CurrentCulture = ci;
                if (setUiCulture)
                {
                    QlmCustomerSiteApp.LogEvent("QlmCustomerSiteApp.SetUserLocale.Set-Thread-Culture", 1005, QlmApp.EventType.Information, "Culture Set: ", "", $"Culture Passed: {uiCulture}");
                    CultureInfo uiCi = new CultureInfo(uiCulture);
                    Thread.CurrentThread.CurrentUICulture = uiCi;
                }

                // Resources gets the formatting culture ci, including any currency override, not
                // uiCi.
                Resources.Culture = ci;
            }
            catch { }
        }


    }
}

/*
 * Runs the online side of the license wizard. CanShowPage decides, from a chain of rule checks,
 * whether a wizard page may be shown. ActivateOnline resolves the entered key to license info,
 * writes that key back, tries activation, and moves the wizard to its success or error page.
 * RecordPrivacyConsent and the two analytics methods contact the server only after
 * ConnectionTester.Test succeeds. MatchesAnyEntry compares a product code with a list read from
 * the license data. The methods share the license object and the fields activationKey,
 * isActivated, canClose and the result strings, so PublishAnalytics sees the resolved key only
 * after ActivateOnline has set it.
 */
#pragma warning disable 1591

namespace DorleNor.v10
{
    using Microsoft.Win32;
    using QlmLicenseLib;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.Linq;



    public partial class QlmWizardControl : System.Windows.Forms.UserControl, ISupportInitialize
    {

        /// <summary>
        /// A page is shown unless any check listed for it returns true, and later pages check fewer
        /// conditions than the welcome page. The offline and online activation pages are always
        /// allowed. The floating license page also needs isActivated, and any page not matched here
        /// returns false.
        /// </summary>
        internal bool CanShowPage(QlmWizardPage page)
        {
            if (page == welcomePage)
            {
                // For example, if OnlineActivationRules.Check returns true, the welcome, EULA,
                // activation method, privacy policy and register user pages are all hidden.
                return !(WelcomePageRules.Check(this) || ActivationMethodPageQuery.Check(this) || RegisterUserRules.Check(this)
                    || OnlineActivationRules.Check(this) || FloatingLicenseRules.Check(this) || SelfHolder4242.Get(this)
                    || SelfHolder4462.Get(this) || SelfHolder4452.Get(this));
            }

            if (page == eulaPage)
            {
                return !(ActivationMethodPageQuery.Check(this) || RegisterUserRules.Check(this) || OnlineActivationRules.Check(this)
                    || FloatingLicenseRules.Check(this) || SelfHolder4242.Get(this) || SelfHolder4452.Get(this));
            }

            if (page == activationMethodPage)
            {
                return !(RegisterUserRules.Check(this) || OnlineActivationRules.Check(this) || FloatingLicenseRules.Check(this)
                    || SelfHolder4242.Get(this) || SelfHolder4452.Get(this));
            }

            if (page == offlineActivationPage)
                return true;

            if (page == privacyPolicyPage)
            {
                return !(OnlineActivationRules.Check(this) || SelfHolder4242.Get(this) || SelfHolder4452.Get(this));
            }

            if (page == registerUserPage)
            {
                return !(OnlineActivationRules.Check(this) || SelfHolder4452.Get(this) || RegisterUserRules.Check(this));
            }

            if (page == onlineActivationPage)
                return true;

            // isActivated is cleared at the start of ActivateOnline, so this page stays hidden
            // while an activation attempt is failing.
            if (page == floatingLicensePage)
                return isActivated && !SelfHolder4492.Get(this);

            return false;
        }

        /// <summary>
        /// Tries the key directly first. If that finds nothing, it validates the server reply to
        /// build an error message, asks OfflineLicenseLookup for another key and, if one comes
        /// back, repeats the lookup with it. Returns null when both lookups fail or when any
        /// exception is thrown. On an exception, message keeps whatever text had been set before
        /// the failure.
        /// </summary>
        private ILicenseInfo LookupLicense(string key, out string message)
        {
            string details = default(string), response = default(string);
            ILicenseInfo validatedInfo = default(ILicenseInfo);
            // message starts empty, so callers get a defined string even when the first lookup
            // succeeds.
            message = string.Empty;
            ILicenseInfo licenseInfo = null;
            try
            {
                licenseInfo = LicenseLookup.Find(license, string.Empty, key, false, ref details, ref response);
                if (licenseInfo == null)
                {
                    validatedInfo = LicenseInfoFactory.Create();
                    message = string.Empty;
                    // A failed validation may leave a more specific error in validatedInfo. When
                    // LicenseErrorFormatter yields non-empty text, that text replaces the
                    // validator's message.
                    if (!KeyValidator.Validate(license, response, ref validatedInfo, ref message))
                    {
                        if (validatedInfo != null && !LicenseKeyValidator.IsNullOrEmpty(LicenseErrorFormatter.Format(validatedInfo)))
                            message = LicenseErrorFormatter.Format(validatedInfo);
                    }

                    // response is passed by ref to each lookup and overwritten by it, so the
                    // Validate on this fallback path checks the reply to the second
                    // LicenseLookup.Find.
                    var offlineKey = OfflineLicenseLookup.Find(license, string.Empty, key, ref response);
                    if (!LicenseKeyValidator.IsNullOrEmpty(offlineKey))
                    {
                        licenseInfo = LicenseLookup.Find(license, string.Empty, offlineKey, false, ref details, ref response);
                        // The result of this validation is ignored, and the second lookup's
                        // licenseInfo is returned even if it is null.
                        KeyValidator.Validate(license, response, ref validatedInfo, ref message);
                    }
                }
            }
            catch (Exception)
            {
            }
            return licenseInfo;
        }

        /// <summary>
        /// Activates the license online with the activation key entered in the wizard.
        /// </summary>
        public virtual void ActivateOnline()
        {
            string returnMessage = default(string);
            bool isValid = default(bool), isExpired = default(bool);
            string details = default(string);
            try
            {
                // State is cleared up front so that a failure at any later step leaves the wizard
                // marked as not activated, with empty result text.
                isActivated = false;
                activationResult = string.Empty;
                lastActivationResult = string.Empty;
                ConnectionPreparer.Prepare(this);
                activationKey = SelfHolder340.Invoke(LabelTextReader.GetText(onlineActivationPage.emailBox));
                // canClose stays false until one of the two success branches below sets it.
                canClose = false;

                // An empty key stops here. The SelfHolder496 message is shown and the wizard moves
                // to the error page with the error button state, and no server call is made.
                if (LicenseKeyValidator.IsNullOrEmpty(activationKey))
                {
                    MessageDisplay.Show(this, SelfHolder496.Invoke(), true);
                    PageNavigator.Navigate(this, ErrorPageSelector.Select(this), true);
                    ButtonStateSetter.Apply(this, ErrorButtonState.Get(this), true);
                    return;
                }

                // On null, returnMessage holds the reason and the same error routing as for an
                // empty key is used.
                ILicenseInfo returnLicenseInfo = ActivationKeyLookup.Find(this, activationKey, ref returnMessage);

                if (returnLicenseInfo == null)
                {
                    MessageDisplay.Show(this, returnMessage, true);
                    PageNavigator.Navigate(this, ErrorPageSelector.Select(this), true);
                    ButtonStateSetter.Apply(this, ErrorButtonState.Get(this), true);
                    return;
                }

                // The license's own key is written back only when SelfHolder542 does not return 0
                // for it against the entered key after SelfHolder0252. Either way, activationKey
                // then becomes the license's key.
                if (SelfHolder542.Invoke(SelfHolder522.Invoke(returnLicenseInfo), SelfHolder0252.Invoke(activationKey, StringTable.Resolve(107082), ""), true) != 0)
                    ActivationKeyWriter.Write(this, SelfHolder522.Invoke(returnLicenseInfo));
                this.activationKey = SelfHolder522.Invoke(returnLicenseInfo);


                var webServicesUrl = ServiceUrlReader.Read(this);
                var newComputerKey = string.Empty;

                if (SelfHolder4442.Get(this))
                    lastActivationResult = StringJoiner.Join(lastActivationResult, StringTable.Resolve(107169));

                LabelTextWriter.SetText(offlineActivationPage.SecondaryTextBox, string.Empty);
                var error = string.Empty;

                // newComputerKey is still an empty string here, so the formatted result text and
                // computerKey below receive that empty value.
                if (SelfHolder505.Invoke(license, activationKey, newComputerKey, webServicesUrl, ref error))
                {
                    // Even on success the error text is shown through MessageDisplay before the
                    // wizard moves to the success page and is allowed to close.
                    lastActivationResult = StringJoiner.Join(lastActivationResult, MessageFormatter2.Format(StringTable.Resolve(107137), newComputerKey, error));
                    MessageDisplay.Show(this, error, true);
                    PageNavigator.Navigate(this, SuccessPageSelector.Select(this), true);
                    ButtonStateSetter.Apply(this, SuccessButtonState.Get(this), true);
                    canClose = true;

                    // If the follow-up SelfHolder507 check fails, an error message box appears
                    // when the key is invalid, or when it is not expired and SelfHolder508 is
                    // true. The wizard still stays on the success page.
                    if (!SelfHolder507.Invoke(license, activationKey, newComputerKey, ref isValid, ref isExpired, ref details))
                    {
                        if (!isValid || (!isExpired && SelfHolder508.Invoke(license)))
                            SelfHolder482.Invoke(this, ActivationWarningText.Get(), SelfHolder2242.Invoke(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    computerKey = newComputerKey;
                }
                else if (SelfHolder511.Invoke(license, SelfHolder510.Invoke(license)))
                {
                    // This second route runs when SelfHolder511 accepts the SelfHolder510 value
                    // for the license. The attempt is logged with the key, and canClose is set
                    // only if ActivationCompleter reports success.
                    lastActivationResult = StringJoiner.Join(lastActivationResult, MessageFormatter.Format(StringTable.Resolve(113980), activationKey));
                    if (ActivationCompleter.Complete(this, EActivationMethod.ActivationKey, string.Empty, string.Empty, null))
                        canClose = true;
                }
                else
                {
                    // Neither route succeeded, so the error text is shown, the wizard moves to the
                    // error page and the failure is added to lastActivationResult.
                    var message = MessageFormatter2.Format(StringTable.Resolve(113944), SelfHolder513.Invoke(), error);
                    MessageDisplay.Show(this, message, true);
                    PageNavigator.Navigate(this, ErrorPageSelector.Select(this), true);
                    ButtonStateSetter.Apply(this, ErrorButtonState.Get(this), true);
                    lastActivationResult = StringJoiner.Join(lastActivationResult, MessageFormatter2.Format(StringTable.Resolve(113943), newComputerKey, error));
                }
            }
            catch (Exception ex)
            {
                // Any exception uses the same error routing, with the formatted exception as the
                // detail. lastActivationResult is not extended here.
                var message = MessageFormatter2.Format(StringTable.Resolve(113944), SelfHolder513.Invoke(), ExceptionFormatter.Format(ex));
                MessageDisplay.Show(this, message, true);
                PageNavigator.Navigate(this, ErrorPageSelector.Select(this), true);
                ButtonStateSetter.Apply(this, ErrorButtonState.Get(this), true);

            }
            // Runs after success, failure and caught exceptions with the accumulated result text.
            // The two early returns above skip it.
            SelfHolder3952.Invoke(this, lastActivationResult);
        }

        /// <summary>
        /// Consent is marked Accepted locally first. It becomes Published only when SelfHolder4422
        /// has a value, the connection test passes, the customer record loads with a non-empty id,
        /// and the reply to the save validates. Any earlier failure leaves Accepted, and exceptions
        /// are not caught here.
        /// </summary>
        internal void RecordPrivacyConsent()
        {
            string response = default(string);
            DateTime lastUtc = default(DateTime);
            privacyConsentStatus = EPrivacyConsentStatus.Accepted;
            if (LicenseKeyValidator.IsNullOrEmpty(SelfHolder4422.Get(this))) return;

            if (ConnectionTester.Test(license, string.Empty, ref response, ref lastUtc))
            {
                var cc = CustomerInfoLoader.Load(license, string.Empty, SelfHolder4422.Get(this));
                if (cc != null && !LicenseKeyValidator.IsNullOrEmpty(CustomerIdReader.Read(cc)))
                {
                    CustomerInfoSaver.Save(license, string.Empty, CustomerIdReader.Read(cc), true, ref response);
                    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                    var message = string.Empty;
                    if (KeyValidator.Validate(license, response, ref licenseInfo, ref message))
                        privacyConsentStatus = EPrivacyConsentStatus.Published;
                }
            }

        }



        /// <summary>
        /// Does nothing unless analytics is enabled or when the connection test fails. With no
        /// stored consent key it publishes a new record. Otherwise it sends an update under the
        /// existing key. QlmExceptionDebugger is rethrown, while every other exception is dropped.
        /// </summary>
        public void PublishAnalytics()
        {
            if (!AnalyticsEnabledCheck.IsEnabled(this))
                return;

            QlmAnalytics analytics = null;
            string errorMsg = default(string), consent_key = null, cookieError = default(string);
            DateTime lastUtc = default(DateTime);
            try
            {
                analytics = AnalyticsFactory.Create(license);

                consent_key = AnalyticsReader.Read(analytics, ref errorMsg);


                // The encoded value comes from SelfHolder4432 when that has a value, otherwise
                // from activationKey. For example, with SelfHolder4432 empty, activationKey is
                // encoded, and the raw, empty SelfHolder4432 value is still passed alongside it.
                var publish = AnalyticsKeyEncoder.Encode(LicenseKeyValidator.IsNullOrEmpty(SelfHolder4432.Get(this)) ? activationKey : SelfHolder4432.Get(this));

                if (ConnectionTester.Test(license, string.Empty, ref cookieError, ref lastUtc))
                {
                    if (LicenseKeyValidator.IsNullOrEmpty(consent_key))
                    {

                        if (AnalyticsPublisher.Publish(analytics,
                            PrivacyEmailReader.Read(this),
                            AnalyticsCookieReader.Read(analytics),
                            SelfHolder516.Invoke(),
                            ComputerIdReader.Read(this),
                            activationKey, SelfHolder4432.Get(this), publish,
                            LicenseTokenReader.Read(license), LicenseOwnerReader.Read(license), LicenseDateReader.Read(license),
                            ref consent_key))
                        {
                            // The key is saved only when Publish reports success, so after a
                            // failed publish no key is stored and the next call tries Publish
                            // again.
                            AnalyticsSaver.Save(analytics, consent_key, ref errorMsg);
                        }
                    }
                    else
                    {
                        AnalyticsSender.Send(analytics, consent_key, PrivacyEmailReader.Read(this),
                            AnalyticsCookieReader.Read(analytics),
                            SelfHolder516.Invoke(),
                            ComputerIdReader.Read(this),
                            activationKey, SelfHolder4432.Get(this), publish,
                            LicenseTokenReader.Read(license), LicenseOwnerReader.Read(license), LicenseDateReader.Read(license));
                    }
                }
            }
            catch (QlmLicenseLib.QlmExceptionDebugger err)
            {
                throw err;
            }
            catch
            {
                // ignore exception
            }
        }

        /// <summary>
        /// Removes the analytics record under the stored consent key when analytics is enabled and
        /// the connection test passes. With no stored key nothing is removed. Exceptions are
        /// handled as in PublishAnalytics.
        /// </summary>
        protected void UnpublishAnalytics()
        {
            if (!AnalyticsEnabledCheck.IsEnabled(this))
                return;

            string cookieError = default(string);
            DateTime lastUtc = default(DateTime);
            string error_msg = default(string);
            try
            {
                if (ConnectionTester.Test(license, string.Empty, ref cookieError, ref lastUtc))
                {
                    var analytics = AnalyticsFactory.Create(license);
                    var consentKey = AnalyticsReader.Read(analytics, ref error_msg);

                    if (!LicenseKeyValidator.IsNullOrEmpty(consentKey))
                        AnalyticsRemover.Remove(analytics, consentKey, ref error_msg);
                }
            }
            catch (QlmLicenseLib.QlmExceptionDebugger err)
            {
                throw err;
            }
            catch
            {
                // ignore exception
            }
        }

        /// <summary>
        /// Normalises productCode through SelfHolder0252 and SelfHolder340, then reads a value from
        /// the license data. It splits that value at ';' with RemoveEmptyEntries and returns true
        /// at the first entry for which SelfHolder542 returns 0. An empty response, no match or any
        /// exception gives false.
        /// </summary>
        private bool MatchesAnyEntry(string productCode)
        {
            try
            {
                productCode = SelfHolder340.Invoke(SelfHolder0252.Invoke(productCode, StringTable.Resolve(114620), ""));
                string response = default(string);
                LicenseDataReader.Read(license, StringTable.Resolve(114583), StringTable.Resolve(114580), 0, ref response);

                if (!LicenseKeyValidator.IsNullOrEmpty(response))
                {
                    var pcs = SelfHolder537.Invoke(response, new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    var count = 0;
                    while (count < pcs.Count())
                    {
                        if (SelfHolder542.Invoke(pcs[count], productCode, true) == 0)
                            return true;
                        count++;
                    }

                }
                return false;
            }
            catch
            {
                return false;
            }

        }

    }
}

#pragma warning restore 1591

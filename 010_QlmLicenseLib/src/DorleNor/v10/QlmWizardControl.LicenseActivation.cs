/*
 * Runs the license activation and key-loading steps of a wizard control, and copies values between
 * objects by reflection. ActivateLicense picks one of three server calls by activation method and
 * parses the response into a license-info object. It validates the result, updates every wizard
 * page with the outcome, and calls CompleteActivation only on success. LoadKeys fills the pages
 * from supplied or stored keys and validates the chosen key; for cloud licenses it also resets the
 * license on the server and records a status code if that fails. UpdatePageText is the shared path
 * that writes one key text into the online, offline and deactivation pages, and ApplyProxySettings
 * loads proxy settings from an encrypted file into both the control's fields and the license
 * object.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        /// <summary>
        /// Perform activation of license
        /// </summary>
        /// <param name="activationMethod">Method to be used to perform activation</param>
        /// <param name="email">Email or computer key</param>
        /// <param name="username">User Account Username</param>
        /// <param name="password">User Account Password</param>
        private bool ActivateLicense(QlmLicenseLib.EActivationMethod activationMethod, string email, string username, System.Security.SecureString password)
        {
            // isSuccessful becomes true only at the end of the activated branch, so a parse
            // failure, a failed validation or an exception all return false.
            bool isSuccessful = false;
            // PostActivation fills these three through ref parameters, and together they decide
            // whether its failure is shown to the user.
            bool skipErrorReport = false;
            bool errorHandled = false;
            string postActivationError = null;

            // The hardware ID is derived from the current activationKey field before any server
            // call. The same value is sent to the server and later passed to ValidateActivation,
            // so both checks use one identifier.
            string hardwareID = GetComputerIdentifier(activationKey);

            string response = string.Empty;

            try
            {
                // The finally block restores the default cursor, so it resets even when a server
                // call throws.
                Cursor.Current = Cursors.WaitCursor;

                PrepareActivation();

                // The typed key is trimmed here, but only the trial-key branch sends it. After a
                // successful parse it is replaced by the key the server returns.
                string filteredActivationKey = onlineActivationPage.emailTextBox.Text.Trim();

                if (string.IsNullOrEmpty(email))
                {
                    if (QlmShowUserRegistrationPage == true)
                        email = registerUserPage.passwordBox.Text.Trim(); // the built (012's) page's e-mail box, as 012's wizard reads it
                }

                // isFirstActivate tells the server whether to count this activation. It is true
                // with Always, true only for non-cloud licenses with NonCloudLicenses, and false
                // for any other setting.
                bool isFirstActivate = false;

                if (QlmIncrementActivationCount == QlmLicenseLib.EIncrementActivationCount.Always)
                {
                    isFirstActivate = true;
                }
                else if (QlmIncrementActivationCount == QlmLicenseLib.EIncrementActivationCount.NonCloudLicenses)
                {
                    isFirstActivate = !IsCloudLicense;
                }

                QlmLicenseLib.ILicenseInfo licenseInfo;
                string message;

                // In each branch, an identifier (email, username or key) that already has a
                // positive reference count forces isFirstActivate to false, so it is not counted
                // again.
                if (activationMethod == QlmLicenseLib.EActivationMethod.AuthorizationCode)
                {
                    if (referenceCount.GetReferenceCount(email) > 0)
                        isFirstActivate = false;

                    QlmLicenseLib.QlmLicense.ActivateWithAuthorizationCode(license, QlmWebServiceUrl, licenseKey, hardwareID, ComputerName, license.Version, QlmUserData, string.Empty, email, isFirstActivate, ref response);
                }
                else if (activationMethod == QlmLicenseLib.EActivationMethod.BasicAuthentication)
                {
                    if (referenceCount.GetReferenceCount(username) > 0)
                        isFirstActivate = false;

                    // The password is turned into a plain string only for this call. This branch
                    // passes webServiceUrl, Environment.MachineName and QlmVersion, where the
                    // other two branches pass QlmWebServiceUrl, ComputerName and license.Version.
                    QlmLicenseLib.QlmLicense.ActivateWithUserAccount(
                        license, webServiceUrl, username, QlmLicenseLib.IsLangResource.SecureStringToString(password), hardwareID,
                        Environment.MachineName, QlmVersion, QlmUserData,
                        string.Empty, isFirstActivate, ref response);
                }
                else
                {
                    if (referenceCount.GetReferenceCount(filteredActivationKey) > 0)
                        isFirstActivate = false;

                    // Trial-key activation reports the computer type: PC by default, Mac when
                    // QlmLicenseLib.General.IsMacOS is true.
                    QlmAspService.EComputerType computerType = QlmAspService.EComputerType.PC;
                    if (QlmLicenseLib.General.IsMacOS)
                        computerType = QlmAspService.EComputerType.Mac;

                    QlmLicenseLib.QlmLicense.ActivateWithTrialKey(
                            license, QlmWebServiceUrl, filteredActivationKey, email, hardwareID,
                            ComputerName, license.Version, QlmUserData,
                            string.Empty, computerType, true, isFirstActivate, QlmEnforcedProductProperties, ref response);
                }

                // Each branch leaves its server result in response, and the parsing below is
                // shared by all three.
                licenseInfo = QlmLicenseLib.QlmLicense.CreateLicenseInfoInterface();
                message = string.Empty;

                if (license.ParseResults(response, ref licenseInfo, ref message) == true)
                {
                    // From here the key returned by the server replaces the typed one, so the
                    // pages, the validation and the reference count all use the server's key.
                    filteredActivationKey = licenseInfo.ActivationKey.Trim();

                    // With QlmShowCustomerEmailInsteadOfActivationKey set, the pages show the
                    // email or username used to sign in instead of the key. Trial-key activation
                    // always shows the key.
                    if (activationMethod == QlmLicenseLib.EActivationMethod.AuthorizationCode && QlmShowCustomerEmailInsteadOfActivationKey)
                        UpdatePageText(email);
                    else if (activationMethod == QlmLicenseLib.EActivationMethod.BasicAuthentication && QlmShowCustomerEmailInsteadOfActivationKey)
                        UpdatePageText(username);
                    else
                        UpdatePageText(filteredActivationKey);

                    // ValidateActivation checks the returned activation key and computer key
                    // against the same hardwareID, and its result, not the parse result, decides
                    // success. The status is read right after so the branches below can use it.
                    activated = license.ValidateActivation(filteredActivationKey, licenseInfo.ComputerKey, hardwareID, ref message);
                    licenseStatus = (int)license.GetStatus();

                    // The reference count for the server's key is raised whether or not validation
                    // succeeded.
                    referenceCount.IncreaseReferenceCount(filteredActivationKey);

                    if (activated == true)
                    {
                        OnActivationSucceeded();

                        // The trial message replaces the standard success text only when the
                        // status has the EKeyDemo flag and QlmMessageTrial is not empty.
                        bool isDemo = HasLicenseStatus((MelleVio.ELicenseStatus)licenseStatus, MelleVio.ELicenseStatus.EKeyDemo);
                        string resultMessage = string.Empty;
                        if (isDemo && !string.IsNullOrEmpty(QlmMessageTrial))
                            resultMessage = QlmMessageTrial;
                        else
                            resultMessage = string.Format(StringResources.GetString(117040), Properties.Resources.ActivationSucceeded, message);

                        ShowActivationMessage(resultMessage, true);
                        welcomePage.subtitleLabel.Text = string.Format(Properties.Resources.ActivationSucceeded);
                        SetResultImages(QlmResultSuccessImage48, true);
                        SetResultColor(SuccessColor, true);
                        UpdateNavigationButtons();
                        SetLicenseStatus((MelleVio.ELicenseStatus)licenseStatus);
                        CleanupLicense(license);
                        // The computer key from the server is shown on the offline page, and the
                        // trimmed key is written back into licenseInfo before PostActivation reads
                        // it.
                        offlineActivationPage.serialTextBox.Text = licenseInfo.ComputerKey;
                        licenseInfo.ActivationKey = filteredActivationKey;

                        // A false result from PostActivation does not undo the activation; at most
                        // it shows a message box. The box appears when skipErrorReport is false,
                        // or when the error was not handled and license.ReportPostActivationErrors
                        // is true. An empty error text falls back to the PostActivationFailed
                        // resource.
                        if (license.PostActivation(licenseInfo.ActivationKey, licenseInfo.ComputerKey, email, ref skipErrorReport, ref errorHandled, ref postActivationError) == false)
                        {
                            if (!skipErrorReport || (!errorHandled && license.ReportPostActivationErrors))
                            {
                                if (string.IsNullOrEmpty(postActivationError))
                                    postActivationError = Properties.Resources.PostActivationFailed;

                                MessageBox.Show(this, postActivationError, Properties.Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }

                        // The keys are saved into the control's fields only after post-activation
                        // has run. CompleteActivation is called last, once all pages are updated.
                        activationKey = licenseInfo.ActivationKey;
                        computerKey = licenseInfo.ComputerKey;
                        isDeactivating = false;
                        CompleteActivation();

                        isSuccessful = true;
                    }
                    else
                    {
                        string failureMessage = string.Format(StringResources.GetString(117040), Properties.Resources.ActivationFailed, message);
                        ShowActivationMessage(failureMessage, true);
                        SetResultImages(QlmResultErrorImage48, true);
                        SetResultColor(FailureColor, true);
                    }
                }
                else
                {
                    // An unparsable response sets a fixed status code and also calls
                    // SetButtonState(false), which the validation-failure branch does not do.
                    licenseStatus = 1024;

                    string failureMessage = string.Format(StringResources.GetString(117040), Properties.Resources.ActivationFailed, message);
                    ShowActivationMessage(failureMessage, true);
                    SetResultImages(QlmResultErrorImage48, true);
                    SetResultColor(FailureColor, true);

                    SetButtonState(false);
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from a server call, sets a fixed status code and
                // shows the exception text with the ActivationFailed resource; the method then
                // returns false.
                licenseStatus = 8;

                string errorMessage = string.Format(StringResources.GetString(117040), Properties.Resources.ActivationFailed, e.Message);
                ShowActivationMessage(errorMessage, true);
                SetResultImages(QlmResultErrorImage48, true);
                SetResultColor(FailureColor, true);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return isSuccessful;
        }

        /// <summary>
        /// Load activation key
        /// </summary>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerKey">Computer Key</param>
        /// <param name="email">Email</param>
        protected virtual void LoadKeys(string activationKey, string computerKey, string email)
        {
            // Before the license is initialized, or in design mode, only the demo status is shown
            // and no page or key is touched.
            if (!IsLicenseInitialized || QlmDesignMode)
            {
                SetLicenseStatus(MelleVio.ELicenseStatus.EKeyDemo);
                return;
            }

            // The key to show and validate is chosen in this order: the email (when the email
            // display option is on), with the activationKey argument as the key; then the
            // activationKey argument; then StoredActivationKey. For example, an empty
            // activationKey with a stored key "ABC" shows FormatKey("ABC") and sets usedStoredKey,
            // so the key is stored again once it validates.
            bool usedStoredKey = false;
            string licenseAuthorizationCode = StoredActivationKey;
            bool isActivationKey = true;

            if (!string.IsNullOrEmpty(email) && QlmShowCustomerEmailInsteadOfActivationKey)
            {
                UpdatePageText(email);
                licenseAuthorizationCode = activationKey;
            }
            else if (!string.IsNullOrEmpty(activationKey))
            {
                UpdatePageText(FormatKey(activationKey));
                licenseAuthorizationCode = activationKey;
            }
            else if (!string.IsNullOrEmpty(licenseAuthorizationCode))
            {
                usedStoredKey = true;
                UpdatePageText(FormatKey(licenseAuthorizationCode));
            }
            else
            {
                // With no key from any source, the pages are cleared and activated is reset.
                UpdatePageText(string.Empty);
                activated = false;
            }

            // A supplied computer key takes precedence for validation. It replaces
            // licenseAuthorizationCode and clears isActivationKey, so ValidateLicenseKey checks it
            // as a computer key. The deactivation search box is filled only while
            // IsDeactivationKeyLocked is false.
            if (!string.IsNullOrEmpty(computerKey))
            {
                string formattedComputerKey = FormatKey(computerKey);
                offlineActivationPage.serialTextBox.Text = formattedComputerKey;
                if (!IsDeactivationKeyLocked)
                    deactivationPage.searchBox.Text = formattedComputerKey;

                licenseAuthorizationCode = computerKey;
                isActivationKey = false;
            }
            else
            {
                offlineActivationPage.serialTextBox.Text = string.Empty;
            }

            offlineActivationPage.statusBox.Text = GetComputerIdentifier(computerKey);

            QlmButton btn = SecondaryButton;
            // The secondary button is visible only when a buy-now URL or a buy-now handler exists.
            btn.Visible = !string.IsNullOrEmpty(QlmBuyNowUrl) || buyNowHandler != null;

            bool isKeyValid = true;
            string alternateErrorMessage = string.Empty;
            bool isAlreadyActivated = false;

            if (string.IsNullOrEmpty(licenseAuthorizationCode) == false)
            {
                if (ValidateLicenseKey(licenseAuthorizationCode, isActivationKey, true, true, ref isKeyValid, ref alternateErrorMessage, ref isAlreadyActivated))
                {
                    // A stored key that validates is stored again through license.StoreKeys with
                    // an empty computer key.
                    if (usedStoredKey)
                        license.StoreKeys(licenseAuthorizationCode, string.Empty);

                    // Going back is allowed unless a deactivation is in progress, and a failed
                    // cloud reset below turns it off.
                    canGoBack = !isDeactivating;

                    //is the current license key a cloud license key?
                    if (license.IsCloudLicense)
                    {
                        string errorMessage = string.Empty;
                        QlmLicenseLib.ILicenseInfo li = QlmLicenseLib.QlmLicense.CreateLicenseInfoInterface();
                        QlmLicenseLib.EServerErrorCode sec = QlmLicenseLib.EServerErrorCode.NoError;

                        // Cloud licenses are reset with the activationKey and computerKey
                        // arguments, not licenseAuthorizationCode. On failure the server error
                        // code sets licenseStatus: separate fixed codes for revoked and expired,
                        // and one shared code for illegal and every other error. The activation is
                        // then reset and the error shown in the key text.
                        if (!QlmLicenseLib.QlmLicense.ResetCloudLicense(license, string.Empty, activationKey, computerKey, GetComputerIdentifier(computerKey), Environment.MachineName, false, ref li, ref sec, ref errorMessage))
                        {
                            if (sec == QlmLicenseLib.EServerErrorCode.License_Revoked)
                                licenseStatus = 2048;
                            else if (sec == QlmLicenseLib.EServerErrorCode.License_Expired)
                                licenseStatus = 68;
                            else if (sec == QlmLicenseLib.EServerErrorCode.License_Illegal)
                                licenseStatus = 8;
                            else
                                licenseStatus = 8;

                            canGoBack = false;
                            ResetActivation();
                            ResetKeyText(errorMessage);
                        }

                        // The license model from the server is copied only when it is not the
                        // enum's default value, and this happens even if the reset failed.
                        if (li.LicenseModel != default(QlmAspService.ELicenseModel))
                        {
                            licenseModel = li.LicenseModel;
                        }
                    }
                }
            }
            else
            {
                // When there is no key to validate, the activation state is reset and the key text
                // is cleared with an empty message.
                ResetActivation();
                ResetKeyText(string.Empty);
            }

            // The computer identifier is written again after validation and any cloud reset, just
            // before RefreshWizard redraws the wizard.
            offlineActivationPage.statusBox.Text = GetComputerIdentifier(computerKey);
            RefreshWizard();
        }

        /// <summary>
        /// Reads the proxy file, named by a string resource, from license.DataFolder. It decrypts
        /// the text with the current Windows user name and encryptionKey, then splits it on ';'.
        /// Any exception, such as a missing file or a bad bool, is swallowed; settings assigned
        /// before the failure stay set and the rest keep their previous values.
        /// </summary>
        private void ApplyProxySettings()
        {
            try
            {
                if (license == null)
                    return;

                string strProxySettings = File.ReadAllText(string.Concat(license.DataFolder, StringResources.GetString(117449)));
                if (strProxySettings.Length > 0)
                {
                    strProxySettings = EncryptUtils.Decrypt(strProxySettings, WindowsIdentity.GetCurrent().Name, encryptionKey);

                    string[] proxySettings = strProxySettings.Split(new char[] { ';' }, StringSplitOptions.None);
                    // For example, "true;user;dom;pwd" sets only the enabled flag, user, domain
                    // and password. Appending ";host;8080" makes six fields and also sets host and
                    // port, while five or seven fields set only the basic four.
                    if (proxySettings.Length >= 4)
                    {
                        proxyEnabled = bool.Parse(proxySettings[0]);
                        proxyUser = proxySettings[1];
                        proxyDomain = proxySettings[2];
                        proxyPwd = QlmLicenseLib.IsLangResource.StringToSecureString(proxySettings[3]);
                        license.ProxyUser = proxyUser;
                        license.ProxyDomain = proxyDomain;
                        license.ProxyPassword = proxySettings[3];
                        license.UseProxyServer = proxyEnabled;

                        if (proxySettings.Length == 6)
                        {
                            try
                            {
                                license.UseProxyHost = true;
                                useProxyHost = true;

                                license.ProxyHost = proxySettings[4];
                                proxyHost = proxySettings[4];

                                // The port is parsed as a base-10 integer after trimming. A
                                // failure here is caught locally, so the basic settings already
                                // applied are kept.
                                int port = Convert.ToInt32(proxySettings[5].Trim(), 10);
                                license.ProxyPort = port;
                                proxyPort = port;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies each readable public property of source to the same-named property of
        /// destination. A target is written only if it is writable, its setter is public and not
        /// static, its type accepts the source type and is serializable, and its name is not one of
        /// six excluded resource names. A name containing one resource string is skipped unless it
        /// also contains another. Each copied or skipped name is written to the console, and a null
        /// source or destination throws.
        /// </summary>
        private void CopyPropertyValues(object source, object destination)
        {
            if (source == null || destination == null)
                throw new Exception(StringResources.GetString(117254));
            // Getting the Types of the objects
            Type typeDest = destination.GetType();

            PropertyInfo[] sourceProperties = source.GetType().GetProperties();
            for (int i = 0; i < sourceProperties.Length; i++)
            {
                PropertyInfo srcProp = sourceProperties[i];
                if (!srcProp.CanRead)
                    continue;

                PropertyInfo targetProperty = typeDest.GetProperty(srcProp.Name);
                if (targetProperty != null
                    && targetProperty.CanWrite
                    && (targetProperty.GetSetMethod(true) == null || targetProperty.GetSetMethod(true).IsPublic)
                    && (targetProperty.GetSetMethod().Attributes & MethodAttributes.Static) == 0
                    && targetProperty.PropertyType.IsAssignableFrom(srcProp.PropertyType)
                    && targetProperty.PropertyType.IsSerializable
                    && targetProperty.Name != StringResources.GetString(116171)
                    && targetProperty.Name != StringResources.GetString(116217)
                    && targetProperty.Name != StringResources.GetString(116202)
                    && targetProperty.Name != StringResources.GetString(116120)
                    && targetProperty.Name != StringResources.GetString(116098)
                    && targetProperty.Name != StringResources.GetString(116147))
                {
                    if (!targetProperty.Name.Contains(StringResources.GetString(116135))
                        || targetProperty.Name.Contains(StringResources.GetString(116059)))
                    {
                        Console.WriteLine(string.Format(StringResources.GetString(116048), targetProperty.Name));
                        targetProperty.SetValue(destination, srcProp.GetValue(source, null), null);
                    }
                    else
                    {
                        Console.WriteLine(string.Format(StringResources.GetString(116052), targetProperty.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Reads every public and non-public instance field that type returns from wizardControl
        /// and writes it into controlToCopyFrom, printing each field name first. Values are
        /// assigned as they are, so reference-type fields end up shared by both controls.
        /// </summary>
        private static void CopyFieldValues(Type type, QlmWizardControl wizardControl, QlmWizardControl controlToCopyFrom)
        {
            FieldInfo[] fields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < fields.Length; i++)
            {
                Console.WriteLine(fields[i].Name);
                fields[i].SetValue(controlToCopyFrom, fields[i].GetValue(wizardControl));
            }
        }

        /// <summary>
        /// Setting this to true also forces the demo status; setting it to false leaves the status
        /// unchanged. It is hidden from the property grid and from designer serialization.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool QlmDesignMode
        {
            get
            {
                return designMode;
            }
            set
            {
                designMode = value;
                if (designMode)
                    SetLicenseStatus(MelleVio.ELicenseStatus.EKeyDemo);
            }
        }

        /// <summary>
        /// Writes one text into the key fields of the online, offline and deactivation pages while
        /// layout is suspended, so they change in a single layout pass. Each call also re-enables
        /// or disables the online box from IsKeyReadOnly.
        /// </summary>
        private void UpdatePageText(string text)
        {
            SuspendLayout();

            onlineActivationPage.emailTextBox.Enabled = !IsKeyReadOnly;
            onlineActivationPage.emailTextBox.Text = text;
            offlineActivationPage.handledKeyText = text;
            offlineActivationPage.keyTextBox.Text = text;
            deactivationPage.searchBox.Text = text;

            ResumeLayout();
        }

        /// <summary>
        /// Clears the activation, details and status texts and refreshes the navigation buttons. It
        /// clears the floating-license message label only when that label exists, and ends with
        /// SetButtonState(false).
        /// </summary>
        private void ResetPages()
        {
            ShowActivationMessage(string.Empty, true);
            SetDetailsText(string.Empty, true);
            SetStatusText(string.Empty, true);
            UpdateNavigationButtons();

            if (floatingLicensePage.messageLabel != null)
                floatingLicensePage.messageLabel.Text = string.Empty;

            SetButtonState(false);
        }
    }
}

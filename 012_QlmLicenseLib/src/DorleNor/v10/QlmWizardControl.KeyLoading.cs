/*
 * Activates licenses through the wizard and loads supplied or stored keys into it, moving the
 * wizard between pages based on the outcome. ActivateLicense picks one of three license update
 * calls by activation method and reads the result back with GetLicenseInfoEx. It then registers
 * the returned key, and either shows the success page and stores the keys or shows the failure
 * page. LoadKeys chooses which key to apply, fills the offline and deactivation pages, validates
 * that key locally and optionally checks it on the server. LoadProxySettings feeds stored proxy
 * settings into the license object before activation, and CopyProperties and CopyFields copy state
 * between objects by reflection.
 */
namespace DorleNor.v10
{
    using System;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Net;
    using System.Reflection;
    using System.Xml.Serialization;
    using QlmLicenseLib;

    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        #region Properties
        /// <summary>
        /// Hidden from designer serialization and the property grid. Setting it to true also forces
        /// ActivationState to EKeyDemo, while setting it to false leaves ActivationState as it was.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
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
                    ActivationState = QlmLicenseLib.ELicenseStatus.EKeyDemo;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Returns true only when RegisterKey succeeds. Every other path, including a thrown
        /// exception, shows the failure page and returns false. The wait cursor is restored in the
        /// finally block whatever happens.
        /// </summary>
        bool ActivateLicense(QlmLicenseLib.EActivationMethod activationMethod, string email, string username, System.Security.SecureString pwd)
        {
            bool result = false;
            // A local copy of the address field, so every call in this activation uses the same
            // value.
            string address = this.address;
            string errorMsg = string.Empty;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Proxy settings are pushed into the license object before any server call so the
                // update request can use them.
                this.LoadProxySettings();
                string tempKey = this.onlineActivationPage.emailBox.Text.Trim();
                // When no email is passed and UseRegisteredUser is set, the value is taken from
                // the registration page's passwordBox field.
                if (string.IsNullOrEmpty(email))
                {
                    if (this.UseRegisteredUser)
                    {
                        email = this.registerUserPage.passwordBox.Text.Trim();
                    }
                }
                // Always forces an increment, NonCloudLicenses forces it only when IsCloudLicense
                // returns false, and any other setting leaves it off. Each branch below turns it
                // back off when the reference counter already holds the identifying value.
                bool forceActivationIncrement = false;
                if (this.IncrementActivationCount == QlmLicenseLib.EIncrementActivationCount.Always)
                {
                    forceActivationIncrement = true;
                }
                else if (this.IncrementActivationCount == QlmLicenseLib.EIncrementActivationCount.NonCloudLicenses)
                {
                    forceActivationIncrement = !IsCloudLicense();
                }

                if (activationMethod == QlmLicenseLib.EActivationMethod.AuthorizationCode)
                {
                    // A nonzero count for this email means it was already counted by a previous
                    // activation, so no forced increment is requested.
                    if (referenceCount.AuthorizationCodeCount(email) > 0)
                        forceActivationIncrement = false;

                    license.UpdateKeyEx(this.productCode, this.activationResult, address, this.ProductVersion,
                        license.FileVersion, this.computerName, string.Empty, email, forceActivationIncrement, ref errorMsg);
                }
                else if (activationMethod == QlmLicenseLib.EActivationMethod.BasicAuthentication)
                {
                    if (referenceCount.AuthorizationCodeCount(username) > 0)
                        forceActivationIncrement = false;

                    // The SecureString password becomes plain text through NetworkCredential only
                    // at this call.
                    license.UpdateKeyEx2(this.webServiceUrl, username, new NetworkCredential(string.Empty, pwd).Password,
                        address, QlmLicenseLib.QlmLicense.FileVersion(), this.userData, this.computerName, string.Empty, forceActivationIncrement, ref errorMsg);
                }
                else
                {
                    if (referenceCount.AuthorizationCodeCount(tempKey) > 0)
                        forceActivationIncrement = false;

                    // The device type is reported as Tablet or Desktop, based on the detected
                    // device info.
                    QlmLicenseLib.EComputerType computerType = (Functions.IsTabletDevice(Functions.GetDeviceInfo())) ? QlmLicenseLib.EComputerType.Tablet : QlmLicenseLib.EComputerType.Desktop;
                    license.UpdateTrialEx(this.productCode, tempKey, email, address, this.ProductVersion, license.FileVersion, this.computerName, string.Empty,
                        computerType, true, forceActivationIncrement, this.IsOfflineActivation, ref errorMsg);
                }

                QlmLicenseLib.ILicenseInfo li = QlmLicenseLib.QlmLicense.CreateLicenseInfo();
                string jsonString = string.Empty;
                // Receives the errorMsg filled by whichever update call ran. A false return goes
                // to the failure branch, which also disables the Activate button.
                if (license.GetLicenseInfoEx(errorMsg, ref li, ref jsonString))
                {
                    // From here on, tempKey holds the activation key returned in li rather than
                    // the text read from the online page.
                    tempKey = li.ActivationKey.Trim();
                    if (activationMethod == QlmLicenseLib.EActivationMethod.AuthorizationCode)
                    {
                        // With computerLink set, the license keys are taken from the email (or the
                        // username below) instead of the returned activation key.
                        if (this.computerLink)
                        {
                            this.SetLicenseKeys(email);
                        }
                        else
                        {
                            this.SetLicenseKeys(tempKey);
                        }
                    }
                    else if (activationMethod == QlmLicenseLib.EActivationMethod.BasicAuthentication)
                    {
                        if (this.computerLink)
                        {
                            this.SetLicenseKeys(username);
                        }
                        else
                        {
                            this.SetLicenseKeys(tempKey);
                        }
                    }
                    else
                    {
                        this.SetLicenseKeys(tempKey);
                    }

                    // RegisterKey decides success. The status and the reference count are updated
                    // either way, so retrying the same key will not force another increment.
                    this.activationSucceeded = this.license.RegisterKey(tempKey, li.ComputerKey, address, ref jsonString);
                    this.licenseStatus = (int)this.license.Status;
                    this.referenceCount.Increment(tempKey);
                    if (this.activationSucceeded)
                    {
                        this.wizardOnNewActivationPageShow();
                        bool isDemo = this.HasStatusFlag((QlmLicenseLib.ELicenseStatus)this.licenseStatus, QlmLicenseLib.ELicenseStatus.EKeyDemo);
                        string statusString = string.Empty;
                        // For a demo license with custom actvStatus text, that text replaces the
                        // default message; otherwise the prefix, success message and server JSON
                        // are joined.
                        if (isDemo && !string.IsNullOrEmpty(this.actvStatus))
                        {
                            statusString = this.actvStatus;
                        }
                        else
                        {
                            statusString = StringTable.Resolve(20795) + Functions.ActivationSuccessMessage + jsonString;
                        }
                        this.SetRegistrationStatus(statusString, true);

                        this.welcomePage.labelSection2.Text = string.Format(Functions.ActivationSuccessMessage);
                        this.NavigateToPage(this.SuccessPage, true);
                        this.SetButtonState(this.SuccessButtonState, true);
                        this.UpdateLicenseInfo();
                        this.ActivationState = (QlmLicenseLib.ELicenseStatus)this.licenseStatus;
                        this.ShowLicenseProperties(this.license);
                        this.offlineActivationPage.SecondaryTextBox.Text = li.ComputerKey;
                        li.ActivationKey = tempKey;

                        bool storeSkipped = false;
                        bool storeHandled = false;
                        string storeError = null;
                        // A failed store does not undo the activation. The error box is suppressed
                        // only when the store was skipped and it was either handled or
                        // ReportErrors is off. A default message is used when no error text came
                        // back.
                        if (!this.license.StoreKeysEx(li.ActivationKey, li.ComputerKey, email, ref storeSkipped, ref storeHandled, ref storeError))
                        {
                            if (!storeSkipped || (!storeHandled && this.license.ReportErrors))
                            {
                                if (string.IsNullOrEmpty(storeError))
                                    storeError = Functions.StoreKeysErrorMessage;
                                MessageBox.Show(this, storeError, Functions.MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                        // The cached key fields are refreshed before the activation page is shown
                        // again.
                        this.activationKey = li.ActivationKey;
                        this.computerKey = li.ComputerKey;

                        this.isInitialized = false;
                        this.wizardOnActivationPageShow();
                        result = true;
                    }
                    else
                    {
                        string statusString = StringTable.Resolve(20795) + Functions.ActivationFailedMessage + jsonString;
                        SetRegistrationStatus(statusString, true);
                        NavigateToPage(this.FailurePage, true);
                        SetButtonState(this.FailureButtonState, true);
                    }
                }
                else
                {
                    this.licenseStatus = 1024;
                    string statusString = string.Empty;
                    statusString = StringTable.Resolve(20795) + Functions.ActivationFailedMessage + jsonString;
                    SetRegistrationStatus(statusString, true);
                    NavigateToPage(this.FailurePage, true);
                    SetButtonState(this.FailureButtonState, true);
                    this.EnableActivateButton(false);
                }
            }
            catch (Exception ex)
            {
                this.licenseStatus = 8;

                SetRegistrationStatus(StringTable.Resolve(20795) + Functions.ActivationFailedMessage + ex.Message, true);
                NavigateToPage(this.FailurePage, true);
                SetButtonState(this.FailureButtonState, true);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return result;
        }

        /// <summary>
        /// Design mode or a closing control returns at once in demo state, without reading or
        /// applying any key.
        /// </summary>
        protected virtual void LoadKeys(string activationKey, string computerKey, string email)
        {
            if (this.QlmDesignMode || this.IsClosing)
            {
                this.ActivationState = QlmLicenseLib.ELicenseStatus.EKeyDemo;
                return;
            }

            bool storedKeyUsed = false;
            string ak = this.ReadActivationKey();
            bool isActivationKey = true;

            // Key priority is: the email when computerLink is set, then the passed activationKey
            // (decrypted), then the stored key from ReadActivationKey. With none of these, the
            // keys are cleared and activationSucceeded is reset.
            if (!string.IsNullOrEmpty(email) && this.computerLink)
            {
                this.SetLicenseKeys(email);
                ak = activationKey;
            }
            else if (!string.IsNullOrEmpty(activationKey))
            {
                this.SetLicenseKeys(this.DecryptKey(activationKey));
                ak = activationKey;
            }
            else if (!string.IsNullOrEmpty(ak))
            {
                // Marks the key as coming from storage, so it is written back with StoreKeys once
                // it validates.
                storedKeyUsed = true;
                this.SetLicenseKeys(this.DecryptKey(ak));
            }
            else
            {
                this.SetLicenseKeys(string.Empty);
                this.activationSucceeded = false;
            }

            // A nonempty computer key replaces the activation key as the value to validate, with
            // isActivationKey false. Its decrypted form fills the offline page and, unless
            // HideDeactivationKey is set, the deactivation page.
            if (!string.IsNullOrEmpty(computerKey))
            {
                string decryptedComputerKey = this.DecryptKey(computerKey);
                this.offlineActivationPage.SecondaryTextBox.Text = decryptedComputerKey;
                if (!this.HideDeactivationKey)
                {
                    this.deactivationPage.messageBox.Text = decryptedComputerKey;
                }

                ak = computerKey;
                isActivationKey = false;
            }
            else
            {
                this.offlineActivationPage.SecondaryTextBox.Text = string.Empty;
            }

            this.offlineActivationPage.ResultTextBox.Text = this.VisibleComputerKey(computerKey);
            // Buy Now is enabled when either a URL or a handler is present.
            this.buyNowButton.Enabled = !string.IsNullOrEmpty(this.BuyNowUrl) || this.buyNowHandler != null;

            bool needsUpdate = true;
            string validationMessage = string.Empty;
            bool keysChanged = false;
            // With no key chosen at all, validation is skipped and only the icon and sub-status
            // are reset.
            if (!string.IsNullOrEmpty(ak))
            {
                // The server check and the write-back of a stored key happen only when
                // ValidateKeys returns true.
                if (this.ValidateKeys(ak, isActivationKey, true, true, ref needsUpdate, ref validationMessage, ref keysChanged))
                {
                    if (storedKeyUsed)
                    {
                        this.license.StoreKeys(ak, string.Empty);
                    }

                    // canClose is true only while the control is not yet initialized. A failed
                    // server check below forces it to false.
                    this.canClose = !this.isInitialized;
                    if (this.license.ValidateOnServer)
                    {
                        string jsonString = string.Empty;
                        QlmLicenseLib.ILicenseInfo li = QlmLicenseLib.QlmLicense.CreateLicenseInfo();
                        QlmLicenseLib.EServerErrorCode errorCode = QlmLicenseLib.EServerErrorCode.NoError;
                        // On a server failure the error code maps to licenseStatus: revoked gives
                        // 2048, expired gives 68, and illegal or any other code gives 8.
                        if (!this.license.GetLicenseInfoByComputerKey(string.Empty, activationKey, computerKey, this.VisibleComputerKey(computerKey), QlmLicenseLib.QlmLicense.FileVersion(), false, ref li, ref errorCode, ref jsonString))
                        {
                            if ((errorCode == EServerErrorCode.License_Revoked))
                                this.licenseStatus = 2048;
                            else
                                if ((errorCode == EServerErrorCode.License_Expired))
                                this.licenseStatus = 68;
                            else
                                if ((errorCode == EServerErrorCode.License_Illegal))
                                this.licenseStatus = 8;
                            else
                                this.licenseStatus = 8;

                            this.canClose = false;
                            this.UpdateLicenseIcon();
                            this.SetLicenseSubStatus(jsonString);
                        }

                        // A nonzero license model in li overrides the local licenseModel, even
                        // when the server call returned false.
                        if (li.LicenseModel != 0)
                            this.licenseModel = li.LicenseModel;
                    }
                }
            }
            else
            {
                this.UpdateLicenseIcon();
                this.SetLicenseSubStatus(string.Empty);
            }

            // The result box is refreshed again after validation, then UpdateControls brings the
            // rest of the wizard in line.
            this.offlineActivationPage.ResultTextBox.Text = this.VisibleComputerKey(computerKey);
            this.UpdateControls();
        }

        /// <summary>
        /// Does nothing without a license object or a stored proxy entry. The entry is decrypted
        /// and split on ';' into enabled flag, user, domain and password, optionally followed by
        /// host and port. Any exception is swallowed, so a malformed entry can leave the settings
        /// partly applied.
        /// </summary>
        void LoadProxySettings()
        {
            string[] proxyInfo;
            char[] delimitor;
            try
            {
                if (license == null) return;

                string proxyAddress = ProxySettings.Read(license.RegistryPath + StringTable.Resolve(21388));
                if (String.IsNullOrEmpty(proxyAddress)) return;

                proxyAddress = ProxySettings.Decrypt(proxyAddress, ProxySettings.GetKey(ProxySettings.KeySeed), this.ProxyKey);

                delimitor = new char[1] { ';' };

                proxyInfo = proxyAddress.Split(delimitor, System.StringSplitOptions.None);
                // Fewer than four parts leaves every proxy setting as it was.
                if (proxyInfo.Length < 4) return;

                this.proxyEnabled = bool.Parse(proxyInfo[0]);
                this.proxyUser = proxyInfo[1];
                this.proxyDomain = proxyInfo[2];
                this.proxyPwd = SecureStringConverter.ToSecureString(proxyInfo[3]);
                license.ProxyUser = this.proxyUser;
                license.ProxyDomain = this.proxyDomain;
                license.ProxyPassword = proxyInfo[3];
                license.ProxyEnabled = this.proxyEnabled;

                // Only exactly six parts set a host and port. Five, or more than six, stop here
                // and leave UseProxyHost untouched.
                if (proxyInfo.Length != 6) return;

                try
                {
                    // UseProxyHost and the host are set before the port is parsed. A non-numeric
                    // port therefore leaves them applied, and the inner catch hides the error. For
                    // example, a sixth part of " 8080" is trimmed and parsed in base 10 as 8080.
                    license.UseProxyHost = this.useProxyHost = true;
                    license.ProxyHost = this.proxyHost = proxyInfo[4];
                    license.ProxyPort = this.proxyPort = Convert.ToInt32(proxyInfo[5].Trim(), 10);
                }
                catch
                {
                }
            }
            catch
            {
                // Don't worry if this fails...trap errors and continue
            }
        }

        /// <summary>
        /// Copies values from readable source properties to destination properties of the same
        /// name, when the types match exactly and are serializable. Throws if either argument is
        /// null.
        /// </summary>
        void CopyProperties(object source, object destination)
        {
            // Check for NULL arguments.
            if ((source == null) || (destination == null))
                throw new Exception(StringTable.Resolve(21171));

            // Get the type of the destination object.
            Type typeDst = destination.GetType();

            // Iterate the Properties of the source instance and
            // copy their values to their destination counterparts.
            System.Reflection.PropertyInfo[] srcProperties = source.GetType().GetProperties();
            for (int i = 0; i < srcProperties.Length; i++)
            {
                if (srcProperties[i].CanRead)
                {
                    // Check if the Property exists in the destination object.
                    PropertyInfo dst = typeDst.GetProperty(srcProperties[i].Name);
                    if (dst != null)
                    {
                        if (dst.CanWrite)
                        {
                            MethodInfo setMethod = dst.GetSetMethod(true);
                            // Skips properties whose setter is private.
                            if (setMethod == null || !setMethod.IsPrivate)
                            {
                                // Skips static setters, so only instance state is copied.
                                if ((dst.SetMethod.Attributes & MethodAttributes.Static) == 0)
                                {
                                    if (dst.PropertyType == srcProperties[i].PropertyType && dst.PropertyType.IsSerializable)
                                    {
                                        string name = dst.Name;
                                        // Six names are excluded outright. Of the rest, only names
                                        // starting with one of two prefixes are copied, and other
                                        // matches are only written to the debug output.
                                        if (name != StringTable.Resolve(21242) && name != StringTable.Resolve(21236) && name != StringTable.Resolve(21211)
                                            && name != StringTable.Resolve(21192) && name != StringTable.Resolve(27958) && name != StringTable.Resolve(27941))
                                        {
                                            if (name.StartsWith(StringTable.Resolve(27907)) || name.StartsWith(StringTable.Resolve(27994)))
                                            {
                                                System.Diagnostics.Debug.WriteLine(StringTable.Resolve(27365) + name);
                                                dst.SetValue(destination, srcProperties[i].GetValue(source, null), null);
                                            }
                                            else
                                            {
                                                System.Diagnostics.Debug.WriteLine(StringTable.Resolve(25906) + name);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }  // for
        }

        /// <summary>
        /// Copies every public and non-public instance field that GetFields returns for target from
        /// source to destination, logging each name to the debug output. Reference-type fields end
        /// up pointing at the same objects in both controls.
        /// </summary>
        static void CopyFields(System.Type target, QlmWizardControl source, QlmWizardControl destination)
        {
            int i;  // counter
            FieldInfo currentField;  // current field.

            // Getting all the fields.
            FieldInfo[] trgFields = target.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

            // Iterating through all the fields and set its values.
            for (i = 0; i < trgFields.Length; i++)
            {
                currentField = trgFields[i];
                System.Diagnostics.Debug.WriteLine(currentField.Name);
                currentField.SetValue(destination, currentField.GetValue(source));
            } // for( i = 0; i < trgFields.Length; i++ ) ...
        }

        /// <summary>
        /// Reloads wizard state first so IsActivated is current. It then writes the same message
        /// into the online email box, the offline key box and the deactivation message box, and
        /// leaves the email box editable only while not activated.
        /// </summary>
        void ShowStatusMessage(string message)
        {
            this.LoadWizardState();
            this.onlineActivationPage.emailBox.Enabled = !this.IsActivated;
            this.onlineActivationPage.emailBox.Text = message;
            this.offlineActivationPage.KeyTextBox.Text = message;
            this.deactivationPage.messageBox.Text = message;
            this.RefreshWizard();
        }
        #endregion
    }
}

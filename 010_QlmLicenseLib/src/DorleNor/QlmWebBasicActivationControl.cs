/*
 * Hosts a license-activation form: the user types a license key or picks an evaluation key, the
 * key is checked locally, and it is activated either online through a web service or offline by
 * typing a computer key. Load runs LoadData, which reads the stored keys, validates them through
 * ValidateLicenseKey, shows the computer ID and restores proxy settings from an encrypted settings
 * string. Activate is the main entry point: it picks the key, requires a computer key when
 * offline, tries local validation, falls back to ActivateOnline when that is allowed, and then
 * raises QlmActivate. State is shared through the inherited baseProps and basePropsUI objects and
 * the inherited activationKey and computerKey fields. The validation paths call
 * LicenseUtils.UpdateBaseProperties before touching baseProps.license.
 */
namespace DorleNor
{
    using QlmLicenseLib;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// Registered for the designer toolbox with an embedded bitmap; the designer-visible properties
    /// below mostly pass straight through to baseProps or basePropsUI via LicenseUtils, so the
    /// control itself caches little.
    /// </summary>
    [ToolboxBitmap(typeof(QlmWebBasicActivationControl), "DorleNor.QlmWebBasicActivationControl.bmp"), ToolboxItem(true)]
    public class QlmWebBasicActivationControl : QlmBaseControl
    {
        /// <summary>
        /// Sentinel compared against the stored status in OnQlmActivate; when the stored status
        /// equals it, the status is read from the license object instead.
        /// </summary>
        private const ELicenseStatus UnknownLicenseStatus = (ELicenseStatus)(-1);

        /// <summary>
        /// Owns the image lists, tooltip and error provider created in InitializeComponent, and
        /// Dispose releases them together.
        /// </summary>
        private IContainer components;
        private ImageList imageList;
        private ToolTip QlmToolTip;
        /// <summary>
        /// Status images are looked up by string key, so the keys set in InitializeComponent must
        /// match the keys used in Activate, ActivateOnline and ValidateLicenseKey.
        /// </summary>
        private ImageList statusImageList;
        private PictureBox activationPictureBox;
        private Label helpLabel;
        private RadioButton trialRadioButton;
        private RadioButton haveKeyRadioButton;
        private Label licenseKeyLabel;
        private Label computerIdLabel;
        private TextBox computerIdTxtBox;
        private TextBox computerKeyTxtBox;
        private PictureBox statusPictureBox;
        private Label licenseStatusValueLabel;
        private PictureBox licenseKeyPictureBox;
        private RadioButton onlineActivationRadioButton;
        private RadioButton offlineActivationRadioButton;
        private TextBox licenseKeyTxtBox;
        private Label computerKeyLabel;
        private GroupBox activationGroupBox;
        private RoundedPanel formPanel;
        private Button activateButton;
        private Button closeButton;
        private Button proxyButton;
        /// <summary>
        /// Marks licenseKeyTxtBox or computerKeyTxtBox with error text during Activate; both marks
        /// are cleared near the start of each activation attempt.
        /// </summary>
        private ErrorProvider errProvider;
        /// <summary>
        /// Holds the status label and status picture; SetPositionForButtons moves it below the
        /// button row after each layout pass.
        /// </summary>
        internal RoundedPanel HeaderPanel;
        /// <summary>
        /// Key images for the picture next to the license key box, looked up by string key like
        /// statusImageList.
        /// </summary>
        private ImageList licenseKeyImageList;

        /// <summary>
        /// Builds the child controls first, then points the shared property object back at this
        /// control.
        /// </summary>
        public QlmWebBasicActivationControl()
        {
            InitializeComponent();
            baseProps.QlmUserControl = this;
        }

        /// <summary>
        /// These four events are raised only through the OnQlm* methods, each of which checks for a
        /// null delegate, so having no subscribers is allowed.
        /// </summary>
        public event QlmCloseHandler QlmClose;
        public event QlmActivateHandler QlmActivate;
        public event QlmEvaluateHandler QlmEvaluate;
        public event QlmOfflineActivationHandler QlmOfflineActivation;

        /// <summary>
        /// Passes sender and e through so the QlmActivate event raised at the end of Activate
        /// carries the same arguments.
        /// </summary>
        private void activateButton_Click(object sender, EventArgs e)
        {
            Activate(sender, e);
        }

        /// <summary>
        /// In design mode a message box is shown instead of loading any license data; at run time
        /// the stored keys are loaded before the text-change handler is added here.
        /// </summary>
        private void QlmWebBasicActivationControl_Load(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                MessageBox.Show(this, LanguageResource.GetQlmText(), StringResources.GetString(68819), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                LoadData(sender, e);
                licenseKeyTxtBox.TextChanged += new EventHandler(licenseKeyTxtBox_TextChanged);
            }
            // Focus cues and button layout are applied in both design and run mode, so the
            // designer shows the same arrangement as run time.
            QlmUtils.HideButtonFocus(activateButton);
            QlmUtils.HideButtonFocus(offlineActivationRadioButton);
            QlmUtils.HideButtonFocus(onlineActivationRadioButton);
            SetPositionForButtons();
        }

        /// <summary>
        /// The online and offline radio buttons share the activation group box, so when offline is
        /// unchecked online is checked; EnableFields therefore gets the online state, and
        /// subscribers get the new offline state on every change.
        /// </summary>
        private void offlineActivationRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            EnableFields(onlineActivationRadioButton.Checked);
            OnQlmOfflineActivation(sender, e);
        }

        /// <summary>
        /// Validates while typing with allowInvalidVersion true and updateStatus false, so only the
        /// key picture and its tooltip change while the status label and status picture are
        /// cleared.
        /// </summary>
        private void licenseKeyTxtBox_TextChanged(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }
            ValidateLicenseKey(licenseKeyTxtBox.Text, true, false);
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            OnQlmClose(sender, e);
        }

        /// <summary>
        /// Passes both panel colors so the proxy dialog can match the gradient of this form.
        /// </summary>
        private void proxyButton_Click(object sender, EventArgs e)
        {
            QlmUtils.ShowProxySettings(this, formPanel.BackColor, formPanel.BackColor2);
        }

        /// <summary>
        /// Chooses the key, checks the offline computer key, tries local generation and validation,
        /// and falls back to ActivateOnline when the verifier allows it in online mode. QlmActivate
        /// is raised after success, failure and exceptions, but the early returns for a missing
        /// key, a missing computer key or a rejected offline key skip it.
        /// </summary>
        public virtual void Activate(object sender, EventArgs e)
        {
            try
            {
                // Refreshes the license object from the current properties before any key or
                // computer ID is read from it.
                LicenseUtils.UpdateBaseProperties(baseProps);
                // The evaluation key is used only when the trial option is both visible and
                // checked; otherwise the typed key is trimmed and used.
                if (trialRadioButton.Visible && trialRadioButton.Checked)
                {
                    activationKey = QlmEvaluationLicenseKey;
                }
                else
                {
                    activationKey = licenseKeyTxtBox.Text.Trim();
                }
                // Clears marks left by an earlier attempt so only the errors of this attempt are
                // shown.
                errProvider.SetError(licenseKeyTxtBox, string.Empty);
                errProvider.SetError(computerKeyTxtBox, string.Empty);

                // An empty key, including an empty evaluation key, stops here with a "key
                // required" message.
                if (string.IsNullOrEmpty(activationKey))
                {
                    licenseStatusValueLabel.Text = LanguageResource.GetLicKeyRequired();
                    statusPictureBox.Image = statusImageList.Images[StringResources.GetString(68632)];
                    QlmToolTip.SetToolTip(licenseKeyPictureBox, LanguageResource.GetLicKeyRequired());
                    return;
                }

                string computerID = LicenseUtils.GetComputerID(baseProps);

                string enteredComputerKey = string.Empty;

                // In online mode the computer key box is emptied, so enteredComputerKey stays
                // empty and the later server check is sent empty text.
                if (onlineActivationRadioButton.Checked)
                {
                    computerKeyTxtBox.Text = string.Empty;
                }
                else
                {
                    enteredComputerKey = computerKeyTxtBox.Text.Trim();
                    // Offline activation cannot continue without a computer key; the error mark
                    // goes on the computer key box.
                    if (string.IsNullOrEmpty(enteredComputerKey))
                    {
                        licenseStatusValueLabel.Text = LanguageResource.GetComputerKeyRequired();
                        statusPictureBox.Image = statusImageList.Images[StringResources.GetString(68632)];
                        errProvider.SetError(computerKeyTxtBox, LanguageResource.GetComputerKeyRequired());
                        return;
                    }
                    // Offline only: the key is first validated with allowInvalidVersion true; if
                    // that fails, the attempt continues only when the license status passes
                    // QlmUtils.IsValid for 64, otherwise the key box is marked and the method
                    // returns.
                    if (!ValidateLicenseKey(activationKey, true, true))
                    {
                        int status = (int)LicenseStatusReader3.GetStatus(baseProps.license);
                        if (!QlmUtils.IsValid(this, status, 64))
                        {
                            errProvider.SetError(licenseKeyTxtBox, LanguageResource.GetActivationKeyInvalid());
                            return;
                        }
                    }
                }

                // Filled by reference with a message from the generate-and-validate call and
                // reused in the label and error marks on failure.
                string computerKeyError = string.Empty;

                // Local success path: the label shows either the default message or the text
                // returned through computerKeyError.
                if (LicenseUtils.GenerateKeysAndValidateLicenseKey(baseProps.license, activationKey, enteredComputerKey, computerID, ref computerKeyError))
                {
                    if (string.IsNullOrEmpty(computerKeyError))
                    {
                        licenseStatusValueLabel.Text = DefaultMessageGetter.GetMessage();
                    }
                    else
                    {
                        licenseStatusValueLabel.Text = computerKeyError;
                    }
                    // For a PermanentGeneric license the computer key box is cleared, so both the
                    // server check and the stored computerKey receive empty text.
                    if (LicenseTypeReader.GetLicenseType(baseProps.license) == MelleVio.ELicenseType.PermanentGeneric)
                    {
                        computerKeyTxtBox.Text = string.Empty;
                    }
                    statusPictureBox.Image = statusImageList.Images[StringResources.GetString(68615)];
                    licenseKeyPictureBox.Image = licenseKeyImageList.Images[StringResources.GetString(68615)];

                    bool isActivated = true;
                    bool isConfirmed = true;
                    string serverMessage = string.Empty;
                    // isActivated and isConfirmed start true and are set by reference; a message
                    // box appears only when the server reports not activated, or not confirmed
                    // while server validation is required, so a false return with both flags still
                    // true shows nothing.
                    if (!LicenseUtils.ValidateOnServer(baseProps.license, activationKey, computerKeyTxtBox.Text, ref isActivated, ref isConfirmed, ref serverMessage))
                    {
                        if (!isActivated || (!isConfirmed && LicenseUtils.IsServerValidationRequired(baseProps.license)))
                        {
                            MessageBox.Show(this, serverMessage, StringResources.GetString(69570), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    // Stores whatever the computer key box holds at this point, which is empty in
                    // online mode and for PermanentGeneric licenses.
                    computerKey = computerKeyTxtBox.Text;
                    QlmToolTip.SetToolTip(licenseKeyPictureBox, DefaultMessageGetter.GetMessage());
                }
                else if (ActivationVerifier2.Verify(baseProps.license, LicenseTypeReader.GetLicenseType(baseProps.license)) && onlineActivationRadioButton.Checked)
                {
                    ActivateOnline();
                }
                else
                {
                    // The error mark goes on the license key box when no computer key was entered,
                    // as in online mode, and on the computer key box otherwise.
                    licenseStatusValueLabel.Text = LanguageResource.GetLicKeyInvalid() + StringResources.GetString(69620) + computerKeyError;
                    statusPictureBox.Image = statusImageList.Images[StringResources.GetString(68632)];
                    QlmToolTip.SetToolTip(licenseKeyPictureBox, LanguageResource.GetLicKeyInvalid());
                    if (string.IsNullOrEmpty(enteredComputerKey))
                    {
                        errProvider.SetError(licenseKeyTxtBox, computerKeyError);
                    }
                    else
                    {
                        errProvider.SetError(computerKeyTxtBox, computerKeyError);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends up in the status label; execution then
                // continues to the event below.
                licenseStatusValueLabel.Text = LanguageResource.GetLicKeyInvalid() + StringResources.GetString(69620) + ExceptionFormatter.Format(ex);
                statusPictureBox.Image = statusImageList.Images[StringResources.GetString(68632)];
                QlmToolTip.SetToolTip(licenseKeyPictureBox, LanguageResource.GetLicKeyInvalid());
            }
            // Subscribers receive the status together with the label text set by whichever branch
            // ran.
            OnQlmActivate(sender, e);
        }

        /// <summary>
        /// Sends the key from licenseKeyTxtBox to the web service, parses the response into a
        /// license info object, validates the key against the computer key returned by the server,
        /// and records the status; on success it also stores the license ID and computer key from
        /// the response.
        /// </summary>
        private void ActivateOnline()
        {
            // This call is outside the try block, so an exception here propagates to the catch in
            // Activate.
            string computerID = LicenseUtils.GetComputerID(baseProps);
            string response = string.Empty;
            try
            {
                LicenseUtils.UpdateBaseProperties(baseProps);
                string key = licenseKeyTxtBox.Text.Trim();
                // The response text is filled by reference; the computer name, product version and
                // qlmUserData are sent along with the key and computer ID.
                LicenseUtils.ActivateLicense(baseProps.license, LicenseUtils.GetWebServiceUrl(baseProps), key, computerID, ComputerNameProvider.GetComputerName(), LicenseUtils.GetVersion(baseProps), qlmUserData, ref response);
                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                string message = string.Empty;
                // ParseResults fills licenseInfo and message by reference; a false result leads to
                // the else branch at the end.
                if (LicenseUtils.ParseResults(baseProps.license, response, ref licenseInfo, ref message))
                {
                    // The computer key comes from the server response, not from the text box.
                    bool isValid = LicenseUtils.GenerateKeysAndValidateLicenseKey(baseProps.license, key, LicenseInfoKeyExtractor.GetComputerKey(licenseInfo), computerID, ref message);
                    // The status is recorded whether or not validation succeeded, so OnQlmActivate
                    // later reports it.
                    LicenseUtils.SetLicenseStatus(baseProps, LicenseStatusReader3.GetStatus(baseProps.license));
                    if (isValid)
                    {
                        licenseStatusValueLabel.Text = DefaultMessageGetter.GetMessage();
                        computerKeyTxtBox.Text = LicenseInfoKeyExtractor.GetComputerKey(licenseInfo);
                        statusPictureBox.Image = statusImageList.Images[StringResources.GetString(67821)];
                        licenseKeyPictureBox.Image = licenseKeyImageList.Images[StringResources.GetString(67821)];
                        // Applies the features from the parsed license info for this key.
                        LicenseFeatureSetter.Set(licenseInfo, key);

                        bool isActivated = true;
                        bool isConfirmed = true;
                        string serverMessage = string.Empty;
                        // The server check uses the license ID from the response rather than the
                        // typed key.
                        if (!LicenseUtils.ValidateOnServer(baseProps.license, LicenseIdReader.Read(licenseInfo), LicenseInfoKeyExtractor.GetComputerKey(licenseInfo), ref isActivated, ref isConfirmed, ref serverMessage))
                        {
                            if (!isActivated || (!isConfirmed && LicenseUtils.IsServerValidationRequired(baseProps.license)))
                            {
                                MessageBox.Show(serverMessage, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                        // The stored activation key becomes the license ID from the response,
                        // which can differ from the text the user typed.
                        activationKey = LicenseIdReader.Read(licenseInfo);
                        computerKey = LicenseInfoKeyExtractor.GetComputerKey(licenseInfo);
                        QlmToolTip.SetToolTip(licenseKeyPictureBox, DefaultMessageGetter.GetMessage());
                        return;
                    }
                    // Validation of the server-returned keys failed; the status recorded above
                    // stays as it is.
                    licenseStatusValueLabel.Text = LanguageResource.GetLicKeyInvalid() + StringResources.GetString(66019) + message;
                    statusPictureBox.Image = statusImageList.Images[StringResources.GetString(66021)];
                    QlmToolTip.SetToolTip(licenseKeyPictureBox, LanguageResource.GetLicKeyInvalid());
                }
                else
                {
                    // Each parse failure is recorded with this status, whatever the message says.
                    LicenseUtils.SetLicenseStatus(baseProps, ELicenseStatus.EKeyExceededAllowedInstances);
                    licenseStatusValueLabel.Text = LanguageResource.GetLicKeyInvalid() + StringResources.GetString(66019) + message;
                    statusPictureBox.Image = statusImageList.Images[StringResources.GetString(66021)];
                    QlmToolTip.SetToolTip(licenseKeyPictureBox, LanguageResource.GetLicKeyInvalid());
                }
            }
            catch (Exception ex)
            {
                // Any exception during online activation is recorded as an invalid key and shown
                // in the label.
                LicenseUtils.SetLicenseStatus(baseProps, ELicenseStatus.EKeyInvalid);
                licenseStatusValueLabel.Text = LanguageResource.GetLicKeyInvalid() + StringResources.GetString(66019) + ExceptionFormatter.Format(ex);
                statusPictureBox.Image = statusImageList.Images[StringResources.GetString(66021)];
                QlmToolTip.SetToolTip(licenseKeyPictureBox, LanguageResource.GetLicKeyInvalid());
            }
        }

        /// <summary>
        /// Public overload that does not accept an invalid version; derived classes can override
        /// it.
        /// </summary>
        public virtual bool ValidateLicenseKey(string licenseKey, bool updateStatus)
        {
            return ValidateLicenseKey(licenseKey, false, updateStatus);
        }

        /// <summary>
        /// Validates the key, stores and formats the status, and sets the key and status images; it
        /// returns true in design mode without touching anything. If an exception is thrown, a
        /// message box is shown and the current isValid, initially true, is returned.
        /// </summary>
        protected bool ValidateLicenseKey(string licenseKey, bool allowInvalidVersion, bool updateStatus)
        {
            ELicenseStatus status = default(ELicenseStatus);

            string errorMessage = null;
            if (DesignMode) return true;

            bool isValid = true;
            try
            {
                LicenseUtils.UpdateBaseProperties(baseProps);

                LicenseMessageBuilder.ValidateLicense(baseProps.license, licenseKey, LicenseUtils.GetComputerID(baseProps));
                status = LicenseStatusReader3.GetStatus(baseProps.license);
                LicenseUtils.SetLicenseStatus(baseProps, status);
                errorMessage = LicenseMessageFormatter.GetMessage(baseProps.license, licenseKey, (int)status);

                // Example: allowInvalidVersion true, status passes IsValid for 32 but not for 16,
                // and the verifier accepts the license type; acceptInvalidVersion is then true and
                // the rejection block below is skipped. With allowInvalidVersion false the same
                // status is rejected.
                bool acceptInvalidVersion = allowInvalidVersion
                    && QlmUtils.IsValid(this, (int)status, 32)
                    && !QlmUtils.IsValid(this, (int)status, 16)
                    && ActivationVerifier2.Verify(baseProps.license, LicenseTypeReader.GetLicenseType(baseProps.license));

                // A status that passes IsValid for any of these five values makes the key invalid
                // unless the invalid-version case above applies; the later checks are then
                // skipped.
                if (!acceptInvalidVersion &&
                    (QlmUtils.IsValid(this, (int)status, 8) ||
                     QlmUtils.IsValid(this, (int)status, 16) ||
                     QlmUtils.IsValid(this, (int)status, 32) ||
                     QlmUtils.IsValid(this, (int)status, 256) ||
                     QlmUtils.IsValid(this, (int)status, 128)))
                {
                    licenseKeyPictureBox.Image = licenseKeyImageList.Images[StringResources.GetString(65606)];
                    if (updateStatus)
                    {
                        statusPictureBox.Image = statusImageList.Images[StringResources.GetString(65560)];
                    }
                    isValid = false;
                }

                if (isValid)
                {
                    // A status passing IsValid for 4 is invalid if it also passes for 64 and valid
                    // otherwise, but the verifier branch below runs afterwards and can set the
                    // result back to true.
                    if (QlmUtils.IsValid(this, (int)status, 4))
                    {
                        if (QlmUtils.IsValid(this, (int)status, 64))
                        {
                            licenseKeyPictureBox.Image = licenseKeyImageList.Images[StringResources.GetString(65560)];
                            if (updateStatus)
                            {
                                statusPictureBox.Image = statusImageList.Images[StringResources.GetString(65560)];
                            }
                            isValid = false;
                        }
                        else
                        {
                            licenseKeyPictureBox.Image = licenseKeyImageList.Images[StringResources.GetString(65585)];
                            if (updateStatus)
                            {
                                statusPictureBox.Image = statusImageList.Images[StringResources.GetString(65575)];
                            }
                            isValid = true;
                        }
                    }

                    // When the verifier accepts the license type, both images and the message are
                    // replaced; the message is built with 512 rather than the actual status, and
                    // the result is true.
                    if (ActivationVerifier2.Verify(baseProps.license, LicenseTypeReader.GetLicenseType(baseProps.license)))
                    {
                        licenseKeyPictureBox.Image = licenseKeyImageList.Images[StringResources.GetString(66462)];
                        statusPictureBox.Image = statusImageList.Images[StringResources.GetString(66462)];
                        errorMessage = LicenseMessageFormatter.GetMessage(baseProps.license, licenseKey, 512);
                        isValid = true;
                    }
                    else if (QlmUtils.IsValid(this, (int)status, 2))
                    {
                        licenseKeyPictureBox.Image = licenseKeyImageList.Images[StringResources.GetString(65575)];
                        if (updateStatus)
                        {
                            statusPictureBox.Image = statusImageList.Images[StringResources.GetString(65575)];
                        }
                        errorMessage = DefaultMessageGetter.GetMessage();
                        // For license types other than PermanentGeneric, the computer key box is
                        // filled with the formatted key that was just validated.
                        if (LicenseTypeReader.GetLicenseType(baseProps.license) != MelleVio.ELicenseType.PermanentGeneric)
                        {
                            computerKeyTxtBox.Text = FormatLicenseKey(licenseKey);
                        }
                        isValid = true;
                    }
                }

                // The tooltip receives the message in both modes; only the label depends on
                // updateStatus.
                QlmToolTip.SetToolTip(licenseKeyPictureBox, errorMessage);
                if (updateStatus)
                {
                    licenseStatusValueLabel.Text = errorMessage;
                }
                else
                {
                    // Without updateStatus, the status picture and label are cleared, which also
                    // removes any status image set in the branches above.
                    statusPictureBox.Image = null;
                    licenseStatusValueLabel.Text = string.Empty;
                }
            }
            catch (Exception exception1)
            {
                MessageBox.Show(ExceptionFormatter.Format(exception1), StringResources.GetString(66253), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return isValid;
        }

        /// <summary>
        /// Loads the stored keys and validates the computer key if present, else the activation
        /// key, else the evaluation key; it then shows the computer ID and restores proxy settings.
        /// </summary>
        public virtual void LoadData(object sender, EventArgs e)
        {
            GetField(true);

            activationKey = string.Empty;
            computerKey = string.Empty;
            string licenseKey = string.Empty;
            // Both keys are filled by reference from the key store tied to the license object.
            KeyPathResolver.ReadKeys(baseProps.license, ref activationKey, ref computerKey);
            bool allowInvalidVersion = true;
            licenseKeyTxtBox.Text = FormatLicenseKey(activationKey);
            licenseKey = activationKey;
            // Example: stored activation key A and computer key C validates C with
            // allowInvalidVersion false; with only A, A is validated with allowInvalidVersion
            // true.
            if (computerKey.Length > 0)
            {
                computerKeyTxtBox.Text = FormatLicenseKey(computerKey);
                licenseKey = computerKey;
                allowInvalidVersion = false;
            }

            bool isEvaluationKey = false;
            // With no stored keys the evaluation key is shown and validated; if it is empty too,
            // the check below skips validation.
            if (string.IsNullOrEmpty(licenseKey))
            {
                licenseKey = QlmEvaluationLicenseKey;
                licenseKeyTxtBox.Text = FormatLicenseKey(licenseKey);
                isEvaluationKey = true;
            }

            if (!string.IsNullOrEmpty(licenseKey))
            {
                // The non-short-circuit & makes validation run for every key, while the server
                // check runs only for an evaluation key that validated.
                if (ValidateLicenseKey(licenseKey, allowInvalidVersion, true) & isEvaluationKey)
                {
                    bool isActivated = true;
                    bool isConfirmed = true;
                    string serverMessage = string.Empty;
                    if (!LicenseUtils.ValidateOnServer(baseProps.license, licenseKey, string.Empty, ref isActivated, ref isConfirmed, ref serverMessage))
                    {
                        if (!isActivated || (!isConfirmed && LicenseUtils.IsServerValidationRequired(baseProps.license)))
                        {
                            MessageBox.Show(this, serverMessage, StringResources.GetString(80962), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
            }

            computerIdTxtBox.Text = LicenseUtils.GetComputerID(baseProps);
            try
            {
                // The settings are stored encrypted; they are decrypted with a key derived from
                // the settings seed and split on semicolons.
                string settings = LicenseUtils.ReadSettings(MessageJoiner.Join(LicenseKeyReader.Read(baseProps.license), StringResources.GetString(80913)));
                if (settings.Length > 0)
                {
                    settings = LicenseUtils.DecryptSettings(settings, LicenseUtils.GetSettingsKey(LicenseUtils.GetSettingsSeed()), EncodingProvider2.GetEncoding());
                    char[] separators = new char[] { ';' };
                    string[] values = settings.Split(separators, StringSplitOptions.None);
                    // At least four fields are needed: proxy enabled, user, domain and encrypted
                    // password; with five or seven fields the first four are applied and the
                    // address and port are skipped.
                    if (values.Length >= 4)
                    {
                        proxyEnabled = BoolParser.Parse(values[0]);
                        proxyUser = values[1];
                        proxyDomain = values[2];
                        // proxyPwd holds the decrypted password, while the license object receives
                        // the still-encrypted fourth field.
                        proxyPwd = LicenseUtils.DecryptPassword(values[3]);
                        LicenseUtils.SetProxyUser(baseProps.license, proxyUser);
                        LicenseUtils.SetProxyDomain(baseProps.license, proxyDomain);
                        LicenseUtils.SetProxyPassword(baseProps.license, values[3]);
                        LicenseUtils.SetUseProxy(baseProps.license, proxyEnabled);
                        // Only exactly six fields add the proxy address and port; the port is
                        // trimmed and parsed as base 10, and a parse failure is ignored.
                        if (values.Length == 6)
                        {
                            try
                            {
                                LicenseUtils.SetProxyAddress(baseProps.license, values[4]);
                                LicenseUtils.SetProxyPort(baseProps.license, Convert.ToInt32(values[5].Trim(), 10));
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
        /// EnableFields runs first; checking the offline radio then raises its CheckedChanged
        /// handler when the state changes, which calls EnableFields again and notifies subscribers.
        /// </summary>
        public virtual void SetActivationMode(bool online)
        {
            EnableFields(online);
            if (online)
            {
                onlineActivationRadioButton.Checked = true;
            }
            else
            {
                offlineActivationRadioButton.Checked = true;
            }
        }

        /// <summary>
        /// Online mode disables both boxes and clears the computer key; offline mode leaves the
        /// computer ID read-only but enabled so it can be selected, and makes the computer key
        /// editable.
        /// </summary>
        public virtual void EnableFields(bool online)
        {
            if (online)
            {
                computerIdTxtBox.Enabled = false;
                computerIdTxtBox.ReadOnly = true;
                computerKeyTxtBox.Enabled = false;
                computerKeyTxtBox.ReadOnly = true;
                computerKeyTxtBox.Text = string.Empty;
            }
            else
            {
                computerIdTxtBox.Enabled = true;
                computerIdTxtBox.ReadOnly = true;
                computerKeyTxtBox.Enabled = true;
                computerKeyTxtBox.ReadOnly = false;
            }
        }

        /// <summary>
        /// Stored in baseProps; setting a different value also sets QlmComputerIDSet, which makes
        /// VisibleChanged reload data.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Computer ID to use when generating computer bound key.")]
        public string QlmComputerID
        {
            get
            {
                return baseProps.QlmComputerID;
            }
            set
            {
                // The case-sensitive compare means re-setting the same value neither sets the flag
                // nor touches the text box; errors writing the text box are ignored.
                if (string.Compare(baseProps.QlmComputerID, value, false) != 0)
                {
                    baseProps.QlmComputerID = value;
                    baseProps.QlmComputerIDSet = true;
                    try
                    {
                        computerIdTxtBox.Text = value;
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// sender and e are not forwarded because QlmCloseHandler takes no arguments.
        /// </summary>
        public void OnQlmClose(object sender, EventArgs e)
        {
            if (QlmClose != null)
            {
                QlmClose();
            }
        }

        /// <summary>
        /// Reports the stored status unless it equals the sentinel, then falls back to reading the
        /// status from the license object.
        /// </summary>
        public void OnQlmActivate(object sender, EventArgs e)
        {
            if (QlmActivate != null)
            {
                if (LicenseUtils.GetLicenseStatus(baseProps) != UnknownLicenseStatus)
                {
                    QlmActivate(LicenseUtils.GetLicenseStatus(baseProps), licenseStatusValueLabel.Text);
                }
                else
                {
                    QlmActivate(LicenseStatusReader3.GetStatus(baseProps.license), licenseStatusValueLabel.Text);
                }
            }
        }

        /// <summary>
        /// Subscribers get true when the trial option is checked.
        /// </summary>
        public void OnQlmEvaluate(object sender, EventArgs e)
        {
            if (QlmEvaluate != null)
            {
                QlmEvaluate(trialRadioButton.Checked);
            }
        }

        /// <summary>
        /// Subscribers get true when offline activation is selected.
        /// </summary>
        public void OnQlmOfflineActivation(object sender, EventArgs e)
        {
            if (QlmOfflineActivation != null)
            {
                QlmOfflineActivation(offlineActivationRadioButton.Checked);
            }
        }

        /// <summary>
        /// Turning it off hides both choice radios and forces the activation group visible; turning
        /// it on shows them and sets the group and radio checks from QlmEvaluationTrialChecked. The
        /// layout is recomputed each time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Displays a radio button to allow the user to select whether to enter a license key or evaluate the software.")]
        public bool QlmEvaluationVisible
        {
            get
            {
                return basePropsUI.QlmEvaluationVisible;
            }
            set
            {
                basePropsUI.QlmEvaluationVisible = value;
                if (!value)
                {
                    trialRadioButton.Visible = false;
                    haveKeyRadioButton.Visible = false;
                    activationGroupBox.Visible = true;
                }
                else
                {
                    trialRadioButton.Visible = true;
                    haveKeyRadioButton.Visible = true;
                    activationGroupBox.Visible = !QlmEvaluationTrialChecked;
                    haveKeyRadioButton.Checked = !QlmEvaluationTrialChecked;
                    trialRadioButton.Checked = QlmEvaluationTrialChecked;
                }
                SetPositionForButtons();
            }
        }

        /// <summary>
        /// Setting Checked on the radios raises their CheckedChanged handlers, which at run time
        /// refresh the status and raise QlmEvaluate.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Determines if the evaluation option is checked by default.")]
        public bool QlmEvaluationTrialChecked
        {
            get
            {
                return basePropsUI.QlmEvaluationTrialChecked;
            }
            set
            {
                basePropsUI.QlmEvaluationTrialChecked = value;
                trialRadioButton.Checked = value;
                haveKeyRadioButton.Checked = !value;
            }
        }

        /// <summary>
        /// Writing the key also puts it unformatted into the license key box, which at run time
        /// raises the text-changed validation.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Specifies the license key to use when the evaluation option is selected")]
        public string QlmEvaluationLicenseKey
        {
            get
            {
                return basePropsUI.QlmValidEvaluationLicenseKey;
            }
            set
            {
                basePropsUI.QlmValidEvaluationLicenseKey = value;
                try
                {
                    licenseKeyTxtBox.Text = value;
                }
                catch { }
            }
        }

        /// <summary>
        /// Stored in basePropsUI and copied straight to the radio button caption.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Specifies the text to display for the evaluation option if the user has a license key.")]
        public string QlmEvaluationHaveKeyRadioButtonText
        {
            get
            {
                return basePropsUI.QlmEvaluationHaveKeyRadioButtonText;
            }
            set
            {
                basePropsUI.QlmEvaluationHaveKeyRadioButtonText = value;
                haveKeyRadioButton.Text = value;
            }
        }

        /// <summary>
        /// Stored in basePropsUI and copied straight to the trial radio caption.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Specifies the text to display for the evaluation option if the user does not have a license key and wants to evaluate.")]
        public string QlmEvaluationTrialRadioButtonText
        {
            get
            {
                return basePropsUI.QlmEvaluationTrialRadioButtonText;
            }
            set
            {
                basePropsUI.QlmEvaluationTrialRadioButtonText = value;
                trialRadioButton.Text = value;
            }
        }

        /// <summary>
        /// Stored and shown at once in the status label; RefreshLicenseStatus also shows it when
        /// the trial option is chosen.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Specifies the help text to display for the evaluation option if the user does not have a license key and wants to evaluate.")]
        public string QlmEvaluationTrialHelpText
        {
            get
            {
                return basePropsUI.QlmEvaluationTrialHelpText;
            }
            set
            {
                basePropsUI.QlmEvaluationTrialHelpText = value;
                licenseStatusValueLabel.Text = value;
            }
        }

        /// <summary>
        /// Getter and setter work on formPanel directly; setter errors are ignored. The proxy
        /// dialog also receives this color.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager Web UI"), Description("Background color of the control.")]
        public Color QlmFormBackColor
        {
            get
            {
                return formPanel.BackColor;
            }
            set
            {
                try
                {
                    formPanel.BackColor = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Second gradient color of formPanel; setter errors are ignored.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager Web UI"), Description("Second Background color to display a gradient color on the form.")]
        public Color QlmFormBackColor2
        {
            get
            {
                return formPanel.BackColor2;
            }
            set
            {
                try
                {
                    formPanel.BackColor2 = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// SetPositionForButtons reads this to place the activate button; the placement changes
        /// only the next time that layout method runs.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager Web UI"), Description("Show the Close button")]
        public bool QlmCloseButtonVisible
        {
            get {
                return closeButton.Visible;
            }
            set
            {
                try
                {
                    closeButton.Visible = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Only toggles visibility; the layout keeps the proxy button's vertical position either
        /// way.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager Web UI"), Description("Show the Proxy Settings button")]
        public bool QlmProxyButtonVisible
        {
            get
            {
                return (proxyButton.Visible);
            }
            set
            {
                try
                {
                    proxyButton.Visible = value;
                }
                catch
                {
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Encryption key associated to the product. Not required for QLM version 5 or higher.")]
        public string QlmEncryptionKey
        {
            get
            {
                return LicenseUtils.GetEncryptionKey(baseProps);
            }
            set
            {
                LicenseUtils.SetEncryptionKey(baseProps, value);
            }
        }

        /// <summary>
        /// Excluded from XML serialization through XmlIgnore.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("GUID associated to the product. The GUID can be found in the Define Products page in the QLM Console."), XmlIgnore]
        public string QlmGUID
        {
            get
            {
                return LicenseUtils.GetGUID(baseProps);
            }
            set
            {
                LicenseUtils.SetGUID(baseProps, value);
            }
        }

        /// <summary>
        /// Header colors are stored in basePropsUI through LicenseUtils; setter errors are ignored.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager Web UI"), Description("Background color to display on the header of the form.")]
        public Color QlmHeaderBackColor
        {
            get
            {
                return LicenseUtils.GetHeaderBackColor(basePropsUI);
            }
            set
            {
                try
                {
                    LicenseUtils.SetHeaderBackColor(basePropsUI, value);
                }
                catch
                {
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager Web UI"), Description("Second Background color to display a gradient color on the header of the form.")]
        public Color QlmHeaderBackColor2
        {
            get
            {
                return LicenseUtils.GetHeaderBackColor2(basePropsUI);
            }
            set
            {
                try
                {
                    LicenseUtils.SetHeaderBackColor2(basePropsUI, value);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Read and written through LicenseUtils on baseProps.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Type of license key.")]
        public LicenseType QlmLicenseType
        {
            get
            {
                return LicenseUtils.GetLicenseType(baseProps);
            }
            set
            {
                LicenseUtils.SetLicenseType(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager Web UI"), Description("Font to use on the header of the form.")]
        public Font QlmLogoFont
        {
            get
            {
                return LicenseUtils.GetLogoFont(basePropsUI);
            }
            set
            {
                LicenseUtils.SetLogoFont(basePropsUI, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager Web UI"), Description("Image to display on the header of the form.")]
        public Image QlmLogoImage
        {
            get
            {
                return LicenseUtils.GetLogoImage(basePropsUI);
            }
            set
            {
                try
                {
                    LicenseUtils.SetLogoImage(basePropsUI, value);
                }
                catch
                {
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager Web UI"), Description("Text to display on the header of the form.")]
        public string QlmLogoText
        {
            get
            {
                return LicenseUtils.GetLogoText(basePropsUI);
            }
            set
            {
                LicenseUtils.SetLogoText(basePropsUI, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Major version of the product. The major version can be found in the Define Products page in the QLM Console.")]
        public int QlmMajorVersion
        {
            get
            {
                return LicenseUtils.GetMajorVersion(baseProps);
            }
            set
            {
                LicenseUtils.SetMajorVersion(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Minor version of the product. The minor version can be found in the Define Products page in the QLM Console.")]
        public int QlmMinorVersion
        {
            get
            {
                return LicenseUtils.GetMinorVersion(baseProps);
            }
            set
            {
                LicenseUtils.SetMinorVersion(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("ID associated to the product. The product ID can be found in the Define Products page in the QLM Console.")]
        public int QlmProductID
        {
            get
            {
                return LicenseUtils.GetProductID(baseProps);
            }
            set
            {
                LicenseUtils.SetProductID(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Name of the product.")]
        public string QlmProductName
        {
            get
            {
                return LicenseUtils.GetProductName(baseProps);
            }
            set
            {
                LicenseUtils.SetProductName(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Public Key. The public key can be found in the Keys tab on the Define Products page in the QLM Console.")]
        public string QlmPublicKey
        {
            get
            {
                return LicenseUtils.GetPublicKey(baseProps);
            }
            set
            {
                LicenseUtils.SetPublicKey(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Location where to store the license keys. Keys can be stored in a file on the end user system or in the registry.")]
        public EStoreKeysTo QlmStoreKeysLocation
        {
            get
            {
                return LicenseUtils.GetStoreKeysTo(baseProps);
            }
            set
            {
                LicenseUtils.SetStoreKeysTo(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Change the default registry key where QLM stores license key information. This is strictly for permanent licenses and does not affect trial licenses.")]
        public string QlmOverrideKeyStoreRegistry
        {
            get
            {
                return LicenseUtils.GetOverrideKeyStoreRegistry(baseProps);
            }
            set
            {
                LicenseUtils.SetOverrideKeyStoreRegistry(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Option to specify whether evaluation information will be stored per user or per machine.")]
        public bool QlmEvaluationPerUser
        {
            get
            {
                return LicenseUtils.GetStoreEvaluationPerUser(baseProps);
            }
            set
            {
                LicenseUtils.SetStoreEvaluationPerUser(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Option to specify whether the keys will be stored per user, per machine or both.")]
        public EStoreKeysOptions QlmStoreKeysOptions
        {
            get
            {
                return LicenseUtils.GetStoreKeysOptions(baseProps);
            }
            set
            {
                LicenseUtils.SetStoreKeysOptions(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("If a license key is stored both at the user level and the machine level, set this property to true to favor the key stored at the machine level.")]
        public bool QlmFavorMachineLevelLicenseKey
        {
            get
            {
                return LicenseUtils.GetFavorMachineLevelLicenseKey(baseProps);
            }
            set
            {
                LicenseUtils.SetFavorMachineLevelLicenseKey(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Validate the certificate of the QLM DLL.")]
        public bool QlmValidateCertificate
        {
            get
            {
                return LicenseUtils.GetValidateCertificate(baseProps);
            }
            set
            {
                LicenseUtils.SetValidateCertificate(baseProps, value);
            }
        }

        /// <summary>
        /// GetVersion is also read by ActivateOnline and sent with the activation request.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Version of QLM Engine used to create license keys.")]
        public string QlmVersion
        {
            get
            {
                return LicenseUtils.GetVersion(baseProps);
            }
            set
            {
                LicenseUtils.SetVersion(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Key used to encrypt communication with the QLM License Server. The communication encryption key can be found in the Manage Keys tab in the Sites options.")]
        public string QlmCommunicationEncryptionKey
        {
            get
            {
                return LicenseUtils.GetCommunicationEncryptionKey(baseProps);
            }
            set
            {
                LicenseUtils.SetCommunicationEncryptionKey(baseProps, value);
            }
        }

        /// <summary>
        /// ActivateOnline reads this through LicenseUtils.GetWebServiceUrl for the activation
        /// request.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("URL to the QLM License Server.")]
        public string QlmWebServiceUrl
        {
            get
            {
                return LicenseUtils.GetWebServiceUrl(baseProps);
            }
            set
            {
                LicenseUtils.SetWebServiceUrl(baseProps, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Quick License Manager"), Description("Option to support computer IDs with multibyte strings")]
        public bool QlmEnableMultiByte
        {
            get
            {
                return LicenseUtils.GetEnableMultiByte(baseProps);
            }
            set
            {
                LicenseUtils.SetEnableMultiByte(baseProps, value);
            }
        }

        /// <summary>
        /// The two choice radios share formPanel, so switching choices raises this handler and the
        /// trial handler; only the trial one also raises QlmEvaluate.
        /// </summary>
        private void haveKeyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }
            RefreshLicenseStatus();
        }

        /// <summary>
        /// Layout runs even in design mode so the designer reflects the selected option; status
        /// refresh and the event run only at run time.
        /// </summary>
        private void trialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            SetPositionForButtons();
            if (!DesignMode)
            {
                RefreshLicenseStatus();
                OnQlmEvaluate(sender, e);
            }
        }

        /// <summary>
        /// Clears the images and label, shows the trial help text when that option is visible and
        /// checked, then validates one key with updateStatus true.
        /// </summary>
        private void RefreshLicenseStatus()
        {
            statusPictureBox.Image = null;
            licenseKeyPictureBox.Image = null;
            licenseStatusValueLabel.Text = string.Empty;
            if (trialRadioButton.Visible)
            {
                if (trialRadioButton.Checked)
                {
                    licenseStatusValueLabel.Text = QlmEvaluationTrialHelpText;
                }
            }
            else
            {
                licenseStatusValueLabel.Text = string.Empty;
            }

            string licenseKey = string.Empty;
            // Key choice order: the formatted evaluation key when trial is checked and the key is
            // set, else the computer key box text, else the license key box text.
            if (trialRadioButton.Checked && !string.IsNullOrEmpty(QlmEvaluationLicenseKey))
            {
                licenseKey = FormatLicenseKey(QlmEvaluationLicenseKey);
            }
            else if (!string.IsNullOrEmpty(computerKeyTxtBox.Text))
            {
                licenseKey = computerKeyTxtBox.Text;
            }
            else
            {
                licenseKey = licenseKeyTxtBox.Text;
            }
            ValidateLicenseKey(licenseKey.Trim(), true, true);
        }

        /// <summary>
        /// x is the spacing in pixels and y the running top edge. Example with key option checked:
        /// haveKey bottom 40, group height 150, trial height 20, button height 25 gives group top
        /// 50, trial top 210, buttons at 250 and header at 285.
        /// </summary>
        private void SetPositionForButtons()
        {
            int x = 10;
            int y = 0;

            if (QlmEvaluationVisible)
            {
                trialRadioButton.Visible = true;
                haveKeyRadioButton.Visible = true;
                if (haveKeyRadioButton.Checked)
                {
                    activationGroupBox.Visible = true;
                    activationGroupBox.Top = haveKeyRadioButton.Bottom + x;
                    y = activationGroupBox.Top + activationGroupBox.Height + x;
                    trialRadioButton.Top = y;
                    y += trialRadioButton.Height + x;
                }
                else
                {
                    activationGroupBox.Visible = false;
                    y = haveKeyRadioButton.Bottom + x;
                    trialRadioButton.Top = y;
                    y += trialRadioButton.Height + x;
                }
                y += x;
                proxyButton.Top = y;
                closeButton.Top = y;
                activateButton.Top = y;
                y += activateButton.Height + x;
                HeaderPanel.Top = y;
            }
            else
            {
                // Without the evaluation choice the group sits at the top; with group height 150
                // and button height 25 the buttons go to 170 and the header to 205.
                trialRadioButton.Visible = false;
                haveKeyRadioButton.Visible = false;
                activationGroupBox.Visible = true;
                activationGroupBox.Top = 0;
                y = activationGroupBox.Height + x;
                y += x;
                proxyButton.Top = y;
                closeButton.Top = y;
                activateButton.Top = y;
                y += activateButton.Height + x;
                HeaderPanel.Top = y;
            }

            // Example: close button left 300 and activate width 80 puts the activate button at
            // 210; if the close button is hidden, the activate button takes its place.
            if (QlmCloseButtonVisible)
            {
                activateButton.Left = closeButton.Left - 10 - activateButton.Width;
                return;
            }
            activateButton.Left = closeButton.Left;
        }

        /// <summary>
        /// Reloads only at run time, after the handle exists, and only once QlmComputerID has been
        /// set, so the new ID is used; LoadData receives null sender and e.
        /// </summary>
        private void QlmWebBasicActivationControl_VisibleChanged(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                if (Created)
                {
                    if (baseProps.QlmComputerIDSet)
                    {
                        LicenseUtils.UpdateBaseProperties(baseProps);
                        LoadData(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// licenseKey must not be null because it is trimmed; when key formatting is enabled the
        /// trimmed key is regrouped using the configured format and separator.
        /// </summary>
        private string FormatLicenseKey(string licenseKey)
        {
            if (LicenseUtils.IsKeyFormatEnabled(baseProps))
            {
                return TextTransformer.Transform(licenseKey.Trim(), LicenseUtils.GetKeyFormat(baseProps), LicenseUtils.GetKeySeparator(baseProps));
            }
            return licenseKey.Trim();
        }

        /// <summary>
        /// Releases the components container along with the base control resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out every child control from the resource manager, with control names
        /// and resource keys looked up through StringResources. The key and online radios start
        /// checked, and the text, radio, button, Load and VisibleChanged handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QlmWebBasicActivationControl));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.QlmToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.licenseKeyPictureBox = new System.Windows.Forms.PictureBox();
            this.trialRadioButton = new System.Windows.Forms.RadioButton();
            this.haveKeyRadioButton = new System.Windows.Forms.RadioButton();
            this.licenseKeyLabel = new System.Windows.Forms.Label();
            this.computerIdLabel = new System.Windows.Forms.Label();
            this.computerIdTxtBox = new System.Windows.Forms.TextBox();
            this.computerKeyTxtBox = new System.Windows.Forms.TextBox();
            this.statusPictureBox = new System.Windows.Forms.PictureBox();
            this.licenseStatusValueLabel = new System.Windows.Forms.Label();
            this.onlineActivationRadioButton = new System.Windows.Forms.RadioButton();
            this.offlineActivationRadioButton = new System.Windows.Forms.RadioButton();
            this.licenseKeyTxtBox = new System.Windows.Forms.TextBox();
            this.computerKeyLabel = new System.Windows.Forms.Label();
            this.activationGroupBox = new System.Windows.Forms.GroupBox();
            this.formPanel = new RoundedPanel();
            this.HeaderPanel = new RoundedPanel();
            this.activateButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.proxyButton = new System.Windows.Forms.Button();
            this.statusImageList = new System.Windows.Forms.ImageList(this.components);
            this.activationPictureBox = new System.Windows.Forms.PictureBox();
            this.helpLabel = new System.Windows.Forms.Label();
            this.errProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.licenseKeyImageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.licenseKeyPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusPictureBox)).BeginInit();
            this.activationGroupBox.SuspendLayout();
            this.formPanel.SuspendLayout();
            this.HeaderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.activationPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errProvider)).BeginInit();
            this.SuspendLayout();
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringResources.GetString(93865))));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, StringResources.GetString(98135));
            this.imageList.Images.SetKeyName(1, StringResources.GetString(98158));
            this.imageList.Images.SetKeyName(2, StringResources.GetString(73776));
            this.imageList.Images.SetKeyName(3, StringResources.GetString(96917));
            this.imageList.Images.SetKeyName(4, StringResources.GetString(89663));
            this.imageList.Images.SetKeyName(5, StringResources.GetString(94411));
            this.imageList.Images.SetKeyName(6, StringResources.GetString(94338));
            this.imageList.Images.SetKeyName(7, StringResources.GetString(88549));
            this.imageList.Images.SetKeyName(8, StringResources.GetString(94303));
            this.imageList.Images.SetKeyName(9, StringResources.GetString(74632));
            this.imageList.Images.SetKeyName(10, StringResources.GetString(94308));
            this.imageList.Images.SetKeyName(11, StringResources.GetString(88303));
            this.imageList.Images.SetKeyName(12, StringResources.GetString(88247));
            resources.ApplyResources(this.licenseKeyPictureBox, StringResources.GetString(88157));
            this.errProvider.SetError(this.licenseKeyPictureBox, resources.GetString(StringResources.GetString(88188)));
            this.errProvider.SetIconAlignment(this.licenseKeyPictureBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(88071)))));
            this.errProvider.SetIconPadding(this.licenseKeyPictureBox, ((int)(resources.GetObject(StringResources.GetString(88939)))));
            this.licenseKeyPictureBox.Name = StringResources.GetString(88157);
            this.licenseKeyPictureBox.TabStop = false;
            this.QlmToolTip.SetToolTip(this.licenseKeyPictureBox, resources.GetString(StringResources.GetString(87177)));
            resources.ApplyResources(this.trialRadioButton, StringResources.GetString(80669));
            this.errProvider.SetError(this.trialRadioButton, resources.GetString(StringResources.GetString(87109)));
            this.errProvider.SetIconAlignment(this.trialRadioButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(88045)))));
            this.errProvider.SetIconPadding(this.trialRadioButton, ((int)(resources.GetObject(StringResources.GetString(80057)))));
            this.trialRadioButton.Name = StringResources.GetString(80669);
            this.QlmToolTip.SetToolTip(this.trialRadioButton, resources.GetString(StringResources.GetString(80603)));
            this.trialRadioButton.UseVisualStyleBackColor = true;
            this.trialRadioButton.CheckedChanged += new System.EventHandler(this.trialRadioButton_CheckedChanged);
            resources.ApplyResources(this.haveKeyRadioButton, StringResources.GetString(80527));
            this.haveKeyRadioButton.Checked = true;
            this.errProvider.SetError(this.haveKeyRadioButton, resources.GetString(StringResources.GetString(80570)));
            this.errProvider.SetIconAlignment(this.haveKeyRadioButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(80460)))));
            this.errProvider.SetIconPadding(this.haveKeyRadioButton, ((int)(resources.GetObject(StringResources.GetString(78000)))));
            this.haveKeyRadioButton.Name = StringResources.GetString(80527);
            this.haveKeyRadioButton.TabStop = true;
            this.QlmToolTip.SetToolTip(this.haveKeyRadioButton, resources.GetString(StringResources.GetString(77911)));
            this.haveKeyRadioButton.UseVisualStyleBackColor = true;
            this.haveKeyRadioButton.CheckedChanged += new System.EventHandler(this.haveKeyRadioButton_CheckedChanged);
            resources.ApplyResources(this.licenseKeyLabel, StringResources.GetString(78759));
            this.errProvider.SetError(this.licenseKeyLabel, resources.GetString(StringResources.GetString(78836)));
            this.errProvider.SetIconAlignment(this.licenseKeyLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(76856)))));
            this.errProvider.SetIconPadding(this.licenseKeyLabel, ((int)(resources.GetObject(StringResources.GetString(78376)))));
            this.licenseKeyLabel.Name = StringResources.GetString(78759);
            this.QlmToolTip.SetToolTip(this.licenseKeyLabel, resources.GetString(StringResources.GetString(75075)));
            resources.ApplyResources(this.computerIdLabel, StringResources.GetString(77808));
            this.errProvider.SetError(this.computerIdLabel, resources.GetString(StringResources.GetString(77772)));
            this.errProvider.SetIconAlignment(this.computerIdLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(76915)))));
            this.errProvider.SetIconPadding(this.computerIdLabel, ((int)(resources.GetObject(StringResources.GetString(87725)))));
            this.computerIdLabel.Name = StringResources.GetString(77808);
            this.QlmToolTip.SetToolTip(this.computerIdLabel, resources.GetString(StringResources.GetString(87639)));
            resources.ApplyResources(this.computerIdTxtBox, StringResources.GetString(87677));
            this.computerIdTxtBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.errProvider.SetError(this.computerIdTxtBox, resources.GetString(StringResources.GetString(87658)));
            this.errProvider.SetIconAlignment(this.computerIdTxtBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(87566)))));
            this.errProvider.SetIconPadding(this.computerIdTxtBox, ((int)(resources.GetObject(StringResources.GetString(86489)))));
            this.computerIdTxtBox.Name = StringResources.GetString(87677);
            this.QlmToolTip.SetToolTip(this.computerIdTxtBox, resources.GetString(StringResources.GetString(86345)));
            resources.ApplyResources(this.computerKeyTxtBox, StringResources.GetString(75732));
            this.computerKeyTxtBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.errProvider.SetError(this.computerKeyTxtBox, resources.GetString(StringResources.GetString(75106)));
            this.errProvider.SetIconAlignment(this.computerKeyTxtBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(75066)))));
            this.errProvider.SetIconPadding(this.computerKeyTxtBox, ((int)(resources.GetObject(StringResources.GetString(74868)))));
            this.computerKeyTxtBox.Name = StringResources.GetString(75732);
            this.QlmToolTip.SetToolTip(this.computerKeyTxtBox, resources.GetString(StringResources.GetString(75636)));
            resources.ApplyResources(this.statusPictureBox, StringResources.GetString(74986));
            this.statusPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.errProvider.SetError(this.statusPictureBox, resources.GetString(StringResources.GetString(75546)));
            this.errProvider.SetIconAlignment(this.statusPictureBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(74920)))));
            this.errProvider.SetIconPadding(this.statusPictureBox, ((int)(resources.GetObject(StringResources.GetString(74833)))));
            this.statusPictureBox.Name = StringResources.GetString(74986);
            this.statusPictureBox.TabStop = false;
            this.QlmToolTip.SetToolTip(this.statusPictureBox, resources.GetString(StringResources.GetString(102582)));
            resources.ApplyResources(this.licenseStatusValueLabel, StringResources.GetString(102486));
            this.licenseStatusValueLabel.BackColor = System.Drawing.Color.Transparent;
            this.errProvider.SetError(this.licenseStatusValueLabel, resources.GetString(StringResources.GetString(102525)));
            this.errProvider.SetIconAlignment(this.licenseStatusValueLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(102498)))));
            this.errProvider.SetIconPadding(this.licenseStatusValueLabel, ((int)(resources.GetObject(StringResources.GetString(102415)))));
            this.licenseStatusValueLabel.Name = StringResources.GetString(102486);
            this.QlmToolTip.SetToolTip(this.licenseStatusValueLabel, resources.GetString(StringResources.GetString(102439)));
            resources.ApplyResources(this.onlineActivationRadioButton, StringResources.GetString(102787));
            this.onlineActivationRadioButton.Checked = true;
            this.errProvider.SetError(this.onlineActivationRadioButton, resources.GetString(StringResources.GetString(103421)));
            this.errProvider.SetIconAlignment(this.onlineActivationRadioButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(103399)))));
            this.errProvider.SetIconPadding(this.onlineActivationRadioButton, ((int)(resources.GetObject(StringResources.GetString(102902)))));
            this.onlineActivationRadioButton.Name = StringResources.GetString(102787);
            this.onlineActivationRadioButton.TabStop = true;
            this.QlmToolTip.SetToolTip(this.onlineActivationRadioButton, resources.GetString(StringResources.GetString(102722)));
            this.onlineActivationRadioButton.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.offlineActivationRadioButton, StringResources.GetString(102772));
            this.errProvider.SetError(this.offlineActivationRadioButton, resources.GetString(StringResources.GetString(102766)));
            this.errProvider.SetIconAlignment(this.offlineActivationRadioButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(102696)))));
            this.errProvider.SetIconPadding(this.offlineActivationRadioButton, ((int)(resources.GetObject(StringResources.GetString(102607)))));
            this.offlineActivationRadioButton.Name = StringResources.GetString(102772);
            this.QlmToolTip.SetToolTip(this.offlineActivationRadioButton, resources.GetString(StringResources.GetString(102538)));
            this.offlineActivationRadioButton.UseVisualStyleBackColor = true;
            this.offlineActivationRadioButton.CheckedChanged += new System.EventHandler(this.offlineActivationRadioButton_CheckedChanged);
            resources.ApplyResources(this.licenseKeyTxtBox, StringResources.GetString(105856));
            this.licenseKeyTxtBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.errProvider.SetError(this.licenseKeyTxtBox, resources.GetString(StringResources.GetString(105899)));
            this.errProvider.SetIconAlignment(this.licenseKeyTxtBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(106286)))));
            this.errProvider.SetIconPadding(this.licenseKeyTxtBox, ((int)(resources.GetObject(StringResources.GetString(106189)))));
            this.licenseKeyTxtBox.Name = StringResources.GetString(105856);
            this.QlmToolTip.SetToolTip(this.licenseKeyTxtBox, resources.GetString(StringResources.GetString(106218)));
            this.licenseKeyTxtBox.TextChanged += new System.EventHandler(this.licenseKeyTxtBox_TextChanged);
            resources.ApplyResources(this.computerKeyLabel, StringResources.GetString(105931));
            this.errProvider.SetError(this.computerKeyLabel, resources.GetString(StringResources.GetString(106131)));
            this.errProvider.SetIconAlignment(this.computerKeyLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(106170)))));
            this.errProvider.SetIconPadding(this.computerKeyLabel, ((int)(resources.GetObject(StringResources.GetString(93780)))));
            this.computerKeyLabel.Name = StringResources.GetString(105931);
            this.QlmToolTip.SetToolTip(this.computerKeyLabel, resources.GetString(StringResources.GetString(105974)));
            resources.ApplyResources(this.activationGroupBox, StringResources.GetString(82817));
            this.activationGroupBox.Controls.Add(this.onlineActivationRadioButton);
            this.activationGroupBox.Controls.Add(this.offlineActivationRadioButton);
            this.activationGroupBox.Controls.Add(this.computerKeyLabel);
            this.activationGroupBox.Controls.Add(this.computerIdTxtBox);
            this.activationGroupBox.Controls.Add(this.licenseKeyTxtBox);
            this.activationGroupBox.Controls.Add(this.licenseKeyLabel);
            this.activationGroupBox.Controls.Add(this.computerKeyTxtBox);
            this.activationGroupBox.Controls.Add(this.licenseKeyPictureBox);
            this.activationGroupBox.Controls.Add(this.computerIdLabel);
            this.errProvider.SetError(this.activationGroupBox, resources.GetString(StringResources.GetString(81932)));
            this.activationGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.errProvider.SetIconAlignment(this.activationGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(81975)))));
            this.errProvider.SetIconPadding(this.activationGroupBox, ((int)(resources.GetObject(StringResources.GetString(82926)))));
            this.activationGroupBox.Name = StringResources.GetString(82817);
            this.activationGroupBox.TabStop = false;
            this.QlmToolTip.SetToolTip(this.activationGroupBox, resources.GetString(StringResources.GetString(82868)));
            resources.ApplyResources(this.formPanel, StringResources.GetString(82085));
            this.formPanel.BackColor = QlmColors.GetFormColor();
            this.formPanel.BackColor2 = FormColors.GetColor();
            this.formPanel.BorderColor = QlmColors.GetPanelColor();
            this.formPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.formPanel.Controls.Add(this.HeaderPanel);
            this.formPanel.Controls.Add(this.activationGroupBox);
            this.formPanel.Controls.Add(this.activateButton);
            this.formPanel.Controls.Add(this.closeButton);
            this.formPanel.Controls.Add(this.proxyButton);
            this.formPanel.Controls.Add(this.haveKeyRadioButton);
            this.formPanel.Controls.Add(this.trialRadioButton);
            this.formPanel.Curvature = 8;
            this.formPanel.CornerCurveMode = CornerCurveMode.BottomRight_BottomLeft;
            this.errProvider.SetError(this.formPanel, resources.GetString(StringResources.GetString(104878)));
            this.formPanel.GradientMode = LinearGradientMode.Vertical;
            this.errProvider.SetIconAlignment(this.formPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(83392)))));
            this.errProvider.SetIconPadding(this.formPanel, ((int)(resources.GetObject(StringResources.GetString(83336)))));
            this.formPanel.Name = StringResources.GetString(82085);
            this.QlmToolTip.SetToolTip(this.formPanel, resources.GetString(StringResources.GetString(82034)));
            resources.ApplyResources(this.HeaderPanel, StringResources.GetString(86771));
            this.HeaderPanel.BackColor = QlmColors.GetPanelColor();
            this.HeaderPanel.BackColor2 = ActiveColorProvider.GetColor();
            this.HeaderPanel.BorderColor = QlmColors.GetPanelColor();
            this.HeaderPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.HeaderPanel.Controls.Add(this.licenseStatusValueLabel);
            this.HeaderPanel.Controls.Add(this.statusPictureBox);
            this.HeaderPanel.Curvature = 8;
            this.HeaderPanel.CornerCurveMode = CornerCurveMode.BottomRight_BottomLeft;
            this.errProvider.SetError(this.HeaderPanel, resources.GetString(StringResources.GetString(86910)));
            this.HeaderPanel.ForeColor = ColorPalette2.GetColor();
            this.HeaderPanel.GradientMode = LinearGradientMode.Vertical;
            this.errProvider.SetIconAlignment(this.HeaderPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(86789)))));
            this.errProvider.SetIconPadding(this.HeaderPanel, ((int)(resources.GetObject(StringResources.GetString(86741)))));
            this.HeaderPanel.Name = StringResources.GetString(86771);
            this.QlmToolTip.SetToolTip(this.HeaderPanel, resources.GetString(StringResources.GetString(86754)));
            resources.ApplyResources(this.activateButton, StringResources.GetString(86679));
            this.errProvider.SetError(this.activateButton, resources.GetString(StringResources.GetString(85204)));
            this.errProvider.SetIconAlignment(this.activateButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(85239)))));
            this.errProvider.SetIconPadding(this.activateButton, ((int)(resources.GetObject(StringResources.GetString(85125)))));
            this.activateButton.Name = StringResources.GetString(86679);
            this.QlmToolTip.SetToolTip(this.activateButton, resources.GetString(StringResources.GetString(104769)));
            this.activateButton.UseVisualStyleBackColor = true;
            this.activateButton.Click += new System.EventHandler(this.activateButton_Click);
            resources.ApplyResources(this.closeButton, StringResources.GetString(104809));
            this.errProvider.SetError(this.closeButton, resources.GetString(StringResources.GetString(104724)));
            this.errProvider.SetIconAlignment(this.closeButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(105218)))));
            this.errProvider.SetIconPadding(this.closeButton, ((int)(resources.GetObject(StringResources.GetString(105165)))));
            this.closeButton.Name = StringResources.GetString(104809);
            this.QlmToolTip.SetToolTip(this.closeButton, resources.GetString(StringResources.GetString(105194)));
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            resources.ApplyResources(this.proxyButton, StringResources.GetString(85073));
            this.errProvider.SetError(this.proxyButton, resources.GetString(StringResources.GetString(85031)));
            this.errProvider.SetIconAlignment(this.proxyButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(86007)))));
            this.errProvider.SetIconPadding(this.proxyButton, ((int)(resources.GetObject(StringResources.GetString(85951)))));
            this.proxyButton.Name = StringResources.GetString(85073);
            this.QlmToolTip.SetToolTip(this.proxyButton, resources.GetString(StringResources.GetString(85702)));
            this.proxyButton.UseVisualStyleBackColor = true;
            this.proxyButton.Click += new System.EventHandler(this.proxyButton_Click);
            this.statusImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringResources.GetString(85663))));
            this.statusImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.statusImageList.Images.SetKeyName(0, StringResources.GetString(73776));
            this.statusImageList.Images.SetKeyName(1, StringResources.GetString(88247));
            this.statusImageList.Images.SetKeyName(2, StringResources.GetString(74632));
            this.statusImageList.Images.SetKeyName(3, StringResources.GetString(88549));
            this.statusImageList.Images.SetKeyName(4, StringResources.GetString(89663));
            resources.ApplyResources(this.activationPictureBox, StringResources.GetString(88449));
            this.errProvider.SetError(this.activationPictureBox, resources.GetString(StringResources.GetString(88500)));
            this.errProvider.SetIconAlignment(this.activationPictureBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(88408)))));
            this.errProvider.SetIconPadding(this.activationPictureBox, ((int)(resources.GetObject(StringResources.GetString(88340)))));
            this.activationPictureBox.Name = StringResources.GetString(88449);
            this.activationPictureBox.TabStop = false;
            this.QlmToolTip.SetToolTip(this.activationPictureBox, resources.GetString(StringResources.GetString(88377)));
            resources.ApplyResources(this.helpLabel, StringResources.GetString(73907));
            this.errProvider.SetError(this.helpLabel, resources.GetString(StringResources.GetString(88274)));
            this.helpLabel.ForeColor = DefaultColorProvider.GetColor();
            this.errProvider.SetIconAlignment(this.helpLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(75566)))));
            this.errProvider.SetIconPadding(this.helpLabel, ((int)(resources.GetObject(StringResources.GetString(73875)))));
            this.helpLabel.Name = StringResources.GetString(73907);
            this.QlmToolTip.SetToolTip(this.helpLabel, resources.GetString(StringResources.GetString(73823)));
            this.errProvider.ContainerControl = this;
            resources.ApplyResources(this.errProvider, StringResources.GetString(73842));
            this.licenseKeyImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringResources.GetString(73825))));
            this.licenseKeyImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.licenseKeyImageList.Images.SetKeyName(0, StringResources.GetString(73776));
            this.licenseKeyImageList.Images.SetKeyName(1, StringResources.GetString(74632));
            this.licenseKeyImageList.Images.SetKeyName(2, StringResources.GetString(89663));
            this.licenseKeyImageList.Images.SetKeyName(3, StringResources.GetString(88549));
            this.licenseKeyImageList.Images.SetKeyName(4, StringResources.GetString(88247));
            resources.ApplyResources(this, StringResources.GetString(94260));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = QlmColors.GetPanelColor();
            this.Controls.Add(this.formPanel);
            this.errProvider.SetError(this, resources.GetString(StringResources.GetString(95189)));
            this.errProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringResources.GetString(94064)))));
            this.errProvider.SetIconPadding(this, ((int)(resources.GetObject(StringResources.GetString(94011)))));
            this.Name = StringResources.GetString(93888);
            this.QlmToolTip.SetToolTip(this, resources.GetString(StringResources.GetString(93883)));
            this.Load += new System.EventHandler(this.QlmWebBasicActivationControl_Load);
            this.VisibleChanged += new System.EventHandler(this.QlmWebBasicActivationControl_VisibleChanged);
            this.Controls.SetChildIndex(this.formPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.licenseKeyPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusPictureBox)).EndInit();
            this.activationGroupBox.ResumeLayout(false);
            this.activationGroupBox.PerformLayout();
            this.formPanel.ResumeLayout(false);
            this.formPanel.PerformLayout();
            this.HeaderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.activationPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errProvider)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Receives the license status and the status label text at the time QlmActivate is raised.
        /// </summary>
        public delegate void QlmActivateHandler(ELicenseStatus status, string message);
        public delegate void QlmCloseHandler();
        public delegate void QlmEvaluateHandler(bool evaluate);
        public delegate void QlmOfflineActivationHandler(bool offline);
    }
}

/*
 * Shows a license activation form: it reads stored keys on load, checks them against the license
 * library held in baseProps.license, and reports the result through icons, a tooltip and a footer
 * label. The Activate button checks the entered key locally first. If that fails and the key type
 * can be activated while online mode is on, it sends the key to the license server, then stores
 * the returned keys. Keys are read and written either by the library or by host code subscribed to
 * QlmReadKeys and QlmWriteKeys. The activationKey and computerKey fields and
 * baseProps.LicenseStatus carry state between these steps and the events raised afterwards. Most
 * public properties only forward to baseProps, basePropsUI or child controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using QlmLicenseLib;
using CyreRen.Properties;

namespace DorleNor
{
   /*! Main user control used to activate and evaluate software products. The QlmActivationControl provides a wide variety of options 
    * and has many properties to let developers control the UI look and activation options. The QlmActivationControl inherits from the QlmBaseControl
    * and communicates with the QLM License Server to activate license keys. You can add this control to your design time
    * user interface and you can also instantiate it at runtime to invoke activation and evaluation for your software product.
    */
   [ToolboxItem(false)]
   public class QlmActivationControl : QlmBaseControl
   {
      #region public event delegates

      /*! \brief Signature for the activation events */
      public delegate void QlmActivateHandler(Object sender, ActivateEventArgs args);

      /*! \brief Signature for the close event */
      public delegate void QlmCloseHandler();

      /*! \brief Signature for the evaluation event */
      public delegate void QlmEvaluateHandler(Object sender, EvaluateEventArgs args);

      /*! \brief Signature for the offline activation events */
      public delegate void QlmOfflineActivationHandler(Object sender, ActivateEventArgs args);

      /*! \brief Signature for the read keys event */
      public delegate void QlmReadKeysHandler(Object sender, ReadKeysEventArgs args);

      /*! \brief Signature for the write keys event */
      public delegate void QlmWriteKeysHandler(Object sender, WriteKeysEventArgs args);

      #endregion
      #region public event arguments

      /*! \brief Event arguments sent when an activation event occurs */
      public class ActivateEventArgs : EventArgs
      {
         /*! \brief The activation key */
         public string activationKey;

         /*! \brief The computer key */
         public string computerKey;

         /*! \brief The computer ID */
         public string computerID;

         /*! \brief The license status for the activation key */
         public ELicenseStatus status;

         /*! \brief Any informational message associated with the event */
         public string message;
      }

      /*! \brief Event arguments sent when a read keys event occurs */
      public class ReadKeysEventArgs : EventArgs
      {
         /*! \brief The activation key */
         public string activationKey;

         /*! \brief The computer key */
         public string computerKey;
      }

      /*! \brief Event arguments sent when a write keys event occurs */
      public class WriteKeysEventArgs : EventArgs
      {
         /*! \brief The activation key */
         public string activationKey;

         /*! \brief The computer key */
         public string computerKey;
      }

      /*! \brief Event arguments sent when a trial evaluation event occurs */
      public class EvaluateEventArgs : EventArgs
      {
         /*! \brief The status of the evaluation */
         public bool evaluate;
      }

      #endregion

      // license status value meaning that no status has been recorded yet
      private const ELicenseStatus StatusNotSet = (ELicenseStatus)(-1);

      /// <summary>
      /// Container that owns the image lists, tooltip and error provider built in
      /// InitializeComponent; Dispose releases it.
      /// </summary>
      private System.ComponentModel.IContainer components;
      /// <summary>
      /// Image list filled from resources with thirteen named entries in InitializeComponent.
      /// </summary>
      private ImageList _imgListStates;
      /// <summary>
      /// Tooltip on _picKeyStatus; validation and activation set its text to the latest status
      /// message.
      /// </summary>
      private ToolTip toolTip1;
      /// <summary>
      /// Icons shown in _picActivate, looked up by key names that InitializeComponent assigns from
      /// the string table.
      /// </summary>
      private ImageList _imgListResult;
      private PictureBox _picInfo;
      private Label _lblInfo;
      private Label _lblComputerID;
      private Label _lblComputerKey;
      private TextBox _txtComputerID;
      private TextBox _txtComputerKey;
      /// <summary>
      /// Result icon in the footer; hidden at start, and cleared when validation runs with
      /// updateStatus false.
      /// </summary>
      private PictureBox _picActivate;
      /// <summary>
      /// Footer status text; OnQlmActivate and OnQlmOfflineActivation copy it into the event
      /// message.
      /// </summary>
      private Label _lblResult;
      /// <summary>
      /// Key status icon inside the group box; hidden at start, its image and tooltip follow every
      /// validation.
      /// </summary>
      private PictureBox _picKeyStatus;
      /// <summary>
      /// Online mode; checked by default in InitializeComponent and again by LoadData.
      /// </summary>
      private RadioButton _rdoOnline;
      /// <summary>
      /// Offline mode; only this button has a CheckedChanged handler, and that event fires when it
      /// is checked and when it is unchecked, so every mode switch reaches OnOfflineCheckedChanged.
      /// </summary>
      private RadioButton _rdoOffline;
      /// <summary>
      /// Key entry box; each text change revalidates the key at runtime.
      /// </summary>
      private TextBox _txtActivationKey;
      private Label _lblLicenseKey;
      private GroupBox _grpActivation;
      /// <summary>
      /// Gradient panel holding every visible child; its two colors are also handed to the proxy
      /// settings UI.
      /// </summary>
      private GradientPanel _pnlMain;
      private Button _btnActivate;
      private Button _btnClose;
      private Button _btnProxy;
      private ErrorProvider errorProvider1;
      /// <summary>
      /// Footer under the buttons holding the result icon and label; AdjustLayout places it below
      /// the buttons.
      /// </summary>
      internal GradientPanel footerPanel;
      /// <summary>
      /// Icons shown in _picKeyStatus, keyed like _imgListResult.
      /// </summary>
      private ImageList _imgListStatus;
      /// <summary>
      /// Glow wrapper around the activation key box; QlmGlowColor sets its glow along with the
      /// other two.
      /// </summary>
      private QlmGlowTextBox _txtActivationKeyGlow;
      private QlmGlowTextBox _txtComputerKeyGlow;
      private QlmGlowTextBox _txtComputerIDGlow;


      /*! */
      public QlmActivationControl()
      {
         // Builds all child controls; the properties and handlers below expect these fields to
         // exist.
         InitializeComponent();

         // Gives the shared baseProps object a reference back to this control.
         baseProps.qlmActivationControl = this;
      }


      /*! Button event handler for activating the product */
      private void OnActivateClick(object sender, EventArgs e)
      {
         // Routes the click through the virtual Activate, so a derived control can replace the
         // whole activation flow.
         Activate(sender, e);
      }


      /*! Event handler for loading initial data when the control is loaded */
      private void OnControlLoad(object sender, EventArgs e)
      {
         // In the designer only a warning is shown; no keys are read or validated.
         if (DesignMode == true)
            MessageBox.Show(this, Resources.DesignModeWarning, StringTable.Resolve(35687), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         else
         {
            // Fills the key fields from the key store or the QlmReadKeys handler and validates
            // what it finds.
            LoadData(sender, e);
            _txtActivationKey.TextChanged += new EventHandler(OnActivationKeyTextChanged);
         }

         // Moves focus across the button and both option buttons, ending on the online option.
         _btnActivate.Select();
         _rdoOffline.Select();
         _rdoOnline.Select();
         // Stacks the group box, buttons and footer now that sizes are known.
         AdjustLayout();
      }


      /*! Event handler for switching between online and offline activation */
      private void OnOfflineCheckedChanged(object sender, EventArgs e)
      {
         // Computer ID and key boxes are enabled only in offline mode.
         EnableFields(_rdoOnline.Checked);
         // Clears the status display and revalidates the current key for the new mode.
         OnActivationModeChanged(sender, e);
      }


      /*! Event handler to validate the activation key while it is typed */
      private void OnActivationKeyTextChanged(object sender, EventArgs e)
      {
         if (DesignMode == true)
            return;

         // Allows keys with an invalid version and updates the full display, so each keystroke
         // refreshes icons, tooltip and result text.
         ValidateLicenseKey(_txtActivationKey.Text, true, true);
      }


      /*! Button event handler to close the form */
      private void OnCloseClick(object sender, EventArgs e)
      {
         // Only raises QlmClose; closing the hosting form is left to the subscriber.
         OnQlmClose(sender, e);
      }


      /*! Button event handler for opening the proxy settings UI */
      private void OnProxyClick(object sender, EventArgs e)
      {
         // Passes the panel's gradient colors so the proxy settings UI matches this control.
         ShowProxySettings(_pnlMain.BackColor, _pnlMain.BackColor2);
      }


      /*! Activate the product after the Activate button is pressed */
      public virtual void Activate(object sender, EventArgs e)
      {
         // Any exception in the flow below is shown in the result label instead of propagating,
         // and QlmActivate is still raised at the end.
         try
         {
            // set initial UI state
            baseProps.ResetFormUI();

            // set activation key
            activationKey = _txtActivationKey.Text.Trim();

            // An empty key shows the trial help text and returns, so QlmActivate is not raised for
            // this case.
            if (string.IsNullOrEmpty(activationKey))
            {
               _lblResult.Text = Resources.TrialHelpText;
               _picActivate.Image = _imgListResult.Images[StringTable.Resolve(35337)];
               toolTip1.SetToolTip(_picKeyStatus, Resources.TrialHelpText);
               return;
            }

            // Read before the mode branch because both the local check and the server request need
            // it.
            string computerID = baseProps.GetComputerID();

            // set computer key (for computer bound licenses)
            string enteredComputerKey = string.Empty;

            // Online mode clears the computer key box, so enteredComputerKey stays empty and the
            // server is expected to supply a computer key.
            if (_rdoOnline.Checked == true)
               _txtComputerKey.Text = string.Empty;
            else
            {
               // Obtain the computer key entered by the user
               enteredComputerKey = _txtComputerKey.Text.Trim();

               // Offline activation cannot proceed without a computer key; the method returns
               // without raising QlmActivate.
               if (string.IsNullOrEmpty(enteredComputerKey))
               {
                  _lblResult.Text = Resources.ErrorNoComputerKey;
                  _picActivate.Image = _imgListResult.Images[StringTable.Resolve(35337)];
                  return;
               }

               // In offline mode the activation key is checked first, allowing an invalid version;
               // when it is not licensed, flag 64 in the status decides whether activation may
               // continue.
               if (ValidateLicenseKey(activationKey, true, true) == false)
               {
                  // The enum status is turned into an int so HasStatus can test it against numeric
                  // flags.
                  int licenseStatus = (int)baseProps.license.GetStatus();

                  if (HasStatus(licenseStatus, 64) == false)
                  {
                     // Ends the attempt with the unlicensed text and no icon change; QlmActivate
                     // is not raised.
                     _lblResult.Text = Resources.TrialUnlicensed;
                     return;
                  }
               }
            }

            // Filled by ValidateLicenseKeys with a success or error text.
            string message = string.Empty;

            // Checks the activation key with the entered computer key (empty in online mode). On
            // success the key is already valid on this machine and no server call is made.
            if (baseProps.license.ValidateLicenseKeys(activationKey, enteredComputerKey, computerID, ref message) == true)
            {
               // Display success message
               if (string.IsNullOrEmpty(message))
                  _lblResult.Text = Resources.LicenseValid;
               else
                  _lblResult.Text = message;

               // Both icons take the success image whose key comes from the string table.
               _picActivate.Image = _imgListResult.Images[StringTable.Resolve(33687)];
               _picKeyStatus.Image = _imgListStatus.Images[StringTable.Resolve(33687)];

               // Both flags start true; StoreKeysEx sets the one for a level that failed to store.
               bool userLevelStored = true;
               bool machineLevelStored = true;
               string storeError = string.Empty;

               // Read from the box, so in online mode this stores the empty string cleared above.
               computerKey = _txtComputerKey.Text;

               // write the keys to the local key store unless the application stores them itself
               if (QlmWriteKeys == null)
               {
                  // StoreKeysEx returns false when either level failed. An error is shown only if
                  // the user level failed, or the machine level failed and the library requires
                  // it. For example, user stored and machine failed but not required gives no
                  // message.
                  if (baseProps.license.StoreKeysEx(activationKey, computerKey, ref userLevelStored, ref machineLevelStored, ref storeError) == false)
                  {
                     if (userLevelStored == false || (machineLevelStored == false && baseProps.license.IsMachineLevelStoreRequired()))
                        MessageBox.Show(this, storeError, StringTable.Resolve(33772), MessageBoxButtons.OK, MessageBoxIcon.Error);
                  }
               }
               else
                  OnQlmWriteKeys(sender, e);

               // The tooltip is set last so it shows the valid text even when storing failed.
               toolTip1.SetToolTip(_picKeyStatus, Resources.LicenseValid);
            }
            else if (baseProps.license.IsActivatable(baseProps.license.LicenseType) == true && _rdoOnline.Checked == true)
            {
               // Online activation through the License Server
               ActivateOnline();
            }
            else
            {
               // For errors, display the error message
               _lblResult.Text = string.Concat(Resources.ActivationError, StringTable.Resolve(33730), message);
               // Reached when the local check fails and online activation is not possible, either
               // because the license type is not activatable or because offline mode is chosen.
               _picActivate.Image = _imgListResult.Images[StringTable.Resolve(35337)];
               toolTip1.SetToolTip(_picKeyStatus, Resources.ActivationError);
            }
         }
         catch (Exception exc)
         {
            // The exception text follows the activation error prefix and separator in the result
            // label.
            _lblResult.Text = string.Concat(Resources.ActivationError, StringTable.Resolve(33730), exc.Message);
            _picActivate.Image = _imgListResult.Images[StringTable.Resolve(35337)];
            toolTip1.SetToolTip(_picKeyStatus, Resources.ActivationError);
         }

         // Raised after success, failure or exception, but not after the early returns above.
         OnQlmActivate(sender, e);
      }


      /*! Activate the license key through the License Server */
      private void ActivateOnline()
      {
         // Read outside the try, so a failure here propagates to Activate's catch.
         string computerID = baseProps.GetComputerID();
         // Raw server reply, filled by ActivateLicense and then parsed by ParseResults.
         string response = string.Empty;

         try
         {
            // Resets the form UI again before sending the request.
            baseProps.ResetFormUI();

            // storage for new license key
            string licenseKey = _txtActivationKey.Text.Trim();

            // issue the web service request
            baseProps.license.ActivateLicense(baseProps.QlmWebServiceUrl, licenseKey, computerID, Environment.MachineName, baseProps.QlmVersion, qlmUserData, ref response);

            // Fresh holder that ParseResults fills with the server's answer, including the
            // computer key.
            ILicenseInfo licenseInfo = new LicenseInfo();
            string message = string.Empty;

            // A parsed reply is then checked locally with the computer key the server returned.
            if (baseProps.license.ParseResults(response, ref licenseInfo, ref message) == true)
            {
               // This check rewrites message, so the error branch below shows the library's
               // validation text.
               bool valid = baseProps.license.ValidateLicenseKeys(licenseKey, licenseInfo.ComputerKey, computerID, ref message);
               // Recorded so OnQlmActivate reports this status instead of asking the library
               // again.
               baseProps.LicenseStatus = baseProps.license.GetStatus();

               if (valid == true)
               {
                  _lblResult.Text = Resources.LicenseValid;
                  // Shows the server-issued computer key in the computer key box.
                  _txtComputerKey.Text = licenseInfo.ComputerKey;
                  _picActivate.Image = _imgListResult.Images[StringTable.Resolve(40910)];
                  _picKeyStatus.Image = _imgListStatus.Images[StringTable.Resolve(40910)];

                  // The trimmed key typed by the user becomes the stored activation key.
                  licenseInfo.ActivationKey = licenseKey;

                  bool userLevelStored = true;
                  bool machineLevelStored = true;
                  string storeError = string.Empty;

                  // Copied into the shared fields so OnQlmWriteKeys and the later QlmActivate
                  // event report the activated pair.
                  activationKey = licenseInfo.ActivationKey;
                  computerKey = licenseInfo.ComputerKey;

                  if (QlmWriteKeys == null)
                  {
                     // Same storage rule as in Activate: an error is shown only for a user-level
                     // failure or a required machine-level failure; this dialog has no owner and
                     // an empty caption.
                     if (baseProps.license.StoreKeysEx(activationKey, computerKey, ref userLevelStored, ref machineLevelStored, ref storeError) == false)
                     {
                        if (userLevelStored == false || (machineLevelStored == false && baseProps.license.IsMachineLevelStoreRequired()))
                           MessageBox.Show(storeError, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                     }
                  }
                  else
                     OnQlmWriteKeys(this, null);

                  // The tooltip marks the key as valid only after the keys have been stored or
                  // handed off.
                  toolTip1.SetToolTip(_picKeyStatus, Resources.LicenseValid);
               }
               else
               {
                  // Valid reply but the local check rejected the returned computer key.
                  _lblResult.Text = string.Concat(Resources.ActivationError, StringTable.Resolve(38912), message);
                  _picActivate.Image = _imgListResult.Images[StringTable.Resolve(38984)];
                  toolTip1.SetToolTip(_picKeyStatus, Resources.ActivationError);
               }
            }
            else
            {
               // Any reply that cannot be parsed is recorded with this status, whatever the actual
               // cause.
               baseProps.LicenseStatus = ELicenseStatus.EKeyExceededAllowedInstances;

               _lblResult.Text = string.Concat(Resources.ActivationError, StringTable.Resolve(38912), message);
               _picActivate.Image = _imgListResult.Images[StringTable.Resolve(38984)];
               toolTip1.SetToolTip(_picKeyStatus, Resources.ActivationError);
            }
         }
         catch (Exception exc)
         {
            // A failed request or parse exception is recorded as an invalid key for the
            // QlmActivate event.
            baseProps.LicenseStatus = ELicenseStatus.EKeyInvalid;

            _lblResult.Text = string.Concat(Resources.ActivationError, StringTable.Resolve(38912), exc.Message);
            _picActivate.Image = _imgListResult.Images[StringTable.Resolve(38984)];
            toolTip1.SetToolTip(_picKeyStatus, Resources.ActivationError);
         }
      }


      /*! Verify if the license key is a valid key for the product and check the status of the key. 
       * Return true if the key is valid for the product and the status of the key indicates the product is licensed */
      public virtual bool ValidateLicenseKey(string licenseKey, bool updateStatus)
      {
         // The public entry point never allows invalid versions; only the protected overload can.
         return ValidateLicenseKey(licenseKey, false, updateStatus);
      }

      /*! Verify if the license key is a valid key for the product and check the status of the key. 
       * Return true if the key is valid for the product and the status of the key indicates the product is licensed */
      protected bool ValidateLicenseKey(string licenseKey, bool allowInvalidVersion, bool updateStatus)
      {
         // Reports licensed in the designer so design-time previews never call the license
         // library.
         if (DesignMode == true)
            return true;

         // Starts as licensed; only the configuration check and the combination of flags 4 and 64
         // set it to false, and an activatable type sets it back to true.
         bool bLicensed = true;

         try
         {
            string message;

            // A null key throws here; the catch below shows a message box, and the method then
            // returns true because bLicensed is still unchanged.
            licenseKey = licenseKey.Trim();

            // 1. validate the key and check its status
            baseProps.ResetFormUI();
            // Validation result is read back through GetStatus rather than a return value.
            baseProps.license.ValidateLicenseEx(licenseKey, baseProps.GetComputerID());

            ELicenseStatus eLicenseStatus = baseProps.license.GetStatus();
            // Shared status that the activation events report.
            baseProps.LicenseStatus = eLicenseStatus;

            // Default message for the raw status; later branches may replace it.
            message = baseProps.license.GetStatusMessage(licenseKey, (int)eLicenseStatus);

            // Integer form used for the HasStatus flag tests below.
            int nStatus = (int)eLicenseStatus;
            bool bAccepted = false;

            // 2. if invalid versions are allowed, accept keys that can still be activated
            if (allowInvalidVersion == true)
            {
               // With invalid versions allowed, a status reporting 32 but not 16 on an activatable
               // type is accepted, which skips the configuration check below.
               if (HasStatus(nStatus, 32) == true && HasStatus(nStatus, 16) == false && baseProps.license.IsActivatable(baseProps.license.LicenseType) == true)
               {
                  bLicensed = true;
                  bAccepted = true;
               }
            }

            // 3. configuration problems
            if (bAccepted == false &&
                (HasStatus(nStatus, 8) || HasStatus(nStatus, 16) || HasStatus(nStatus, 32) || HasStatus(nStatus, 256) || HasStatus(nStatus, 128)))
            {
               _picKeyStatus.Image = _imgListStatus.Images[StringTable.Resolve(39786)];

               // The result icon follows only when updateStatus is true; the status icon always
               // does.
               if (updateStatus == true)
                  _picActivate.Image = _imgListResult.Images[StringTable.Resolve(39786)];

               bLicensed = false;
            }

            // 4. test other conditions
            if (bLicensed == true)
            {
               // Flag 4 on its own leaves the key licensed; together with flag 64 it makes the key
               // unlicensed.
               if (HasStatus(nStatus, 4) == true)
               {
                  if (HasStatus(nStatus, 64) == true)
                  {
                     _picKeyStatus.Image = _imgListStatus.Images[StringTable.Resolve(39854)];

                     if (updateStatus == true)
                        _picActivate.Image = _imgListResult.Images[StringTable.Resolve(39854)];

                     bLicensed = false;
                  }
                  else
                  {
                     // Status and result icons use different image keys in this branch.
                     _picKeyStatus.Image = _imgListStatus.Images[StringTable.Resolve(38295)];

                     if (updateStatus == true)
                        _picActivate.Image = _imgListResult.Images[StringTable.Resolve(38391)];

                     bLicensed = true;
                  }
               }

               // An activatable license type overrides the flag-4 outcome: both icons change
               // whatever updateStatus is, the message becomes the text for status 512, and the
               // key counts as licensed.
               if (baseProps.license.IsActivatable(baseProps.license.LicenseType) == true)
               {
                  _picKeyStatus.Image = _imgListStatus.Images[StringTable.Resolve(38348)];
                  _picActivate.Image = _imgListResult.Images[StringTable.Resolve(38348)];

                  // Status 512 is passed only to fetch its message; the stored status is left as
                  // is.
                  message = baseProps.license.GetStatusMessage(licenseKey, 512);
                  bLicensed = true;
               }
               else if (HasStatus(nStatus, 2) == true)
               {
                  _picKeyStatus.Image = _imgListStatus.Images[StringTable.Resolve(38391)];

                  if (updateStatus == true)
                     _picActivate.Image = _imgListResult.Images[StringTable.Resolve(38391)];

                  message = Resources.LicenseValid;

                  // Except for permanent generic licenses, the formatted license key itself is
                  // shown in the computer key box.
                  if (baseProps.license.LicenseType != ELicenseType.PermanentGeneric)
                     _txtComputerKey.Text = FormatKey(licenseKey);

                  bLicensed = true;
               }
            }

            // 5. update UI depending on updateStatus flag
            toolTip1.SetToolTip(_picKeyStatus, message);

            // With updateStatus false, the result icon and label are cleared even if a branch
            // above set them, leaving only the status icon and tooltip.
            if (updateStatus == true)
               _lblResult.Text = message;
            else
            {
               _picActivate.Image = null;
               _lblResult.Text = string.Empty;
            }
         }
         catch (Exception exc)
         {
            // Errors go to a message box, not the result label, and the current bLicensed is
            // returned.
            MessageBox.Show(exc.Message, StringTable.Resolve(37929), MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
 
         // True when the key is usable, or when an activatable type allows activation.
         return bLicensed;
      }


      /*! Event handler for loading initial data to fill UI automatically from a local cache */
      public virtual void LoadData(Object sender, EventArgs e)
      {
         // Starts in online mode, which disables the computer boxes.
         SetActivationMode(true);

         // Cleared so a reload from OnControlVisibleChanged never keeps keys from an earlier load.
         activationKey = string.Empty;
         computerKey = string.Empty;

         // use local string in lieu of text fields
         string keyData = string.Empty;

         // A QlmReadKeys handler must set both keys to non-null strings; a null value makes the
         // Trim or Length call below throw, and this method has no catch around those calls.
         if (QlmReadKeys == null)
            baseProps.license.ReadKeys(ref activationKey, ref computerKey);
         else
            OnQlmReadKeys(sender, e);

         // allow keys with an invalid version unless a computer key was found
         bool issueRequest = true;

         // fill key data on form
         if (string.IsNullOrEmpty(activationKey) == false)
         {
            // Non-empty stored keys are shown formatted, but keyData keeps the raw value for
            // validation.
            _txtActivationKey.Text = FormatKey(activationKey);
            keyData = activationKey;
         }
         else
         {
            // Empty key: the box is cleared and keyData stays empty.
            _txtActivationKey.Text = activationKey.Trim();
            keyData = activationKey;
         }

         // A stored computer key takes priority over the activation key, and its presence switches
         // validation to strict version checking.
         if (computerKey.Length > 0)
         {
            _txtComputerKey.Text = FormatKey(computerKey); 
            keyData = computerKey;
            issueRequest = false;
         }
         
         // True only when the evaluation key from QlmEvaluationLicenseKey is used.
         bool isEvalKey = false;

         // check for an evaluation key if no key is in the local key store
         if (string.IsNullOrEmpty(keyData) == true)
         {
            // With nothing stored, the design-time evaluation key is shown and validated instead.
            keyData = QlmEvaluationLicenseKey;

            if (string.IsNullOrEmpty(keyData) == true)
               _txtActivationKey.Text = string.Empty;
            else
               _txtActivationKey.Text = FormatKey(keyData);

            isEvalKey = true;
         }

         // Skips validation entirely when neither a stored key nor an evaluation key exists.
         if (string.IsNullOrEmpty(keyData) == false)
         {
            // The non-short-circuit & makes validation run for every key so the UI is updated,
            // while only a valid evaluation key goes on to be stored.
            if (ValidateLicenseKey(keyData, issueRequest, true) & isEvalKey)
            {
               bool userLevelStored = true;
               bool machineLevelStored = true;
               string storeError = string.Empty;

               // The evaluation key is stored only by the library; when a QlmWriteKeys handler
               // exists, nothing is stored or raised here.
               if (QlmWriteKeys == null)
               {
                  // Stored with an empty computer key; errors follow the same user/machine rule as
                  // activation.
                  if (baseProps.license.StoreKeysEx(keyData, string.Empty, ref userLevelStored, ref machineLevelStored, ref storeError) == false)
                  {
                     if (userLevelStored == false || (machineLevelStored == false && baseProps.license.IsMachineLevelStoreRequired()))
                        MessageBox.Show(this, storeError, StringTable.Resolve(38568), MessageBoxButtons.OK, MessageBoxIcon.Error);
                  }
               }
            }
         }

         // Filled on every load, independent of which key was found.
         _txtComputerID.Text = baseProps.GetComputerID();

         // retrieve the stored proxy settings
         try
         {
            // Proxy settings stored as one value under the library's registry path; any failure in
            // this block is ignored and leaves the proxy settings untouched.
            string proxyConfig = ReadRegistryValue(string.Concat(baseProps.license.GetRegistryKeyPath(), StringTable.Resolve(38549)));

            if (proxyConfig.Length > 0)
            {
               // Older saved values are rewritten to the current separator before the split below.
               proxyConfig = proxyConfig.Replace(LegacyProxySeparator.ToString(), ProxySeparator);

               // separate proxy elements
               char[] separator = new char[] { ';' };
               // StringSplitOptions.None keeps empty fields, so positions stay fixed even when the
               // user or domain is blank.
               string[] arrProxy = proxyConfig.Split(separator, System.StringSplitOptions.None);

               // Layout is enabled;user;domain;password, with optional address;port. Fewer than
               // four fields are ignored; exactly six also apply the address and port, and five or
               // seven fields apply only the first four.
               if (arrProxy.Length >= 4)
               {
                  // Only true or false text converts here; anything else throws before any proxy
                  // field is assigned.
                  proxyEnabled = Convert.ToBoolean(arrProxy[0]);

                  proxyUser = arrProxy[1];
                  proxyDomain = arrProxy[2];
                  // The decrypted password is kept locally, while the library receives the stored
                  // form in arrProxy[3].
                  proxyPwd = DecryptProxyPassword(arrProxy[3]);

                  baseProps.license.ProxyUser = proxyUser;
                  baseProps.license.ProxyDomain = proxyDomain;
                  baseProps.license.ProxyPassword = arrProxy[3];
                  baseProps.license.ProxyEnabled = proxyEnabled;

                  // Address and port are applied only when exactly six fields are present.
                  if (arrProxy.Length == 6)
                  {
                     try
                     {
                        baseProps.license.ProxyAddress = arrProxy[4];
                        // Parsed in base 10 after trimming; if this throws, the address set on the
                        // line above stays applied without a port.
                        baseProps.license.ProxyPort = Convert.ToInt32(arrProxy[5].Trim(), 10);
                     }
                     catch { }
                  }
               }
            }
         }
         catch { }
      }


      /*! Set UI and flags for using online activation */
      public virtual void SetActivationMode(bool online)
      {
         // Fields are set before the option button, so the CheckedChanged handler sees the same
         // mode.
         EnableFields(online);

         if (online == true) 
            _rdoOnline.Checked = true;
         else
            _rdoOffline.Checked = true;
      }


      /*! Enable text fields for input depending on whether Online or Offline mode is set */
      public virtual void EnableFields(bool online)
      {
         if (online == true)
         {
            // In online mode the computer ID and key boxes are disabled and read-only, since the
            // server supplies the computer key.
            _txtComputerID.Enabled = false;
            _txtComputerID.ReadOnly = true;
            _txtComputerKey.Enabled = false;
            _txtComputerKey.ReadOnly = true;
         }
         else
         {
            // In offline mode the computer ID stays read-only for copying, while the computer key
            // becomes editable.
            _txtComputerID.Enabled = true;
            _txtComputerID.ReadOnly = true;
            _txtComputerKey.Enabled = true;
            _txtComputerKey.ReadOnly = false;
         }
      }


      /*! Store the computer ID set at design time */
      [
        Category("QLM Activation Control"),
        Description("Computer ID to use when generating computer bound key."),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmComputerID
      {
         get
         {
            return baseProps.QlmComputerID;
         }
         set
         {
            // Case-sensitive comparison; setting the same value again changes nothing and does not
            // set the property flag.
            if (string.Compare(baseProps.QlmComputerID, value, false) != 0)
            {
               baseProps.QlmComputerID = value;
               // This flag makes OnControlVisibleChanged reload data each time the control becomes
               // visible.
               baseProps.QlmComputerIDFromProperty = true;

               try
               {
                  // Any failure to show the value in the box is ignored; the stored ID is already
                  // set.
                  this._txtComputerID.Text = value;
               }
               catch {}
            }
         }
      }


      /*! Set the close event */
      public event QlmCloseHandler QlmClose;


      /*! Set the activation event */
      public event QlmActivateHandler QlmActivate;


      /*! Set the evaluation event */
      [Browsable(false)]
      public event QlmEvaluateHandler QlmEvaluate;


      /*! Set the offline activation event */
      public event QlmOfflineActivationHandler QlmOfflineActivation;


      /*! Set the read keys event */
      public event QlmReadKeysHandler QlmReadKeys;


      /*! Set the write keys event */
      public event QlmWriteKeysHandler QlmWriteKeys;


      /*! Notify UI of close event */
      public void OnQlmClose(Object sender, EventArgs e)
      {
         // Sender and arguments are dropped because the close delegate takes none.
         if (QlmClose != null)
            QlmClose();
      }


      /*! Notify UI of activation event */
      public void OnQlmActivate(Object sender, EventArgs e)
      {
         if (QlmActivate != null)
         {
            // The activation arguments are built only when a handler is attached.
            ActivateEventArgs args = new ActivateEventArgs();

            args.activationKey = activationKey;
            args.computerID = GetComputerID();
            args.computerKey = GetComputerKey();
            // The message is whatever the result label shows at the moment of raising.
            args.message = _lblResult.Text;

            // StatusNotSet (-1) means nothing was recorded, so the library's current status is
            // used instead.
            if (baseProps.LicenseStatus != StatusNotSet)
               args.status = baseProps.LicenseStatus;
            else
               args.status = baseProps.license.GetStatus();

            QlmActivate(sender, args);
         }
      }


      /*! Notify UI of evaluation event */
      public void OnQlmEvaluate(Object sender, EventArgs e)
      {
         if (QlmEvaluate != null)
         {
            // The evaluation argument is always sent as false.
            EvaluateEventArgs args = new EvaluateEventArgs();

            args.evaluate = false;

            QlmEvaluate(sender, args);
         }
      }


      /*! Notify UI of offline activation event */
      public void OnQlmOfflineActivation(Object sender, EventArgs e)
      {
         if (QlmOfflineActivation != null)
         {
            // Carries the same payload as the activation event.
            ActivateEventArgs args = new ActivateEventArgs();

            args.activationKey = activationKey;
            args.computerID = GetComputerID();
            args.computerKey = GetComputerKey();
            args.message = _lblResult.Text;

            // Falls back to the library status when no status has been recorded, as in
            // OnQlmActivate.
            if (baseProps.LicenseStatus != StatusNotSet)
               args.status = baseProps.LicenseStatus;
            else
               args.status = baseProps.license.GetStatus();

            QlmOfflineActivation(sender, args);
         }
      }


      /*! Notify UI of read keys event */
      public void OnQlmReadKeys(Object sender, EventArgs e)
      {
         if (QlmReadKeys != null)
         {
            // The handler fills this object; its values replace the shared key fields.
            ReadKeysEventArgs args = new ReadKeysEventArgs();

            QlmReadKeys(sender, args);

            // Overwritten even with null when the handler leaves a field unset.
            activationKey = args.activationKey;
            computerKey = args.computerKey;
         }
      }


      /*! Notify UI of write keys event */
      public void OnQlmWriteKeys(Object sender, EventArgs e)
      {
         // The e argument is ignored, so callers may pass null as ActivateOnline does.
         if (QlmWriteKeys != null)
         {
            WriteKeysEventArgs args = new WriteKeysEventArgs();

            args.activationKey = activationKey;
            // The computer key comes from GetComputerKey, not from the computerKey field.
            args.computerKey = GetComputerKey();

            QlmWriteKeys(sender, args);
         }
      }


      /*! Store the evaluation key set at design time */
      [
        Category("QLM Activation Control"),
        Description("Specifies the license key to use when the evaluation option is selected"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmEvaluationLicenseKey
      {
         get
         {
            return basePropsUI.mQlmEvaluationLicenseKey;
         }

         set
         {
            // At runtime, changing the box text below fires TextChanged and so revalidates the new
            // key.
            basePropsUI.mQlmEvaluationLicenseKey = value;

            try
            {
               if (string.IsNullOrEmpty(value) == true)
                  this._txtActivationKey.Text = string.Empty;
               else
                  this._txtActivationKey.Text = value;
            }
            catch { }
         }
      }


      /*! Store the evaluation message set at design time */
      [
        Category("QLM Activation Control"),
        Description("Specifies the help text to display for the evaluation option if the user does not have a license key and wants to evaluate."),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmEvaluationTrialHelpText
      {
         get
         {
            return basePropsUI.mQlmTrialHelpText;
         }

         set
         {
            // Also written straight to the result label, which the next validation or activation
            // overwrites.
            basePropsUI.mQlmTrialHelpText = value;

            this._lblResult.Text = value;
         }
      }


      /*! Store the form background color set at design time */
      [
        Category("QLM Activation Control UI"),
        Description("Background color of the control."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public Color QlmFormBackColor
      {
         get
         {
            // Stored only on the main panel, whose colors also style the proxy settings UI.
            return this._pnlMain.BackColor;
         }

         set
         {
            try
            {
               this._pnlMain.BackColor = value;
            }
            catch {}
         }
      }


      /*! Store the form second background color set at design time */
      [
        Category("QLM Activation Control UI"),
        Description("Second Background color to display a gradient color on the form."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public Color QlmFormBackColor2
      {
         get
         {
            return this._pnlMain.BackColor2;
         }

         set
         {
            try
            {
               this._pnlMain.BackColor2 = value;
            }
            catch {}
         }
      }


      /*! Store the label foreground color set at design time */
      [
        Category("QLM Activation Control UI"),
        Description("Foreground color of all control fields such as labels and buttons."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public Color QlmForeColorControls
      {
         get
         {
            // Getter reads one label; the setter applies the color to eight controls: three
            // labels, two option buttons and three buttons.
            return this._lblLicenseKey.ForeColor;
         }

         set
         {
            try
            {
               this._lblLicenseKey.ForeColor = value;
               this._lblComputerID.ForeColor = value;
               this._lblComputerKey.ForeColor = value;

               this._rdoOnline.ForeColor = value;
               this._rdoOffline.ForeColor = value;

               this._btnActivate.ForeColor = value;
               this._btnClose.ForeColor = value;
               this._btnProxy.ForeColor = value;
            }
            catch {}
         }
      }


      /*! Store the text color set at design time */
      [
        Category("QLM Activation Control UI"),
        Description("Foreground color of all text fields."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public Color QlmForeColorText
      {
         get
         {
            // Getter reads the activation key box; the setter colors all three text boxes.
            return _txtActivationKey.ForeColor;
         }

         set
         {
            try
            {
               this._txtActivationKey.ForeColor = value;
               this._txtComputerID.ForeColor = value;
               this._txtComputerKey.ForeColor = value;
            }
            catch {}
         }
      }


      /*! Store the result color set at design time */
      [
        Category("QLM Activation Control UI"),
        Description("Foreground color of the result field that displays the status message."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public Color QlmForeColorResult
      {
         get
         {
            return this._lblResult.ForeColor;
         }

         set
         {
            try
            {
               this._lblResult.ForeColor = value;
            }
            catch {}
         }
      }


      /*! Store the glow color set at design time */
      [
        Category("QLM Activation Control UI"),
        Description("Color of shadow around text fields when in focus."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public Color QlmGlowColor
      {
         get
         {
            // Getter reads one glow wrapper; the setter applies the color to all three.
            return this._txtActivationKeyGlow.GlowColor;
         }

         set
         {
            try
            {
               this._txtActivationKeyGlow.GlowColor = value;
               this._txtComputerIDGlow.GlowColor = value;
               this._txtComputerKeyGlow.GlowColor = value;
            }
            catch {}
         }
      }


      /*! Store the close button visibility set at design time */
      [
        Category("QLM Activation Control UI"),
        Description("Show the Close button"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public bool QlmCloseButtonVisible
      {
         get
         {
            // AdjustLayout reads this to place the Activate button; changing it moves the button
            // only at the next AdjustLayout.
            return _btnClose.Visible;
         }

         set
         {
            try
            {
               this._btnClose.Visible = value;
            }
            catch {}
         }
      }


      /*! Store the proxy button visibility set at design time */
      [
        Category("QLM Activation Control UI"),
        Description("Show the Proxy Settings button"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public bool QlmProxyButtonVisible
      {
         get
         {
            return this._btnProxy.Visible;
         }

         set
         {
            try
            {
               this._btnProxy.Visible = value;
            }
            catch {}
         }
      }


      /*! Store the header visiblity set at design time */
      [
        Category("QLM Activation Control UI"),
        Description("Show the header panel"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public bool QlmHeaderVisible
      {
         get
         {
            // The header panel belongs to the base control.
            return headerPanel.Visible;
         }

         set
         {
            try
            {
               this.headerPanel.Visible = value;
            }
            catch {}
         }
      }


      /*! Use the QlmEnableSoapExtension property to enable SOAP messaging */
      [
        Category("QLM Activation Control"),
        Description("Option to enable the QLM SOAP Extension."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public bool QlmEnableSoapExtension
      {
         get
         {
            return baseProps.QlmEnableSoapExtension;
         }

         set
         {
            baseProps.QlmEnableSoapExtension = value;
         }
      }


      /*! Encryption Key */
      [
        Category("QLM Activation Control"),
        Description("Encryption key associated with the product. Not required for QLM version 5 or higher."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmEncryptionKey
      {
         get
         {
            return baseProps.QlmEncryptionKey;
         }

         set
         {
            baseProps.QlmEncryptionKey = value;
         }
      }


      /*! GUID */
      [
        Category("QLM Activation Control"),
        Description("GUID associated with the product. The GUID can be found in the Define Products page in the QLM Console."),
        XmlIgnore,
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmGUID
      {
         get
         {
            return baseProps.QlmGUID;
         }

         set
         {
            baseProps.QlmGUID = value;
         }
      }


      /*! Header background color */
      [
        Category("QLM Activation Control UI"),
        Description("Background color to display on the header of the form."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public Color QlmHeaderBackColor
      {
         get
         {
            return basePropsUI.QlmHeaderBackColor;
         }

         set
         {
            try
            {
               basePropsUI.QlmHeaderBackColor = value;
            }
            catch {}
         }
      }


      /*! Header second background color used to specify gradient color */
      [
        Category("QLM Activation Control UI"),
        Description("Second Background color to display a gradient color on the header of the form."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public Color QlmHeaderBackColor2
      {
         get
         {
            return basePropsUI.QlmHeaderBackColor2;
         }

         set
         {
            try
            {
               basePropsUI.QlmHeaderBackColor2 = value;
            }
            catch {}
         }
      }


      /*! License Type */
      [
        Category("QLM Activation Control"),
        Description("Type of license key."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public QlmBaseControl.LicenseType QlmLicenseType
      {
         get
         {
            return baseProps.QlmLicenseType;
         }

         set
         {
            baseProps.QlmLicenseType = value;
         }
      }


      /*! Logo font */
      [
        Category("QLM Activation Control UI"),
        Description("Font to use on the header of the form."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public Font QlmLogoFont
      {
         get
         {
            return basePropsUI.QlmLogoFont;
         }

         set
         {
            basePropsUI.QlmLogoFont = value;
         }
      }


      /*! Logo image */
      [
        Category("QLM Activation Control UI"),
        Description("Image to display on the header of the form."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public Image QlmLogoImage
      {
         get
         {
            return basePropsUI.QlmLogoImage;
         }

         set
         {
            try
            {
               basePropsUI.QlmLogoImage = value;
            }
            catch {}
         }
      }


      /*! Property to store the LogoText*/
      [
        Category("QLM Activation Control UI"),
        Description("Text to display on the header of the form."),
        DefaultValue(typeof(string), "License Activation Form"),
      ]
      public string QlmLogoText
      {
         get
         {
            return basePropsUI.QlmLogoText;
         }

         set
         {
            basePropsUI.QlmLogoText = value;
         }
      }


      /*! Product Major Version */
      [
        Category("QLM Activation Control"),
        Description("Major version of the product. The major version can be found in the Define Products page in the QLM Console."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public int QlmMajorVersion
      {
         get
         {
            return baseProps.QlmMajorVersion;
         }

         set
         {
            baseProps.QlmMajorVersion = value;
         }
      }


      /*! Product Minor Version */
      [
        Category("QLM Activation Control"),
        Description("Minor version of the product. The minor version can be found in the Define Products page in the QLM Console."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public int QlmMinorVersion
      {
         get
         {
            return baseProps.QlmMinorVersion;
         }

         set
         {
            baseProps.QlmMinorVersion = value;
         }
      }


      /*! Product ID */
      [
        Category("QLM Activation Control"),
        Description("ID associated with the product. The product ID can be found in the Define Products page in the QLM Console."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public int QlmProductID
      {
         get
         {
            return baseProps.QlmProductID;
         }

         set
         {
            baseProps.QlmProductID = value;
         }
      }


      /*! Format license key by adding dash separators */
      [
        Category("QLM Activation Control"),
        Description("Formats the license key by adding dash separators"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public bool QlmFormatLicenseKey
      {
         get
         {
            // When true, FormatKey groups displayed keys using the two size properties below.
            return baseProps.QlmFormatLicenseKey;
         }

         set
         {
            baseProps.QlmFormatLicenseKey = value;
         }
      }


      /*! Default size of group of characters in a formatted license key. The QlmFormatLicenseKey option must be enabled. */
      [
        Category("QLM Activation Control"),
        Description("Size of group of characters in a formattted license. The QlmFormatLicenseKey property must be true."),
        XmlAttribute,
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public int QlmFormatLicenseKeyGroupSize
      {
         get
         {
            return baseProps.QlmFormatLicenseKeyGroupSize;
         }

         set
         {
            baseProps.QlmFormatLicenseKeyGroupSize = value;
         }
      }


      /*! Maxmimum size of group of characters in a formatted license key. The QlmFormatLicenseKey option must be enabled. */
      [
        Category("QLM Activation Control"),
        Description("Max size of group of characters in a formattted license. The QlmFormatLicenseKey property must be true."),
        XmlAttribute,
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public int QlmFormatLicenseKeyMaxGroupSize
      {
         get
         {
            // Backs the third argument FormatKey passes to FormatKeyInGroups.
            return baseProps.QlmMaxLicenseKeyLengthForFormat;
         }

         set
         {
            baseProps.QlmMaxLicenseKeyLengthForFormat = value;
         }
      }


      /*! Product Name */
      [
        Category("QLM Activation Control"),
        Description("Name of the product."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmProductName
      {
         get
         {
            return baseProps.QlmProductName;
         }

         set
         {
            baseProps.QlmProductName = value;
         }
      }


      /*! Key to encrypt license key */
      [
        Category("QLM Activation Control"),
        Description("Public Key. The public key can be found in the Keys tab on the Define Products page in the QLM Console."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmPublicKey
      {
         get
         {
            return baseProps.QlmPublicKey;
         }

         set
         {
            baseProps.QlmPublicKey = value;
         }
      }


      /*! Location to store the license keys */
      [
        Category("QLM Activation Control"),
        Description("Location where to store the license keys. Keys can be stored in a file on the end user system or in the registry. EFileCommonData stores the keys in the Windows CommonData folder (C:\\ProgramData) where the keys will be accessible to any user on the system."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public EStoreKeysTo QlmStoreKeysLocation
      {
         get
         {
            return baseProps.QlmStoreKeysLocation;
         }

         set
         {
            baseProps.QlmStoreKeysLocation = value;
         }
      }


      /*! Change the default registry key where QLM stores license keys */
      [
        Category("QLM Activation Control"),
        Description("Change the default registry key where QLM stores license key information. This is strictly for permanent licenses and does not affect trial licenses."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmOverrideKeyStoreRegistry
      {
         get
         {
            return baseProps.QlmOverrideKeyStoreRegistry;
         }
         set
         {
            baseProps.QlmOverrideKeyStoreRegistry = value;
         }
      }


      /*! Specifies whether evaluation keys will be stored per user or per machine */
      [
        Category("QLM Activation Control"),
        Description("Option to specify whether evaluation information will be stored per user or per machine."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public bool QlmEvaluationPerUser
      {
         get
         {
            return baseProps.QlmEvaluationPerUser;
         }

         set
         {
            baseProps.QlmEvaluationPerUser = value;
         }
      }


      /*! Specifies whether keys will be stored per user or per machine */
      [
        Category("QLM Activation Control"),
        Description("Option to specify whether the keys will be stored per user, per machine or both."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public EStoreKeysOptions QlmStoreKeysOptions
      {
         get
         {
            return baseProps.QlmStoreKeysOptions;
         }

         set
         {
            baseProps.QlmStoreKeysOptions = value;
         }
      }


      /*! favor machine level license key over the user level license key */
      [
        Category("QLM Activation Control"),
        Description("If a license key is stored both at the user level and the machine level, set this property to true to favor the key stored at the machine level."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public bool QlmFavorMachineLevelLicenseKey
      {
         get
         {
            return baseProps.QlmFavorMachineLevelLicenseKey;
         }

         set
         {
            baseProps.QlmFavorMachineLevelLicenseKey = value;
         }
      }


      /*! Option to validate the certificate of the DLL */
      [
        Category("QLM Activation Control"),
        Description("Validate the certificate of the QLM DLL."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public bool QlmValidateCertificate
      {
         get
         {
            return baseProps.QlmValidateCertificate;
         }

         set
         {
            baseProps.QlmValidateCertificate = value;
         }
      }


      /*! QLM Engine version */
      [
        Category("QLM Activation Control"),
        Description("Version of QLM Engine used to create license keys."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmVersion
      {
         get
         {
            // Also sent to the server with each online activation request.
            return baseProps.QlmVersion;
         }

         set
         {
            baseProps.QlmVersion = value;
         }
      }


      /*! QLM License Server properties */
      [
        Category("QLM Activation Control"),
        Description("Key used to encrypt communication with the QLM License Server. The communication encryption key can be found in the Manage Keys tab in the Sites options."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmCommunicationEncryptionKey
      {
         get
         {
            // Forwards to the server communication key held by baseProps.
            return baseProps.QlmCommunicationEncryptionKeyForServer;
         }

         set
         {
            baseProps.QlmCommunicationEncryptionKeyForServer = value;
         }
      }


      /*! URL of the QLM License Server */
      [
        Category("QLM Activation Control"),
        Description("URL to the QLM License Server."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmWebServiceUrl
      {
         get
         {
            // Used as the endpoint by ActivateOnline.
            return baseProps.QlmWebServiceUrl;
         }

         set
         {
            baseProps.QlmWebServiceUrl = value;
         }
      }

      /*! Name of the file where license keys are stored */
      [
         Category("QLM Activation Control"),
         Description("Name of the file in the CommonData folder where license keys will be stored."),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmStoreKeysCommonDataFilename
      {
         get
         {
            return baseProps.QlmStoreKeysCommonDataFilename;
         }
         set
         {
            baseProps.QlmStoreKeysCommonDataFilename = value;
         }
      }

      /*! Name of the folder where license keys are stored */
      [
         Category("QLM Activation Control"),
         Description("Name of the folder in the CommonData folder where license keys will be stored."),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public string QlmStoreKeysCommonDataFolder
      {
         get
         {
            return baseProps.QlmStoreKeysCommonDataFolder;
         }
         set
         {
            baseProps.QlmStoreKeysCommonDataFolder = value;
         }
      }

      /*! Option to support computer IDs with multibyte strings */
      [
         Category("QLM Activation Control"),
         Description("Option to support computer IDs with multibyte strings"),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
      ]
      public bool QlmEnableMultiByte
      {
         get
         {
            return baseProps.QlmEnableMultiByte;
         }
         set
         {
            baseProps.QlmEnableMultiByte = value;
         }
      }


      /*! Refresh the key status after the activation mode changed */
      private void OnActivationModeChanged(object sender, EventArgs e)
      {
         // In the designer a mode switch only enables and disables fields.
         if (DesignMode == true)
            return;

         // Revalidation uses the computer key box when it has text, so offline entries are checked
         // as typed.
         ResetKeyStatus();
      }


      /*! Refresh the layout and the key status */
      private void OnRefreshLayout(object sender, EventArgs e)
      {
         // Relayout runs in the designer too; validation and the evaluation event run only at
         // runtime.
         AdjustLayout();

         if (DesignMode == false)
         {
            ResetKeyStatus();
            // Raised after revalidation so subscribers see the refreshed status.
            OnQlmEvaluate(sender, e);
         }
      }


      /*! Clear the status UI and validate the key currently entered */
      private void ResetKeyStatus()
      {
         // Clears the icons and text first, so nothing is left from the previous mode if
         // validation throws.
         _picActivate.Image = null;
         _picKeyStatus.Image = null;
         _lblResult.Text = string.Empty;

         string keyData = string.Empty;

         // A non-empty computer key box takes priority over the activation key box.
         if (string.IsNullOrEmpty(_txtComputerKey.Text) == false)
            keyData = _txtComputerKey.Text;
         else
            keyData = _txtActivationKey.Text;

         // Validates with invalid versions allowed and full display update.
         ValidateLicenseKey(keyData.Trim(), true, true);
      }


      /*! Position the group box, the buttons and the footer below each other */
      private void AdjustLayout()
      {
         // Vertical gap used between stacked elements.
         int margin = 10;
         int top = 0;

         _grpActivation.Visible = true;
         _grpActivation.Top = 10;

         // Buttons sit two margins below the group box, which starts at 10. With group height 200,
         // top becomes 220.
         top = _grpActivation.Height + margin;
         top += margin;

         _btnProxy.Top = top;
         _btnClose.Top = top;
         _btnActivate.Top = top;

         // The footer goes one margin below the buttons; with button height 23 it lands at 220 +
         // 23 + 10 = 253.
         top += _btnActivate.Height + margin;

         footerPanel.Top = top;

         // With the Close button shown, Activate sits 10 pixels to its left; with Close left 300
         // and Activate width 75, Activate left is 215. Without it, Activate takes Close's slot.
         if (QlmCloseButtonVisible == true)
            _btnActivate.Left = _btnClose.Left - 10 - _btnActivate.Width;
         else
            _btnActivate.Left = _btnClose.Left;
      }


      /*! Reload the data when the computer ID was set through the property */
      private void OnControlVisibleChanged(object sender, EventArgs e)
      {
         // Reloads only at runtime, when the control is shown, and only after QlmComputerID was
         // set through the property.
         if (DesignMode == false && Visible == true && baseProps.QlmComputerIDFromProperty == true)
         {
            baseProps.ResetFormUI();
            // Null sender and arguments reach OnQlmReadKeys when a read handler is attached.
            LoadData(null, null);
         }
      }


      /*! Format a key for display */
      private string FormatKey(string key)
      {
         // Both paths trim, so surrounding spaces never reach the display; a null key throws.
         if (baseProps.QlmFormatLicenseKey == true)
            return FormatKeyInGroups(key.Trim(), baseProps.QlmFormatLicenseKeyGroupSize, baseProps.QlmMaxLicenseKeyLengthForFormat);

         return key.Trim();
      }


      /*! Clean up any resources being used */
      protected override void Dispose(bool disposing)
      {
         // Only managed components are released here; the child controls are disposed by the base
         // Control.Dispose.
         if (disposing)
         {
            if (components != null) 
            {
               components.Dispose();
            }
         }

         base.Dispose(disposing);
      }


      /// <summary>
      /// Creates every child control, applies layout and text from the resource manager, assigns
      /// image list key names that the validation code looks up, and wires the click, mode, text,
      /// Load and VisibleChanged handlers. Layout stays suspended on all containers until the end,
      /// so sizing runs once after every child is added.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QlmActivationControl));
         this._imgListStates = new System.Windows.Forms.ImageList(this.components);
         this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
         this._picKeyStatus = new System.Windows.Forms.PictureBox();
         this._lblComputerID = new System.Windows.Forms.Label();
         this._lblComputerKey = new System.Windows.Forms.Label();
         this._txtComputerID = new System.Windows.Forms.TextBox();
         this._txtComputerKey = new System.Windows.Forms.TextBox();
         this._picActivate = new System.Windows.Forms.PictureBox();
         this._lblResult = new System.Windows.Forms.Label();
         this._rdoOnline = new System.Windows.Forms.RadioButton();
         this._rdoOffline = new System.Windows.Forms.RadioButton();
         this._txtActivationKey = new System.Windows.Forms.TextBox();
         this._lblLicenseKey = new System.Windows.Forms.Label();
         this._grpActivation = new System.Windows.Forms.GroupBox();
         this._txtComputerKeyGlow = new QlmGlowTextBox();
         this._txtComputerIDGlow = new QlmGlowTextBox();
         this._txtActivationKeyGlow = new QlmGlowTextBox();
         this._pnlMain = new GradientPanel();
         this.footerPanel = new GradientPanel();
         this._btnActivate = new System.Windows.Forms.Button();
         this._btnClose = new System.Windows.Forms.Button();
         this._btnProxy = new System.Windows.Forms.Button();
         this._imgListResult = new System.Windows.Forms.ImageList(this.components);
         this._picInfo = new System.Windows.Forms.PictureBox();
         this._lblInfo = new System.Windows.Forms.Label();
         this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
         this._imgListStatus = new System.Windows.Forms.ImageList(this.components);
         ((System.ComponentModel.ISupportInitialize)(this._picKeyStatus)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this._picActivate)).BeginInit();
         this._grpActivation.SuspendLayout();
         this._txtComputerKeyGlow.SuspendLayout();
         this._txtComputerIDGlow.SuspendLayout();
         this._txtActivationKeyGlow.SuspendLayout();
         this._pnlMain.SuspendLayout();
         this.footerPanel.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this._picInfo)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
         this.SuspendLayout();
         // 
         // _imgListStates
         // 
         this._imgListStates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.Resolve(50653))));
         this._imgListStates.TransparentColor = System.Drawing.Color.Transparent;
         this._imgListStates.Images.SetKeyName(0, StringTable.Resolve(45960));
         this._imgListStates.Images.SetKeyName(1, StringTable.Resolve(45246));
         this._imgListStates.Images.SetKeyName(2, StringTable.Resolve(43971));
         this._imgListStates.Images.SetKeyName(3, StringTable.Resolve(46033));
         this._imgListStates.Images.SetKeyName(4, StringTable.Resolve(43554));
         this._imgListStates.Images.SetKeyName(5, StringTable.Resolve(45212));
         this._imgListStates.Images.SetKeyName(6, StringTable.Resolve(45587));
         this._imgListStates.Images.SetKeyName(7, StringTable.Resolve(43773));
         this._imgListStates.Images.SetKeyName(8, StringTable.Resolve(52116));
         this._imgListStates.Images.SetKeyName(9, StringTable.Resolve(44003));
         this._imgListStates.Images.SetKeyName(10, StringTable.Resolve(50539));
         this._imgListStates.Images.SetKeyName(11, StringTable.Resolve(50518));
         this._imgListStates.Images.SetKeyName(12, StringTable.Resolve(43722));
         // 
         // _picKeyStatus
         // 
         resources.ApplyResources(this._picKeyStatus, StringTable.Resolve(50584));
         this._picKeyStatus.Name = StringTable.Resolve(50584);
         this._picKeyStatus.Visible = false;
         this.toolTip1.SetToolTip(this._picKeyStatus, resources.GetString(StringTable.Resolve(44343)));
         // 
         // _lblComputerID
         // 
         resources.ApplyResources(this._lblComputerID, StringTable.Resolve(44317));
         this._lblComputerID.Name = StringTable.Resolve(44317);
         // 
         // _lblComputerKey
         // 
         resources.ApplyResources(this._lblComputerKey, StringTable.Resolve(44296));
         this._lblComputerKey.Name = StringTable.Resolve(44296);
         // 
         // _txtComputerID
         // 
         resources.ApplyResources(this._txtComputerID, StringTable.Resolve(43818));
         this._txtComputerID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this._txtComputerID.Name = StringTable.Resolve(43818);
         // 
         // _txtComputerKey
         // 
         resources.ApplyResources(this._txtComputerKey, StringTable.Resolve(45711));
         this._txtComputerKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this._txtComputerKey.Name = StringTable.Resolve(45711);
         // 
         // _picActivate
         // 
         this._picActivate.BackColor = System.Drawing.Color.Transparent;
         resources.ApplyResources(this._picActivate, StringTable.Resolve(52080));
         this._picActivate.Name = StringTable.Resolve(52080);
         this._picActivate.Visible = false;
         // 
         // _lblResult
         // 
         resources.ApplyResources(this._lblResult, StringTable.Resolve(42623));
         this._lblResult.BackColor = System.Drawing.Color.Transparent;
         this._lblResult.Name = StringTable.Resolve(42623);
         // 
         // _rdoOnline
         // 
         resources.ApplyResources(this._rdoOnline, StringTable.Resolve(41223));
         this._rdoOnline.Checked = true;
         this._rdoOnline.Name = StringTable.Resolve(41223);
         this._rdoOnline.TabStop = true;
         this._rdoOnline.UseVisualStyleBackColor = true;
         // 
         // _rdoOffline
         // 
         resources.ApplyResources(this._rdoOffline, StringTable.Resolve(45655));
         this._rdoOffline.Name = StringTable.Resolve(45655);
         this._rdoOffline.UseVisualStyleBackColor = true;
         this._rdoOffline.CheckedChanged += new System.EventHandler(this.OnOfflineCheckedChanged);
         // 
         // _txtActivationKey
         // 
         resources.ApplyResources(this._txtActivationKey, StringTable.Resolve(45636));
         this._txtActivationKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this._txtActivationKey.ForeColor = ColorProvider2.Get();
         this._txtActivationKey.Name = StringTable.Resolve(45636);
         this._txtActivationKey.TextChanged += new System.EventHandler(this.OnActivationKeyTextChanged);
         // 
         // _lblLicenseKey
         // 
         resources.ApplyResources(this._lblLicenseKey, StringTable.Resolve(42350));
         this._lblLicenseKey.Name = StringTable.Resolve(42350);
         // 
         // _grpActivation
         // 
         resources.ApplyResources(this._grpActivation, StringTable.Resolve(42522));
         this._grpActivation.Controls.Add(this._txtComputerKeyGlow);
         this._grpActivation.Controls.Add(this._txtComputerIDGlow);
         this._grpActivation.Controls.Add(this._txtActivationKeyGlow);
         this._grpActivation.Controls.Add(this._rdoOnline);
         this._grpActivation.Controls.Add(this._rdoOffline);
         this._grpActivation.Controls.Add(this._lblLicenseKey);
         this._grpActivation.Controls.Add(this._lblComputerID);
         this._grpActivation.Controls.Add(this._picKeyStatus);
         this._grpActivation.Controls.Add(this._lblComputerKey);
         this._grpActivation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this._grpActivation.Name = StringTable.Resolve(42522);
         this._grpActivation.TabStop = false;
         // 
         // _txtComputerKeyGlow
         // 
         resources.ApplyResources(this._txtComputerKeyGlow, StringTable.Resolve(41310));
         this._txtComputerKeyGlow.Controls.Add(this._txtComputerKey);
         this._txtComputerKeyGlow.GlowColor = ButtonColorProvider.Get();
         this._txtComputerKeyGlow.Name = StringTable.Resolve(41310);
         // 
         // _txtComputerIDGlow
         // 
         resources.ApplyResources(this._txtComputerIDGlow, StringTable.Resolve(41281));
         this._txtComputerIDGlow.Controls.Add(this._txtComputerID);
         this._txtComputerIDGlow.GlowColor = ButtonColorProvider.Get();
         this._txtComputerIDGlow.Name = StringTable.Resolve(41281);
         // 
         // _txtActivationKeyGlow
         // 
         resources.ApplyResources(this._txtActivationKeyGlow, StringTable.Resolve(37614));
         this._txtActivationKeyGlow.Controls.Add(this._txtActivationKey);
         this._txtActivationKeyGlow.GlowColor = ButtonColorProvider.Get();
         this._txtActivationKeyGlow.Name = StringTable.Resolve(37614);
         // 
         // _pnlMain
         // 
         this._pnlMain.BackColor = PanelBackColorProvider.Get();
         this._pnlMain.BackColor2 = FormColorProvider.Get();
         this._pnlMain.BorderColor = ColorProvider3.Get();
         this._pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this._pnlMain.Controls.Add(this.footerPanel);
         this._pnlMain.Controls.Add(this._grpActivation);
         this._pnlMain.Controls.Add(this._btnActivate);
         this._pnlMain.Controls.Add(this._btnClose);
         this._pnlMain.Controls.Add(this._btnProxy);
         this._pnlMain.CornerRadius = 8;
         this._pnlMain.CornerMode = CornerCurveMode.None;
         resources.ApplyResources(this._pnlMain, StringTable.Resolve(41015));
         this._pnlMain.GradientMode = LinearGradientMode.Vertical;
         this._pnlMain.Name = StringTable.Resolve(41015);
         // 
         // footerPanel
         // 
         this.footerPanel.BackColor = ColorProvider3.Get();
         this.footerPanel.BackColor2 = BackColorProvider.Get();
         this.footerPanel.BorderColor = ColorProvider3.Get();
         this.footerPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.footerPanel.Controls.Add(this._lblResult);
         this.footerPanel.Controls.Add(this._picActivate);
         this.footerPanel.CornerRadius = 8;
         this.footerPanel.CornerMode = CornerCurveMode.None;
         resources.ApplyResources(this.footerPanel, StringTable.Resolve(41345));
         this.footerPanel.ForeColor = ColorFactory.Get();
         this.footerPanel.GradientMode = LinearGradientMode.Vertical;
         this.footerPanel.Name = StringTable.Resolve(41345);
         // 
         // _btnActivate
         // 
         resources.ApplyResources(this._btnActivate, StringTable.Resolve(41469));
         this._btnActivate.Name = StringTable.Resolve(41469);
         this._btnActivate.UseVisualStyleBackColor = true;
         this._btnActivate.Click += new System.EventHandler(this.OnActivateClick);
         // 
         // _btnClose
         // 
         resources.ApplyResources(this._btnClose, StringTable.Resolve(42278));
         this._btnClose.Name = StringTable.Resolve(42278);
         this._btnClose.UseVisualStyleBackColor = true;
         this._btnClose.Click += new System.EventHandler(this.OnCloseClick);
         // 
         // _btnProxy
         // 
         resources.ApplyResources(this._btnProxy, StringTable.Resolve(42241));
         this._btnProxy.Name = StringTable.Resolve(42241);
         this._btnProxy.UseVisualStyleBackColor = true;
         this._btnProxy.Click += new System.EventHandler(this.OnProxyClick);
         // 
         // _imgListResult
         // 
         this._imgListResult.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.Resolve(42300))));
         this._imgListResult.TransparentColor = System.Drawing.Color.Transparent;
         this._imgListResult.Images.SetKeyName(0, StringTable.Resolve(43971));
         this._imgListResult.Images.SetKeyName(1, StringTable.Resolve(43722));
         this._imgListResult.Images.SetKeyName(2, StringTable.Resolve(44003));
         this._imgListResult.Images.SetKeyName(3, StringTable.Resolve(43554));
         this._imgListResult.Images.SetKeyName(4, StringTable.Resolve(43773));
         // 
         // _picInfo
         // 
         resources.ApplyResources(this._picInfo, StringTable.Resolve(41418));
         this._picInfo.Name = StringTable.Resolve(41418);
         this._picInfo.Visible = false;
         // 
         // _lblInfo
         // 
         resources.ApplyResources(this._lblInfo, StringTable.Resolve(41413));
         this._lblInfo.ForeColor = ColorProvider2.Get();
         this._lblInfo.Name = StringTable.Resolve(41413);
         // 
         // errorProvider1
         // 
         this.errorProvider1.ContainerControl = this;
         // 
         // _imgListStatus
         // 
         this._imgListStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.Resolve(43794))));
         this._imgListStatus.TransparentColor = System.Drawing.Color.Transparent;
         this._imgListStatus.Images.SetKeyName(0, StringTable.Resolve(43971));
         this._imgListStatus.Images.SetKeyName(1, StringTable.Resolve(44003));
         this._imgListStatus.Images.SetKeyName(2, StringTable.Resolve(43554));
         this._imgListStatus.Images.SetKeyName(3, StringTable.Resolve(43773));
         this._imgListStatus.Images.SetKeyName(4, StringTable.Resolve(43722));
         // 
         // QlmActivationControl
         // 
         resources.ApplyResources(this, StringTable.Resolve(43738));
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this._pnlMain);
         this.Name = StringTable.Resolve(45693);
         this.Load += new System.EventHandler(this.OnControlLoad);
         this.VisibleChanged += new System.EventHandler(this.OnControlVisibleChanged);
         this.Controls.SetChildIndex(this._pnlMain, 0);
         ((System.ComponentModel.ISupportInitialize)(this._picKeyStatus)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this._picActivate)).EndInit();
         this._grpActivation.ResumeLayout(false);
         this._grpActivation.PerformLayout();
         this._txtComputerKeyGlow.ResumeLayout(false);
         this._txtComputerKeyGlow.PerformLayout();
         this._txtComputerIDGlow.ResumeLayout(false);
         this._txtComputerIDGlow.PerformLayout();
         this._txtActivationKeyGlow.ResumeLayout(false);
         this._txtActivationKeyGlow.PerformLayout();
         this._pnlMain.ResumeLayout(false);
         this.footerPanel.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this._picInfo)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
         this.ResumeLayout(false);
      }
   }
}

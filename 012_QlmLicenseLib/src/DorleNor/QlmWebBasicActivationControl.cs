/*
 * Provides a Windows Forms user control where an end user enters a license key, or picks a
 * configured evaluation key, and activates it either online through a license server or offline
 * with a typed computer key. Most configuration properties pass straight through to the base
 * class's shared baseProps and basePropsUI objects, and the UI-facing ones also push their values
 * into child controls. On Load, LoadData fills the fields from stored keys and proxy settings. The
 * Activate button runs Activate, which validates and stores keys locally and hands off to
 * ActivateOnServer when the license still needs server activation. ValidateLicenseKey is the
 * shared check behind loading, typing, radio changes and activation; it sets baseProps.Status and
 * the status label, icons and tooltip, while four events report close, activation, evaluation
 * choice and offline choice to the host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DorleNor
{
    /// <summary>
    /// Hides the control from the designer Toolbox. A host still places it by code or by an
    /// existing design, and every property below is stored in baseProps or basePropsUI, which the
    /// base class shares with its other logic.
    /// </summary>
    [ToolboxItem(false)]
    /// <summary>
    /// Quick License Manager Web Basic Activation Control
    /// </summary>
    public class QlmWebBasicActivationControl : QlmBaseControl
    {
        /// <summary>
        /// The activate handler receives the license status plus the current status label text, so
        /// subscribers get the same message the user sees. The other handlers receive only the
        /// state of one radio button.
        /// </summary>
        public delegate void QlmCloseHandler();
        public delegate void QlmActivateHandler(ELicenseStatus status, string message);
        public delegate void QlmEvaluateHandler(bool evaluate);
        public delegate void QlmOfflineActivationHandler(bool offline);

        #region Override Events
        /// <summary>
        /// Backing fields for the four custom events. Each is null while it has no subscribers, so
        /// every raiser checks for null first. The add and remove accessors below replace these
        /// fields atomically.
        /// </summary>
        private QlmCloseHandler QlmClose_Delegate;
        private QlmActivateHandler QlmActivate_Delegate;
        private QlmEvaluateHandler QlmEvaluate_Delegate;
        private QlmOfflineActivationHandler QlmOfflineActivation_Delegate;
        #endregion

        #region Windows Components
        /// <summary>
        /// Owns the image lists, tooltip and error provider created in InitializeComponent; Dispose
        /// releases them through this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList3;
        private System.Windows.Forms.ToolTip _toolTip;
        /// <summary>
        /// Holds the icons shown in _pictureBoxStatus in the header panel. Images are looked up by
        /// key name, so a key missing from this list yields no image rather than an index error.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton qlmRadioButtonEvaluate;
        private System.Windows.Forms.RadioButton qlmRadioButtonHaveKey;
        private System.Windows.Forms.Label labelHelp;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Always read-only; it shows the computer ID returned by QlmUtility.GetComputerID so the
        /// user can pass it on for an offline computer key.
        /// </summary>
        private System.Windows.Forms.TextBox _textBoxComputerID;
        /// <summary>
        /// Editable only in offline mode (see EnableFields). In online mode it is cleared, and
        /// after a server activation it receives the computer key the server returned.
        /// </summary>
        private System.Windows.Forms.TextBox _textBoxComputerKey;
        private System.Windows.Forms.PictureBox _pictureBoxStatus;
        /// <summary>
        /// Its text is the message reported to QlmActivate subscribers, so any path that sets it
        /// decides what the host sees.
        /// </summary>
        private System.Windows.Forms.Label _labelQlmLicenseStatus;
        /// <summary>
        /// Small icon inside the group box next to the key fields; its tooltip repeats the latest
        /// status message.
        /// </summary>
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.RadioButton qlmRadioButtonOnline;
        private System.Windows.Forms.RadioButton qlmRadioButtonOffline;
        private System.Windows.Forms.TextBox _textBoxLicenseKey;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Contains the online/offline radios and all key fields. LayoutControls hides it while the
        /// evaluation option is selected.
        /// </summary>
        private System.Windows.Forms.GroupBox qlmGroupBox;
        #endregion

        #region Windows Controls
        /// <summary>
        /// Outer gradient panel holding the header panel, group box, buttons and evaluation radios;
        /// QlmFormBackColor and QlmFormBackColor2 map to its two colors.
        /// </summary>
        private RoundedPanel qlmActivationPanel;
        private System.Windows.Forms.Button qlmActivateButton;
        private System.Windows.Forms.Button qlmCloseButton;
        private System.Windows.Forms.Button qlmProxyButton;
        #endregion

        /// <summary>
        /// Marks the license key or computer key box with a message. Activate clears both marks
        /// before each attempt, so only the latest failure stays marked.
        /// </summary>
        private ErrorProvider _formErrorProvider;
        /// <summary>
        /// Holds the status label and status icon. LayoutControls places it below the buttons, so
        /// its Top depends on which options are visible.
        /// </summary>
        internal RoundedPanel headerPanel3;
        /// <summary>
        /// Holds the icons for _pictureBox in the group box, looked up by key name just like
        /// imageList1.
        /// </summary>
        private System.Windows.Forms.ImageList imageList2;

        /// <summary>
        /// Children must exist before baseProps is linked back to this control, so
        /// InitializeComponent runs first.
        /// </summary>
        public QlmWebBasicActivationControl()
        {
            InitializeComponent();

            // Lets the shared settings object reach the control that owns it.
            baseProps.OwnerControl = this;
        }

        /// <summary>
        /// Event to notify applications when the close button is clicked.
        /// </summary>
        public event QlmCloseHandler QlmClose
        {
            // Lock-free add. It snapshots the current delegate, builds a combined one, and
            // CompareExchange stores it only if the field still equals the snapshot. If another
            // thread changed the field in between, CompareExchange returns that newer value and
            // the loop retries from it, so no concurrent subscription is lost. Example: field A,
            // we build A+B; another thread sets A+C first; the exchange fails and returns A+C, and
            // the next pass stores A+C+B.
            add
            {
                QlmCloseHandler target = QlmClose_Delegate;
                while (true)
                {
                    QlmCloseHandler before = target;
                    QlmCloseHandler after = (QlmCloseHandler)Delegate.Combine(before, value);
                    target = System.Threading.Interlocked.CompareExchange<QlmCloseHandler>(ref QlmClose_Delegate, after, target);
                    if (ReferenceEquals(target, before))
                    {
                        break;
                    }
                }
            }
            // Same retry loop as add but with Delegate.Remove. Removing a handler that was never
            // added leaves the delegate unchanged, and removing the last one sets the field to
            // null.
            remove
            {
                QlmCloseHandler target = QlmClose_Delegate;
                while (true)
                {
                    QlmCloseHandler before = target;
                    QlmCloseHandler after = (QlmCloseHandler)Delegate.Remove(before, value);
                    target = System.Threading.Interlocked.CompareExchange<QlmCloseHandler>(ref QlmClose_Delegate, after, target);
                    if (ReferenceEquals(target, before))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Event to notify applications when the activate button has been clicked and a response from QLM is available.
        /// </summary>
        public event QlmActivateHandler QlmActivate
        {
            // Same compare-and-swap subscription loop as QlmClose, applied to the activate
            // delegate.
            add
            {
                QlmActivateHandler target = QlmActivate_Delegate;
                while (true)
                {
                    QlmActivateHandler before = target;
                    QlmActivateHandler after = (QlmActivateHandler)Delegate.Combine(before, value);
                    target = System.Threading.Interlocked.CompareExchange<QlmActivateHandler>(ref QlmActivate_Delegate, after, target);
                    if (ReferenceEquals(target, before))
                    {
                        break;
                    }
                }
            }
            // Retry loop for unsubscribing. Delegate.Remove takes out the last matching
            // occurrence, so a handler added twice must be removed twice.
            remove
            {
                QlmActivateHandler target = QlmActivate_Delegate;
                while (true)
                {
                    QlmActivateHandler before = target;
                    QlmActivateHandler after = (QlmActivateHandler)Delegate.Remove(before, value);
                    target = System.Threading.Interlocked.CompareExchange<QlmActivateHandler>(ref QlmActivate_Delegate, after, target);
                    if (ReferenceEquals(target, before))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Event to notify application which radio button is used. ie, evaluate, have keys, or offline activation
        /// </summary>
        public event QlmEvaluateHandler QlmEvaluate
        {
            // Compare-and-swap subscription for the evaluate event; the loop retries until no
            // other thread has changed the field between read and swap.
            add
            {
                QlmEvaluateHandler target = QlmEvaluate_Delegate;
                while (true)
                {
                    QlmEvaluateHandler before = target;
                    QlmEvaluateHandler after = (QlmEvaluateHandler)Delegate.Combine(before, value);
                    target = System.Threading.Interlocked.CompareExchange<QlmEvaluateHandler>(ref QlmEvaluate_Delegate, after, target);
                    if (ReferenceEquals(target, before))
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for the evaluate event, same pattern as the others.
            remove
            {
                QlmEvaluateHandler target = QlmEvaluate_Delegate;
                while (true)
                {
                    QlmEvaluateHandler before = target;
                    QlmEvaluateHandler after = (QlmEvaluateHandler)Delegate.Remove(before, value);
                    target = System.Threading.Interlocked.CompareExchange<QlmEvaluateHandler>(ref QlmEvaluate_Delegate, after, target);
                    if (ReferenceEquals(target, before))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Event to notify application if offline activation option is checked or not
        /// </summary>
        public event QlmOfflineActivationHandler QlmOfflineActivation
        {
            // Compare-and-swap subscription for the offline activation event.
            add
            {
                QlmOfflineActivationHandler target = QlmOfflineActivation_Delegate;
                while (true)
                {
                    QlmOfflineActivationHandler before = target;
                    QlmOfflineActivationHandler after = (QlmOfflineActivationHandler)Delegate.Combine(before, value);
                    target = System.Threading.Interlocked.CompareExchange<QlmOfflineActivationHandler>(ref QlmOfflineActivation_Delegate, after, target);
                    if (ReferenceEquals(target, before))
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for the offline activation event; the field becomes null when its
            // last handler is removed.
            remove
            {
                QlmOfflineActivationHandler target = QlmOfflineActivation_Delegate;
                while (true)
                {
                    QlmOfflineActivationHandler before = target;
                    QlmOfflineActivationHandler after = (QlmOfflineActivationHandler)Delegate.Remove(before, value);
                    target = System.Threading.Interlocked.CompareExchange<QlmOfflineActivationHandler>(ref QlmOfflineActivation_Delegate, after, target);
                    if (ReferenceEquals(target, before))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Triggers the QlmClose event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnQlmClose(object sender, EventArgs e)
        {
            // sender and e are ignored; the handlers take no arguments. It is called from the
            // Close button and is public, so the host can raise it too.
            if (QlmClose_Delegate != null)
            {
                QlmClose_Delegate();
            }
        }

        /// <summary>
        /// Triggers the QlmActivate event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnQlmActivate(object sender, EventArgs e)
        {
            if (QlmActivate_Delegate != null)
            {
                // A stored status of -1 counts as no recorded status; the status is then read from
                // the license object instead. Activate sets baseProps.Status on most paths before
                // this runs.
                if (baseProps.Status != (ELicenseStatus)(-1))
                {
                    QlmActivate_Delegate(baseProps.Status, _labelQlmLicenseStatus.Text);
                }
                else
                {
                    QlmActivate_Delegate(QlmUtility.GetIQlmLicenseObjectStatus(baseProps.license), _labelQlmLicenseStatus.Text);
                }
            }
        }

        /// <summary>
        /// Triggers the QlmEvaluate event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnQlmEvaluate(object sender, EventArgs e)
        {
            if (QlmEvaluate_Delegate != null)
            {
                // Passes whether the evaluation radio button is checked at the moment of raising,
                // not the value that triggered the change.
                QlmEvaluate_Delegate(qlmRadioButtonEvaluate.Checked);
            }
        }

        /// <summary>
        /// Triggers the QlmOfflineActivation event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnQlmOfflineActivation(object sender, EventArgs e)
        {
            if (QlmOfflineActivation_Delegate != null)
            {
                // Raised on every offline CheckedChanged, which also fires when switching back to
                // online, so handlers receive false in that case.
                QlmOfflineActivation_Delegate(qlmRadioButtonOffline.Checked);
            }
        }

        #region Properties
        /// <summary>
        /// Displays a radio button to allow the user to select whether to
        /// enter a license key or evaluate the software.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Displays a radio button to allow the user to select whether to enter a license key or evaluate the software."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public bool QlmEvaluationVisible
        {
            get
            {
                // Returns the stored layout flag rather than the radio buttons' Visible state,
                // because Control.Visible reads false while the control itself is not shown.
                return (basePropsUI.layoutShowEval);
            }

            set
            {
                basePropsUI.layoutShowEval = value;
                // The group box shows only when the trial option is not pre-checked, and the radio
                // buttons are set to match the stored trial flag. Setting Checked raises
                // CheckedChanged, which can run LayoutControls, UpdateStatus and QlmEvaluate
                // outside design mode.
                if (value == true)
                {
                    qlmRadioButtonEvaluate.Visible = true;
                    qlmRadioButtonHaveKey.Visible = true;
                    qlmGroupBox.Visible = !QlmEvaluationTrialChecked;
                    qlmRadioButtonHaveKey.Checked = !QlmEvaluationTrialChecked;
                    qlmRadioButtonEvaluate.Checked = QlmEvaluationTrialChecked;
                }
                else
                {
                    // With the evaluation choice hidden, the key group box is the only way to
                    // enter a key, so it is forced visible.
                    qlmRadioButtonEvaluate.Visible = false;
                    qlmRadioButtonHaveKey.Visible = false;
                    qlmGroupBox.Visible = true;
                }

                // Recomputes positions, because showing or hiding the radios and group box changes
                // where the buttons and header panel go.
                this.LayoutControls();
            }
        }

        /// <summary>
        /// Determines if the evaluation option is checked by default.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Determines if the evaluation option is checked by default."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public bool QlmEvaluationTrialChecked
        {
            get
            {
                return (basePropsUI.layoutTrialChecked);
            }

            set
            {
                // Sets the flag and both radio buttons. Each Checked change raises the radio
                // handlers, so at run time this re-lays out the control, re-validates the current
                // key and raises QlmEvaluate.
                basePropsUI.layoutTrialChecked = value;
                qlmRadioButtonEvaluate.Checked = value;
                qlmRadioButtonHaveKey.Checked = !value;
            }
        }

        /// <summary>
        /// Specifies the license key to use when the evaluation option is selected
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Specifies the license key to use when the evaluation option is selected"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmEvaluationLicenseKey
        {
            get
            {
                return (basePropsUI.layoutTrialLicenseKey);
            }

            set
            {
                // The key is stored before the text box is updated, so the stored value survives
                // even if the control update throws.
                basePropsUI.layoutTrialLicenseKey = value;
                try
                {
                    // Setting the text raises TextChanged, which at run time validates the key
                    // with the status label cleared.
                    _textBoxLicenseKey.Text = value;
                }
                catch
                {    // do nothing in case control cannot be filled at design time
                }
            }
        }

        /// <summary>
        /// Specifies the text to display for the evaluation option if
        /// the user has a license key.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Specifies the text to display for the evaluation option if the user has a license key."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmEvaluationHaveKeyRadioButtonText
        {
            get
            {
                return (basePropsUI.txtEvalHaveKey);
            }

            set
            {
                // Stored in basePropsUI and copied to the radio button caption straight away.
                basePropsUI.txtEvalHaveKey = value;
                this.qlmRadioButtonHaveKey.Text = value;
            }
        }

        /// <summary>
        /// Specifies the text to display for the evaluation option if
        /// the user does not have a license key and wants to evaluate.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Specifies the text to display for the evaluation option if the user does not have a license key and wants to evaluate."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmEvaluationTrialRadioButtonText
        {
            get
            {
                return (basePropsUI.txtEvalTrial);
            }

            set
            {
                // Stored and copied to the evaluation radio caption straight away.
                basePropsUI.txtEvalTrial = value;
                this.qlmRadioButtonEvaluate.Text = value;
            }
        }

        /// <summary>
        /// Specifies the help text to display for the evaluation option if
        /// the user does not have a license key and wants to evaluate.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Specifies the help text to display for the evaluation option if the user does not have a license key and wants to evaluate."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmEvaluationTrialHelpText
        {
            get
            {
                return (basePropsUI.txtEvalTrialHelp);
            }

            set
            {
                basePropsUI.txtEvalTrialHelp = value;
                // Writes the help text into the status label immediately. UpdateStatus shows it
                // again when evaluation is selected, but its own validation call replaces it.
                this._labelQlmLicenseStatus.Text = value;
            }
        }

        /// <summary>
        /// Background color of the control.
        /// </summary>
        [
            Category("Quick License Manager Web UI"),
            Description("Background color of the control."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public Color QlmFormBackColor
        {
            get
            {
                // The form colors live on the panel itself, not in basePropsUI, so they persist
                // only through designer serialization of this property.
                return (qlmActivationPanel.PrimaryBackColor);
            }

            set
            {
                try
                {
                    // Changing the color of the RoundedPanel is expected to repaint its gradient,
                    // with SecondaryBackColor as the other end.
                    qlmActivationPanel.PrimaryBackColor = value;
                }
                catch
                {    // do nothing in case control cannot be filled at design time
                }
            }
        }

        /// <summary>
        /// Second Background color to display a gradient color on the form.
        /// </summary>
        [
            Category("Quick License Manager Web UI"),
            Description("Second Background color to display a gradient color on the form."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public Color QlmFormBackColor2
        {
            get
            {
                return (qlmActivationPanel.SecondaryBackColor);
            }

            set
            {
                try
                {
                    qlmActivationPanel.SecondaryBackColor = value;
                }
                catch
                {    // do nothing in case control cannot be filled at design time
                }
            }
        }

        /// <summary>
        /// Show the Close button
        /// </summary>
        [
            Category("Quick License Manager Web UI"),
            Description("Show the Close button"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public bool QlmCloseButtonVisible
        {
            get
            {
                // Returns Control.Visible, which reads false whenever the control or a parent is
                // not displayed, even if the button is set to show. LayoutControls relies on this
                // value to place the Activate button.
                return (qlmCloseButton.Visible);
            }

            set
            {
                try
                {
                    qlmCloseButton.Visible = value;
                }
                catch
                {    // do nothing in case control cannot be filled at design time
                }
            }
        }

        /// <summary>
        /// Show the Proxy Settings button
        /// </summary>
        [
            Category("Quick License Manager Web UI"),
            Description("Show the Proxy Settings button"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public bool QlmProxyButtonVisible
        {
            get
            {
                // Same as QlmCloseButtonVisible: reads false while the control is not on screen.
                return (qlmProxyButton.Visible);
            }

            set
            {
                try
                {
                    qlmProxyButton.Visible = value;
                }
                catch
                {    // do nothing in case control cannot be filled at design time
                }
            }
        }

        /// <summary>
        /// Encryption key associated to the product.
        /// Not required for QLM version 5 or higher.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Encryption key associated to the product. Not required for QLM version 5 or higher."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmEncryptionKey
        {
            get
            {
                // Like most properties from here on, this is a plain pass-through to baseProps;
                // the license object is built from baseProps by
                // QlmUtility.InitializeLicenseObject.
                return (baseProps.QlmEncryptionKey);
            }

            set
            {
                baseProps.QlmEncryptionKey = value;
            }
        }

        /// <summary>
        /// GUID associated to the product. The GUID can be found in the
        /// Define Products page in the QLM Console.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("GUID associated to the product. The GUID can be found in the Define Products page in the QLM Console."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            XmlIgnore
        ]
        public string QlmGUID
        {
            // XmlIgnore keeps this value out of XML serialization of the control's properties,
            // while the designer still serializes it.
            get
            {
                return (baseProps.QlmGUID);
            }

            set
            {
                baseProps.QlmGUID = value;
            }
        }

        /// <summary>
        /// Background color to display on the header of the form.
        /// </summary>
        [
            Category("Quick License Manager Web UI"),
            Description("Background color to display on the header of the form."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public Color QlmHeaderBackColor
        {
            get
            {
                return (basePropsUI.pnlBackColor);
            }

            set
            {
                try
                {
                    // Only records the color in basePropsUI; this class applies it to no child
                    // control directly.
                    basePropsUI.pnlBackColor = value;
                }
                catch
                {    // do nothing in case control cannot be filled at design time
                }
            }
        }

        /// <summary>
        /// Second Background color to display a gradient color on the header of the form.
        /// </summary>
        [
            Category("Quick License Manager Web UI"),
            Description("Second Background color to display a gradient color on the header of the form."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public Color QlmHeaderBackColor2
        {
            get
            {
                return (basePropsUI.pnlBackColor2);
            }

            set
            {
                try
                {
                    // Recorded in basePropsUI alongside QlmHeaderBackColor; no child control here
                    // is updated by it.
                    basePropsUI.pnlBackColor2 = value;
                }
                catch
                {    // do nothing in case control cannot be filled at design time
                }
            }
        }

        /// <summary>
        /// Type of license key.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Type of license key."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public LicenseType QlmLicenseType
        {
            get
            {
                return (baseProps.QlmLicenseType);
            }

            set
            {
                baseProps.QlmLicenseType = value;
            }
        }

        /// <summary>
        /// Font to use on the header of the form.
        /// </summary>
        [
            Category("Quick License Manager Web UI"),
            Description("Font to use on the header of the form."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public Font QlmLogoFont
        {
            get
            {
                return basePropsUI.lblLogoFont;
            }

            set
            {
                // Stored in basePropsUI; no label in this class receives it directly.
                basePropsUI.lblLogoFont = value;
            }
        }

        /// <summary>
        /// Image to display on the header of the form.
        /// </summary>
        [
            Category("Quick License Manager Web UI"),
            Description("Image to display on the header of the form."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public Image QlmLogoImage
        {
            get
            {
                return basePropsUI.imgLogoImage;
            }

            set
            {
                try
                {
                    basePropsUI.imgLogoImage = value;
                }
                catch
                {    // do nothing in case control cannot be filled at design time
                }
            }
        }

        /// <summary>
        /// Text to display on the header of the form.
        /// </summary>
        [
            Category("Quick License Manager Web UI"),
            Description("Text to display on the header of the form."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmLogoText
        {
            get
            {
                return (basePropsUI.logoText);
            }

            set
            {
                // Stored in basePropsUI only; no control in this class shows the logo text
                // directly.
                basePropsUI.logoText = value;
            }
        }

        /// <summary>
        /// Major version of the product.
        /// The major version can be found in the Define Products page in the QLM Console.
        /// </summary>
        [
            Category("Quick License Manager"),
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

        /// <summary>
        /// Minor version of the product.
        /// The minor version can be found in the Define Products page in the QLM Console.
        /// </summary>
        [
            Category("Quick License Manager"),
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

        /// <summary>
        /// ID associated to the product.
        /// The product ID can be found in the Define Products page in the QLM Console.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("ID associated to the product. The product ID can be found in the Define Products page in the QLM Console."),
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

        /// <summary>
        /// Name of the product.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Name of the product."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmProductName
        {
            get
            {
                return (baseProps.QlmProductName);
            }

            set
            {
                baseProps.QlmProductName = value;
            }
        }

        /// <summary>
        /// Public Key. The public key can be found in the Keys tab on the Define Products page in the QLM Console.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Public Key. The public key can be found in the Keys tab on the Define Products page in the QLM Console."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmPublicKey
        {
            get
            {
                return (baseProps.QlmPublicKey);
            }

            set
            {
                baseProps.QlmPublicKey = value;
            }
        }

        /// <summary>
        /// Location where to store the license keys. Keys can be stored in a file on the end user system or in the registry.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Location where to store the license keys. Keys can be stored in a file on the end user system or in the registry."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public QlmLicenseLib.EStoreKeysTo QlmStoreKeysLocation
        {
            get
            {
                return (baseProps.QlmStoreKeysLocation);
            }

            set
            {
                baseProps.QlmStoreKeysLocation = value;
            }
        }

        /// <summary>
        /// Change the default registry key where QLM stores license key information. This is strictly for permanent licenses and does not affect trial licenses.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Change the default registry key where QLM stores license key information. This is strictly for permanent licenses and does not affect trial licenses."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmOverrideKeyStoreRegistry
        {
            get
            {
                return (baseProps.QlmOverrideKeyStoreRegistry);
            }

            set
            {
                baseProps.QlmOverrideKeyStoreRegistry = value;
            }
        }

        /// <summary>
        /// Option to specify whether evaluation information will be stored per user or per machine.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Option to specify whether evaluation information will be stored per user or per machine."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public bool QlmEvaluationPerUser
        {
            get
            {
                return (baseProps.QlmEvaluationPerUser);
            }

            set
            {
                baseProps.QlmEvaluationPerUser = value;
            }
        }

        /// <summary>
        /// Option to specify whether the keys will be stored per user, per machine or both.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Option to specify whether the keys will be stored per user, per machine or both."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public QlmLicenseLib.EStoreKeysOptions QlmStoreKeysOptions
        {
            get
            {
                return (baseProps.QlmStoreKeysOptions);
            }

            set
            {
                baseProps.QlmStoreKeysOptions = value;
            }
        }

        /// <summary>
        /// If a license key is stored both at the user level and the machine level, set this property to true to favor the key stored at the machine level.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("If a license key is stored both at the user level and the machine level, set this property to true to favor the key stored at the machine level."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public bool QlmFavorMachineLevelLicenseKey
        {
            get
            {
                return (baseProps.QlmFavorMachineLevelLicenseKey);
            }

            set
            {
                baseProps.QlmFavorMachineLevelLicenseKey = value;
            }
        }

        /// <summary>
        /// Validate the certificate of the QLM DLL.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Validate the certificate of the QLM DLL."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public bool QlmValidateCertificate
        {
            get
            {
                return (baseProps.QlmValidateCertificate);
            }

            set
            {
                baseProps.QlmValidateCertificate = value;
            }
        }

        /// <summary>
        /// Version of QLM Engine used to create license keys.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Version of QLM Engine used to create license keys."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmVersion
        {
            get
            {
                return (baseProps.QlmVersion);
            }

            set
            {
                baseProps.QlmVersion = value;
            }
        }

        /// <summary>
        /// Key used to encrypt communication with the QLM License Server.
        /// The communication encryption key can be found in the Manage Keys tab in the Sites options.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Key used to encrypt communication with the QLM License Server. The communication encryption key can be found in the Manage Keys tab in the Sites options."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmCommunicationEncryptionKey
        {
            get
            {
                return (baseProps.QlmCommunicationEncryptionKey);
            }

            set
            {
                baseProps.QlmCommunicationEncryptionKey = value;
            }
        }

        /// <summary>
        /// URL to the QLM License Server.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("URL to the QLM License Server."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmWebServiceUrl
        {
            get
            {
                return (baseProps.QlmWebServiceUrl);
            }

            set
            {
                baseProps.QlmWebServiceUrl = value;
            }
        }

        /// <summary>
        /// Option to support computer IDs with multibyte strings
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Option to support computer IDs with multibyte strings"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public bool QlmEnableMultiByte
        {
            get
            {
                return (baseProps.QlmEnableMultiByte);
            }

            set
            {
                baseProps.QlmEnableMultiByte = value;
            }
        }

        /// <summary>
        /// Computer ID to use when generating computer bound key.
        /// </summary>
        [
            Category("Quick License Manager"),
            Description("Computer ID to use when generating computer bound key."),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string QlmComputerID
        {
            get
            {
                // Returns the stored identifier, which can differ from the ID GetComputerID
                // computes until it has been set.
                return baseProps.computerIdentifier;
            }

            set
            {
                // Ordinal, case-sensitive compare (ignoreCase false), so setting the same value
                // again does nothing, while "abc" over "ABC" counts as a change. Only a real
                // change marks the license dirty and flags the ID as set by property.
                if (String.Compare(baseProps.computerIdentifier, value, false) != 0)
                {
                    baseProps.computerIdentifier = value;
                    baseProps.licenseDirty = true;
                    // VisibleChanged checks this flag to rebuild the license object and reload
                    // keys the next time the control is shown.
                    baseProps.QlmComputerIDWasSetByProperty = true;
                    try
                    {
                        _textBoxComputerID.Text = value;
                    }
                    catch
                    {    // do nothing in case control cannot be filled at design time
                    }
                }
            }
        }
        #endregion

        #region Events
        private void qlmActivateButton_Click(object sender, EventArgs e)
        {
            // Forwards the button's sender and e, so Activate, and with it QlmActivate, can be
            // overridden or raised with the same arguments.
            this.Activate(sender, e);
        }

        private void QlmWebBasicActivationControl_Load(object sender, EventArgs e)
        {
            // In the designer only a warning is shown; no license object or stored key is read at
            // design time.
            if (this.DesignMode)
            {
                MessageBox.Show(this, QlmUtility.LibraryResources.DesignTimeMessage(), StringTable.Resolve(34740), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // Keys are loaded before the extra TextChanged subscription, so filling the
                // license box during LoadData triggers only the handler wired in
                // InitializeComponent.
                this.LoadData(sender, e);
                _textBoxLicenseKey.TextChanged += new EventHandler(textBoxLicenseKey_TextChanged);
            }

            // Focus is moved several times; the last call that succeeds decides where focus ends
            // up, normally on the online radio button.
            qlmActivateButton.Focus();
            qlmRadioButtonOffline.Focus();
            qlmRadioButtonOnline.Focus();
            // Runs after loading, because LoadData's radio changes and the stored evaluation flags
            // affect which elements are visible.
            this.LayoutControls();
        }

        private void qlmRadioButtonOffline_CheckedChanged(object sender, EventArgs e)
        {
            // Online and offline share the group box, so checking one unchecks the other and this
            // single handler covers both directions; the fields follow the online button's state.
            this.EnableFields(qlmRadioButtonOnline.Checked);
            this.OnQlmOfflineActivation(sender, e);
        }

        private void textBoxLicenseKey_TextChanged(object sender, EventArgs e)
        {
            // Skipped in the designer, where setting property values also changes this text.
            if (this.DesignMode)
            {
                return;
            }

            // Validates while typing with the status label and status icon cleared (updateStatus
            // false); only the small icon and its tooltip reflect the result.
            this.ValidateLicenseKey(_textBoxLicenseKey.Text, true, false);
        }

        private void qlmCloseButton_Click(object sender, EventArgs e)
        {
            this.OnQlmClose(sender, e);
        }

        private void qlmProxyButton_Click(object sender, EventArgs e)
        {
            // Passes the panel's current colors so the proxy settings dialog matches this
            // control's look.
            this.ShowProxySettings(qlmActivationPanel.PrimaryBackColor, qlmActivationPanel.SecondaryBackColor);
        }

        private void qlmRadioButtonHaveKey_CheckedChanged(object sender, EventArgs e)
        {
            // Checking HaveKey unchecks Evaluate, and both handlers run, so UpdateStatus runs
            // twice per switch at run time.
            if (this.DesignMode)
            {
                return;
            }

            this.UpdateStatus();
        }

        private void qlmRadioButtonEvaluate_CheckedChanged(object sender, EventArgs e)
        {
            // Layout is recomputed even in design mode, so the designer shows or hides the key
            // group box as the option changes.
            this.LayoutControls();
            if (this.DesignMode == false)
            {
                this.UpdateStatus();
                this.OnQlmEvaluate(sender, e);
            }
        }

        private void QlmWebBasicActivationControl_VisibleChanged(object sender, EventArgs e)
        {
            // The existing dirty-flag handling applies only at run time and only when the control
            // becomes visible, not when it is hidden.
            if (this.DesignMode == false)
            {
                if (this.Visible)
                {
                    // A changed computer ID sets this flag, and the license object is rebuilt and
                    // keys reloaded the next time the control is shown (the base's handler, first,
                    // clears licenseDirty).
                    if (baseProps.QlmComputerIDWasSetByProperty)
                    {
                        QlmUtility.InitializeLicenseObject(baseProps);
                        this.LoadData(null, null);
                    }
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Activates the license key entered by the user or the evaluation license key.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void Activate(object sender, EventArgs e)
        {
            // cKey stays empty in online mode. That empty value is what later sends a failure mark
            // to the license key box rather than to the computer key box.
            string cKey = string.Empty;
            string cErrorMessage = string.Empty;
            bool bStatus = false, bGetAllKeys = false;
            string info = string.Empty;

            try
            {
                // Rebuilds the license object from the current baseProps, so property changes made
                // since the last call take effect for this attempt.
                QlmUtility.InitializeLicenseObject(baseProps);

                // The evaluation key is used only when its radio button is both displayed and
                // checked; otherwise the typed key is trimmed and used.
                if (qlmRadioButtonEvaluate.Visible && qlmRadioButtonEvaluate.Checked)
                {
                    activationKey = QlmEvaluationLicenseKey;
                }
                else
                {
                    activationKey = _textBoxLicenseKey.Text.Trim();
                }

                // Clears earlier error marks so a successful attempt leaves none behind.
                _formErrorProvider.SetError(_textBoxLicenseKey, "");
                _formErrorProvider.SetError(_textBoxComputerKey, "");

                // Returns inside try before the final OnQlmActivate, so no QlmActivate event is
                // raised for an empty key.
                if (string.IsNullOrEmpty(activationKey))
                {
                    _labelQlmLicenseStatus.Text = QlmUtility.LibraryResources.LicenseKeyRequired();
                    _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(34365)];
                    _toolTip.SetToolTip(_pictureBox, QlmUtility.LibraryResources.LicenseKeyRequired());
                    return;
                }

                // Computed once and reused for local storage; the status image lookup below uses a
                // named key in imageList1.
                string computerID = QlmUtility.GetComputerID(baseProps);
                cKey = string.Empty;

                // Online mode ignores any computer key, clearing the box so the stale value cannot
                // be stored.
                if (qlmRadioButtonOnline.Checked)
                {
                    _textBoxComputerKey.Text = string.Empty;
                }
                else
                {
                    // Offline mode needs a pasted computer key; an empty one stops here, again
                    // without raising QlmActivate.
                    cKey = _textBoxComputerKey.Text.Trim();

                    if (string.IsNullOrEmpty(cKey))
                    {
                        _labelQlmLicenseStatus.Text = QlmUtility.LibraryResources.ComputerKeyRequired();
                        _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(34365)];
                        _formErrorProvider.SetError(_textBoxComputerKey, QlmUtility.LibraryResources.ComputerKeyRequired());
                        return;
                    }

                    // Validation here permits the server-activation case (allowInvalidVersion
                    // true). A failed check still continues when bit value 64 is set in the
                    // license status; otherwise the key box is marked and the method returns
                    // without raising QlmActivate.
                    if (!this.ValidateLicenseKey(activationKey, true, true))
                    {
                        int status = (int)QlmUtility.GetIQlmLicenseObjectStatus(baseProps.license);
                        if (!this.IsTrue(status, 64))
                        {
                            _formErrorProvider.SetError(_textBoxLicenseKey, QlmUtility.LibraryResources.InvalidLicenseKey());
                            return;
                        }
                    }
                }

                cErrorMessage = string.Empty;

                // Tries to validate and store the activation key with the computer key, which is
                // empty online. On success any message from the call replaces the default success
                // text.
                if (QlmUtility.ValidateAndStoreKeys(baseProps.license, activationKey, cKey, computerID, ref cErrorMessage))
                {
                    baseProps.Status = QlmUtility.GetIQlmLicenseObjectStatus(baseProps.license);
                    if (string.IsNullOrEmpty(cErrorMessage))
                    {
                        _labelQlmLicenseStatus.Text = QlmUtility.LibraryResources.QlmWebActivationSuccess();
                    }
                    else
                    {
                        _labelQlmLicenseStatus.Text = cErrorMessage;
                    }

                    // Generic permanent licenses are not bound to a computer key, so the box is
                    // cleared and computerKey below becomes empty.
                    if (QlmUtility.GetLicenseType(baseProps.license) == ELicenseType.PermanentGeneric)
                    {
                        _textBoxComputerKey.Text = string.Empty;
                    }

                    _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(34326)];
                    _pictureBox.Image = imageList2.Images[StringTable.Resolve(34326)];

                    // Both flags start true and are passed by reference; the startup check may
                    // clear them and fill info.
                    bStatus = true;
                    bGetAllKeys = true;
                    info = string.Empty;

                    if (!QlmUtility.ValidateLicenseAtStartup(baseProps.license, activationKey, _textBoxComputerKey.Text, ref bStatus, ref bGetAllKeys, ref info))
                    {
                        // An error box appears only if the check failed outright, or if it skipped
                        // the full key set and the license has expired; other check failures pass
                        // silently.
                        if (!bStatus || (!bGetAllKeys && QlmUtility.IsLicenseExpired(baseProps.license)))
                        {
                            MessageBox.Show(this, info, StringTable.Resolve(34418), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    // Records the accepted computer key (possibly empty) in the base field shared
                    // with later loads.
                    computerKey = _textBoxComputerKey.Text;
                    _toolTip.SetToolTip(_pictureBox, QlmUtility.LibraryResources.QlmWebActivationSuccess());
                }
                else if (QlmUtility.RequiresActivation(baseProps.license, QlmUtility.GetLicenseType(baseProps.license)) && qlmRadioButtonOnline.Checked)
                {
                    // Reached only when local validation failed, the license still needs server
                    // activation, and online mode is selected; offline failures fall through to
                    // the error branch.
                    this.ActivateOnServer();
                }
                else
                {
                    // Failure text is the localized prefix, a separator and the library's error
                    // message, for example "prefix" + separator + "key invalid".
                    baseProps.Status = QlmUtility.GetIQlmLicenseObjectStatus(baseProps.license);
                    _labelQlmLicenseStatus.Text = string.Concat(QlmUtility.LibraryResources.QlmWebActivationFailed(), StringTable.Resolve(34381), cErrorMessage);
                    _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(34365)];
                    _toolTip.SetToolTip(_pictureBox, QlmUtility.LibraryResources.QlmWebActivationFailed());

                    // Marks the field that most likely caused the failure: the license key box
                    // when no computer key was used, otherwise the computer key box.
                    if (string.IsNullOrEmpty(cKey))
                    {
                        _formErrorProvider.SetError(_textBoxLicenseKey, cErrorMessage);
                    }
                    else
                    {
                        _formErrorProvider.SetError(_textBoxComputerKey, cErrorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above ends up here. Unlike the early returns,
                // execution then continues to raise QlmActivate.
                _labelQlmLicenseStatus.Text = string.Concat(QlmUtility.LibraryResources.QlmWebActivationFailed(), StringTable.Resolve(34381), ex.Message);
                _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(34365)];
                _toolTip.SetToolTip(_pictureBox, QlmUtility.LibraryResources.QlmWebActivationFailed());
            }

            // Raised after the success, server and failure branches alike, including when
            // ActivateOnServer has run.
            this.OnQlmActivate(sender, e);
        }

        /// <summary>
        /// Activates the license key through the QLM License Server.
        /// </summary>
        private void ActivateOnServer()
        {
            string licenseKey = string.Empty;
            QlmLicenseLib.ILicenseInfo licenseInfo = null;
            string cErrorMessage = string.Empty;
            bool bStatus = false, bGetAllKeys = false;
            string info = string.Empty;
            // Computed before the try block, so an exception while getting the ID escapes this
            // method and reaches Activate's catch.
            string computerID = QlmUtility.GetComputerID(baseProps);
            string response = string.Empty;

            try
            {
                // Rebuilt again because ActivateOnServer may run after Activate's own validation
                // changed the license object's state.
                QlmUtility.InitializeLicenseObject(baseProps);

                // Without the dashes and blanks of the shown groups: the licence server looks the key up as it keeps it.
                licenseKey = QlmUtility.StripFormattingCharacters(activationKey);
                // Sends the stripped key, computer ID, machine name, engine version and the base's
                // qlmUserData to the configured web service URL; the raw server reply comes back
                // through response.
                QlmUtility.ActivateLicense(baseProps.license, baseProps.QlmWebServiceUrl, licenseKey, computerID,
                    QlmUtility.GetComputerName(), baseProps.QlmVersion, qlmUserData, ref response);
                // A fresh info object receives the parsed reply, including the computer key the
                // server issued.
                licenseInfo = new QlmLicenseLib.LicenseInfo();
                cErrorMessage = string.Empty;

                // When the reply parses, the stripped license key and the returned computer key
                // are stored locally, and the status is refreshed whatever the outcome.
                if (QlmUtility.ParseActivationResponse(baseProps.license, response, ref licenseInfo, ref cErrorMessage))
                {
                    bool activated = QlmUtility.ValidateAndStoreKeys(baseProps.license, licenseKey, licenseInfo.ComputerKey, computerID, ref cErrorMessage);
                    baseProps.Status = QlmUtility.GetIQlmLicenseObjectStatus(baseProps.license);

                    // On success the computer key box shows the server's key even though online
                    // mode normally hides that box.
                    if (activated)
                    {
                        _labelQlmLicenseStatus.Text = QlmUtility.LibraryResources.QlmWebActivationSuccess();
                        _textBoxComputerKey.Text = licenseInfo.ComputerKey;
                        _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(38499)];
                        _pictureBox.Image = imageList2.Images[StringTable.Resolve(38499)];
                        // Records the stripped key so the startup check and activationKey use the
                        // same form that was sent to the server.
                        licenseInfo.ActivationKey = licenseKey;

                        bStatus = true;
                        bGetAllKeys = true;
                        info = string.Empty;

                        // Same startup check as in Activate, but the error box here is shown
                        // without an owner window or caption.
                        if (!QlmUtility.ValidateLicenseAtStartup(baseProps.license, licenseInfo.ActivationKey, licenseInfo.ComputerKey, ref bStatus, ref bGetAllKeys, ref info))
                        {
                            if (!bStatus || (!bGetAllKeys && QlmUtility.IsLicenseExpired(baseProps.license)))
                            {
                                MessageBox.Show(info, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                        // Updates the base's key fields so later code sees the activated pair;
                        // returns before the failure text below.
                        activationKey = licenseInfo.ActivationKey;
                        computerKey = licenseInfo.ComputerKey;
                        _toolTip.SetToolTip(_pictureBox, QlmUtility.LibraryResources.QlmWebActivationSuccess());
                        return;
                    }

                    // The reply parsed, but storing its keys failed; cErrorMessage from
                    // ValidateAndStoreKeys follows the failure prefix.
                    _labelQlmLicenseStatus.Text = string.Concat(QlmUtility.LibraryResources.QlmWebActivationFailed(), StringTable.Resolve(38464), cErrorMessage);
                    _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(44191)];
                    _toolTip.SetToolTip(_pictureBox, QlmUtility.LibraryResources.QlmWebActivationFailed());
                    return;
                }

                // Any reply that does not parse sets this fixed status, whatever the server's
                // message was; cErrorMessage from parsing is shown to the user.
                baseProps.Status = ELicenseStatus.EKeyExceededAllowedInstances;
                _labelQlmLicenseStatus.Text = string.Concat(QlmUtility.LibraryResources.QlmWebActivationFailed(), StringTable.Resolve(38464), cErrorMessage);
                _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(44191)];
                _toolTip.SetToolTip(_pictureBox, QlmUtility.LibraryResources.QlmWebActivationFailed());
            }
            catch (Exception ex)
            {
                // Exceptions (network or otherwise) set the status to invalid key and show the
                // exception message.
                baseProps.Status = ELicenseStatus.EKeyInvalid;
                _labelQlmLicenseStatus.Text = string.Concat(QlmUtility.LibraryResources.QlmWebActivationFailed(), StringTable.Resolve(38464), ex.Message);
                _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(44191)];
                _toolTip.SetToolTip(_pictureBox, QlmUtility.LibraryResources.QlmWebActivationFailed());
            }
        }

        /// <summary>
        /// Custom validation method for license key and computer ID.
        /// </summary>
        /// <param name="licenseKey">License key to validate</param>
        /// <param name="updateStatus">Option to update controls</param>
        /// <returns>True if license key was successfully validate. False otherwise</returns>
        public virtual bool ValidateLicenseKey(string licenseKey, bool updateStatus)
        {
            // Public overload that never allows the server-activation exception, so a key that
            // still needs server activation reports as invalid here.
            return ValidateLicenseKey(licenseKey, false, updateStatus);
        }

        /// <summary>
        /// Custom validation method for license key and computer ID.
        /// </summary>
        /// <param name="licenseKey">License key to validate</param>
        /// <param name="allowInvalidVersion">Allows validation of invalid version numbers</param>
        /// <param name="updateStatus">Option to update controls</param>
        /// <returns>True if license key was successfully validate. False otherwise</returns>
        protected bool ValidateLicenseKey(string licenseKey, bool allowInvalidVersion, bool updateStatus)
        {
            // Returns true in the designer without touching the license object.
            if (DesignMode)
            {
                return true;
            }

            // Starts true, so a key with none of the checked status bits and no activation need
            // counts as valid. The same true is returned when an exception occurs before any
            // check.
            bool bStatus = true;
            try
            {
                // Validates against the computer ID from GetComputerID and stores the resulting
                // status in baseProps.Status for OnQlmActivate and later calls.
                QlmUtility.InitializeLicenseObject(baseProps);
                QlmUtility.ValidateLicense(baseProps.license, licenseKey, QlmUtility.GetComputerID(baseProps));

                ELicenseStatus licenseStatus = QlmUtility.GetIQlmLicenseObjectStatus(baseProps.license);
                baseProps.Status = licenseStatus;
                // Default message for the raw status; branches below may replace it.
                string label = QlmUtility.GetStatusMessage(baseProps.license, licenseKey, (int)licenseStatus);
                int status = (int)licenseStatus;

                // Exception for keys that only need server activation: when allowed, with bit
                // value 32 set, bit value 16 clear and activation required, the failure block is
                // skipped. Example: status 32 + 2 = 34 with activation required gives true here;
                // with allowInvalidVersion false the 32 bit makes the key invalid.
                bool bNeedsServerActivation = allowInvalidVersion
                    && this.IsTrue(status, 32)
                    && !this.IsTrue(status, 16)
                    && QlmUtility.RequiresActivation(baseProps.license, QlmUtility.GetLicenseType(baseProps.license));

                if (!bNeedsServerActivation)
                {
                    // Any of the bit values 8, 16, 32, 128 or 256 fails the key. The small icon
                    // always changes; the status icon changes only when updateStatus is set.
                    if (this.IsTrue(status, 8) || this.IsTrue(status, 16) || this.IsTrue(status, 32) || this.IsTrue(status, 256) || this.IsTrue(status, 128))
                    {
                        _pictureBox.Image = imageList2.Images[StringTable.Resolve(45050)];
                        if (updateStatus)
                        {
                            _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(45010)];
                        }
                        bStatus = false;
                    }
                }

                if (bStatus)
                {
                    // Checked only for keys not already failed. Bit value 4 alone marks success,
                    // but 4 together with 64 marks failure.
                    if (this.IsTrue(status, 4))
                    {
                        if (this.IsTrue(status, 64))
                        {
                            _pictureBox.Image = imageList2.Images[StringTable.Resolve(45010)];
                            if (updateStatus)
                            {
                                _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(45010)];
                            }
                            bStatus = false;
                        }
                        else
                        {
                            _pictureBox.Image = imageList2.Images[StringTable.Resolve(44599)];
                            if (updateStatus)
                            {
                                _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(44567)];
                            }
                            bStatus = true;
                        }
                    }

                    // When activation is still required, this branch sets both icons even if
                    // updateStatus is false, replaces the label with the message for status value
                    // 512, and returns true so the caller can go on to activate on the server.
                    if (QlmUtility.RequiresActivation(baseProps.license, QlmUtility.GetLicenseType(baseProps.license)))
                    {
                        _pictureBox.Image = imageList2.Images[StringTable.Resolve(42728)];
                        _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(42728)];
                        label = QlmUtility.GetStatusMessage(baseProps.license, licenseKey, 512);
                        bStatus = true;
                    }
                    else if (this.IsTrue(status, 2))
                    {
                        // A key with bit value 2 gets the success icons and text. For licenses
                        // other than generic permanent, the formatted key is also copied into the
                        // computer key box.
                        _pictureBox.Image = imageList2.Images[StringTable.Resolve(44567)];
                        if (updateStatus)
                        {
                            _pictureBoxStatus.Image = imageList1.Images[StringTable.Resolve(44567)];
                        }
                        label = QlmUtility.LibraryResources.QlmWebActivationSuccess();
                        if (QlmUtility.GetLicenseType(baseProps.license) != ELicenseType.PermanentGeneric)
                        {
                            _textBoxComputerKey.Text = this.FormatKey(licenseKey);
                        }
                        bStatus = true;
                    }
                }

                // The small icon's tooltip always gets the latest label, whether or not the status
                // area is updated.
                _toolTip.SetToolTip(_pictureBox, label);

                // With updateStatus false the status icon and label are cleared, which also
                // removes any status icon set in the activation-required branch.
                if (updateStatus == true)
                {
                    _labelQlmLicenseStatus.Text = label;
                }
                else
                {
                    _pictureBoxStatus.Image = null;
                    _labelQlmLicenseStatus.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box and not rethrown; the caller receives bStatus
                // as it stood when the exception happened.
                MessageBox.Show(ex.Message, StringTable.Resolve(42702), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return bStatus;
        }

        /// <summary>
        /// Loads the stored license keys and the proxy settings.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void LoadData(object sender, EventArgs e)
        {
            string cKey;
            bool bAllowInvalidVersion;
            bool bStatus = false, bGetAllKeys = false;
            string info = string.Empty;
            string[] proxySettings;

            // Forces online mode first, which also clears the computer key box before stored keys
            // are applied.
            this.SetActivationMode(true);

            activationKey = string.Empty;
            computerKey = string.Empty;
            cKey = string.Empty;
            // Reads the stored activation and computer keys into the base fields; empty strings
            // mean nothing was stored.
            QlmUtility.GetActivationKeyAndComputerKey(baseProps.license, ref activationKey, ref computerKey);
            bAllowInvalidVersion = true;
            // Filling the box raises TextChanged, which validates with the status area cleared;
            // the validation below then rewrites the status area.
            _textBoxLicenseKey.Text = this.FormatKey(activationKey);
            cKey = activationKey;

            // A stored computer key takes priority for validation and switches off the
            // server-activation exception, since the key pair is already activated.
            if (computerKey.Length > 0)
            {
                _textBoxComputerKey.Text = this.FormatKey(computerKey);
                cKey = computerKey;
                bAllowInvalidVersion = false;
            }

            bool bEvaluationKey = false;
            // With no stored keys, the evaluation key is shown and validated instead. If
            // QlmEvaluationLicenseKey is also empty, no validation runs at all.
            if (string.IsNullOrEmpty(cKey))
            {
                cKey = QlmEvaluationLicenseKey;
                _textBoxLicenseKey.Text = this.FormatKey(cKey);
                bEvaluationKey = true;
            }

            if (!string.IsNullOrEmpty(cKey))
            {
                // The single & evaluates both sides, so validation always runs and updates the
                // status area; the startup check runs only when the evaluation key was used and
                // validation succeeded.
                if (this.ValidateLicenseKey(cKey, bAllowInvalidVersion, true) & bEvaluationKey)
                {
                    bStatus = true;
                    bGetAllKeys = true;
                    info = string.Empty;

                    if (!QlmUtility.ValidateLicenseAtStartup(baseProps.license, cKey, string.Empty, ref bStatus, ref bGetAllKeys, ref info))
                    {
                        if (!bStatus || (!bGetAllKeys && QlmUtility.IsLicenseExpired(baseProps.license)))
                        {
                            MessageBox.Show(this, info, StringTable.Resolve(41922), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }

            // Shows the computed computer ID for offline use; it comes from GetComputerID and may
            // reflect a value set through QlmComputerID.
            _textBoxComputerID.Text = QlmUtility.GetComputerID(baseProps);

            try
            {
                // Proxy settings sit in a file whose name is appended to the key store path; the
                // whole block's exceptions are swallowed, so a missing or bad file leaves the
                // proxy unset.
                string proxyData = QlmUtility.ReadProxySettings(string.Concat(QlmUtility.GetKeysStorePath(baseProps.license), StringTable.Resolve(41516)));

                // An empty file skips proxy setup entirely.
                if (proxyData.Length > 0)
                {
                    // Line breaks are removed so values split across lines join before splitting
                    // on semicolons.
                    proxyData = proxyData.Replace(Environment.NewLine, string.Empty);

                    char[] separators = new char[] { ';' };
                    // Example: "true;user;domain;secret" gives 4 fields and sets the account only,
                    // while "true;user;domain;secret;host;8080" gives 6 and also sets server and
                    // port.
                    proxySettings = proxyData.Split(separators, StringSplitOptions.None);

                    // Fewer than 4 fields apply nothing. Convert.ToBoolean throws on text other
                    // than true or false, which ends the block with no proxy settings applied.
                    if (proxySettings.Length >= 4)
                    {
                        proxyEnabled = Convert.ToBoolean(proxySettings[0]);
                        proxyUser = proxySettings[1];
                        proxyDomain = proxySettings[2];
                        // The base field keeps the decrypted password; the license object receives
                        // the stored form of field 3 on the line further down.
                        proxyPwd = QlmUtility.DecryptPassword(proxySettings[3]);

                        QlmUtility.SetProxyUser(baseProps.license, proxyUser);
                        QlmUtility.SetProxyUserDomain(baseProps.license, proxyDomain);
                        QlmUtility.SetProxyUserPassword(baseProps.license, proxySettings[3]);
                        QlmUtility.SetProxyEnabled(baseProps.license, proxyEnabled);

                        // Server and port are applied only with exactly 6 fields, so 5 or 7 fields
                        // skip them. A bad port is swallowed here without undoing the account
                        // settings.
                        if (proxySettings.Length == 6)
                        {
                            try
                            {
                                QlmUtility.SetProxyServer(baseProps.license, proxySettings[4]);
                                // Port text is trimmed and parsed as base 10, so " 8080" becomes
                                // 8080.
                                QlmUtility.SetProxyPort(baseProps.license, Convert.ToInt32(proxySettings[5].Trim(), 10));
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
        /// Selects online or offline activation.
        /// </summary>
        /// <param name="online">True to select online activation, false to select offline activation</param>
        public virtual void SetActivationMode(bool online)
        {
            // Fields change before the radio button, and checking a radio raises the offline
            // handler, which calls EnableFields again and raises QlmOfflineActivation.
            this.EnableFields(online);
            if (online)
            {
                // Checking online unchecks offline; if offline had been checked, its handler fires
                // with false.
                qlmRadioButtonOnline.Checked = true;
                return;
            }

            qlmRadioButtonOffline.Checked = true;
        }

        /// <summary>
        /// Shows or hides the computer ID and computer key fields
        /// </summary>
        /// <param name="online">Logical flag indicating if the online mode is used</param>
        public virtual void EnableFields(bool online)
        {
            // Online mode hides both computer fields and clears the computer key so a stale value
            // cannot be stored online.
            if (online)
            {
                this._textBoxComputerID.Visible = false;
                this._textBoxComputerID.ReadOnly = true;
                this._textBoxComputerKey.Visible = false;
                this._textBoxComputerKey.ReadOnly = true;
                this._textBoxComputerKey.Text = string.Empty;
                return;
            }

            // Offline mode shows both fields; only the computer key is editable, and the computer
            // ID stays read-only for copying.
            this._textBoxComputerID.Visible = true;
            this._textBoxComputerID.ReadOnly = true;
            this._textBoxComputerKey.Visible = true;
            this._textBoxComputerKey.ReadOnly = false;
        }

        /// <summary>
        /// Clears the status and validates the key currently in use.
        /// </summary>
        private void UpdateStatus()
        {
            // Clears both icons and the label so no result from a previously chosen option
            // remains.
            _pictureBoxStatus.Image = null;
            _pictureBox.Image = null;
            _labelQlmLicenseStatus.Text = string.Empty;

            // The help text appears only when the evaluation option is shown and checked; it is
            // replaced by the validation label below unless validation throws.
            if (qlmRadioButtonEvaluate.Visible)
            {
                if (qlmRadioButtonEvaluate.Checked)
                {
                    _labelQlmLicenseStatus.Text = QlmEvaluationTrialHelpText;
                }
            }
            else
            {
                _labelQlmLicenseStatus.Text = string.Empty;
            }

            // Key chosen for validation, in order: the formatted evaluation key when evaluation is
            // checked and a key is set, otherwise the computer key box when it has text, otherwise
            // the license key box.
            string cKey = string.Empty;
            if (qlmRadioButtonEvaluate.Checked && !string.IsNullOrEmpty(QlmEvaluationLicenseKey))
            {
                cKey = this.FormatKey(QlmEvaluationLicenseKey);
            }
            else if (!string.IsNullOrEmpty(_textBoxComputerKey.Text))
            {
                cKey = _textBoxComputerKey.Text;
            }
            else
            {
                cKey = _textBoxLicenseKey.Text;
            }

            // Allows the server-activation case and updates the status area, so switching options
            // re-checks the key that is now in use.
            this.ValidateLicenseKey(cKey.Trim(), true, true);
        }

        /// <summary>
        /// Positions the controls according to the visible options.
        /// </summary>
        private void LayoutControls()
        {
            // Vertical gap in pixels between stacked elements.
            int spacing = 10;
            int top = 0;

            // Reads the stored flag. The radios' own Visible states are set here and are not read,
            // because Control.Visible reads false while the control is hidden.
            if (this.QlmEvaluationVisible)
            {
                qlmRadioButtonEvaluate.Visible = true;
                qlmRadioButtonHaveKey.Visible = true;

                // Stacking with key entry selected: group box, then the evaluation radio, then
                // buttons, then header. Example: HaveKey.Bottom 40 and group height 150 put the
                // group at 50 and the radio at 210. A radio height of 20 leaves top at 240.
                if (qlmRadioButtonHaveKey.Checked)
                {
                    qlmGroupBox.Visible = true;
                    qlmGroupBox.Top = qlmRadioButtonHaveKey.Bottom + spacing;
                    top = qlmGroupBox.Top + qlmGroupBox.Height + spacing;
                    qlmRadioButtonEvaluate.Top = top;
                    top += qlmRadioButtonEvaluate.Height + spacing;
                }
                else
                {
                    // With evaluation selected the group box is hidden, and the evaluation radio
                    // sits straight under the HaveKey radio.
                    qlmGroupBox.Visible = false;
                    top = qlmRadioButtonHaveKey.Bottom + spacing;
                    qlmRadioButtonEvaluate.Top = top;
                    top += qlmRadioButtonEvaluate.Height + spacing;
                }

                // One extra gap before the button row. Continuing the example, the buttons go to
                // 250, and a 23-pixel button puts the header at 283.
                top += spacing;
                qlmProxyButton.Top = top;
                qlmCloseButton.Top = top;
                qlmActivateButton.Top = top;
                top += qlmActivateButton.Height + spacing;
                headerPanel3.Top = top;
            }
            else
            {
                // Without the evaluation choice the group box starts at the top. Example: height
                // 150 gives the buttons 150 + 10 + 10 = 170.
                qlmRadioButtonEvaluate.Visible = false;
                qlmRadioButtonHaveKey.Visible = false;
                qlmGroupBox.Visible = true;
                qlmGroupBox.Top = 0;
                top = qlmGroupBox.Height + spacing;
                top += spacing;
                qlmProxyButton.Top = top;
                qlmCloseButton.Top = top;
                qlmActivateButton.Top = top;
                top += qlmActivateButton.Height + spacing;
                headerPanel3.Top = top;
            }

            // When Close shows, Activate sits 10 pixels to its left. Example: Close.Left 300 and
            // Activate width 75 give Activate.Left 215. Close visibility is read through
            // Control.Visible, so it counts as hidden while the control is not displayed.
            if (this.QlmCloseButtonVisible)
            {
                qlmActivateButton.Left = qlmCloseButton.Left - 10 - qlmActivateButton.Width;
                return;
            }

            // Without the close button, Activate takes its place.
            qlmActivateButton.Left = qlmCloseButton.Left;
        }

        /// <summary>
        /// Formats a key when key formatting is enabled.
        /// </summary>
        private string FormatKey(string key)
        {
            // Keys are always trimmed; when formatting is enabled they are also split into groups
            // using the configured group size and maximum group size.
            if (baseProps.QlmFormatLicenseKey)
            {
                return QlmUtility.FormatLicenseKey(key.Trim(), baseProps.QlmFormatLicenseKeyGroupSize, baseProps.QlmFormatLicenseKeyMaxGroupSize);
            }

            return key.Trim();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the image lists, tooltip and error provider registered in components;
                // child controls are disposed by the base class through its Controls collection.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Builds the control tree from resources: the group box holds the online/offline radios,
        /// the key and ID boxes, the small icon and labels; the header panel holds the status label
        /// and icon; the activation panel holds the header, group box, three buttons and the
        /// evaluation radios. HaveKey and online start checked, so the key group and online mode
        /// are the defaults. The radio, text, button, Load and VisibleChanged handlers are all
        /// wired here, before any property setter can raise them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QlmWebBasicActivationControl));
            this.imageList3 = new System.Windows.Forms.ImageList(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this.qlmRadioButtonEvaluate = new System.Windows.Forms.RadioButton();
            this.qlmRadioButtonHaveKey = new System.Windows.Forms.RadioButton();
            this.labelHelp = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._textBoxComputerID = new System.Windows.Forms.TextBox();
            this._textBoxComputerKey = new System.Windows.Forms.TextBox();
            this._pictureBoxStatus = new System.Windows.Forms.PictureBox();
            this._labelQlmLicenseStatus = new System.Windows.Forms.Label();
            this.qlmRadioButtonOnline = new System.Windows.Forms.RadioButton();
            this.qlmRadioButtonOffline = new System.Windows.Forms.RadioButton();
            this._textBoxLicenseKey = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.qlmGroupBox = new System.Windows.Forms.GroupBox();
            this.qlmActivationPanel = new RoundedPanel();
            this.headerPanel3 = new RoundedPanel();
            this.qlmActivateButton = new System.Windows.Forms.Button();
            this.qlmCloseButton = new System.Windows.Forms.Button();
            this.qlmProxyButton = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this._formErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxStatus)).BeginInit();
            this.qlmGroupBox.SuspendLayout();
            this.qlmActivationPanel.SuspendLayout();
            this.headerPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._formErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList3
            // 
            this.imageList3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.Resolve(4913))));
            this.imageList3.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList3.Images.SetKeyName(0, StringTable.Resolve(9412));
            this.imageList3.Images.SetKeyName(1, StringTable.Resolve(9997));
            this.imageList3.Images.SetKeyName(2, StringTable.Resolve(9603));
            this.imageList3.Images.SetKeyName(3, StringTable.Resolve(10161));
            this.imageList3.Images.SetKeyName(4, StringTable.Resolve(954));
            this.imageList3.Images.SetKeyName(5, StringTable.Resolve(10114));
            this.imageList3.Images.SetKeyName(6, StringTable.Resolve(10211));
            this.imageList3.Images.SetKeyName(7, StringTable.Resolve(236));
            this.imageList3.Images.SetKeyName(8, StringTable.Resolve(9784));
            this.imageList3.Images.SetKeyName(9, StringTable.Resolve(78));
            this.imageList3.Images.SetKeyName(10, StringTable.Resolve(9764));
            this.imageList3.Images.SetKeyName(11, StringTable.Resolve(8135));
            this.imageList3.Images.SetKeyName(12, StringTable.Resolve(7696));
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, StringTable.Resolve(7871));
            this._formErrorProvider.SetError(this._pictureBox, resources.GetString(StringTable.Resolve(7818)));
            this._formErrorProvider.SetIconAlignment(this._pictureBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(7898)))));
            this._formErrorProvider.SetIconPadding(this._pictureBox, ((int)(resources.GetObject(StringTable.Resolve(6458)))));
            this._pictureBox.Name = StringTable.Resolve(7871);
            this._pictureBox.TabStop = false;
            this._toolTip.SetToolTip(this._pictureBox, resources.GetString(StringTable.Resolve(6422)));
            // 
            // qlmRadioButtonEvaluate
            // 
            resources.ApplyResources(this.qlmRadioButtonEvaluate, StringTable.Resolve(6496));
            this._formErrorProvider.SetError(this.qlmRadioButtonEvaluate, resources.GetString(StringTable.Resolve(6536)));
            this._formErrorProvider.SetIconAlignment(this.qlmRadioButtonEvaluate, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(4435)))));
            this._formErrorProvider.SetIconPadding(this.qlmRadioButtonEvaluate, ((int)(resources.GetObject(StringTable.Resolve(9689)))));
            this.qlmRadioButtonEvaluate.Name = StringTable.Resolve(6496);
            this._toolTip.SetToolTip(this.qlmRadioButtonEvaluate, resources.GetString(StringTable.Resolve(9217)));
            this.qlmRadioButtonEvaluate.UseVisualStyleBackColor = true;
            this.qlmRadioButtonEvaluate.CheckedChanged += new System.EventHandler(this.qlmRadioButtonEvaluate_CheckedChanged);
            // 
            // qlmRadioButtonHaveKey
            // 
            resources.ApplyResources(this.qlmRadioButtonHaveKey, StringTable.Resolve(9297));
            this.qlmRadioButtonHaveKey.Checked = true;
            this._formErrorProvider.SetError(this.qlmRadioButtonHaveKey, resources.GetString(StringTable.Resolve(9294)));
            this._formErrorProvider.SetIconAlignment(this.qlmRadioButtonHaveKey, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(9405)))));
            this._formErrorProvider.SetIconPadding(this.qlmRadioButtonHaveKey, ((int)(resources.GetObject(StringTable.Resolve(9353)))));
            this.qlmRadioButtonHaveKey.Name = StringTable.Resolve(9297);
            this.qlmRadioButtonHaveKey.TabStop = true;
            this._toolTip.SetToolTip(this.qlmRadioButtonHaveKey, resources.GetString(StringTable.Resolve(49119)));
            this.qlmRadioButtonHaveKey.UseVisualStyleBackColor = true;
            this.qlmRadioButtonHaveKey.CheckedChanged += new System.EventHandler(this.qlmRadioButtonHaveKey_CheckedChanged);
            // 
            // labelHelp
            // 
            resources.ApplyResources(this.labelHelp, StringTable.Resolve(48788));
            this._formErrorProvider.SetError(this.labelHelp, resources.GetString(StringTable.Resolve(48828)));
            this._formErrorProvider.SetIconAlignment(this.labelHelp, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(47220)))));
            this._formErrorProvider.SetIconPadding(this.labelHelp, ((int)(resources.GetObject(StringTable.Resolve(48761)))));
            this.labelHelp.Name = StringTable.Resolve(48788);
            this._toolTip.SetToolTip(this.labelHelp, resources.GetString(StringTable.Resolve(48801)));
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, StringTable.Resolve(48664));
            this._formErrorProvider.SetError(this.label3, resources.GetString(StringTable.Resolve(47423)));
            this._formErrorProvider.SetIconAlignment(this.label3, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(48874)))));
            this._formErrorProvider.SetIconPadding(this.label3, ((int)(resources.GetObject(StringTable.Resolve(47182)))));
            this.label3.Name = StringTable.Resolve(48664);
            this._toolTip.SetToolTip(this.label3, resources.GetString(StringTable.Resolve(47284)));
            // 
            // _textBoxComputerID
            // 
            resources.ApplyResources(this._textBoxComputerID, StringTable.Resolve(47262));
            this._textBoxComputerID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._formErrorProvider.SetError(this._textBoxComputerID, resources.GetString(StringTable.Resolve(47356)));
            this._formErrorProvider.SetIconAlignment(this._textBoxComputerID, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(47317)))));
            this._formErrorProvider.SetIconPadding(this._textBoxComputerID, ((int)(resources.GetObject(StringTable.Resolve(47922)))));
            this._textBoxComputerID.Name = StringTable.Resolve(47262);
            this._toolTip.SetToolTip(this._textBoxComputerID, resources.GetString(StringTable.Resolve(47897)));
            // 
            // _textBoxComputerKey
            // 
            resources.ApplyResources(this._textBoxComputerKey, StringTable.Resolve(47970));
            this._textBoxComputerKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._formErrorProvider.SetError(this._textBoxComputerKey, resources.GetString(StringTable.Resolve(49571)));
            this._formErrorProvider.SetIconAlignment(this._textBoxComputerKey, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(49559)))));
            this._formErrorProvider.SetIconPadding(this._textBoxComputerKey, ((int)(resources.GetObject(StringTable.Resolve(49975)))));
            this._textBoxComputerKey.Name = StringTable.Resolve(47970);
            this._toolTip.SetToolTip(this._textBoxComputerKey, resources.GetString(StringTable.Resolve(56645)));
            // 
            // _pictureBoxStatus
            // 
            resources.ApplyResources(this._pictureBoxStatus, StringTable.Resolve(56827));
            this._pictureBoxStatus.BackColor = System.Drawing.Color.Transparent;
            this._formErrorProvider.SetError(this._pictureBoxStatus, resources.GetString(StringTable.Resolve(56188)));
            this._formErrorProvider.SetIconAlignment(this._pictureBoxStatus, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(56245)))));
            this._formErrorProvider.SetIconPadding(this._pictureBoxStatus, ((int)(resources.GetObject(StringTable.Resolve(54322)))));
            this._pictureBoxStatus.Name = StringTable.Resolve(56827);
            this._pictureBoxStatus.TabStop = false;
            this._toolTip.SetToolTip(this._pictureBoxStatus, resources.GetString(StringTable.Resolve(47964)));
            // 
            // _labelQlmLicenseStatus
            // 
            resources.ApplyResources(this._labelQlmLicenseStatus, StringTable.Resolve(49432));
            this._labelQlmLicenseStatus.BackColor = System.Drawing.Color.Transparent;
            this._formErrorProvider.SetError(this._labelQlmLicenseStatus, resources.GetString(StringTable.Resolve(49430)));
            this._formErrorProvider.SetIconAlignment(this._labelQlmLicenseStatus, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(50894)))));
            this._formErrorProvider.SetIconPadding(this._labelQlmLicenseStatus, ((int)(resources.GetObject(StringTable.Resolve(49462)))));
            this._labelQlmLicenseStatus.Name = StringTable.Resolve(49432);
            this._toolTip.SetToolTip(this._labelQlmLicenseStatus, resources.GetString(StringTable.Resolve(49414)));
            // 
            // qlmRadioButtonOnline
            // 
            resources.ApplyResources(this.qlmRadioButtonOnline, StringTable.Resolve(50896));
            this.qlmRadioButtonOnline.Checked = true;
            this._formErrorProvider.SetError(this.qlmRadioButtonOnline, resources.GetString(StringTable.Resolve(50937)));
            this._formErrorProvider.SetIconAlignment(this.qlmRadioButtonOnline, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(50833)))));
            this._formErrorProvider.SetIconPadding(this.qlmRadioButtonOnline, ((int)(resources.GetObject(StringTable.Resolve(7476)))));
            this.qlmRadioButtonOnline.Name = StringTable.Resolve(50896);
            this.qlmRadioButtonOnline.TabStop = true;
            this._toolTip.SetToolTip(this.qlmRadioButtonOnline, resources.GetString(StringTable.Resolve(7434)));
            this.qlmRadioButtonOnline.UseVisualStyleBackColor = true;
            // 
            // qlmRadioButtonOffline
            // 
            resources.ApplyResources(this.qlmRadioButtonOffline, StringTable.Resolve(7548));
            this._formErrorProvider.SetError(this.qlmRadioButtonOffline, resources.GetString(StringTable.Resolve(8112)));
            this._formErrorProvider.SetIconAlignment(this.qlmRadioButtonOffline, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(8096)))));
            this._formErrorProvider.SetIconPadding(this.qlmRadioButtonOffline, ((int)(resources.GetObject(StringTable.Resolve(8072)))));
            this.qlmRadioButtonOffline.Name = StringTable.Resolve(7548);
            this._toolTip.SetToolTip(this.qlmRadioButtonOffline, resources.GetString(StringTable.Resolve(8178)));
            this.qlmRadioButtonOffline.UseVisualStyleBackColor = true;
            this.qlmRadioButtonOffline.CheckedChanged += new System.EventHandler(this.qlmRadioButtonOffline_CheckedChanged);
            // 
            // _textBoxLicenseKey
            // 
            resources.ApplyResources(this._textBoxLicenseKey, StringTable.Resolve(64268));
            this._textBoxLicenseKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._formErrorProvider.SetError(this._textBoxLicenseKey, resources.GetString(StringTable.Resolve(64371)));
            this._formErrorProvider.SetIconAlignment(this._textBoxLicenseKey, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(64343)))));
            this._formErrorProvider.SetIconPadding(this._textBoxLicenseKey, ((int)(resources.GetObject(StringTable.Resolve(61515)))));
            this._textBoxLicenseKey.Name = StringTable.Resolve(64268);
            this._toolTip.SetToolTip(this._textBoxLicenseKey, resources.GetString(StringTable.Resolve(61588)));
            this._textBoxLicenseKey.TextChanged += new System.EventHandler(this.textBoxLicenseKey_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, StringTable.Resolve(63782));
            this._formErrorProvider.SetError(this.label1, resources.GetString(StringTable.Resolve(61655)));
            this._formErrorProvider.SetIconAlignment(this.label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(62232)))));
            this._formErrorProvider.SetIconPadding(this.label1, ((int)(resources.GetObject(StringTable.Resolve(65038)))));
            this.label1.Name = StringTable.Resolve(63782);
            this._toolTip.SetToolTip(this.label1, resources.GetString(StringTable.Resolve(63765)));
            // 
            // qlmGroupBox
            // 
            resources.ApplyResources(this.qlmGroupBox, StringTable.Resolve(63863));
            this.qlmGroupBox.Controls.Add(this.qlmRadioButtonOnline);
            this.qlmGroupBox.Controls.Add(this.qlmRadioButtonOffline);
            this.qlmGroupBox.Controls.Add(this.label1);
            this.qlmGroupBox.Controls.Add(this._textBoxComputerID);
            this.qlmGroupBox.Controls.Add(this._textBoxLicenseKey);
            this.qlmGroupBox.Controls.Add(this.labelHelp);
            this.qlmGroupBox.Controls.Add(this._textBoxComputerKey);
            this.qlmGroupBox.Controls.Add(this._pictureBox);
            this.qlmGroupBox.Controls.Add(this.label3);
            this._formErrorProvider.SetError(this.qlmGroupBox, resources.GetString(StringTable.Resolve(4203)));
            this.qlmGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._formErrorProvider.SetIconAlignment(this.qlmGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(4186)))));
            this._formErrorProvider.SetIconPadding(this.qlmGroupBox, ((int)(resources.GetObject(StringTable.Resolve(4277)))));
            this.qlmGroupBox.Name = StringTable.Resolve(63863);
            this.qlmGroupBox.TabStop = false;
            this._toolTip.SetToolTip(this.qlmGroupBox, resources.GetString(StringTable.Resolve(4339)));
            // 
            // qlmActivationPanel
            // 
            resources.ApplyResources(this.qlmActivationPanel, StringTable.Resolve(63504));
            this.qlmActivationPanel.PrimaryBackColor = PanelBackColorProvider.GetColor();
            this.qlmActivationPanel.SecondaryBackColor = FormColorProvider.GetColor();
            this.qlmActivationPanel.BorderColor = ColorProvider3.GetColor();
            this.qlmActivationPanel.BorderType = System.Windows.Forms.BorderStyle.FixedSingle;
            this.qlmActivationPanel.Controls.Add(this.headerPanel3);
            this.qlmActivationPanel.Controls.Add(this.qlmGroupBox);
            this.qlmActivationPanel.Controls.Add(this.qlmActivateButton);
            this.qlmActivationPanel.Controls.Add(this.qlmCloseButton);
            this.qlmActivationPanel.Controls.Add(this.qlmProxyButton);
            this.qlmActivationPanel.Controls.Add(this.qlmRadioButtonHaveKey);
            this.qlmActivationPanel.Controls.Add(this.qlmRadioButtonEvaluate);
            this.qlmActivationPanel.CornerRadius = 8;
            this.qlmActivationPanel.CornerCurve = CornerCurveMode.BottomRight_BottomLeft;
            this._formErrorProvider.SetError(this.qlmActivationPanel, resources.GetString(StringTable.Resolve(9458)));
            this.qlmActivationPanel.GradientMode = LinearGradientMode.Vertical;
            this._formErrorProvider.SetIconAlignment(this.qlmActivationPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(63841)))));
            this._formErrorProvider.SetIconPadding(this.qlmActivationPanel, ((int)(resources.GetObject(StringTable.Resolve(63890)))));
            this.qlmActivationPanel.Name = StringTable.Resolve(63504);
            this._toolTip.SetToolTip(this.qlmActivationPanel, resources.GetString(StringTable.Resolve(63597)));
            // 
            // headerPanel3
            // 
            resources.ApplyResources(this.headerPanel3, StringTable.Resolve(59023));
            this.headerPanel3.PrimaryBackColor = ColorProvider3.GetColor();
            this.headerPanel3.SecondaryBackColor = BackColorProvider.GetColor();
            this.headerPanel3.BorderColor = ColorProvider3.GetColor();
            this.headerPanel3.BorderType = System.Windows.Forms.BorderStyle.FixedSingle;
            this.headerPanel3.Controls.Add(this._labelQlmLicenseStatus);
            this.headerPanel3.Controls.Add(this._pictureBoxStatus);
            this.headerPanel3.CornerRadius = 8;
            this.headerPanel3.CornerCurve = CornerCurveMode.BottomRight_BottomLeft;
            this._formErrorProvider.SetError(this.headerPanel3, resources.GetString(StringTable.Resolve(59437)));
            this.headerPanel3.ForeColor = ColorFactory.GetColor();
            this.headerPanel3.GradientMode = LinearGradientMode.Vertical;
            this._formErrorProvider.SetIconAlignment(this.headerPanel3, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(59411)))));
            this._formErrorProvider.SetIconPadding(this.headerPanel3, ((int)(resources.GetObject(StringTable.Resolve(59070)))));
            this.headerPanel3.Name = StringTable.Resolve(59023);
            this._toolTip.SetToolTip(this.headerPanel3, resources.GetString(StringTable.Resolve(65448)));
            // 
            // qlmActivateButton
            // 
            resources.ApplyResources(this.qlmActivateButton, StringTable.Resolve(65438));
            this._formErrorProvider.SetError(this.qlmActivateButton, resources.GetString(StringTable.Resolve(65418)));
            this._formErrorProvider.SetIconAlignment(this.qlmActivateButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(65528)))));
            this._formErrorProvider.SetIconPadding(this.qlmActivateButton, ((int)(resources.GetObject(StringTable.Resolve(65510)))));
            this.qlmActivateButton.Name = StringTable.Resolve(65438);
            this._toolTip.SetToolTip(this.qlmActivateButton, resources.GetString(StringTable.Resolve(2220)));
            this.qlmActivateButton.UseVisualStyleBackColor = true;
            this.qlmActivateButton.Click += new System.EventHandler(this.qlmActivateButton_Click);
            // 
            // qlmCloseButton
            // 
            resources.ApplyResources(this.qlmCloseButton, StringTable.Resolve(43));
            this._formErrorProvider.SetError(this.qlmCloseButton, resources.GetString(StringTable.Resolve(34)));
            this._formErrorProvider.SetIconAlignment(this.qlmCloseButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(19)))));
            this._formErrorProvider.SetIconPadding(this.qlmCloseButton, ((int)(resources.GetObject(StringTable.Resolve(4)))));
            this.qlmCloseButton.Name = StringTable.Resolve(43);
            this._toolTip.SetToolTip(this.qlmCloseButton, resources.GetString(StringTable.Resolve(111)));
            this.qlmCloseButton.UseVisualStyleBackColor = true;
            this.qlmCloseButton.Click += new System.EventHandler(this.qlmCloseButton_Click);
            // 
            // qlmProxyButton
            // 
            resources.ApplyResources(this.qlmProxyButton, StringTable.Resolve(9743));
            this._formErrorProvider.SetError(this.qlmProxyButton, resources.GetString(StringTable.Resolve(9854)));
            this._formErrorProvider.SetIconAlignment(this.qlmProxyButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(9831)))));
            this._formErrorProvider.SetIconPadding(this.qlmProxyButton, ((int)(resources.GetObject(StringTable.Resolve(9792)))));
            this.qlmProxyButton.Name = StringTable.Resolve(9743);
            this._toolTip.SetToolTip(this.qlmProxyButton, resources.GetString(StringTable.Resolve(9891)));
            this.qlmProxyButton.UseVisualStyleBackColor = true;
            this.qlmProxyButton.Click += new System.EventHandler(this.qlmProxyButton_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.Resolve(9866))));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, StringTable.Resolve(9603));
            this.imageList1.Images.SetKeyName(1, StringTable.Resolve(7696));
            this.imageList1.Images.SetKeyName(2, StringTable.Resolve(78));
            this.imageList1.Images.SetKeyName(3, StringTable.Resolve(236));
            this.imageList1.Images.SetKeyName(4, StringTable.Resolve(954));
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, StringTable.Resolve(940));
            this._formErrorProvider.SetError(this.pictureBox1, resources.GetString(StringTable.Resolve(910)));
            this._formErrorProvider.SetIconAlignment(this.pictureBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(966)))));
            this._formErrorProvider.SetIconPadding(this.pictureBox1, ((int)(resources.GetObject(StringTable.Resolve(513)))));
            this.pictureBox1.Name = StringTable.Resolve(940);
            this.pictureBox1.TabStop = false;
            this._toolTip.SetToolTip(this.pictureBox1, resources.GetString(StringTable.Resolve(689)));
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, StringTable.Resolve(672));
            this._formErrorProvider.SetError(this.label4, resources.GetString(StringTable.Resolve(745)));
            this.label4.ForeColor = ColorProvider2.GetColor();
            this._formErrorProvider.SetIconAlignment(this.label4, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(10510)))));
            this._formErrorProvider.SetIconPadding(this.label4, ((int)(resources.GetObject(StringTable.Resolve(11011)))));
            this.label4.Name = StringTable.Resolve(672);
            this._toolTip.SetToolTip(this.label4, resources.GetString(StringTable.Resolve(9555)));
            // 
            // _formErrorProvider
            // 
            this._formErrorProvider.ContainerControl = this;
            resources.ApplyResources(this._formErrorProvider, StringTable.Resolve(9543));
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.Resolve(9625))));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, StringTable.Resolve(9603));
            this.imageList2.Images.SetKeyName(1, StringTable.Resolve(78));
            this.imageList2.Images.SetKeyName(2, StringTable.Resolve(954));
            this.imageList2.Images.SetKeyName(3, StringTable.Resolve(236));
            this.imageList2.Images.SetKeyName(4, StringTable.Resolve(7696));
            // 
            // QlmWebBasicActivationControl
            // 
            resources.ApplyResources(this, StringTable.Resolve(4493));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = ColorProvider3.GetColor();
            this.Controls.Add(this.qlmActivationPanel);
            this._formErrorProvider.SetError(this, resources.GetString(StringTable.Resolve(4487)));
            this._formErrorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject(StringTable.Resolve(4595)))));
            this._formErrorProvider.SetIconPadding(this, ((int)(resources.GetObject(StringTable.Resolve(4147)))));
            this.Name = StringTable.Resolve(4129);
            this._toolTip.SetToolTip(this, resources.GetString(StringTable.Resolve(4108)));
            this.Load += new System.EventHandler(this.QlmWebBasicActivationControl_Load);
            this.VisibleChanged += new System.EventHandler(this.QlmWebBasicActivationControl_VisibleChanged);
            this.Controls.SetChildIndex(this.qlmActivationPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxStatus)).EndInit();
            this.qlmGroupBox.ResumeLayout(false);
            this.qlmGroupBox.PerformLayout();
            this.qlmActivationPanel.ResumeLayout(false);
            this.qlmActivationPanel.PerformLayout();
            this.headerPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._formErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

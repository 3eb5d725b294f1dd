using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using QlmLicenseLib;

namespace DorleNor
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(QlmActivationControl), "DorleNor.QlmActivationControl.bmp")]
    public partial class QlmActivationControl : QlmBaseControl
    {
        /// <summary>
        /// Payload for QlmActivate and QlmOfflineActivation; OnQlmActivate and
        /// OnQlmOfflineActivation fill every field from the control's current keys, computer ID,
        /// result label text and status before raising the event.
        /// </summary>
        public class ActivateEventArgs : EventArgs
        {
            /// <summary>
            /// Activation key as held in the activationKey field, with formatting characters
            /// already stripped when it came through Activate.
            /// </summary>
            public string activationKey;
            public string computerKey;
            public string computerID;
            /// <summary>
            /// Filled from baseProps.Status when that has been set, otherwise from
            /// QlmUtility.GetStatus on the license.
            /// </summary>
            public MelleVio.ELicenseStatus status;
            /// <summary>
            /// Copy of the result label text at the moment the event is raised, so it carries
            /// whichever success or error text the last step wrote there.
            /// </summary>
            public string message;
        }

        /// <summary>
        /// Filled by the host's QlmReadKeys handler; OnQlmReadKeys copies both fields back into the
        /// control's activationKey and computerKey fields once the handler returns.
        /// </summary>
        public class ReadKeysEventArgs : EventArgs
        {
            /// <summary>
            /// If the handler leaves this null, the control's activationKey becomes null, which
            /// LoadData treats the same as empty.
            /// </summary>
            public string activationKey;
            public string computerKey;
        }

        /// <summary>
        /// Sent to the host's QlmWriteKeys handler after a successful activation so the host can
        /// persist the keys itself.
        /// </summary>
        public class WriteKeysEventArgs : EventArgs
        {
            public string activationKey;
            /// <summary>
            /// Taken from the QlmComputerKey property, not from the computerKey field.
            /// </summary>
            public string computerKey;
        }

        /// <summary>
        /// Sent with QlmEvaluate; OnQlmEvaluate always starts it at false and does not read it back
        /// after the handlers run.
        /// </summary>
        public class EvaluateEventArgs : EventArgs
        {
            public bool evaluate;
        }

        /// <summary>
        /// -1 cast to the enum, used as a marker that baseProps.Status has not been set; the raise
        /// methods compare against it and ask QlmUtility.GetStatus for a live status instead.
        /// </summary>
        private const ELicenseStatus StatusNotSet = (ELicenseStatus)(-1);

        /// <summary>
        /// Each delegate type below is paired with a private field that holds the combined
        /// subscriber list; the event accessors update that field and the On... methods invoke it.
        /// </summary>
        public delegate void QlmCloseHandler();
        /// <summary>
        /// Backing field for QlmClose; null while nothing is subscribed, which OnQlmClose checks
        /// before invoking.
        /// </summary>
        QlmCloseHandler QlmCloseEvent;
        public delegate void QlmActivateHandler(Object sender, ActivateEventArgs args);
        /// <summary>
        /// Backing field for QlmActivate, read by OnQlmActivate.
        /// </summary>
        QlmActivateHandler QlmActivateEvent;

        public delegate void QlmEvaluateHandler(Object sender, EvaluateEventArgs args);
        /// <summary>
        /// Backing field for QlmEvaluate, read by OnQlmEvaluate.
        /// </summary>
        QlmEvaluateHandler QlmEvaluateEvent;

        public delegate void QlmOfflineActivationHandler(Object sender, ActivateEventArgs args);
        /// <summary>
        /// Backing field for QlmOfflineActivation, read by OnQlmOfflineActivation.
        /// </summary>
        QlmOfflineActivationHandler QlmOfflineActivationEvent;

        public delegate void QlmReadKeysHandler(Object sender, ReadKeysEventArgs args);
        /// <summary>
        /// Backing field for QlmReadKeys; LoadData checks it for null to choose between the host
        /// handler and the control's own key store.
        /// </summary>
        QlmReadKeysHandler QlmReadKeysEvent;

        public delegate void QlmWriteKeysHandler(Object sender, WriteKeysEventArgs args);
        /// <summary>
        /// Backing field for QlmWriteKeys; Activate, ActivateOnline and LoadData check it for null
        /// to choose between the host handler and the control's association check.
        /// </summary>
        QlmWriteKeysHandler QlmWriteKeysEvent;

        /// <summary>
        /// Builds the child controls first, then gives baseProps a reference back to this control
        /// through OwnerControl.
        /// </summary>
        public QlmActivationControl()
        {
            InitializeComponent();
            baseProps.OwnerControl = this;
        }

        // Computer ID to use when generating computer bound key.        
        [Category("QLM Activation Control")]
        [Description("Computer ID to use when generating computer bound key.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmComputerID
        {
            get { return baseProps.QlmComputerID; /* DO NOT MODIFY */ }
            set
            {
                // Only a changed value is stored, so assigning the same ID again leaves
                // QlmComputerIDWasSetByProperty as it was.
                if (String.Compare(baseProps.QlmComputerID, value) != 0)
                {
                    baseProps.QlmComputerID = value;
                    // This flag is what lets the VisibleChanged handler reload the license data
                    // when the control becomes visible.
                    baseProps.QlmComputerIDWasSetByProperty = true;
                    try
                    {
                        // Any exception from updating the text box is ignored, so baseProps still
                        // keeps the new ID.
                        QlmActivationTextBoxComputerID.Text = value;
                    }
                    catch
                    {
                    }
                }
            }

        }

        /// <summary>
        /// Each accessor adds or removes a handler without a lock: it builds a new combined
        /// delegate from the current field value and publishes it with Interlocked.CompareExchange,
        /// and if another thread replaced the field in between, the exchange returns a different
        /// value and the loop retries with that value.
        /// </summary>
        public event QlmCloseHandler QlmClose
        {
            add
            {
                QlmCloseHandler prevHandler;
                QlmCloseHandler newHandler;
                QlmCloseHandler comparand;
                prevHandler = this.QlmCloseEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmCloseHandler)System.Delegate.Combine(comparand, value);
                    // CompareExchange only writes newHandler when the field still equals
                    // comparand; the returned previous value is compared by reference below to
                    // decide whether to retry.
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmCloseEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
            remove
            {
                QlmCloseHandler prevHandler;
                QlmCloseHandler newHandler;
                QlmCloseHandler comparand;
                prevHandler = this.QlmCloseEvent;
                do
                {
                    comparand = prevHandler;
                    // Delegate.Remove returns the list without the last occurrence of value, or
                    // the unchanged list if value was never added.
                    newHandler = (QlmCloseHandler)System.Delegate.Remove(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmCloseEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
        }

        /// <summary>
        /// Same lock-free combine and retry pattern as QlmClose, applied to QlmActivateEvent.
        /// </summary>
        public event QlmActivateHandler QlmActivate
        {
            add
            {
                QlmActivateHandler prevHandler;
                QlmActivateHandler newHandler;
                QlmActivateHandler comparand;
                prevHandler = this.QlmActivateEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmActivateHandler)System.Delegate.Combine(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmActivateEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
            remove
            {
                QlmActivateHandler prevHandler;
                QlmActivateHandler newHandler;
                QlmActivateHandler comparand;
                prevHandler = this.QlmActivateEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmActivateHandler)System.Delegate.Remove(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmActivateEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
        }

        /// <summary>
        /// Hidden from the designer's property grid but still subscribable from code; uses the same
        /// lock-free accessor pattern.
        /// </summary>
        [Browsable(false)]
        public event QlmEvaluateHandler QlmEvaluate
        {
            add
            {
                QlmEvaluateHandler prevHandler;
                QlmEvaluateHandler newHandler;
                QlmEvaluateHandler comparand;
                prevHandler = this.QlmEvaluateEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmEvaluateHandler)System.Delegate.Combine(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmEvaluateEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
            remove
            {
                QlmEvaluateHandler prevHandler;
                QlmEvaluateHandler newHandler;
                QlmEvaluateHandler comparand;
                prevHandler = this.QlmEvaluateEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmEvaluateHandler)System.Delegate.Remove(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmEvaluateEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
        }

        /// <summary>
        /// Same accessor pattern; the event is raised from the offline radio button's
        /// CheckedChanged handler.
        /// </summary>
        public event QlmOfflineActivationHandler QlmOfflineActivation
        {
            add
            {
                QlmOfflineActivationHandler prevHandler;
                QlmOfflineActivationHandler newHandler;
                QlmOfflineActivationHandler comparand;
                prevHandler = this.QlmOfflineActivationEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmOfflineActivationHandler)System.Delegate.Combine(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmOfflineActivationEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
            remove
            {
                QlmOfflineActivationHandler prevHandler;
                QlmOfflineActivationHandler newHandler;
                QlmOfflineActivationHandler comparand;
                prevHandler = this.QlmOfflineActivationEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmOfflineActivationHandler)System.Delegate.Remove(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmOfflineActivationEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
        }

        /// <summary>
        /// Same accessor pattern; subscribing makes LoadData take keys from the handler instead of
        /// the control's own store.
        /// </summary>
        public event QlmReadKeysHandler QlmReadKeys
        {
            add
            {
                QlmReadKeysHandler prevHandler;
                QlmReadKeysHandler newHandler;
                QlmReadKeysHandler comparand;
                prevHandler = this.QlmReadKeysEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmReadKeysHandler)System.Delegate.Combine(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmReadKeysEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
            remove
            {
                QlmReadKeysHandler prevHandler;
                QlmReadKeysHandler newHandler;
                QlmReadKeysHandler comparand;
                prevHandler = this.QlmReadKeysEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmReadKeysHandler)System.Delegate.Remove(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmReadKeysEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
        }

        /// <summary>
        /// Same accessor pattern; subscribing makes Activate and ActivateOnline hand the keys to
        /// the handler instead of running the control's association check.
        /// </summary>
        public event QlmWriteKeysHandler QlmWriteKeys
        {
            add
            {
                QlmWriteKeysHandler prevHandler;
                QlmWriteKeysHandler newHandler;
                QlmWriteKeysHandler comparand;
                prevHandler = this.QlmWriteKeysEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmWriteKeysHandler)System.Delegate.Combine(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmWriteKeysEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
            remove
            {
                QlmWriteKeysHandler prevHandler;
                QlmWriteKeysHandler newHandler;
                QlmWriteKeysHandler comparand;
                prevHandler = this.QlmWriteKeysEvent;
                do
                {
                    comparand = prevHandler;
                    newHandler = (QlmWriteKeysHandler)System.Delegate.Remove(comparand, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref this.QlmWriteKeysEvent, newHandler, comparand);
                } while ((object)prevHandler != (object)comparand);
            }
        }

        /// <summary>
        /// Raised from the Close button's click; with no subscriber the click does nothing.
        /// </summary>
        public void OnQlmClose(Object sender, EventArgs e)
        {
            if (QlmCloseEvent != null)
                QlmCloseEvent();
        }

        /// <summary>
        /// Raised at the end of Activate, including after ActivateOnline, but not on Activate's
        /// early returns for an empty activation key, an empty computer key or an invalid offline
        /// key.
        /// </summary>
        public void OnQlmActivate(Object sender, EventArgs e)
        {
            if (QlmActivateEvent != null)
            {
                ActivateEventArgs args = new ActivateEventArgs();
                args.activationKey = activationKey;
                args.computerID = QlmComputerID;
                args.computerKey = QlmComputerKey;
                args.message = QlmLabelResult.Text;
                // Prefers the status recorded by the last validation or activation step; only when
                // nothing was recorded does it query the license object.
                if (baseProps.Status != StatusNotSet)
                    args.status = baseProps.Status;
                else
                    args.status = QlmUtility.GetStatus(baseProps.license);
                // The event's sender parameter is passed through, so handlers see the button or
                // whatever object started the activation.
                QlmActivateEvent(sender, args);
            }
        }

        /// <summary>
        /// The args object starts with evaluate false; any value a handler sets is dropped here.
        /// </summary>
        public void OnQlmEvaluate(Object sender, EventArgs e)
        {
            if (QlmEvaluateEvent != null)
            {
                EvaluateEventArgs args = new EvaluateEventArgs();
                args.evaluate = false;
                QlmEvaluateEvent(sender, args);
            }
        }

        /// <summary>
        /// Raised whenever the offline radio button's checked state changes, in either direction,
        /// with the same payload as QlmActivate.
        /// </summary>
        public void OnQlmOfflineActivation(Object sender, EventArgs e)
        {
            if (QlmOfflineActivationEvent != null)
            {
                ActivateEventArgs args = new ActivateEventArgs();
                args.activationKey = activationKey;
                args.computerID = QlmComputerID;
                args.computerKey = QlmComputerKey;
                args.message = QlmLabelResult.Text;
                if (baseProps.Status != StatusNotSet)
                    args.status = baseProps.Status;
                else
                    args.status = QlmUtility.GetStatus(baseProps.license);
                QlmOfflineActivationEvent(sender, args);
            }
        }

        /// <summary>
        /// Lets the host supply stored keys; after the handler returns, both fields overwrite the
        /// control's activationKey and computerKey.
        /// </summary>
        public void OnQlmReadKeys(Object sender, EventArgs e)
        {
            if (QlmReadKeysEvent != null)
            {
                ReadKeysEventArgs args = new ReadKeysEventArgs();
                QlmReadKeysEvent(sender, args);
                activationKey = args.activationKey;
                computerKey = args.computerKey;
            }
        }

        /// <summary>
        /// Called after a successful store in Activate and ActivateOnline when a QlmWriteKeys
        /// handler exists, in place of QlmUtility.ValidateLicenseAssociations.
        /// </summary>
        public void OnQlmWriteKeys(Object sender, EventArgs e)
        {
            if (QlmWriteKeysEvent != null)
            {
                WriteKeysEventArgs args = new WriteKeysEventArgs();
                args.activationKey = activationKey;
                args.computerKey = QlmComputerKey;
                QlmWriteKeysEvent(sender, args);
            }
        }

        // Validates the entered keys, activates the license and stores the keys.
        public virtual void Activate(Object sender, EventArgs e)
        {
            // Preset to true on success before ValidateLicenseAssociations updates them through
            // ref; they decide whether the association dialog is shown.
            bool isAssociated = false;
            bool isActivated = false;
            string associationMessage = null;

            try
            {
                // The license object must be ready before any QlmUtility call below reads
                // baseProps.license.
                baseProps.InitializeLicense();

                // Keys are compared and stored without formatting characters, so a dashed entry
                // and the same key without dashes end up as the same value.
                activationKey = QlmUtility.StripFormattingCharacters(QlmActivationTextBoxActivation.Text);
                if (String.IsNullOrEmpty(activationKey))
                {
                    QlmLabelResult.Text = defaultMsgActivationKeyEmpty;
                    QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(60610)];
                    toolTip1.SetToolTip(QlmPictureBoxStatus, defaultMsgActivationKeyEmpty);
                    // Leaves before OnQlmActivate at the end, so the host gets no QlmActivate
                    // event for an empty key.
                    return;
                }

                // The computer ID comes from baseProps, which holds the value set through
                // QlmComputerID when one was set.
                String computerID = QlmUtility.GetComputerID(baseProps);
                String userKey = String.Empty;
                if (QlmRadioButtonOnline.Checked)
                {
                    // Online mode starts with an empty computer key box and an empty userKey, so
                    // the server or the store supplies the computer key.
                    QlmActivationTextBoxComputerKey.Text = String.Empty;
                }
                else
                {
                    // Offline mode needs the computer key typed by the user; an empty one stops
                    // here without raising QlmActivate.
                    userKey = QlmUtility.StripFormattingCharacters(QlmActivationTextBoxComputerKey.Text);
                    if (String.IsNullOrEmpty(userKey))
                    {
                        QlmLabelResult.Text = defaultMsgComputerKeyEmpty;
                        QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(60610)];
                        return;
                    }

                    // allowInvalidVersion is true here, so a key that fails only the
                    // version-related status check can still pass when the license requires
                    // activation; ValidateLicenseKey also updates baseProps.Status and the status
                    // images.
                    if (ValidateLicenseKey(activationKey, true, true) == false)
                    {
                        int status = (int)QlmUtility.GetStatus(baseProps.license);
                        // Even when validation fails, the flow goes on if the status passes
                        // IsTrue(status, 64); otherwise the invalid-key message is shown and
                        // QlmActivate is not raised.
                        if (IsTrue(status, 64) == false)
                        {
                            QlmLabelResult.Text = defaultMsgInvalidLicenseKey;
                            return;
                        }
                    }
                }

                string message = string.Empty;
                // ValidateAndStoreKeys validates the pair and stores it, reporting any text
                // through message; an empty userKey in online mode is passed as is.
                if (QlmUtility.ValidateAndStoreKeys(baseProps.license, activationKey, userKey, computerID, ref message) == true)
                {
                    baseProps.Status = QlmUtility.GetStatus(baseProps.license);
                    // The default success text is shown only when the store step returned no
                    // message of its own.
                    if (String.IsNullOrEmpty(message))
                    {
                        QlmLabelResult.Text = defaultMsgLicenseUpdatedOK;
                    }
                    else
                    {
                        QlmLabelResult.Text = message;
                    }
                    QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(60567)];
                    QlmPictureBoxStatus.Image = QlmImageStatus.Images[StringResources.GetString(60567)];

                    isAssociated = true;
                    isActivated = true;
                    associationMessage = string.Empty;
                    // Taken from the text box, so in online mode, where the box was cleared above,
                    // the stored computerKey becomes an empty string.
                    computerKey = QlmActivationTextBoxComputerKey.Text;

                    // When the host has subscribed to QlmWriteKeys, the host owns key storage and
                    // the control's own store is skipped. Otherwise the control writes the keys
                    // itself. A dialog appears only when the user-level write failed, or when the
                    // machine-level write failed and the allowed instances are exceeded.
                    if (QlmWriteKeysEvent == null)
                    {
                        if (QlmUtility.ValidateLicenseAssociations(baseProps.license, activationKey, computerKey, ref isAssociated, ref isActivated, ref associationMessage) == false)
                        {
                            if (isAssociated == false || (isActivated == false && QlmUtility.IsKeyExceededAllowedInstances(baseProps.license)))
                            {
                                MessageBox.Show(this, associationMessage, StringResources.GetString(60504), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }
                    else
                    {
                        // The host receives the current activationKey and QlmComputerKey; the
                        // control's association check is skipped on this path.
                        OnQlmWriteKeys(sender, e);
                    }

                    toolTip1.SetToolTip(QlmPictureBoxStatus, defaultMsgLicenseUpdatedOK);
                }
                else if (QlmUtility.RequiresActivation(baseProps.license, QlmUtility.GetLicenseType(baseProps.license)) && QlmRadioButtonOnline.Checked)
                {
                    // ActivateOnline catches its own exceptions, so control returns here and
                    // OnQlmActivate still runs below.
                    ActivateOnline();
                }
                else
                {
                    // Neither storing nor online activation applied: the status is refreshed and
                    // the store step's message is appended to the error text.
                    baseProps.Status = QlmUtility.GetStatus(baseProps.license);
                    QlmLabelResult.Text = defaultMsgErrorActivating + ": " + message;
                    QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(60610)];
                    toolTip1.SetToolTip(QlmPictureBoxStatus, defaultMsgErrorActivating);
                }
            }
            catch (Exception ex)
            {
                QlmLabelResult.Text = defaultMsgErrorActivating + ": " + ex.Message;
                QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(60610)];
                toolTip1.SetToolTip(QlmPictureBoxStatus, defaultMsgErrorActivating);
            }

            // Reached on success, on failure and after an exception, but not after the early
            // returns above.
            OnQlmActivate(sender, e);
        }

        // Activates the license key against the license server.
        private void ActivateOnline()
        {
            // Sends the activation key, computer ID, machine name, version and qlmUserData to the
            // server at baseProps.QlmWebServiceUrl, parses the reply into a LicenseInfo, then
            // stores the activation key with the computer key the server returned.
            string activationKeyText = null;
            ILicenseInfo licenseInfo = null;
            string message = null;
            bool isAssociated = false;
            bool isActivated = false;
            string associationMessage = null;
            // Read before the try block, so an exception from GetComputerID reaches Activate's
            // catch instead of the one here.
            string computerID = QlmUtility.GetComputerID(baseProps);
            string response = string.Empty;

            try
            {
                baseProps.InitializeLicense();

                activationKeyText = QlmUtility.StripFormattingCharacters(QlmActivationTextBoxActivation.Text);
                // The raw server reply comes back through response and is only interpreted by
                // ParseActivationResponse below.
                QlmUtility.ActivateLicense(baseProps.license, baseProps.QlmWebServiceUrl, activationKeyText, computerID,
                    Environment.MachineName, baseProps.QlmVersion, qlmUserData, ref response);
                // A fresh LicenseInfo is passed by ref so the parser can fill ComputerKey and
                // other fields from the reply.
                licenseInfo = new LicenseInfo();
                message = string.Empty;

                if (QlmUtility.ParseActivationResponse(baseProps.license, response, ref licenseInfo, ref message))
                {
                    // Status is refreshed whether or not storing succeeded, so the QlmActivate
                    // event raised afterwards by Activate reflects this attempt.
                    bool stored = QlmUtility.ValidateAndStoreKeys(baseProps.license, activationKeyText, licenseInfo.ComputerKey, computerID, ref message);
                    baseProps.Status = QlmUtility.GetStatus(baseProps.license);
                    if (stored)
                    {
                        QlmLabelResult.Text = defaultMsgLicenseUpdatedOK;
                        // The computer key issued by the server is shown in the computer key box,
                        // and is also copied to computerKey below.
                        QlmActivationTextBoxComputerKey.Text = licenseInfo.ComputerKey;
                        QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(59610)];
                        QlmPictureBoxStatus.Image = QlmImageStatus.Images[StringResources.GetString(59610)];
                        // The LicenseInfo's activation key is set to the key that was sent, which
                        // then becomes the control's activationKey.
                        licenseInfo.ActivationKey = activationKeyText;
                        isAssociated = true;
                        isActivated = true;
                        associationMessage = string.Empty;
                        activationKey = licenseInfo.ActivationKey;
                        computerKey = licenseInfo.ComputerKey;

                        if (QlmWriteKeysEvent == null)
                        {
                            if (QlmUtility.ValidateLicenseAssociations(baseProps.license, activationKey, computerKey, ref isAssociated, ref isActivated, ref associationMessage) == false)
                            {
                                if (isAssociated == false || (isActivated == false && QlmUtility.IsKeyExceededAllowedInstances(baseProps.license)))
                                {
                                    MessageBox.Show(associationMessage, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                            }
                        }
                        else
                        {
                            // Passes this control as sender and null event args to the host's
                            // QlmWriteKeys handler.
                            OnQlmWriteKeys(this, null);
                        }

                        toolTip1.SetToolTip(QlmPictureBoxStatus, defaultMsgLicenseUpdatedOK);
                    }
                    else
                    {
                        QlmLabelResult.Text = defaultMsgErrorActivating + ": " + message;
                        QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(59438)];
                        toolTip1.SetToolTip(QlmPictureBoxStatus, defaultMsgErrorActivating);
                    }
                }
                else
                {
                    // A reply that cannot be parsed as a successful activation is recorded as
                    // EKeyExceededAllowedInstances, whatever the server's message says; that
                    // message goes to the result label.
                    baseProps.Status = ELicenseStatus.EKeyExceededAllowedInstances;
                    QlmLabelResult.Text = defaultMsgErrorActivating + ": " + message;
                    QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(59438)];
                    toolTip1.SetToolTip(QlmPictureBoxStatus, defaultMsgErrorActivating);
                }
            }
            catch (Exception ex)
            {
                // Any exception during the server call or parsing records EKeyInvalid, and the
                // exception text is shown.
                baseProps.Status = ELicenseStatus.EKeyInvalid;
                QlmLabelResult.Text = defaultMsgErrorActivating + ": " + ex.Message;
                QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(59438)];
                toolTip1.SetToolTip(QlmPictureBoxStatus, defaultMsgErrorActivating);
            }
        }

        /// <summary>
        /// Public entry that never allows the version exception, so a key is judged only on its
        /// status.
        /// </summary>
        public virtual bool ValidateLicenseKey(String licenseKey, bool updateStatus)
        {
            return ValidateLicenseKey(licenseKey, false, updateStatus);
        }


        /// <summary>
        /// Validates a key against the license, records the status in baseProps.Status, updates
        /// both status images, the tooltip and the result label, and returns whether the key is
        /// acceptable; in the designer it returns true without touching the license.
        /// </summary>
        protected bool ValidateLicenseKey(String licenseKey, bool allowInvalidVersion, bool updateStatus)
        {
            ELicenseStatus qlmStatus;
            String statusMessage;

            if (DesignMode)
                return true;

            bool result = true;
            try
            {
                // Formatting characters are removed before validation, so callers may pass text
                // straight from a text box.
                licenseKey = QlmUtility.StripFormattingCharacters(licenseKey);

                baseProps.InitializeLicense();
                QlmUtility.ValidateLicense(baseProps.license, licenseKey, QlmUtility.GetComputerID(baseProps));
                qlmStatus = QlmUtility.GetStatus(baseProps.license);
                baseProps.Status = qlmStatus;
                // The message is computed from the raw status now and may be replaced below for
                // keys that need activation or are valid.
                statusMessage = QlmUtility.GetStatusMessage(baseProps.license, licenseKey, (int)qlmStatus);

                int status = (int)qlmStatus;
                bool checkInvalid = true;
                if (allowInvalidVersion)
                {
                    // When allowed, a status that passes IsTrue for 32 but not for 16, on a
                    // license type that requires activation, skips the invalid check below and
                    // keeps result true.
                    if (IsTrue(status, 32) && IsTrue(status, 16) == false &&
                        QlmUtility.RequiresActivation(baseProps.license, QlmUtility.GetLicenseType(baseProps.license)))
                    {
                        result = true;
                        checkInvalid = false;
                    }
                }

                // Any of IsTrue for 8, 16, 32, 256 or 128 marks the key as not acceptable, unless
                // the exception above applied.
                if (checkInvalid &&
                    (IsTrue(status, 8) || IsTrue(status, 16) || IsTrue(status, 32) || IsTrue(status, 256) || IsTrue(status, 128)))
                {
                    QlmPictureBoxStatus.Image = QlmImageStatus.Images[StringResources.GetString(59962)];
                    if (updateStatus)
                        QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(59962)];
                    result = false;
                }

                if (result)
                {
                    // A status passing IsTrue for 4 is refused when it also passes IsTrue for 64
                    // and accepted otherwise, each with its own images.
                    if (IsTrue(status, 4))
                    {
                        if (IsTrue(status, 64))
                        {
                            QlmPictureBoxStatus.Image = QlmImageStatus.Images[StringResources.GetString(58825)];
                            if (updateStatus)
                                QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(58825)];
                            result = false;
                        }
                        else
                        {
                            QlmPictureBoxStatus.Image = QlmImageStatus.Images[StringResources.GetString(58582)];
                            if (updateStatus)
                                QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(58410)];
                            result = true;
                        }
                    }

                    // Runs after the block above, so for a license type that requires activation
                    // it sets result true and shows the activation message even when the block
                    // above had set false.
                    if (QlmUtility.RequiresActivation(baseProps.license, QlmUtility.GetLicenseType(baseProps.license)))
                    {
                        QlmPictureBoxStatus.Image = QlmImageStatus.Images[StringResources.GetString(59369)];
                        QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(59369)];
                        // The message is looked up for status value 512 instead of the license's
                        // actual status.
                        statusMessage = QlmUtility.GetStatusMessage(baseProps.license, licenseKey, 512);
                        result = true;
                    }
                    else if (IsTrue(status, 2))
                    {
                        QlmPictureBoxStatus.Image = QlmImageStatus.Images[StringResources.GetString(58410)];
                        if (updateStatus)
                            QlmPictureBoxOK.Image = imageList32x32.Images[StringResources.GetString(58410)];
                        statusMessage = defaultMsgLicenseUpdatedOK;
                        if (QlmUtility.GetLicenseType(baseProps.license) != ELicenseType.PermanentGeneric)
                        {
                            QlmActivationTextBoxComputerKey.Text = FormatLicenseKey(licenseKey);
                        }
                        result = true;
                    }
                }

                toolTip1.SetToolTip(QlmPictureBoxStatus, statusMessage);
                // Without updateStatus the OK image and the result label are cleared, so only the
                // small status image and its tooltip show the outcome.
                if (updateStatus)
                {
                    QlmLabelResult.Text = statusMessage;
                }
                else
                {
                    QlmPictureBoxOK.Image = null;
                    QlmLabelResult.Text = String.Empty;
                }
            }
            catch (Exception ex)
            {
                // An exception shows a message box and returns whatever result held at that point,
                // which is true if the failure came before any check changed it.
                MessageBox.Show(ex.Message, StringResources.GetString(59219), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return result;
        }

        // Loads the stored keys into the control and applies the stored proxy settings.
        public virtual void LoadData(Object sender, EventArgs e)
        {
            // Starts from reset controls and empty key fields, so keys from a previous load never
            // linger when the store or the handler returns nothing.
            ResetControls(true);
            activationKey = String.Empty;
            computerKey = String.Empty;
            String activationKeyUC = String.Empty;
            // Without a QlmReadKeys handler the keys come from the control's own store; with one,
            // the handler supplies both.
            if (QlmReadKeysEvent == null)
                QlmUtility.GetActivationKeyAndComputerKey(baseProps.license, ref activationKey, ref computerKey);
            else
                OnQlmReadKeys(sender, e);

            // Passed as allowInvalidVersion below; it stays true only when no computer key was
            // found.
            bool useComputerKey = true;
            // activationKeyUC holds the key to validate; it starts as the activation key and is
            // replaced by the computer key when one exists.
            if (String.IsNullOrEmpty(activationKey) == false)
            {
                QlmActivationTextBoxActivation.Text = FormatLicenseKey(activationKey);
                activationKeyUC = activationKey;
            }
            else
            {
                // The activation key is null or empty on this branch, so the box receives an empty
                // or stripped value.
                QlmActivationTextBoxActivation.Text = QlmUtility.StripFormattingCharacters(activationKey);
                activationKeyUC = activationKey;
            }

            // A stored computer key wins over the activation key for validation. For example, with
            // stored activation key A and computer key C, both boxes are filled but C is validated
            // with allowInvalidVersion false; with only A, A is validated with allowInvalidVersion
            // true.
            if (String.IsNullOrEmpty(computerKey) == false)
            {
                QlmActivationTextBoxComputerKey.Text = FormatLicenseKey(computerKey);
                activationKeyUC = computerKey;
                useComputerKey = false;
            }

            bool validate = false;
            // With neither key stored, the evaluation key is used instead. Only in this case does
            // validate become true, so the key store below runs for evaluation keys only.
            if (String.IsNullOrEmpty(activationKeyUC))
            {
                activationKeyUC = QlmEvaluationLicenseKey;
                if (String.IsNullOrEmpty(activationKeyUC))
                {
                    QlmActivationTextBoxActivation.Text = string.Empty;
                }
                else
                {
                    QlmActivationTextBoxActivation.Text = FormatLicenseKey(activationKeyUC);
                }
                validate = true;
            }
            if (String.IsNullOrEmpty(activationKeyUC) == false)
            {
                // Only an accepted evaluation key reaches the key store. Keys read from storage
                // are validated but not written again here.
                if (ValidateLicenseKey(activationKeyUC, useComputerKey, true) && validate)
                {
                    bool isAssociated = true;
                    bool isActivated = true;
                    String statusMessage = string.Empty;
                    // With a QlmWriteKeys handler attached, this path neither checks associations
                    // nor calls the handler.
                    if (QlmWriteKeysEvent == null)
                    {
                        if (QlmUtility.ValidateLicenseAssociations(baseProps.license, activationKeyUC, string.Empty, ref isAssociated, ref isActivated, ref statusMessage) == false)
                        {
                            if (isAssociated == false || (isActivated == false && QlmUtility.IsKeyExceededAllowedInstances(baseProps.license)))
                            {
                                MessageBox.Show(this, statusMessage, StringResources.GetString(57634), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }
                }
            }
            // Shown after validation so it reflects the computer ID currently held in baseProps.
            QlmActivationTextBoxComputerID.Text = QlmUtility.GetComputerID(baseProps);
            try
            {
                // Proxy settings are read from a file whose path is the license's key store path
                // plus a resource-provided name; an empty result skips proxy setup.
                String msg = QlmUtility.ReadProxySettings(QlmUtility.GetKeysStorePath(baseProps.license) + StringResources.GetString(73710));
                if (msg.Length > 0)
                {
                    // The stored text is decoded and decrypted with a key derived from the proxy
                    // pass phrase before being split on semicolons.
                    msg = QlmUtility.DecodeAndDecrypt(msg, QlmUtility.GetKeyBytes(QlmUtility.GetProxyPassPhrase()), QlmUtility.GetEncoding());
                    char[] delimiters = new char[] { ';' };
                    string[] info = msg.Split(delimiters, StringSplitOptions.None);
                    // Fields are, in order, enabled flag, user, domain, encrypted password, and
                    // optionally server and port. For example, four fields set only the user
                    // settings, five fields are treated the same as four, and six fields also set
                    // server and port.
                    if (info.Length >= 4)
                    {
                        // Boolean.Parse accepts only true or false text in any case; anything else
                        // throws and the outer catch skips the remaining proxy fields.
                        proxyEnabled = Boolean.Parse(info[0]);
                        proxyUser = info[1];
                        proxyDomain = info[2];
                        // The decrypted password is kept in proxyPwd, while the license object
                        // receives the still encrypted field.
                        proxyPwd = QlmUtility.DecryptPassword(info[3]);
                        QlmUtility.SetProxyUser(baseProps.license, proxyUser);
                        QlmUtility.SetProxyUserDomain(baseProps.license, proxyDomain);
                        QlmUtility.SetProxyUserPassword(baseProps.license, info[3]);
                        QlmUtility.SetProxyEnabled(baseProps.license, proxyEnabled);
                        if (info.Length == 6)
                        {
                            try
                            {
                                QlmUtility.SetProxyServer(baseProps.license, info[4]);
                                // The port is parsed in base 10 after stripping formatting
                                // characters; a bad server or port is ignored without undoing the
                                // settings already applied.
                                QlmUtility.SetProxyPort(baseProps.license, Convert.ToInt32(QlmUtility.StripFormattingCharacters(info[5]), 10));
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

        // Selects online (true) or offline (false) activation.
        public virtual void SetActivationMode(bool online)
        {
            // Checking a radio button unchecks the other in the same group, so the offline
            // button's CheckedChanged handler runs whenever its state changes and raises
            // QlmOfflineActivation.
            EnableFields(online);
            if (online == true)
            {
                QlmRadioButtonOnline.Checked = true;
            }
            else
            {
                QlmRadioButtonOffline.Checked = true;
            }
        }

        // Sets the computer ID and computer key fields for online (true) or offline (false) activation.
        public virtual void EnableFields(bool online)
        {
            // The computer ID box stays read-only in both modes; only offline mode makes the
            // computer key editable and puts both boxes in the tab order.
            if (online == true)
            {
                QlmActivationTextBoxComputerID.TabStop = false;
                QlmActivationTextBoxComputerID.ReadOnly = true;
                QlmActivationTextBoxComputerKey.TabStop = false;
                QlmActivationTextBoxComputerKey.ReadOnly = true;
            }
            else
            {
                QlmActivationTextBoxComputerID.TabStop = true;
                QlmActivationTextBoxComputerID.ReadOnly = true;
                QlmActivationTextBoxComputerKey.TabStop = true;
                QlmActivationTextBoxComputerKey.ReadOnly = false;
            }
        }

        /// <summary>
        /// The properties below mostly pass values straight through to baseProps for license
        /// settings or to basePropsUI for appearance; the control keeps no copy of its own.
        /// </summary>
        [Category("QLM Activation Control")]
        [Description("Option to enable the QLM SOAP Extension.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmEnableSoapExtension
        {
            get { return baseProps.QlmEnableSoapExtension; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmEnableSoapExtension =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Encryption key associated with the product. Not required for QLM version 5 or higher.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmEncryptionKey
        {
            get { return baseProps.QlmEncryptionKey; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmEncryptionKey =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("GUID associated with the product. The GUID can be found in the Define Products page in the QLM Console.")]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmGUID
        {
            get { return baseProps.QlmGUID; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmGUID =
                value; /* DO NOT MODIFY */
            }
        }

        /// <summary>
        /// Header color setters ignore any exception raised by basePropsUI.
        /// </summary>
        [Category("QLM Activation Control UI")]
        [Description("Background color to display on the header of the form.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmHeaderBackColor
        {
            get { return basePropsUI.QlmHeaderBackColor; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    basePropsUI.QlmHeaderBackColor =
                    value; /* DO NOT MODIFY */
                }
                catch
                {
                }
            }
        }

        [Category("QLM Activation Control UI")]
        [Description("Second Background color to display a gradient color on the header of the form.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmHeaderBackColor2
        {
            get { return basePropsUI.QlmHeaderBackColor2; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    basePropsUI.QlmHeaderBackColor2 =
                    value; /* DO NOT MODIFY */
                }
                catch
                {
                }
            }
        }

        [Category("QLM Activation Control")]
        [Description("Type of license key.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public LicenseType QlmLicenseType
        {
            get { return baseProps.QlmLicenseType; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmLicenseType =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control UI")]
        [Description("Font to use on the header of the form.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font QlmLogoFont
        {
            get { return basePropsUI.QlmLogoFont; /* DO NOT MODIFY */ }
            set
            {
                basePropsUI.QlmLogoFont =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control UI")]
        [Description("Image to display on the header of the form.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image QlmLogoImage
        {
            get { return basePropsUI.QlmLogoImage; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    basePropsUI.QlmLogoImage =
                    value; /* DO NOT MODIFY */
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The designer default is the text shown in the DefaultValue attribute.
        /// </summary>
        [Category("QLM Activation Control UI")]
        [Description("Text to display on the header of the form.")]
        [DefaultValue(typeof(string), "License Activation Form")]
        public String QlmLogoText
        {
            get { return basePropsUI.QlmLogoText; /* DO NOT MODIFY */ }
            set
            {
                basePropsUI.QlmLogoText =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Major version of the product. The major version can be found in the Define Products page in the QLM Console.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int QlmMajorVersion
        {
            get { return baseProps.QlmMajorVersion; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmMajorVersion =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Minor version of the product. The minor version can be found in the Define Products page in the QLM Console.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int QlmMinorVersion
        {
            get { return baseProps.QlmMinorVersion; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmMinorVersion =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("ID associated with the product. The product ID can be found in the Define Products page in the QLM Console.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int QlmProductID
        {
            get { return baseProps.QlmProductID; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmProductID =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Formats the license key by adding dash separators")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmFormatLicenseKey
        {
            get { return baseProps.QlmFormatLicenseKey; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmFormatLicenseKey =
                value; /* DO NOT MODIFY */
            }
        }

        /// <summary>
        /// Used by FormatLicenseKey, and only when QlmFormatLicenseKey is true.
        /// </summary>
        [Category("QLM Activation Control")]
        [Description("Size of group of characters in a formattted license. The QlmFormatLicenseKey property must be true.")]
        [XmlAttribute]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int QlmFormatLicenseKeyGroupSize
        {
            get { return baseProps.QlmFormatLicenseKeyGroupSize; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmFormatLicenseKeyGroupSize =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Max size of group of characters in a formattted license. The QlmFormatLicenseKey property must be true.")]
        [XmlAttribute]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int QlmFormatLicenseKeyMaxGroupSize
        {
            get { return baseProps.QlmFormatLicenseKeyMaxGroupSize; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmFormatLicenseKeyMaxGroupSize =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Name of the product.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String QlmProductName
        {
            get { return baseProps.QlmProductName; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmProductName =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Public Key. The public key can be found in the Keys tab on the Define Products page in the QLM Console.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String QlmPublicKey
        {
            get { return baseProps.QlmPublicKey; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmPublicKey =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Location where to store the license keys. Keys can be stored in a file on the end user system or in the registry. EFileCommonData stores the keys in the Windows CommonData folder (C:\\ProgramData) where the keys will be accessible to any user on the system.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public QlmLicenseLib.EStoreKeysTo QlmStoreKeysLocation
        {
            get { return baseProps.QlmStoreKeysLocation; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmStoreKeysLocation =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Change the default registry key where QLM stores license key information. This is strictly for permanent licenses and does not affect trial licenses.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String QlmOverrideKeyStoreRegistry
        {
            get { return baseProps.QlmOverrideKeyStoreRegistry; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmOverrideKeyStoreRegistry =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Option to specify whether evaluation information will be stored per user or per machine.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmEvaluationPerUser
        {
            get { return baseProps.QlmEvaluationPerUser; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmEvaluationPerUser =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Option to specify whether the keys will be stored per user, per machine or both.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public QlmLicenseLib.EStoreKeysOptions QlmStoreKeysOptions
        {
            get { return baseProps.QlmStoreKeysOptions; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmStoreKeysOptions =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("If a license key is stored both at the user level and the machine level, set this property to true to favor the key stored at the machine level.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmFavorMachineLevelLicenseKey
        {
            get { return baseProps.QlmFavorMachineLevelLicenseKey; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmFavorMachineLevelLicenseKey =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Validate the certificate of the QLM DLL.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmValidateCertificate
        {
            get { return baseProps.QlmValidateCertificate; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmValidateCertificate =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Version of QLM Engine used to create license keys.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String QlmVersion
        {
            get { return baseProps.QlmVersion; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmVersion =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Key used to encrypt communication with the QLM License Server. The communication encryption key can be found in the Manage Keys tab in the Sites options.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String QlmCommunicationEncryptionKey
        {
            get { return baseProps.QlmCommunicationEncryptionKey; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmCommunicationEncryptionKey =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("URL to the QLM License Server.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String QlmWebServiceUrl
        {
            get { return baseProps.QlmWebServiceUrl; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmWebServiceUrl =
                value; /* DO NOT MODIFY */
            }
        }


        [Category("QLM Activation Control")]
        [Description("Name of the file in the CommonData folder where license keys will be stored.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String QlmStoreKeysCommonDataFilename
        {
            get { return baseProps.QlmStoreKeysCommonDataFilename; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmStoreKeysCommonDataFilename =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Name of the folder in the CommonData folder where license keys will be stored.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String QlmStoreKeysCommonDataFolder
        {
            get { return baseProps.QlmStoreKeysCommonDataFolder; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmStoreKeysCommonDataFolder =
                value; /* DO NOT MODIFY */
            }
        }

        [Category("QLM Activation Control")]
        [Description("Option to support computer IDs with multibyte strings")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Boolean QlmEnableMultiByte
        {
            get { return baseProps.QlmEnableMultiByte; /* DO NOT MODIFY */ }
            set
            {
                baseProps.QlmEnableMultiByte =
                value; /* DO NOT MODIFY */
            }
        }

        /// <summary>
        /// Form colors go straight to the QlmFormBack panel, and the proxy button passes the same
        /// pair to ShowProxySettings.
        /// </summary>
        [Category("QLM Activation Control UI")]
        [Description("Background color of the control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmFormBackColor
        {
            get { return QlmFormBack.PrimaryBackColor; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    QlmFormBack.PrimaryBackColor =
                    value; /* DO NOT MODIFY */
                }
                catch
                {
                }
            }
        }

        [Category("QLM Activation Control UI")]
        [Description("Second Background color to display a gradient color on the form.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmFormBackColor2
        {
            get { return QlmFormBack.SecondaryBackColor; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    QlmFormBack.SecondaryBackColor =
                    value; /* DO NOT MODIFY */
                }
                catch
                {
                }
            }
        }

        [Category("QLM Activation Control UI")]
        [Description("Foreground color of all control fields such as labels and buttons.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmForeColorControls
        {
            // The getter reads the computer ID label only; the setter applies the color to the
            // labels, radio buttons and all three buttons.
            get { return QlmActivationLabelComputerID.ForeColor; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    QlmActivationLabelComputerID.ForeColor = value;
                    QlmActivationLabelActivationKey.ForeColor = value;
                    QlmActivationLabelSubTitle.ForeColor = value;
                    QlmRadioButtonOnline.ForeColor = value;
                    QlmRadioButtonOffline.ForeColor = value;
                    QlmActivationButtonActivate.ForeColor = value;
                    QlmActivationButtonOK.ForeColor = value;
                    QlmActivationButtonProxy.ForeColor = value;
                }
                catch
                {
                }
            }
        }
        [Category("QLM Activation Control UI")]
        [Description("Foreground color of all text fields.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmForeColorText
        {
            // The getter reads the activation key box only; the setter colors all three text
            // boxes.
            get { return QlmActivationTextBoxActivation.ForeColor; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    QlmActivationTextBoxActivation.ForeColor = value;
                    QlmActivationTextBoxComputerID.ForeColor = value;
                    QlmActivationTextBoxComputerKey.ForeColor = value;
                }
                catch
                {
                }
            }
        }

        [Category("QLM Activation Control UI")]
        [Description("Foreground color of the result field that displays the status message.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmForeColorResult
        {
            get { return QlmLabelResult.ForeColor; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    QlmLabelResult.ForeColor = value;
                }
                catch
                {
                }
            }
        }

        [Category("QLM Activation Control UI")]
        [Description("Color of shadow around text fields when in focus.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmGlowColor
        {
            // All three glow panels share one color; the getter reads it from the activation key
            // panel.
            get { return panelActivationKey.GlowColor; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    panelActivationKey.GlowColor = value;
                    panelComputerID.GlowColor = value;
                    panelComputerKey.GlowColor = value;
                }
                catch
                {
                }
            }
        }

        [Category("QLM Activation Control UI")]
        [Description("Show the Close button")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmCloseButtonVisible
        {
            // ArrangeButtons reads this to decide where the Activate button goes.
            get { return QlmActivationButtonOK.Visible; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    QlmActivationButtonOK.Visible = value;
                }
                catch
                {
                }
            }
        }

        [Category("QLM Activation Control UI")]
        [Description("Show the Proxy Settings button")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmProxyButtonVisible
        {
            get { return QlmActivationButtonProxy.Visible; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    QlmActivationButtonProxy.Visible = value;
                }
                catch
                {
                }
            }
        }

        [Category("QLM Activation Control UI")]
        [Description("Show the header panel")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmHeaderVisible
        {
            get { return headerPanel.Visible; /* DO NOT MODIFY */ }
            set
            {
                try
                {
                    headerPanel.Visible = value;
                }
                catch
                {
                }
            }
        }

        [Category("QLM Activation Control")]
        [Description("Specifies the help text to display for the evaluation option if the user does not have a license key and wants to evaluate.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String QlmEvaluationTrialHelpText
        {
            get { return basePropsUI.QlmEvaluationTrialHelpText; /* DO NOT MODIFY */ }
            set
            {
                basePropsUI.QlmEvaluationTrialHelpText =
                value; /* DO NOT MODIFY */
                // Besides storing the text, the setter shows it at once in the result label.
                QlmLabelResult.Text = value;
            }
        }

        [Category("QLM Activation Control")]
        [Description("Specifies the license key to use when the evaluation option is selected")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String QlmEvaluationLicenseKey
        {
            get { return basePropsUI.QlmEvaluationLicenseKey; /* DO NOT MODIFY */ }
            set
            {
                // Writing the activation key box raises its TextChanged handler, so outside the
                // designer a non-empty evaluation key is validated as soon as it is set.
                basePropsUI.QlmEvaluationLicenseKey = value;

                try
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        QlmActivationTextBoxActivation.Text = String.Empty;
                    }
                    else
                    {
                        QlmActivationTextBoxActivation.Text = value;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The Activate button starts the whole activation sequence through the overridable
        /// Activate method.
        /// </summary>
        private void QlmActivationButtonActivate_Click(object sender, EventArgs e)
        {
            Activate(sender, e);
        }

        /// <summary>
        /// At design time only a notice is shown and no license data is loaded; at run time
        /// LoadData fills the fields before the layout is arranged.
        /// </summary>
        private void QlmActivationControl_Load(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                MessageBox.Show(this, defaultMsgDesignMode, StringResources.GetString(60743), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                LoadData(sender, e);
                QlmActivationTextBoxActivation.TextChanged += new EventHandler(QlmActivationTextBoxActivation_TextChanged);
            }
            // The buttons are brought in front of sibling controls so overlapping panels cannot
            // hide them.
            QlmActivationButtonActivate.BringToFront();
            QlmRadioButtonOffline.BringToFront();
            QlmRadioButtonOnline.BringToFront();
            ArrangeButtons();
        }

        /// <summary>
        /// Fires when the offline button is checked or unchecked; fields follow the online button's
        /// state and the host is told about the change.
        /// </summary>
        private void QlmRadioButtonOffline_CheckedChanged(Object sender, EventArgs e)
        {
            EnableFields(QlmRadioButtonOnline.Checked);
            OnQlmOfflineActivation(sender, e);
        }

        /// <summary>
        /// Each edit of the activation key revalidates it with the version exception allowed and
        /// full status updates.
        /// </summary>
        private void QlmActivationTextBoxActivation_TextChanged(Object sender, EventArgs e)
        {
            if (DesignMode)
                return;
            ValidateLicenseKey(QlmActivationTextBoxActivation.Text, true, true);
        }

        private void QlmActivationButtonOK_Click(object sender, EventArgs e)
        {
            OnQlmClose(sender, e);
        }

        /// <summary>
        /// The proxy dialog receives the form's current gradient colors.
        /// </summary>
        private void QlmActivationButtonProxy_Click(object sender, EventArgs e)
        {
            ShowProxySettings(QlmFormBack.PrimaryBackColor, QlmFormBack.SecondaryBackColor);
        }

        private void QlmActivationTextBoxComputerKey_TextChanged(Object sender, EventArgs e)
        {
            if (DesignMode)
                return;
            ValidateKeys();
        }

        /// <summary>
        /// Rearranges buttons, then outside the designer revalidates the keys and raises
        /// QlmEvaluate.
        /// </summary>
        private void RefreshAndEvaluate(Object sender, EventArgs e)
        {
            ArrangeButtons();
            if (DesignMode == false)
            {
                ValidateKeys();
                OnQlmEvaluate(sender, e);
            }
        }

        // Validates the computer key if one was entered, otherwise the activation key.
        private void ValidateKeys()
        {
            // The images and result text are cleared first so a key that matches no case in
            // ValidateLicenseKey leaves no stale status behind.
            QlmPictureBoxOK.Image = null;
            QlmPictureBoxStatus.Image = null;
            QlmLabelResult.Text = String.Empty;

            String key = String.Empty;
            // A non-empty computer key takes priority over the activation key, matching the order
            // used in LoadData.
            if (String.IsNullOrEmpty(QlmActivationTextBoxComputerKey.Text) == false)
            {
                key = QlmActivationTextBoxComputerKey.Text;
            }
            else
            {
                key = QlmActivationTextBoxActivation.Text;
            }
            ValidateLicenseKey(QlmUtility.StripFormattingCharacters(key), true, true);
        }

        /// <summary>
        /// Stacks the layout vertically with 10-pixel gaps. For example, a group box 200 high at
        /// top 10 puts the buttons at 220, and a 23-pixel-high button puts headerPanel2 at 253.
        /// </summary>
        private void ArrangeButtons()
        {
            int spacing = 10;
            int top = 0;

            groupBox.Visible = true;
            groupBox.Top = 10;
            top = groupBox.Height + spacing;
            top += spacing;
            QlmActivationButtonProxy.Top = top;
            QlmActivationButtonOK.Top = top;
            QlmActivationButtonActivate.Top = top;
            top += QlmActivationButtonActivate.Height + spacing;
            headerPanel2.Top = top;

            // With the Close button visible, Activate sits 10 pixels to its left; otherwise
            // Activate takes the Close button's position.
            if (QlmCloseButtonVisible)
            {
                QlmActivationButtonActivate.Left = QlmActivationButtonOK.Left - 10 - QlmActivationButtonActivate.Width;
                return;
            }
            QlmActivationButtonActivate.Left = QlmActivationButtonOK.Left;
        }

        /// <summary>
        /// Reloads the license and keys when the control is shown at run time, but only after a
        /// computer ID was assigned through QlmComputerID.
        /// </summary>
        private void QlmActivationControl_VisibleChanged(object sender, EventArgs e)
        {
            if (DesignMode == false && Visible && baseProps.QlmComputerIDWasSetByProperty)
            {
                baseProps.InitializeLicense();
                LoadData(null, null);
            }
        }

        /// <summary>
        /// Returns the key in the configured dashed grouping when QlmFormatLicenseKey is true,
        /// otherwise the key with formatting characters removed; formatting always starts from the
        /// stripped key so existing separators are not doubled.
        /// </summary>
        private string FormatLicenseKey(string licenseKey)
        {
            if (baseProps.QlmFormatLicenseKey)
            {
                return QlmUtility.FormatLicenseKey(QlmUtility.StripFormattingCharacters(licenseKey),
                    baseProps.QlmFormatLicenseKeyGroupSize, baseProps.QlmFormatLicenseKeyMaxGroupSize);
            }
            return QlmUtility.StripFormattingCharacters(licenseKey);
        }

        /// <summary>
        /// Disposes the container holding the image lists, tooltip and error provider, then lets
        /// the base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
        /// Builds and nests the child controls: each glow panel hosts one text box, the group box
        /// holds the inputs and labels, headerPanel2 holds the result label and OK image, and
        /// QlmFormBack holds everything; control names and resource keys are looked up through
        /// StringResources, and the Load, VisibleChanged, button and text handlers are attached
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QlmActivationControl));
            this.components = new System.ComponentModel.Container();
            this.QlmImageListWarning = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.QlmPictureBoxStatus = new System.Windows.Forms.PictureBox();
            this.QlmActivationLabelActivationKey = new System.Windows.Forms.Label();
            this.QlmActivationLabelSubTitle = new System.Windows.Forms.Label();
            this.QlmActivationTextBoxComputerID = new System.Windows.Forms.TextBox();
            this.QlmActivationTextBoxComputerKey = new System.Windows.Forms.TextBox();
            this.QlmPictureBoxOK = new System.Windows.Forms.PictureBox();
            this.QlmLabelResult = new System.Windows.Forms.Label();
            this.QlmRadioButtonOnline = new System.Windows.Forms.RadioButton();
            this.QlmRadioButtonOffline = new System.Windows.Forms.RadioButton();
            this.QlmActivationTextBoxActivation = new System.Windows.Forms.TextBox();
            this.QlmActivationLabelComputerID = new System.Windows.Forms.Label();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.panelComputerKey = new LordenexGlowTextBox();
            this.panelComputerID = new LordenexGlowTextBox();
            this.panelActivationKey = new LordenexGlowTextBox();
            this.QlmFormBack = new RoundedPanel();
            this.headerPanel2 = new RoundedPanel();
            this.QlmActivationButtonActivate = new System.Windows.Forms.Button();
            this.QlmActivationButtonOK = new System.Windows.Forms.Button();
            this.QlmActivationButtonProxy = new System.Windows.Forms.Button();
            this.imageList32x32 = new System.Windows.Forms.ImageList(this.components);
            this.QlmHeaderIcon = new System.Windows.Forms.PictureBox();
            this.QlmHeaderLabel = new System.Windows.Forms.Label();
            this.QlmErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.QlmImageStatus = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.QlmPictureBoxStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QlmPictureBoxOK)).BeginInit();
            this.groupBox.SuspendLayout();
            this.panelComputerKey.SuspendLayout();
            this.panelComputerID.SuspendLayout();
            this.panelActivationKey.SuspendLayout();
            this.QlmFormBack.SuspendLayout();
            this.headerPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.QlmHeaderIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QlmErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // QlmImageListWarning
            // 
            this.QlmImageListWarning.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringResources.GetString(67355))));
            this.QlmImageListWarning.TransparentColor = System.Drawing.Color.Transparent;
            this.QlmImageListWarning.Images.SetKeyName(0, StringResources.GetString(68604));
            this.QlmImageListWarning.Images.SetKeyName(1, StringResources.GetString(68496));
            this.QlmImageListWarning.Images.SetKeyName(2, StringResources.GetString(67606));
            this.QlmImageListWarning.Images.SetKeyName(3, StringResources.GetString(68872));
            this.QlmImageListWarning.Images.SetKeyName(4, StringResources.GetString(67703));
            this.QlmImageListWarning.Images.SetKeyName(5, StringResources.GetString(67638));
            this.QlmImageListWarning.Images.SetKeyName(6, StringResources.GetString(68588));
            this.QlmImageListWarning.Images.SetKeyName(7, StringResources.GetString(67070));
            this.QlmImageListWarning.Images.SetKeyName(8, StringResources.GetString(67537));
            this.QlmImageListWarning.Images.SetKeyName(9, StringResources.GetString(67571));
            this.QlmImageListWarning.Images.SetKeyName(10, StringResources.GetString(66876));
            this.QlmImageListWarning.Images.SetKeyName(11, StringResources.GetString(66983));
            this.QlmImageListWarning.Images.SetKeyName(12, StringResources.GetString(66603));
            // 
            // QlmPictureBoxStatus
            // 
            resources.ApplyResources(this.QlmPictureBoxStatus, StringResources.GetString(67465));
            this.QlmPictureBoxStatus.Name = StringResources.GetString(67465);
            this.QlmPictureBoxStatus.TabStop = false;
            this.toolTip1.SetToolTip(this.QlmPictureBoxStatus, resources.GetString(StringResources.GetString(72402)));
            // 
            // QlmActivationLabelActivationKey
            // 
            resources.ApplyResources(this.QlmActivationLabelActivationKey, StringResources.GetString(72436));
            this.QlmActivationLabelActivationKey.Name = StringResources.GetString(72436);
            // 
            // QlmActivationLabelSubTitle
            // 
            resources.ApplyResources(this.QlmActivationLabelSubTitle, StringResources.GetString(70857));
            this.QlmActivationLabelSubTitle.Name = StringResources.GetString(70857);
            // 
            // QlmActivationTextBoxComputerID
            // 
            resources.ApplyResources(this.QlmActivationTextBoxComputerID, StringResources.GetString(70855));
            this.QlmActivationTextBoxComputerID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.QlmActivationTextBoxComputerID.Name = StringResources.GetString(70855);
            // 
            // QlmActivationTextBoxComputerKey
            // 
            resources.ApplyResources(this.QlmActivationTextBoxComputerKey, StringResources.GetString(67499));
            this.QlmActivationTextBoxComputerKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.QlmActivationTextBoxComputerKey.Name = StringResources.GetString(67499);
            // 
            // QlmPictureBoxOK
            // 
            this.QlmPictureBoxOK.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.QlmPictureBoxOK, StringResources.GetString(67454));
            this.QlmPictureBoxOK.Name = StringResources.GetString(67454);
            this.QlmPictureBoxOK.TabStop = false;
            // 
            // QlmLabelResult
            // 
            resources.ApplyResources(this.QlmLabelResult, StringResources.GetString(70432));
            this.QlmLabelResult.BackColor = System.Drawing.Color.Transparent;
            this.QlmLabelResult.Name = StringResources.GetString(70432);
            // 
            // QlmRadioButtonOnline
            // 
            resources.ApplyResources(this.QlmRadioButtonOnline, StringResources.GetString(68973));
            this.QlmRadioButtonOnline.Checked = true;
            this.QlmRadioButtonOnline.Name = StringResources.GetString(68973);
            this.QlmRadioButtonOnline.TabStop = true;
            this.QlmRadioButtonOnline.UseVisualStyleBackColor = true;
            // 
            // QlmRadioButtonOffline
            // 
            resources.ApplyResources(this.QlmRadioButtonOffline, StringResources.GetString(66276));
            this.QlmRadioButtonOffline.Name = StringResources.GetString(66276);
            this.QlmRadioButtonOffline.UseVisualStyleBackColor = true;
            this.QlmRadioButtonOffline.CheckedChanged += new System.EventHandler(this.QlmRadioButtonOffline_CheckedChanged);
            // 
            // QlmActivationTextBoxActivation
            // 
            resources.ApplyResources(this.QlmActivationTextBoxActivation, StringResources.GetString(66176));
            this.QlmActivationTextBoxActivation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.QlmActivationTextBoxActivation.ForeColor = System.Drawing.SystemColors.WindowText;
            this.QlmActivationTextBoxActivation.Name = StringResources.GetString(66176);
            this.QlmActivationTextBoxActivation.TextChanged += new System.EventHandler(this.QlmActivationTextBoxActivation_TextChanged);
            // 
            // QlmActivationLabelComputerID
            // 
            resources.ApplyResources(this.QlmActivationLabelComputerID, StringResources.GetString(66217));
            this.QlmActivationLabelComputerID.Name = StringResources.GetString(66217);
            // 
            // groupBox
            // 
            resources.ApplyResources(this.groupBox, StringResources.GetString(66106));
            this.groupBox.Controls.Add(this.panelComputerKey);
            this.groupBox.Controls.Add(this.panelComputerID);
            this.groupBox.Controls.Add(this.panelActivationKey);
            this.groupBox.Controls.Add(this.QlmRadioButtonOnline);
            this.groupBox.Controls.Add(this.QlmRadioButtonOffline);
            this.groupBox.Controls.Add(this.QlmActivationLabelComputerID);
            this.groupBox.Controls.Add(this.QlmActivationLabelActivationKey);
            this.groupBox.Controls.Add(this.QlmPictureBoxStatus);
            this.groupBox.Controls.Add(this.QlmActivationLabelSubTitle);
            this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox.Name = StringResources.GetString(66106);
            this.groupBox.TabStop = false;
            // 
            // panelComputerKey
            // 
            resources.ApplyResources(this.panelComputerKey, StringResources.GetString(68484));
            this.panelComputerKey.Controls.Add(this.QlmActivationTextBoxComputerKey);
            this.panelComputerKey.GlowColor = System.Drawing.SystemColors.Highlight;
            this.panelComputerKey.Name = StringResources.GetString(68484);
            // 
            // panelComputerID
            // 
            resources.ApplyResources(this.panelComputerID, StringResources.GetString(68391));
            this.panelComputerID.Controls.Add(this.QlmActivationTextBoxComputerID);
            this.panelComputerID.GlowColor = System.Drawing.SystemColors.Highlight;
            this.panelComputerID.Name = StringResources.GetString(68391);
            // 
            // panelActivationKey
            // 
            resources.ApplyResources(this.panelActivationKey, StringResources.GetString(81370));
            this.panelActivationKey.Controls.Add(this.QlmActivationTextBoxActivation);
            this.panelActivationKey.GlowColor = System.Drawing.SystemColors.Highlight;
            this.panelActivationKey.Name = StringResources.GetString(81370);
            // 
            // QlmFormBack
            // 
            this.QlmFormBack.PrimaryBackColor = System.Drawing.Color.White;
            this.QlmFormBack.SecondaryBackColor = System.Drawing.SystemColors.Control;
            this.QlmFormBack.BorderColor = System.Drawing.Color.White;
            this.QlmFormBack.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.QlmFormBack.Controls.Add(this.headerPanel2);
            this.QlmFormBack.Controls.Add(this.groupBox);
            this.QlmFormBack.Controls.Add(this.QlmActivationButtonActivate);
            this.QlmFormBack.Controls.Add(this.QlmActivationButtonOK);
            this.QlmFormBack.Controls.Add(this.QlmActivationButtonProxy);
            this.QlmFormBack.CornerRadius = 8;
            this.QlmFormBack.CornerCurve = CornerCurveMode.None;
            resources.ApplyResources(this.QlmFormBack, StringResources.GetString(68231));
            this.QlmFormBack.GradientMode = LinearGradientMode.Vertical;
            this.QlmFormBack.Name = StringResources.GetString(68231);
            // 
            // headerPanel2
            // 
            this.headerPanel2.PrimaryBackColor = System.Drawing.Color.White;
            this.headerPanel2.SecondaryBackColor = System.Drawing.SystemColors.ActiveCaption;
            this.headerPanel2.BorderColor = System.Drawing.Color.White;
            this.headerPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.headerPanel2.Controls.Add(this.QlmLabelResult);
            this.headerPanel2.Controls.Add(this.QlmPictureBoxOK);
            this.headerPanel2.CornerRadius = 8;
            this.headerPanel2.CornerCurve = CornerCurveMode.None;
            resources.ApplyResources(this.headerPanel2, StringResources.GetString(65932));
            this.headerPanel2.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.headerPanel2.GradientMode = LinearGradientMode.Vertical;
            this.headerPanel2.Name = StringResources.GetString(65932);
            // 
            // QlmActivationButtonActivate
            // 
            resources.ApplyResources(this.QlmActivationButtonActivate, StringResources.GetString(65982));
            this.QlmActivationButtonActivate.Name = StringResources.GetString(65982);
            this.QlmActivationButtonActivate.UseVisualStyleBackColor = true;
            this.QlmActivationButtonActivate.Click += new System.EventHandler(this.QlmActivationButtonActivate_Click);
            // 
            // QlmActivationButtonOK
            // 
            resources.ApplyResources(this.QlmActivationButtonOK, StringResources.GetString(65956));
            this.QlmActivationButtonOK.Name = StringResources.GetString(65956);
            this.QlmActivationButtonOK.UseVisualStyleBackColor = true;
            this.QlmActivationButtonOK.Click += new System.EventHandler(this.QlmActivationButtonOK_Click);
            // 
            // QlmActivationButtonProxy
            // 
            resources.ApplyResources(this.QlmActivationButtonProxy, StringResources.GetString(66430));
            this.QlmActivationButtonProxy.Name = StringResources.GetString(66430);
            this.QlmActivationButtonProxy.UseVisualStyleBackColor = true;
            this.QlmActivationButtonProxy.Click += new System.EventHandler(this.QlmActivationButtonProxy_Click);
            // 
            // imageList32x32
            // 
            this.imageList32x32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringResources.GetString(79963))));
            this.imageList32x32.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList32x32.Images.SetKeyName(0, StringResources.GetString(67606));
            this.imageList32x32.Images.SetKeyName(1, StringResources.GetString(66603));
            this.imageList32x32.Images.SetKeyName(2, StringResources.GetString(67571));
            this.imageList32x32.Images.SetKeyName(3, StringResources.GetString(67703));
            this.imageList32x32.Images.SetKeyName(4, StringResources.GetString(67070));
            // 
            // QlmHeaderIcon
            // 
            resources.ApplyResources(this.QlmHeaderIcon, StringResources.GetString(79969));
            this.QlmHeaderIcon.Name = StringResources.GetString(79969);
            this.QlmHeaderIcon.TabStop = false;
            // 
            // QlmHeaderLabel
            // 
            resources.ApplyResources(this.QlmHeaderLabel, StringResources.GetString(79901));
            this.QlmHeaderLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.QlmHeaderLabel.Name = StringResources.GetString(79901);
            // 
            // QlmErrorProvider
            // 
            this.QlmErrorProvider.ContainerControl = this;
            // 
            // QlmImageStatus
            // 
            this.QlmImageStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringResources.GetString(66343))));
            this.QlmImageStatus.TransparentColor = System.Drawing.Color.Transparent;
            this.QlmImageStatus.Images.SetKeyName(0, StringResources.GetString(67606));
            this.QlmImageStatus.Images.SetKeyName(1, StringResources.GetString(67571));
            this.QlmImageStatus.Images.SetKeyName(2, StringResources.GetString(67703));
            this.QlmImageStatus.Images.SetKeyName(3, StringResources.GetString(67070));
            this.QlmImageStatus.Images.SetKeyName(4, StringResources.GetString(66603));
            // 
            // QlmActivationControl
            // 
            resources.ApplyResources(this, StringResources.GetString(66288));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.QlmFormBack);
            this.Name = StringResources.GetString(68249);
            this.Load += new System.EventHandler(this.QlmActivationControl_Load);
            this.VisibleChanged += new System.EventHandler(this.QlmActivationControl_VisibleChanged);
            this.Controls.SetChildIndex(this.QlmFormBack, 0);
            ((System.ComponentModel.ISupportInitialize)(this.QlmPictureBoxStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QlmPictureBoxOK)).EndInit();
            this.groupBox.ResumeLayout(false);
            this.groupBox.PerformLayout();
            this.panelComputerKey.ResumeLayout(false);
            this.panelComputerKey.PerformLayout();
            this.panelComputerID.ResumeLayout(false);
            this.panelComputerID.PerformLayout();
            this.panelActivationKey.ResumeLayout(false);
            this.panelActivationKey.PerformLayout();
            this.QlmFormBack.ResumeLayout(false);
            this.headerPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.QlmHeaderIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QlmErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        private System.Windows.Forms.ImageList QlmImageListWarning;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Images keyed by resource strings and shown in QlmPictureBoxOK as the main outcome
        /// indicator.
        /// </summary>
        private System.Windows.Forms.ImageList imageList32x32;
        private System.Windows.Forms.PictureBox QlmHeaderIcon;
        private System.Windows.Forms.Label QlmHeaderLabel;
        private System.Windows.Forms.Label QlmActivationLabelActivationKey;
        private System.Windows.Forms.Label QlmActivationLabelSubTitle;
        private System.Windows.Forms.TextBox QlmActivationTextBoxComputerID;
        private System.Windows.Forms.TextBox QlmActivationTextBoxComputerKey;
        /// <summary>
        /// Large outcome image; ValidateLicenseKey clears it when called without updateStatus.
        /// </summary>
        private System.Windows.Forms.PictureBox QlmPictureBoxOK;
        /// <summary>
        /// Holds the latest status or error text and is copied into the message field of the
        /// activation events.
        /// </summary>
        private System.Windows.Forms.Label QlmLabelResult;
        /// <summary>
        /// Small status image whose tooltip carries the last status message.
        /// </summary>
        private System.Windows.Forms.PictureBox QlmPictureBoxStatus;
        /// <summary>
        /// Online mode is checked by default, so Activate clears the computer key and may go to the
        /// server unless the user switches to offline.
        /// </summary>
        private System.Windows.Forms.RadioButton QlmRadioButtonOnline;
        private System.Windows.Forms.RadioButton QlmRadioButtonOffline;
        private System.Windows.Forms.TextBox QlmActivationTextBoxActivation;
        private System.Windows.Forms.Label QlmActivationLabelComputerID;
        private System.Windows.Forms.GroupBox groupBox;
        private RoundedPanel QlmFormBack;
        private System.Windows.Forms.Button QlmActivationButtonActivate;
        private System.Windows.Forms.Button QlmActivationButtonOK;
        private System.Windows.Forms.Button QlmActivationButtonProxy;
        private System.Windows.Forms.ErrorProvider QlmErrorProvider;
        /// <summary>
        /// Internal rather than private, so other code in the same assembly can reach the panel
        /// holding the result label.
        /// </summary>
        internal RoundedPanel headerPanel2;
        /// <summary>
        /// Images keyed by resource strings and shown in QlmPictureBoxStatus.
        /// </summary>
        private System.Windows.Forms.ImageList QlmImageStatus;
        private LordenexGlowTextBox panelActivationKey;
        private LordenexGlowTextBox panelComputerKey;
        private LordenexGlowTextBox panelComputerID;
    }
}

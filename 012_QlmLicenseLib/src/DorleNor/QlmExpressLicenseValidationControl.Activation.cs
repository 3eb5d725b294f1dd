/*
 * Activates and validates a license key for this control, and shows the outcome in the help label,
 * the two status pictures and the tooltip on picError. Activate takes the key from the evaluation
 * setting or from the text box, stores it with SetActivationKey, calls ActivateKey, and finally
 * raises QlmActivate through OnQlmActivate. ValidateLicenseKey asks the license object for a
 * status and maps it to icons and a true or false result. Both call baseProps.LinkSettings before
 * using the license object, and both display errors through ErrorInterface.
 */
using QlmLicenseLib;
using CyreRen.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    public partial class QlmExpressLicenseValidationControl : QlmBaseControl
    {

        /// <summary>
        /// Runs when btnContinue is clicked. Exceptions from the license calls are caught and
        /// written to the help label, and OnQlmActivate still runs afterwards, so subscribers also
        /// hear of failures. Only the empty-key case returns early and raises nothing.
        /// </summary>
        public virtual void Activate(object sender, EventArgs e)
        {
            bool required = false;
            bool updated = false;
            string reason = null;
            try
            {
                // Link properties to the codebase
                baseProps.LinkSettings();

                // Get the activation key
                if (rbtnTrial.Visible && rbtnTrial.Checked)
                {
                    // The trial key is used only while the trial radio button is both shown and
                    // checked. When evaluation mode is hidden, the text box is used even if
                    // rbtnTrial is still checked.
                    activationKey = this.QlmEvaluationLicenseKey;
                }
                else
                {
                    activationKey = txtActivationKey.Text;
                }
                // An empty key from either source shows the missing-key message and leaves without
                // calling OnQlmActivate.
                if (string.IsNullOrEmpty(activationKey))
                {
                    ErrorInterface(Resources.msgMissingActivationKey, imlExpressIcons.Images[StringTable.Resolve(33828)]);
                    return;
                }

                string message = string.Empty;
                // SetActivationKey gets an empty second key and the configured ComputerID. Any
                // text it returns in message replaces the default success text, or is appended to
                // the invalid-key text when the call fails.
                if (baseProps.license.SetActivationKey(activationKey, string.Empty, baseProps.ComputerID, ref message))
                {
                    if (string.IsNullOrEmpty(message))
                    {
                        lblHelpText.Text = Resources.msgLicenseActivated;
                    }
                    else
                    {
                        lblHelpText.Text = message;
                    }
                    picPrivacy.Image = imlExpressIcons.Images[StringTable.Resolve(33793)];
                    picError.Image = imlIcons.Images[StringTable.Resolve(33793)];
                    // These by-ref values are reset before each ActivateKey call, so a value from
                    // an earlier run cannot reach the check below.
                    required = true;
                    updated = true;
                    reason = string.Empty;
                    if (!baseProps.license.ActivateKey(activationKey, string.Empty, ref required, ref updated, ref reason))
                    {
                        // A failed ActivateKey shows a message box only when activation was not
                        // required, or was not updated while the server is available. For example,
                        // required true, updated false and no server shows nothing, and the help
                        // text and tooltip still read as activated.
                        if (!required || (!updated && baseProps.license.IsServerAvailable()))
                        {
                            MessageBox.Show(this, reason, StringTable.Resolve(33910), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    // This runs whether or not ActivateKey succeeded.
                    tpControl.SetToolTip(picError, Resources.msgLicenseActivated);
                }
                else
                {
                    // The library's message is appended to the invalid-key text.
                    ErrorInterface(string.Concat(Resources.errInvalidActivationKey, StringTable.Resolve(33895), message), imlExpressIcons.Images[StringTable.Resolve(33828)]);
                    tpControl.SetToolTip(picError, Resources.errInvalidActivationKey);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other error paths, the exception path sets only the label and the
                // tooltip and leaves both pictures as they were.
                lblHelpText.Text = string.Concat(Resources.errInvalidActivationKey, StringTable.Resolve(33895), ex.Message);
                tpControl.SetToolTip(picError, Resources.errInvalidActivationKey);
            }
            // This reads the license Status and lblHelpText.Text, so the label must already hold
            // the outcome.
            OnQlmActivate(sender, e);
        }

        /// <summary>
        /// Shows help text and an image in the header and copies the text onto picError's tooltip.
        /// Called with an empty string and null, it serves as the reset used by ClearMessage and
        /// ValidateLicenseKey, but it still makes both header parts visible.
        /// </summary>
        private void ErrorInterface(string helptext, Image image)
        {
            lblHelpText.Text = helptext;
            picPrivacy.Image = image;
            picPrivacy.Visible = true;
            lblHelpText.Visible = true;
            tpControl.SetToolTip(picError, helptext);
        }

        public virtual bool ValidateLicenseKey(string licenseKey, bool updateStatus)
        {
            // In the designer no license object is consulted and the key counts as valid.
            if (this.DesignMode)
            {
                return true;
            }
            Boolean isValidated = false;

            // Empty keys fail before LinkSettings runs, so nothing on the control changes.
            if (string.IsNullOrEmpty(licenseKey))
            {
                return false;
            }

            int licenseStatus = 0;
            string licenseText = null;
            try
            {
                // Link properties to the codebase
                baseProps.LinkSettings();

                baseProps.license.ValidateLicenseEx(licenseKey, baseProps.ComputerID);
                // The status is handled as an int so IsTrue can test it against several values.
                // The tooltip gets the library's text for that status.
                licenseStatus = (int)baseProps.license.Status;
                licenseText = baseProps.license.GetStatusMessage(licenseKey, licenseStatus);
                tpControl.SetToolTip(picError, licenseText);

                // First decision: if any of 8, 16, 32, 256 or 128 matches, the result is false.
                // Otherwise 4 gives true, unless 64 also matches. If none of these match,
                // isValidated stays false here.
                if (IsTrue(licenseStatus, 8) || IsTrue(licenseStatus, 16) || IsTrue(licenseStatus, 32) ||
                    IsTrue(licenseStatus, 256) || IsTrue(licenseStatus, 128))
                {
                    picError.Image = imlIcons.Images[StringTable.Resolve(34556)];
                    if (updateStatus)
                    {
                        picPrivacy.Image = imlExpressIcons.Images[StringTable.Resolve(34519)];
                    }
                    isValidated = false;
                }
                else if (IsTrue(licenseStatus, 4))
                {
                    if (IsTrue(licenseStatus, 64))
                    {
                        picError.Image = imlIcons.Images[StringTable.Resolve(34519)];
                        if (updateStatus)
                        {
                            picPrivacy.Image = imlExpressIcons.Images[StringTable.Resolve(34519)];
                        }
                        isValidated = false;
                    }
                    else
                    {
                        picError.Image = imlIcons.Images[StringTable.Resolve(32942)];
                        if (updateStatus)
                        {
                            picPrivacy.Image = imlExpressIcons.Images[StringTable.Resolve(33021)];
                        }
                        isValidated = true;
                    }
                }

                // Second decision, run after the first and able to override it: 512, or else 2,
                // sets the result to true. For example, a status matching both 8 and 2 ends as
                // true with the activated message. The 512 branch sets picPrivacy even when
                // updateStatus is false.
                if (IsTrue(licenseStatus, 512))
                {
                    picError.Image = imlIcons.Images[StringTable.Resolve(33668)];
                    picPrivacy.Image = imlExpressIcons.Images[StringTable.Resolve(33668)];
                    isValidated = true;
                }
                else if (IsTrue(licenseStatus, 2))
                {
                    picError.Image = imlIcons.Images[StringTable.Resolve(33021)];
                    if (updateStatus)
                    {
                        picPrivacy.Image = imlExpressIcons.Images[StringTable.Resolve(33021)];
                    }
                    licenseText = Resources.msgLicenseActivated;
                    isValidated = true;
                }

                // With updateStatus false, ErrorInterface blanks the help label and sets
                // picPrivacy to null. Only picError and its tooltip keep the result.
                if (updateStatus)
                {
                    lblHelpText.Text = licenseText;
                }
                else
                {
                    ErrorInterface(string.Empty, null);
                }

            }
            catch (Exception  ex)
            {
                // A failure shows a message box and returns whatever isValidated held when the
                // exception occurred, which is false if it came before any branch.
                MessageBox.Show(ex.Message, StringTable.Resolve(33757), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return isValidated;
        }
    }
}

/*
 * Event handlers that connect user actions to the activation, close, clearing and layout logic.
 */
using System;
using System.Windows.Forms;
using CyreRen.Properties;

namespace DorleNor
{
    public partial class QlmExpressLicenseValidationControl : QlmBaseControl
    {
        #region Events
        private void btnContinue_Click(object sender, EventArgs e)
        {
            this.Activate(sender, e);
        }

        private void QlmExpressLicenseValidationControl_Load(object sender, EventArgs e)
        {
            // Stored keys are read only at run time, but the layout is arranged in the designer as
            // well.
            if (!this.DesignMode)
            {
                LoadData(sender, e);
            }
            ArrangeControls();
        }

        private void txtActivationKey_TextChanged(object sender, EventArgs e)
        {
            ClearMessage();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.OnQlmClose(sender, e);
        }

        private void rbtnKey_CheckedChanged(object sender, EventArgs e)
        {
            if (this.DesignMode)
            {
                return;
            }
            // Checking either radio button unchecks the other, since both sit in pnlControl, so a
            // switch also raises rbtnTrial_CheckedChanged.
            ClearMessage();
            ArrangeControls();
        }

        private void rbtnTrial_CheckedChanged(object sender, EventArgs e)
        {
            // Layout is redone even in the designer; the button caption follows the selected mode.
            ArrangeControls();
            if (!this.DesignMode)
            {
                ClearMessage();
                if (rbtnTrial.Checked)
                {
                    btnContinue.Text = Resources.btnNext;
                    return;
                }
                btnContinue.Text = Resources.btnActivate;
            }
        }

        private void QlmExpressLicenseValidationControl_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                // Each time the control is shown, the stored key is reloaded and checked without
                // updating the help text. The TextChanged handler is attached after LoadData fills
                // the box, so that fill does not run ClearMessage.
                if (this.Visible)
                {
                    LoadData(sender, e);
                    ValidateLicenseKey(txtActivationKey.Text, false);
                    txtActivationKey.TextChanged += new EventHandler(txtActivationKey_TextChanged);
                }
            }
        }
        #endregion
    }
}

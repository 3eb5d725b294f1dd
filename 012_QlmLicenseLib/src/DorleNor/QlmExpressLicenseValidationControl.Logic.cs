/*
 * Helpers that reset the status display and lay out the controls by hand. ClearMessage resets the
 * text, the header image and the error picture, and uses the trial help text when the trial option
 * is active. ArrangeControls stacks the radio buttons, the key group box and the buttons from top
 * to bottom. The layout depends on whether evaluation mode is shown and which radio button is
 * checked. It is called from Load, the radio handlers and the QlmEvaluationVisible setter.
 */
using System.Windows.Forms;

namespace DorleNor
{
    public partial class QlmExpressLicenseValidationControl : QlmBaseControl
    {
        #region Helpers
        private void ClearMessage()
        {
            ErrorInterface(string.Empty, null);
            // ErrorInterface leaves picError's image in place, so it is cleared here separately.
            picError.Image = null;
            if (rbtnTrial.Visible && rbtnTrial.Checked)
            {
                lblHelpText.Text = this.QlmEvaluationTrialHelpText;
                return;
            }
            lblHelpText.Text = string.Empty;
        }

        private void ArrangeControls()
        {
            // Layout constants in pixels: margin separates stacked controls, and left and right
            // give the side insets.
            int margin = 10;
            int top = 0;
            int left = 10;
            int right = 10;
            int width = pnlControl.Width;
            if (this.QlmEvaluationVisible)
            {
                rbtnTrial.Visible = true;
                rbtnKey.Visible = true;
                // Key mode stacks the group box below rbtnKey, then rbtnTrial, then the buttons.
                // With rbtnKey.Bottom at 30 and a 60-pixel group box, the box sits at 40 and
                // rbtnTrial at 110. A 20-pixel rbtnTrial then puts the buttons at 140.
                if (rbtnKey.Checked)
                {
                    gbControls.Visible = true;
                    gbControls.Top = rbtnKey.Bottom + margin;
                    top = gbControls.Top + gbControls.Height + margin;
                    rbtnTrial.Top = top;
                    top += rbtnTrial.Height + margin;
                    gbControls.Left = left;
                    gbControls.Width = this.Width - left - right;
                    gbControls.Width = width;
                    lblActivationKey.Anchor = AnchorStyles.None;
                    txtActivationKey.Anchor = AnchorStyles.None;
                    lblActivationKey.Left = left;
                    txtActivationKey.Top = lblActivationKey.Bottom + 5;
                    txtActivationKey.Left = left;
                    // The text box leaves room for picError plus 80 pixels. With a 400-pixel panel
                    // and a 28-pixel picture it becomes 292 wide, and picError starts 10 pixels
                    // after its right edge.
                    txtActivationKey.Width = width - picError.Width - 8 * margin;
                    picError.Visible = true;
                    picError.Anchor = AnchorStyles.None;
                    picError.Left = txtActivationKey.Right + margin;
                    picError.Width = 28;
                    picError.Height = 28;
                }
                else
                {
                    // Trial mode hides the key box and puts rbtnTrial 20 pixels under rbtnKey.
                    gbControls.Visible = false;
                    top = rbtnKey.Bottom + 2 * margin;
                    rbtnTrial.Top = top;
                    top += rbtnTrial.Height + margin;
                }
                btnClose.Top = top;
                btnContinue.Top = top;
                top += btnContinue.Height + margin;
            }
            else
            {
                rbtnTrial.Visible = false;
                rbtnKey.Visible = false;
                // Without evaluation mode the radios are hidden, the group box starts at the top,
                // and the buttons sit just below it.
                gbControls.Visible = true;
                gbControls.Top = 0;
                gbControls.Left = left;
                gbControls.Width = this.Width - left - right;
                top = gbControls.Height + margin;
                btnClose.Top = top;
                btnContinue.Top = top;
                top += btnContinue.Height + margin;
                gbControls.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                gbControls.Width = width;
                lblActivationKey.Anchor = AnchorStyles.None;
                txtActivationKey.Anchor = AnchorStyles.None;
                lblActivationKey.Left = left;
                txtActivationKey.Top = lblActivationKey.Bottom + 5;
                txtActivationKey.Left = left;
                txtActivationKey.Width = width - picError.Width - 8 * margin;
                picError.Left = txtActivationKey.Right + margin;
                picError.Width = 28;
                picError.Height = 28;
                // btnClose is aligned against the text box's right edge.
                btnClose.Left = txtActivationKey.Right - btnClose.Width + margin;
                btnContinue.Left = btnClose.Left - margin;
                lblActivationKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                txtActivationKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }
            // Final button placement for both modes. With Close shown, Continue sits 10 pixels to
            // its left: Close at 300 and a 75-wide Continue gives 215. Otherwise Continue takes
            // Close's position.
            if (this.QlmCloseButtonVisible)
            {
                btnContinue.Left = btnClose.Left - 10 - btnContinue.Width;
                return;
            }
            btnContinue.Left = btnClose.Left;
        }

        #endregion
    }
}

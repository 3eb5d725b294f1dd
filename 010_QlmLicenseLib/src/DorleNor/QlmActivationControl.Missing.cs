// Written for the build: the members of the activation control (DorleNor.QlmActivationControl) that its code names and
// no copy holds: its messages (plain texts) and the reset of its fields.
namespace DorleNor
{
    public partial class QlmActivationControl
    {
        private string defaultMsgActivationKeyEmpty = "Please enter an activation key.";
        private string defaultMsgComputerKeyEmpty = "Please enter a computer key.";
        private string defaultMsgDesignMode = "This action is not available in design mode.";
        private string defaultMsgErrorActivating = "Error activating the license";
        private string defaultMsgInvalidLicenseKey = "The license key is not valid.";
        private string defaultMsgLicenseUpdatedOK = "The license was updated.";

        /// <summary>Clears the result shown by the control; with clearKeys also the key fields.</summary>
        private void ResetControls(bool clearKeys)
        {
            if (clearKeys)
            {
                QlmActivationTextBoxActivation.Text = string.Empty;
                QlmActivationTextBoxComputerKey.Text = string.Empty;
            }
            QlmLabelResult.Text = string.Empty;
        }
    }
}

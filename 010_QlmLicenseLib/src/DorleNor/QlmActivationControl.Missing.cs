// Written for the build: the members of the activation control (DorleNor.QlmActivationControl) that its code names and
// no copy holds: its messages (plain texts) and LoadData's mode step.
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

        /// <summary>LoadData's first step: the activation mode (012's copies call SetActivationMode(true) here).</summary>
        private void ResetControls(bool online) => SetActivationMode(online);
    }
}

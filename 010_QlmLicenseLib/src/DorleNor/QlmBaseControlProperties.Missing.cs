// Written for the build: the members of the licence controls' settings that their callers name and no copy holds.
// QlmBaseControlUIProperties: the express validation and activation controls keep their look and evaluation texts here.
using System.Drawing;

namespace DorleNor
{
    public partial class QlmBaseControlProperties
    {
        /// <summary>Set when the control is given a computer id of its own (QlmExpressLicenseValidationControl).</summary>
        internal bool ComputerIDRequired;

        /// <summary>The status of the last activation or validation made through the control; -1 until one is made
        /// (QlmActivationControl). Kept on the owner control, where QlmLicenseStatus reads it for the host.</summary>
        internal MelleVio.ELicenseStatus Status
        {
            get { return OwnerControl == null ? (MelleVio.ELicenseStatus)(-1) : (MelleVio.ELicenseStatus)OwnerControl.licenseStatus; }
            set { QlmLicenseStatus = value; }
        }

        /// <summary>Set when the control's computer id was given through its property (QlmActivationControl).</summary>
        internal bool QlmComputerIDWasSetByProperty;

        /// <summary>Brings the licence engine up to date with the settings (the control calls it when shown).</summary>
        public void UpdateStatus()
        {
            InitializeLicense();
        }
    }

    public partial class QlmBaseControlUIProperties
    {
        internal Color pnlBackColor;
        internal Color pnlBackColor2;
        internal Font lblLogoFont;
        internal Image imgLogoImage;
        internal string lblLogoText;
        internal bool layoutShowEval;
        internal bool layoutTrialChecked;
        internal string layoutTrialLicenseKey = string.Empty;
        internal string txtEvalHaveKey;
        internal string txtEvalTrial;
        internal string txtEvalTrialHelp;

        /// <summary>The evaluation help text and key, as QlmActivationControl names them.</summary>
        public string QlmEvaluationTrialHelpText { get { return txtEvalTrialHelp; } set { txtEvalTrialHelp = value; } }
        public string QlmEvaluationLicenseKey { get { return layoutTrialLicenseKey; } set { layoutTrialLicenseKey = value; } }
    }
}

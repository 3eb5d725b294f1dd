// Written for part 010: the wizard members the floating-licence page (010 wizardPageFloatingLicense.cs, .ttf.cs) calls
// and that stand nowhere in the code base, and QlmConnectToDbFrm2.ApplySkin (the page's skin for the database dialog,
// over wizardPopupForm.InitSettings). Names that stand under another name are pointed at it in the page's lines
// (QlmFloatingLicenseFilename, canGoNext, ReadFloatingLicenseLocation, GuessFloatingDbType, DatabaseServer).
using System;
using System.Drawing;
using QlmLicenseLib;

namespace DorleNor.v10
{
    internal static class ConnectToDbSkin
    {
        /// <summary>Gives the database dialog the wizard's look.</summary>
        internal static void ApplySkin(this QlmConnectToDbFrm2 form, Color backColor, Color foreColor, Font font, Color headerBackColor, Color headerForeColor,
            Font headerFont, Color buttonBackColor, Color buttonForeColor, Font buttonFont, Color buttonBorderColor, Color buttonHoverColor,
            Color textBoxBackColor, Color textBoxForeColor, Color textBoxBorderColor, Color linkColor, Color errorColor, Color successColor,
            Image buttonImage, Color? accentColor, int? buttonRadius, int? borderSize)
        {
            form.InitSettings(backColor, headerBackColor, headerForeColor, backColor, backColor, foreColor, textBoxForeColor, successColor,
                buttonBackColor, buttonForeColor, buttonHoverColor, buttonForeColor, buttonHoverColor, textBoxBackColor, textBoxBorderColor,
                buttonFont, font, font, buttonBorderColor, buttonRadius, borderSize);
        }
    }

    public partial class QlmWizardControl
    {
        // The page numbers GetPage takes (the step values QlmWizardControl.Navigation.cs gives allPages' order).
        internal int pageSummary { get { return StepOneValue - 1; } }

        internal int pageActivation { get { return StepTwoValue; } }

        internal int pageRegistration { get { return StepFourValue; } }

        internal int pageOnlineActivation { get { return StepFiveValue; } }

        internal int pageOfflineActivation { get { return StepSixValue; } }

        internal bool HasLicenseKey { get { return !string.IsNullOrEmpty(activationKey); } }

        internal bool HasComputerKey { get { return !string.IsNullOrEmpty(computerKey); } }

        internal bool ActivationDone { get { return activated; } }

        internal bool OnlineActivationEnabled { get { return showOnlineActivationPage; } }

        internal bool OfflineActivationEnabled { get { return showOfflineActivationPage; } }

        internal bool ShowRegistration { get { return QlmShowUserRegistrationPage; } }

        internal bool ShowActivation { get { return showActivationMethodPage; } }

        /// <summary>No activation page is shown at all.</summary>
        internal bool SkipActivation { get { return !showActivationMethodPage && !showOnlineActivationPage && !showOfflineActivationPage; } }

        internal bool UseFloatingLicense { get { return showFloatingLicencePage; } }

        internal void SetFloatingLicenseConfigured(bool configured) { floatingLicenseChecked = configured; }

        internal void SetFloatingDbFormat(FloatingDbFormat format) { QlmFloatingLicenseDbFormat = format; }

        internal void SetNextButton(QlmWizardPage page, string text, bool enabled) { UpdateFinishButton(page, text, enabled); }

        internal Image GetSkinnedImage(Image image) { return GetThemedImage(image); }

        /// <summary>Opens the store at the path and reports whether it is a valid floating-licence store.</summary>
        internal bool TestFloatingDbConnection(string path, ref string message)
        {
            try
            {
                QlmFloatingLicenseMgr xmlStore = new QlmFloatingLicenseMgr(string.Empty, license);
                QlmFloatingBase store = xmlStore.GuessFloatingDbType(path) == FloatingDbType.DbXml
                    ? (QlmFloatingBase)xmlStore
                    : new QlmFloatingLicenseMgrDb(string.Empty, license);
                bool valid = store.IsDbFileValid(path);
                message = valid ? "The floating licence store can be used." : "The floating licence store is not valid: " + path;
                return valid;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        // The database dialog's look (ApplySkin), from the wizard's colours and fonts.
        internal Color SkinBackColor { get { return QlmFormBackColor; } }

        internal Color SkinForeColor { get { return QlmForeColorControls; } }

        internal Font SkinFont { get { return QlmFontLabels; } }

        internal Font HeaderFont { get { return QlmTitlesFont; } }

        internal Color ButtonBorderColor { get { return QlmBorderColorButtons; } }

        internal Color TextBoxBackColor { get { return QlmBackColorText; } }

        internal Color TextBoxForeColor { get { return QlmForeColorText; } }

        internal Color TextBoxBorderColor { get { return QlmBorderColorText; } }

        internal Color ErrorColor { get { return Color.Firebrick; } }

        internal Color SuccessColor { get { return resultColor ?? QlmForeColorResult; } }

        internal Image ButtonImage { get { return null; } }
    }
}

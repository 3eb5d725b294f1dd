// Written for part 010: the wizard's resource entries (DorleNor.v10.QlmWizardControl and its pages); the resource file
// they came from is missing and no file of the code base holds them. Texts are short, from their names; pictures are
// blank bitmaps of the size the name gives (32x32 where it gives none, 90x60 for the logo).
using System.Drawing;

namespace DorleNor.Properties
{
    internal static partial class Resources
    {
        internal static string Accept => "Accept";
        internal static string ActivateButtonText => "Activate";
        internal static string ActivationFailed => "Activation failed.";
        internal static string ActivationSucceeded => "Activation succeeded.";
        internal static string CancelButtonText => "Cancel";
        internal static string Caption => "License Wizard";
        internal static string CloseButtonText => "Close";
        internal static string CurrentVersionText => "Current version:";
        internal static string FloatingLicenses_MsAccessFormat => "MS Access";
        internal static string FloatingLicenses_MsSqlFormat => "MS SQL Server";
        internal static string FloatingLicenses_XmlFormat => "XML";
        internal static string LicenseAgreement => "License Agreement";
        internal static string NoOffice365Account => "I don't have an Office 365 account";
        internal static string NoUpdatesText => "No updates available";
        internal static string Office365AccountQuestion => "Do you have an Office 365 user account?";
        internal static string OnlineActivationTitle => "Online Activation";
        internal static string PostActivationFailed => "The post-activation step failed.";
        internal static string PrivacyPolicyAccept => "Accept";
        internal static string PrivacyPolicyTitle => "Privacy Policy";
        internal static string PrivacyPolicyView => "View";
        internal static string SettingsFileError => "The settings file {0} could not be read: {1}";
        internal static string TrialButtonText => "Try";
        internal static string UpdateLinkText => "An update is available";

        internal static Bitmap ActivateOffline => Blank(32, 32);
        internal static Bitmap ActivateOnline => Blank(32, 32);
        internal static Bitmap ActivationMethod => Blank(32, 32);
        internal static Bitmap ButtonBackground => Blank(32, 32);
        internal static Bitmap DatabaseImage => Blank(32, 32);
        internal static Bitmap Help => Blank(32, 32);
        internal static Bitmap Information => Blank(32, 32);
        internal static Bitmap Logo => Blank(32, 32);
        internal static Bitmap OnlineActivationHeader => Blank(32, 32);
        internal static Bitmap PrimaryButtonImage => Blank(32, 32);
        internal static Bitmap QlmLogo => Blank(32, 32);
        internal static Bitmap SecondaryButtonImage => Blank(32, 32);
        internal static Bitmap StatusImage => Blank(32, 32);
        internal static Bitmap WelcomeIcon => Blank(32, 32);
        internal static Bitmap activate_32x32_blue => Blank(32, 32);
        internal static Bitmap activate_48x48_blue => Blank(48, 48);
        internal static Bitmap activate_method_blue => Blank(32, 32);
        internal static Bitmap cloud_alert_24x24_blue => Blank(24, 24);
        internal static Bitmap cloud_alert_48x48_blue => Blank(48, 48);
        internal static Bitmap cloud_check_24x24_blue => Blank(24, 24);
        internal static Bitmap cloud_check_48x48_blue => Blank(48, 48);
        internal static Bitmap cloud_offline_32x32_blue => Blank(32, 32);
        internal static Bitmap cloud_offline_48x48_blue => Blank(48, 48);
        internal static Bitmap deactivate_32x32_blue => Blank(32, 32);
        internal static Bitmap deactivate_48x48_blue => Blank(48, 48);
        internal static Bitmap eula_blue => Blank(32, 32);
        internal static Bitmap floating_license_blue => Blank(32, 32);
        internal static Bitmap logo_90x60_gray_blue => Blank(90, 60);
        internal static Bitmap qlm_logo_blue => Blank(32, 32);
        internal static Bitmap send_blue => Blank(32, 32);
        internal static Bitmap shield_error_24x24_blue => Blank(24, 24);
        internal static Bitmap shield_error_48x48_blue => Blank(48, 48);
        internal static Bitmap shield_lock_blue => Blank(32, 32);
        internal static Bitmap user_auth_blue => Blank(32, 32);
        internal static Bitmap user_registration_blue => Blank(32, 32);

        private static Bitmap Blank(int width, int height) => new Bitmap(width, height);
    }
}

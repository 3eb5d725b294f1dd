namespace QLMPortal.API {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QLMPortal.API.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Button_Activate {
            get {
                return ResourceManager.GetString("Button_Activate", resourceCulture);
            }
        }
        
        internal static string Button_Deactivate {
            get {
                return ResourceManager.GetString("Button_Deactivate", resourceCulture);
            }
        }
        
        internal static string Button_Ok {
            get {
                return ResourceManager.GetString("Button_Ok", resourceCulture);
            }
        }
        
        internal static string Captcha_Invalid {
            get {
                return ResourceManager.GetString("Captcha_Invalid", resourceCulture);
            }
        }
        
        internal static string CompanyResourcePlaceHolder {
            get {
                return ResourceManager.GetString("CompanyResourcePlaceHolder", resourceCulture);
            }
        }
        
        internal static string DeactivationCodeFailedVerification {
            get {
                return ResourceManager.GetString("DeactivationCodeFailedVerification", resourceCulture);
            }
        }
        
        internal static string DeactivationPeriodFailed {
            get {
                return ResourceManager.GetString("DeactivationPeriodFailed", resourceCulture);
            }
        }
        
        internal static string Email_Default_Subject {
            get {
                return ResourceManager.GetString("Email_Default_Subject", resourceCulture);
            }
        }
        
        internal static string Email_Error_Sending {
            get {
                return ResourceManager.GetString("Email_Error_Sending", resourceCulture);
            }
        }
        
        internal static string EmailLicense_Caption {
            get {
                return ResourceManager.GetString("EmailLicense_Caption", resourceCulture);
            }
        }
        
        internal static string EmailLicense_Title {
            get {
                return ResourceManager.GetString("EmailLicense_Title", resourceCulture);
            }
        }
        
        internal static string EmailProvider_Banned {
            get {
                return ResourceManager.GetString("EmailProvider_Banned", resourceCulture);
            }
        }
        
        internal static string EmailResourcePlaceHolder {
            get {
                return ResourceManager.GetString("EmailResourcePlaceHolder", resourceCulture);
            }
        }
        
        internal static string Error_Deactivating_Key {
            get {
                return ResourceManager.GetString("Error_Deactivating_Key", resourceCulture);
            }
        }
        
        internal static string Error_Registering_User {
            get {
                return ResourceManager.GetString("Error_Registering_User", resourceCulture);
            }
        }
        
        internal static string ExceptionValidatingLicense {
            get {
                return ResourceManager.GetString("ExceptionValidatingLicense", resourceCulture);
            }
        }
        
        internal static string ExceptionValidatingLicense2 {
            get {
                return ResourceManager.GetString("ExceptionValidatingLicense2", resourceCulture);
            }
        }
        
        internal static string FullNameResourcePlaceHolder {
            get {
                return ResourceManager.GetString("FullNameResourcePlaceHolder", resourceCulture);
            }
        }
        
        internal static string Generic_Email_Forbidden {
            get {
                return ResourceManager.GetString("Generic_Email_Forbidden", resourceCulture);
            }
        }
        
        internal static string Index_Activate_Caption {
            get {
                return ResourceManager.GetString("Index_Activate_Caption", resourceCulture);
            }
        }
        
        internal static string Index_Activate_Title {
            get {
                return ResourceManager.GetString("Index_Activate_Title", resourceCulture);
            }
        }
        
        internal static string Index_Deactivate_Caption {
            get {
                return ResourceManager.GetString("Index_Deactivate_Caption", resourceCulture);
            }
        }
        
        internal static string Index_Deactivate_Title {
            get {
                return ResourceManager.GetString("Index_Deactivate_Title", resourceCulture);
            }
        }
        
        internal static string Index_EmailLicense_Caption {
            get {
                return ResourceManager.GetString("Index_EmailLicense_Caption", resourceCulture);
            }
        }
        
        internal static string Index_EmailLicense_Title {
            get {
                return ResourceManager.GetString("Index_EmailLicense_Title", resourceCulture);
            }
        }
        
        internal static string Index_GetLicenseInfo_Caption {
            get {
                return ResourceManager.GetString("Index_GetLicenseInfo_Caption", resourceCulture);
            }
        }
        
        internal static string Index_GetLicenseInfo_Title {
            get {
                return ResourceManager.GetString("Index_GetLicenseInfo_Title", resourceCulture);
            }
        }
        
        internal static string Index_Title {
            get {
                return ResourceManager.GetString("Index_Title", resourceCulture);
            }
        }
        
        internal static string InvalidLicense {
            get {
                return ResourceManager.GetString("InvalidLicense", resourceCulture);
            }
        }
        
        internal static string Label_ActivationKey {
            get {
                return ResourceManager.GetString("Label_ActivationKey", resourceCulture);
            }
        }
        
        internal static string Label_ComputerID {
            get {
                return ResourceManager.GetString("Label_ComputerID", resourceCulture);
            }
        }
        
        internal static string Label_ComputerKey {
            get {
                return ResourceManager.GetString("Label_ComputerKey", resourceCulture);
            }
        }
        
        internal static string Label_EmailAddress {
            get {
                return ResourceManager.GetString("Label_EmailAddress", resourceCulture);
            }
        }
        
        internal static string Label_SubscribeToMailingList {
            get {
                return ResourceManager.GetString("Label_SubscribeToMailingList", resourceCulture);
            }
        }
        
        internal static string License_Activated_Ok {
            get {
                return ResourceManager.GetString("License_Activated_Ok", resourceCulture);
            }
        }
        
        internal static string License_Already_Registered {
            get {
                return ResourceManager.GetString("License_Already_Registered", resourceCulture);
            }
        }
        
        internal static string License_Already_Registered2 {
            get {
                return ResourceManager.GetString("License_Already_Registered2", resourceCulture);
            }
        }
        
        internal static string License_Already_Registered3 {
            get {
                return ResourceManager.GetString("License_Already_Registered3", resourceCulture);
            }
        }
        
        internal static string License_Info_Emailed {
            get {
                return ResourceManager.GetString("License_Info_Emailed", resourceCulture);
            }
        }
        
        internal static string License_Validation_Result {
            get {
                return ResourceManager.GetString("License_Validation_Result", resourceCulture);
            }
        }
        
        internal static string LicenseFile_Activated {
            get {
                return ResourceManager.GetString("LicenseFile_Activated", resourceCulture);
            }
        }
        
        internal static string LicenseInfo_Caption {
            get {
                return ResourceManager.GetString("LicenseInfo_Caption", resourceCulture);
            }
        }
        
        internal static string LicenseInfo_Title {
            get {
                return ResourceManager.GetString("LicenseInfo_Title", resourceCulture);
            }
        }
        
        internal static string LicenseNeedsToBeActivated {
            get {
                return ResourceManager.GetString("LicenseNeedsToBeActivated", resourceCulture);
            }
        }
        
        internal static string LicenseNotFound {
            get {
                return ResourceManager.GetString("LicenseNotFound", resourceCulture);
            }
        }
        
        internal static string LicenseNotValid {
            get {
                return ResourceManager.GetString("LicenseNotValid", resourceCulture);
            }
        }
        
        internal static string LicenseValid {
            get {
                return ResourceManager.GetString("LicenseValid", resourceCulture);
            }
        }
        
        internal static string Missing_Email {
            get {
                return ResourceManager.GetString("Missing_Email", resourceCulture);
            }
        }
        
        internal static string No_License_For_Email {
            get {
                return ResourceManager.GetString("No_License_For_Email", resourceCulture);
            }
        }
        
        internal static string No_Product_Found_For_AK {
            get {
                return ResourceManager.GetString("No_Product_Found_For_AK", resourceCulture);
            }
        }
        
        internal static string No_Product_Found_For_Request {
            get {
                return ResourceManager.GetString("No_Product_Found_For_Request", resourceCulture);
            }
        }
        
        internal static string NoLicenseFound {
            get {
                return ResourceManager.GetString("NoLicenseFound", resourceCulture);
            }
        }
        
        internal static string RegisterButton_Done {
            get {
                return ResourceManager.GetString("RegisterButton_Done", resourceCulture);
            }
        }
        
        internal static string RegisterButton_Progress {
            get {
                return ResourceManager.GetString("RegisterButton_Progress", resourceCulture);
            }
        }
        
        internal static string RegisterButton_Register {
            get {
                return ResourceManager.GetString("RegisterButton_Register", resourceCulture);
            }
        }
        
        internal static string RegisteredComputers {
            get {
                return ResourceManager.GetString("RegisteredComputers", resourceCulture);
            }
        }
        
        internal static string RegistrationForm_Caption {
            get {
                return ResourceManager.GetString("RegistrationForm_Caption", resourceCulture);
            }
        }
        
        internal static string RegistrationForm_Company {
            get {
                return ResourceManager.GetString("RegistrationForm_Company", resourceCulture);
            }
        }
        
        internal static string RegistrationForm_ConsentCaption {
            get {
                return ResourceManager.GetString("RegistrationForm_ConsentCaption", resourceCulture);
            }
        }
        
        internal static string RegistrationForm_Country {
            get {
                return ResourceManager.GetString("RegistrationForm_Country", resourceCulture);
            }
        }
        
        internal static string RegistrationForm_Email {
            get {
                return ResourceManager.GetString("RegistrationForm_Email", resourceCulture);
            }
        }
        
        internal static string RegistrationForm_FullName {
            get {
                return ResourceManager.GetString("RegistrationForm_FullName", resourceCulture);
            }
        }
        
        internal static string RegistrationForm_RegisterButton {
            get {
                return ResourceManager.GetString("RegistrationForm_RegisterButton", resourceCulture);
            }
        }
        
        internal static string RegistrationForm_Telephone {
            get {
                return ResourceManager.GetString("RegistrationForm_Telephone", resourceCulture);
            }
        }
        
        internal static string RegistrationForm_Title {
            get {
                return ResourceManager.GetString("RegistrationForm_Title", resourceCulture);
            }
        }
        
        internal static string ReleaseLicense_Caption1 {
            get {
                return ResourceManager.GetString("ReleaseLicense_Caption1", resourceCulture);
            }
        }
        
        internal static string ReleaseLicense_Caption1_VerificationCode {
            get {
                return ResourceManager.GetString("ReleaseLicense_Caption1_VerificationCode", resourceCulture);
            }
        }
        
        internal static string ReleaseLicense_Caption2 {
            get {
                return ResourceManager.GetString("ReleaseLicense_Caption2", resourceCulture);
            }
        }
        
        internal static string ReleaseLicense_Caption2_VerificationCode {
            get {
                return ResourceManager.GetString("ReleaseLicense_Caption2_VerificationCode", resourceCulture);
            }
        }
        
        internal static string ReleaseLicense_CaptionNoComputerID {
            get {
                return ResourceManager.GetString("ReleaseLicense_CaptionNoComputerID", resourceCulture);
            }
        }
        
        internal static string ReleaseLicense_Title {
            get {
                return ResourceManager.GetString("ReleaseLicense_Title", resourceCulture);
            }
        }
        
        internal static string Required_Field_Company {
            get {
                return ResourceManager.GetString("Required_Field_Company", resourceCulture);
            }
        }
        
        internal static string Required_Field_Country {
            get {
                return ResourceManager.GetString("Required_Field_Country", resourceCulture);
            }
        }
        
        internal static string Required_Field_Email {
            get {
                return ResourceManager.GetString("Required_Field_Email", resourceCulture);
            }
        }
        
        internal static string Required_Field_FullName {
            get {
                return ResourceManager.GetString("Required_Field_FullName", resourceCulture);
            }
        }
        
        internal static string Required_Field_Phone {
            get {
                return ResourceManager.GetString("Required_Field_Phone", resourceCulture);
            }
        }
        
        internal static string Resources_de {
            get {
                return ResourceManager.GetString("Resources_de", resourceCulture);
            }
        }
        
        internal static string Resources_es {
            get {
                return ResourceManager.GetString("Resources_es", resourceCulture);
            }
        }
        
        internal static string Resources_fr {
            get {
                return ResourceManager.GetString("Resources_fr", resourceCulture);
            }
        }
        
        internal static string Resources_it {
            get {
                return ResourceManager.GetString("Resources_it", resourceCulture);
            }
        }
        
        internal static string Resources_ja {
            get {
                return ResourceManager.GetString("Resources_ja", resourceCulture);
            }
        }
        
        internal static string Resources_pt {
            get {
                return ResourceManager.GetString("Resources_pt", resourceCulture);
            }
        }
        
        internal static string Resources_sv {
            get {
                return ResourceManager.GetString("Resources_sv", resourceCulture);
            }
        }
        
        internal static string TelephoneResourcePlaceHolder {
            get {
                return ResourceManager.GetString("TelephoneResourcePlaceHolder", resourceCulture);
            }
        }
        
        internal static string ToInstallLatestVersion {
            get {
                return ResourceManager.GetString("ToInstallLatestVersion", resourceCulture);
            }
        }
        
        internal static string WebActivation_Caption {
            get {
                return ResourceManager.GetString("WebActivation_Caption", resourceCulture);
            }
        }
        
        internal static string WebActivation_Generate_License_File {
            get {
                return ResourceManager.GetString("WebActivation_Generate_License_File", resourceCulture);
            }
        }
        
        internal static string WebActivation_RequiredFields {
            get {
                return ResourceManager.GetString("WebActivation_RequiredFields", resourceCulture);
            }
        }
        
        internal static string WebActivation_Title {
            get {
                return ResourceManager.GetString("WebActivation_Title", resourceCulture);
            }
        }
        
        internal static string AccountLocked {
            get {
                return ResourceManager.GetString("AccountLocked", resourceCulture);
            }
        }
        
        internal static string AuthServiceError {
            get {
                return ResourceManager.GetString("AuthServiceError", resourceCulture);
            }
        }
        
        internal static string InvalidCredentials {
            get {
                return ResourceManager.GetString("InvalidCredentials", resourceCulture);
            }
        }
        
        internal static string NoCustomerFound {
            get {
                return ResourceManager.GetString("NoCustomerFound", resourceCulture);
            }
        }
        
        internal static string SignInNotAllowed {
            get {
                return ResourceManager.GetString("SignInNotAllowed", resourceCulture);
            }
        }
    }
}

namespace QlmServerUtils;



[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public class QlmServerUtilsResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal QlmServerUtilsResources() {
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager {
        get {
            if ((resourceMan == null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QlmServerUtils.QlmServerUtilsResources", typeof(QlmServerUtilsResources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }
    
    public static string DuplicateUserName {
        get {
            return ResourceManager.GetString("DuplicateUserName", resourceCulture);
        }
    }
    
    public static string EvaluationMessageDuration {
        get {
            return ResourceManager.GetString("EvaluationMessageDuration", resourceCulture);
        }
    }
    
    public static string EvaluationMessageSpecificDate {
        get {
            return ResourceManager.GetString("EvaluationMessageSpecificDate", resourceCulture);
        }
    }
    
    public static string IllegalLicenseWarning_ReleasedLicenseInUse {
        get {
            return ResourceManager.GetString("IllegalLicenseWarning_ReleasedLicenseInUse", resourceCulture);
        }
    }
    
    public static string IllegalLicenseWarningExeededSeats {
        get {
            return ResourceManager.GetString("IllegalLicenseWarningExeededSeats", resourceCulture);
        }
    }
    
    public static string IllegalLicenseWarningNotRegistered {
        get {
            return ResourceManager.GetString("IllegalLicenseWarningNotRegistered", resourceCulture);
        }
    }
    
    public static string LatestVersion {
        get {
            return ResourceManager.GetString("LatestVersion", resourceCulture);
        }
    }
    
    public static string LicenseComputerKeyMismatch {
        get {
            return ResourceManager.GetString("LicenseComputerKeyMismatch", resourceCulture);
        }
    }
    
    public static string LicenseNotFound {
        get {
            return ResourceManager.GetString("LicenseNotFound", resourceCulture);
        }
    }
    
    public static string LicenseNotRegistered {
        get {
            return ResourceManager.GetString("LicenseNotRegistered", resourceCulture);
        }
    }
    
    public static string LicenseRevoked {
        get {
            return ResourceManager.GetString("LicenseRevoked", resourceCulture);
        }
    }
    
    public static string LicenseViolation {
        get {
            return ResourceManager.GetString("LicenseViolation", resourceCulture);
        }
    }
    
    public static string LicenseViolationPlural {
        get {
            return ResourceManager.GetString("LicenseViolationPlural", resourceCulture);
        }
    }
    
    public static string MissingArguments {
        get {
            return ResourceManager.GetString("MissingArguments", resourceCulture);
        }
    }
    
    public static string MultipleLicenseValid {
        get {
            return ResourceManager.GetString("MultipleLicenseValid", resourceCulture);
        }
    }
    
    public static string OneLicenseValid {
        get {
            return ResourceManager.GetString("OneLicenseValid", resourceCulture);
        }
    }
    
    public static string ProductNotFound {
        get {
            return ResourceManager.GetString("ProductNotFound", resourceCulture);
        }
    }
    
    public static string Res_ActivationKeyExpired {
        get {
            return ResourceManager.GetString("Res_ActivationKeyExpired", resourceCulture);
        }
    }
    
    public static string Res_AvailableLicenses {
        get {
            return ResourceManager.GetString("Res_AvailableLicenses", resourceCulture);
        }
    }
    
    public static string Res_Bad_LicenseDll {
        get {
            return ResourceManager.GetString("Res_Bad_LicenseDll", resourceCulture);
        }
    }
    
    public static string Res_CurrentExpiryDate {
        get {
            return ResourceManager.GetString("Res_CurrentExpiryDate", resourceCulture);
        }
    }
    
    public static string Res_DefaultAffiliateName {
        get {
            return ResourceManager.GetString("Res_DefaultAffiliateName", resourceCulture);
        }
    }
    
    public static string Res_DefaultVendorName {
        get {
            return ResourceManager.GetString("Res_DefaultVendorName", resourceCulture);
        }
    }
    
    public static string Res_DefaultVendorName1 {
        get {
            return ResourceManager.GetString("Res_DefaultVendorName1", resourceCulture);
        }
    }
    
    public static string Res_Duration {
        get {
            return ResourceManager.GetString("Res_Duration", resourceCulture);
        }
    }
    
    public static string Res_EmailCheckSmtpServerSettings {
        get {
            return ResourceManager.GetString("Res_EmailCheckSmtpServerSettings", resourceCulture);
        }
    }
    
    public static string Res_EngineVersion {
        get {
            return ResourceManager.GetString("Res_EngineVersion", resourceCulture);
        }
    }
    
    public static string Res_ErrorExecutingQuery {
        get {
            return ResourceManager.GetString("Res_ErrorExecutingQuery", resourceCulture);
        }
    }
    
    public static string Res_ExceededMaxCustomerAccounts {
        get {
            return ResourceManager.GetString("Res_ExceededMaxCustomerAccounts", resourceCulture);
        }
    }
    
    public static string Res_ExpiryDate {
        get {
            return ResourceManager.GetString("Res_ExpiryDate", resourceCulture);
        }
    }
    
    public static string Res_Features {
        get {
            return ResourceManager.GetString("Res_Features", resourceCulture);
        }
    }
    
    public static string Res_LicenseModel {
        get {
            return ResourceManager.GetString("Res_LicenseModel", resourceCulture);
        }
    }
    
    public static string Res_LicenseType {
        get {
            return ResourceManager.GetString("Res_LicenseType", resourceCulture);
        }
    }
    
    public static string Res_MaintenancePlanExpiresOn {
        get {
            return ResourceManager.GetString("Res_MaintenancePlanExpiresOn", resourceCulture);
        }
    }
    
    public static string Res_MustSyncrhonizeProducts {
        get {
            return ResourceManager.GetString("Res_MustSyncrhonizeProducts", resourceCulture);
        }
    }
    
    public static string Res_NoFeaturesSelected {
        get {
            return ResourceManager.GetString("Res_NoFeaturesSelected", resourceCulture);
        }
    }
    
    public static string Res_NoMoreEvalKeys {
        get {
            return ResourceManager.GetString("Res_NoMoreEvalKeys", resourceCulture);
        }
    }
    
    public static string Res_NoMoreEvalKeys1 {
        get {
            return ResourceManager.GetString("Res_NoMoreEvalKeys1", resourceCulture);
        }
    }
    
    public static string Res_NoMorePermKeys {
        get {
            return ResourceManager.GetString("Res_NoMorePermKeys", resourceCulture);
        }
    }
    
    public static string Res_NumFloatingSeats {
        get {
            return ResourceManager.GetString("Res_NumFloatingSeats", resourceCulture);
        }
    }
    
    public static string Res_NumLicensesInDB {
        get {
            return ResourceManager.GetString("Res_NumLicensesInDB", resourceCulture);
        }
    }
    
    public static string Res_NumLicensesInKey {
        get {
            return ResourceManager.GetString("Res_NumLicensesInKey", resourceCulture);
        }
    }
    
    public static string Res_OriginalExpiryDate {
        get {
            return ResourceManager.GetString("Res_OriginalExpiryDate", resourceCulture);
        }
    }
    
    public static string Res_OriginalFeatures {
        get {
            return ResourceManager.GetString("Res_OriginalFeatures", resourceCulture);
        }
    }
    
    public static string Res_Product {
        get {
            return ResourceManager.GetString("Res_Product", resourceCulture);
        }
    }
    
    public static string UserVersion {
        get {
            return ResourceManager.GetString("UserVersion", resourceCulture);
        }
    }
}

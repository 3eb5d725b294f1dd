namespace MelleVio {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MelleVioRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MelleVioRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelleVio.MelleVioRes", typeof(MelleVioRes).Assembly);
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
        
        internal static string Res_DateTampered {
            get {
                return ResourceManager.GetString("Res_DateTampered", resourceCulture);
            }
        }
        
        internal static string Res_DecryptionFailed {
            get {
                return ResourceManager.GetString("Res_DecryptionFailed", resourceCulture);
            }
        }
        
        internal static string Res_DecryptionFormatError {
            get {
                return ResourceManager.GetString("Res_DecryptionFormatError", resourceCulture);
            }
        }
        
        internal static string Res_DemoVersion {
            get {
                return ResourceManager.GetString("Res_DemoVersion", resourceCulture);
            }
        }
        
        internal static string Res_ErrorReleasingKey {
            get {
                return ResourceManager.GetString("Res_ErrorReleasingKey", resourceCulture);
            }
        }
        
        internal static string Res_ErrorValidatingRequest {
            get {
                return ResourceManager.GetString("Res_ErrorValidatingRequest", resourceCulture);
            }
        }
        
        internal static string Res_EvalExpiryDateWarning {
            get {
                return ResourceManager.GetString("Res_EvalExpiryDateWarning", resourceCulture);
            }
        }
        
        internal static string Res_EvalInvalidDate {
            get {
                return ResourceManager.GetString("Res_EvalInvalidDate", resourceCulture);
            }
        }
        
        internal static string Res_EvalWarning {
            get {
                return ResourceManager.GetString("Res_EvalWarning", resourceCulture);
            }
        }
        
        internal static string Res_IntegrityValidationError {
            get {
                return ResourceManager.GetString("Res_IntegrityValidationError", resourceCulture);
            }
        }
        
        internal static string Res_KeysIssued {
            get {
                return ResourceManager.GetString("Res_KeysIssued", resourceCulture);
            }
        }
        
        internal static string Res_LicenseCreateFailed_TypeNotSupported {
            get {
                return ResourceManager.GetString("Res_LicenseCreateFailed_TypeNotSupported", resourceCulture);
            }
        }
        
        internal static string Res_LicenseDateExpired {
            get {
                return ResourceManager.GetString("Res_LicenseDateExpired", resourceCulture);
            }
        }
        
        internal static string Res_LicenseDurationExpired {
            get {
                return ResourceManager.GetString("Res_LicenseDurationExpired", resourceCulture);
            }
        }
        
        internal static string Res_LicenseKeyInvalid {
            get {
                return ResourceManager.GetString("Res_LicenseKeyInvalid", resourceCulture);
            }
        }
        
        internal static string Res_LicenseProductInvalid {
            get {
                return ResourceManager.GetString("Res_LicenseProductInvalid", resourceCulture);
            }
        }
        
        internal static string Res_LicenseTypeNotSupported {
            get {
                return ResourceManager.GetString("Res_LicenseTypeNotSupported", resourceCulture);
            }
        }
        
        internal static string Res_LicenseVersionInvalid {
            get {
                return ResourceManager.GetString("Res_LicenseVersionInvalid", resourceCulture);
            }
        }
        
        internal static string Res_MachineInvalid {
            get {
                return ResourceManager.GetString("Res_MachineInvalid", resourceCulture);
            }
        }
        
        internal static string Res_MissingFile {
            get {
                return ResourceManager.GetString("Res_MissingFile", resourceCulture);
            }
        }
        
        internal static string Res_Module {
            get {
                return ResourceManager.GetString("Res_Module", resourceCulture);
            }
        }
        
        internal static string Res_NeedActivation {
            get {
                return ResourceManager.GetString("Res_NeedActivation", resourceCulture);
            }
        }
        
        internal static string Res_TamperingDetected {
            get {
                return ResourceManager.GetString("Res_TamperingDetected", resourceCulture);
            }
        }
    }
}

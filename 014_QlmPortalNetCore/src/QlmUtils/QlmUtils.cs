namespace QlmUtils {

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal class QlmUtils {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal QlmUtils() {
    }
    
    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QlmUtils.QlmUtils", typeof(QlmUtils).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }
    
    internal static string Confirm_Delete_Template {
        get {
            return ResourceManager.GetString("Confirm_Delete_Template", resourceCulture);
        }
    }
    
    internal static string NoFeaturesSelected {
        get {
            return ResourceManager.GetString("NoFeaturesSelected", resourceCulture);
        }
    }
    
    internal static string Res_AuthCodeEmpty {
        get {
            return ResourceManager.GetString("Res_AuthCodeEmpty", resourceCulture);
        }
    }
    
    internal static string Res_AuthCodeError {
        get {
            return ResourceManager.GetString("Res_AuthCodeError", resourceCulture);
        }
    }
    
    internal static string Res_AuthCodeExpired {
        get {
            return ResourceManager.GetString("Res_AuthCodeExpired", resourceCulture);
        }
    }
    
    internal static string Res_AuthCodeMultiKeyAlreadyActivated {
        get {
            return ResourceManager.GetString("Res_AuthCodeMultiKeyAlreadyActivated", resourceCulture);
        }
    }
    
    internal static string Res_AuthCodeNoActivationKeyFound {
        get {
            return ResourceManager.GetString("Res_AuthCodeNoActivationKeyFound", resourceCulture);
        }
    }
    
    internal static string Res_AuthCodeNoProductFound {
        get {
            return ResourceManager.GetString("Res_AuthCodeNoProductFound", resourceCulture);
        }
    }
    
    internal static string Res_AuthCodeSingleKeyAlreadyActivated {
        get {
            return ResourceManager.GetString("Res_AuthCodeSingleKeyAlreadyActivated", resourceCulture);
        }
    }
    
    internal static string Res_AuthCodeTooManyFailedAttempts {
        get {
            return ResourceManager.GetString("Res_AuthCodeTooManyFailedAttempts", resourceCulture);
        }
    }
    
    internal static string Res_AuthorizationCodeEmailed {
        get {
            return ResourceManager.GetString("Res_AuthorizationCodeEmailed", resourceCulture);
        }
    }
    
    internal static string Res_AuthorizationCodeTexted {
        get {
            return ResourceManager.GetString("Res_AuthorizationCodeTexted", resourceCulture);
        }
    }
    
    internal static string Res_Bad_LicenseDll {
        get {
            return ResourceManager.GetString("Res_Bad_LicenseDll", resourceCulture);
        }
    }
    
    internal static string Res_FailedToSendEmail {
        get {
            return ResourceManager.GetString("Res_FailedToSendEmail", resourceCulture);
        }
    }
    
    internal static string Res_MustSyncrhonizeProducts {
        get {
            return ResourceManager.GetString("Res_MustSyncrhonizeProducts", resourceCulture);
        }
    }
    
    internal static string Res_SMS_MissingConfiguration {
        get {
            return ResourceManager.GetString("Res_SMS_MissingConfiguration", resourceCulture);
        }
    }
    
    internal static string Template_Modified {
        get {
            return ResourceManager.GetString("Template_Modified", resourceCulture);
        }
    }
    
    internal static string Template_Name_Exists {
        get {
            return ResourceManager.GetString("Template_Name_Exists", resourceCulture);
        }
    }
    
    internal static string Template_Rename_Caption {
        get {
            return ResourceManager.GetString("Template_Rename_Caption", resourceCulture);
        }
    }
    
    internal static string Template_Rename_Title {
        get {
            return ResourceManager.GetString("Template_Rename_Title", resourceCulture);
        }
    }
}
}

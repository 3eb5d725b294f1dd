namespace QlmLicenseLib {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QlmLicenseLib.Resources", typeof(Resources).Assembly);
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
        
        internal static string LocalizedText01 {
            get {
                return ResourceManager.GetString("AspError", resourceCulture);
            }
        }
        
        internal static string LocalizedText02 {
            get {
                return ResourceManager.GetString("CountAssignedProducts", resourceCulture);
            }
        }
        
        internal static string LocalizedText03 {
            get {
                return ResourceManager.GetString("CountProduct", resourceCulture);
            }
        }
        
        internal static string LocalizedText04 {
            get {
                return ResourceManager.GetString("CrmError", resourceCulture);
            }
        }
        
        internal static string LocalizedText05 {
            get {
                return ResourceManager.GetString("DataAccessObjectAData", resourceCulture);
            }
        }
        
        internal static string LocalizedText06 {
            get {
                return ResourceManager.GetString("GetAnalysisItem", resourceCulture);
            }
        }
        
        internal static string LocalizedText07 {
            get {
                return ResourceManager.GetString("GetAnalysisItemsList", resourceCulture);
            }
        }
        
        internal static string LocalizedText08 {
            get {
                return ResourceManager.GetString("GetAnalysisValue", resourceCulture);
            }
        }
        
        internal static string LocalizedText09 {
            get {
                return ResourceManager.GetString("GetComputersByActiveProductId", resourceCulture);
            }
        }
        
        internal static string LocalizedText10 {
            get {
                return ResourceManager.GetString("GetComputersByProductId", resourceCulture);
            }
        }
        
        internal static string LocalizedText11 {
            get {
                return ResourceManager.GetString("GetCountedActiveProduct", resourceCulture);
            }
        }
        
        internal static string LocalizedText12 {
            get {
                return ResourceManager.GetString("GetMaintenancePlanRenewalDate", resourceCulture);
            }
        }
        
        internal static string LocalizedText13 {
            get {
                return ResourceManager.GetString("GetProduct", resourceCulture);
            }
        }
        
        internal static string LocalizedText14 {
            get {
                return ResourceManager.GetString("GetProducts", resourceCulture);
            }
        }
        
        internal static string LocalizedText15 {
            get {
                return ResourceManager.GetString("GetProductsByCustomerId", resourceCulture);
            }
        }
        
        internal static string LocalizedText16 {
            get {
                return ResourceManager.GetString("GetProductsByOrganizationId", resourceCulture);
            }
        }
        
        internal static string LocalizedText17 {
            get {
                return ResourceManager.GetString("NoCustomerIdError", resourceCulture);
            }
        }
        
        internal static string LocalizedText18 {
            get {
                return ResourceManager.GetString("NoOrganizationIdError", resourceCulture);
            }
        }
        
        internal static string LocalizedText19 {
            get {
                return ResourceManager.GetString("NoProductIdError", resourceCulture);
            }
        }
        
        internal static string LocalizedText20 {
            get {
                return ResourceManager.GetString("PasswordLoginAuthenticationNotEnabled", resourceCulture);
            }
        }
        
        internal static string LocalizedText21 {
            get {
                return ResourceManager.GetString("SessionError", resourceCulture);
            }
        }
        
        internal static string LocalizedText22 {
            get {
                return ResourceManager.GetString("OracleAccessDeniedError", resourceCulture);
            }
        }
        
        internal static string LocalizedText23 {
            get {
                return ResourceManager.GetString("GetOrganizationsByCustomerID", resourceCulture);
            }
        }
        
        internal static string LocalizedText24 {
            get {
                return ResourceManager.GetString("CrmUicAdminPasswordError", resourceCulture);
            }
        }
        
        internal static string LocalizedText25 {
            get {
                return ResourceManager.GetString("CrmUicAdminUserNameError", resourceCulture);
            }
        }
        
        internal static string LocalizedText26 {
            get {
                return ResourceManager.GetString("CrmUicAdminError", resourceCulture);
            }
        }
        
        internal static string LocalizedText27 {
            get {
                return ResourceManager.GetString("CrmUicAdminUnknownException", resourceCulture);
            }
        }
        
        internal static string LocalizedText28 {
            get {
                return ResourceManager.GetString("QlmAspAccessDeniedError", resourceCulture);
            }
        }
        
        internal static string LocalizedText29 {
            get {
                return ResourceManager.GetString("QlmAspNameInvalidError", resourceCulture);
            }
        }
        
        internal static string LocalizedText30 {
            get {
                return ResourceManager.GetString("QlmAspPasswordInvalidError", resourceCulture);
            }
        }
        
        internal static string LocalizedText31 {
            get {
                return ResourceManager.GetString("QlmAspRoleNotAssignError", resourceCulture);
            }
        }
        
        internal static string LocalizedText32 {
            get {
                return ResourceManager.GetString("QlmAspUserError", resourceCulture);
            }
        }
        
        internal static string LocalizedText33 {
            get {
                return ResourceManager.GetString("RoydEnterpirseArchiveNotFnd", resourceCulture);
            }
        }
        
        internal static string LocalizedText34 {
            get {
                return ResourceManager.GetString("EmailTemplateError", resourceCulture);
            }
        }
        
        internal static string LocalizedText35 {
            get {
                return ResourceManager.GetString("SmtpServerNotResponse", resourceCulture);
            }
        }
        
        internal static string LocalizedText36 {
            get {
                return ResourceManager.GetString("SmtpSettingError", resourceCulture);
            }
        }
        
        internal static string LocalizedText37 {
            get {
                return ResourceManager.GetString("SendMailFailError", resourceCulture);
            }
        }
        
        internal static string LocalizedText38 {
            get {
                return ResourceManager.GetString("CannotConnectToAuthDb", resourceCulture);
            }
        }
        
        internal static string LocalizedText39 {
            get {
                return ResourceManager.GetString("CannotConnectToServer", resourceCulture);
            }
        }
        
        internal static string LocalizedText40 {
            get {
                return ResourceManager.GetString("ExpirationDateTimeNotValid", resourceCulture);
            }
        }
        
        internal static string LocalizedText41 {
            get {
                return ResourceManager.GetString("FileNotFoundError", resourceCulture);
            }
        }
        
        internal static string LocalizedText42 {
            get {
                return ResourceManager.GetString("TimeSyncError", resourceCulture);
            }
        }
        
        internal static string LocalizedText43 {
            get {
                return ResourceManager.GetString("AddProductError", resourceCulture);
            }
        }
        
        internal static string LocalizedText44 {
            get {
                return ResourceManager.GetString("AddPOError", resourceCulture);
            }
        }
        
        internal static string LocalizedText45 {
            get {
                return ResourceManager.GetString("AddReleaseNotifyError", resourceCulture);
            }
        }
        
        internal static string LocalizedText46 {
            get {
                return ResourceManager.GetString("MaxInstallsMustBeGreaterThanZero", resourceCulture);
            }
        }
        
        internal static string LocalizedText47 {
            get {
                return ResourceManager.GetString("ProductIdInvalidError", resourceCulture);
            }
        }
        
        internal static string LocalizedText48 {
            get {
                return ResourceManager.GetString("ProductNameInvalidError", resourceCulture);
            }
        }
        
        internal static string LocalizedText49 {
            get {
                return ResourceManager.GetString("OrganizationInvalidError", resourceCulture);
            }
        }
        
        internal static string LocalizedText50 {
            get {
                return ResourceManager.GetString("CustomerInvalidError", resourceCulture);
            }
        }
        
        internal static string LocalizedText51 {
            get {
                return ResourceManager.GetString("GetAssignedAnalysisListError", resourceCulture);
            }
        }
        
        internal static string LocalizedText52 {
            get {
                return ResourceManager.GetString("RemoveAssignedAnalysisError", resourceCulture);
            }
        }
        
        internal static string LocalizedText53 {
            get {
                return ResourceManager.GetString("DbConnectionFaileError", resourceCulture);
            }
        }
        
        internal static string LocalizedText54 {
            get {
                return ResourceManager.GetString("GetDefaultIdOnSqlError", resourceCulture);
            }
        }
        
        internal static string LocalizedText55 {
            get {
                return ResourceManager.GetString("GetCustomerInfoOnADError", resourceCulture);
            }
        }
        
        internal static string LocalizedText56 {
            get {
                return ResourceManager.GetString("AddAssignedAnalysisError", resourceCulture);
            }
        }
        
        internal static string LocalizedText57 {
            get {
                return ResourceManager.GetString("UpdateAssignedAnalysisError", resourceCulture);
            }
        }
        
        internal static string LocalizedText58 {
            get {
                return ResourceManager.GetString("AnalysisItemIdInvalid", resourceCulture);
            }
        }
        
        internal static string LocalizedText59 {
            get {
                return ResourceManager.GetString("OrganizationIdInvalid", resourceCulture);
            }
        }
        
        internal static string LocalizedText60 {
            get {
                return ResourceManager.GetString("GetAnalyticsInstallsSchemaError", resourceCulture);
            }
        }
        
        internal static string LocalizedText61 {
            get {
                return ResourceManager.GetString("AnalyticsVersionInvalidError", resourceCulture);
            }
        }
        
        internal static string LocalizedText62 {
            get {
                return ResourceManager.GetString("GetAnalyticsInstallsError", resourceCulture);
            }
        }
        
        internal static string LocalizedText63 {
            get {
                return ResourceManager.GetString("PurchaseOrderIDError", resourceCulture);
            }
        }
        
        internal static string LocalizedText64 {
            get {
                return ResourceManager.GetString("DataAccessObjectGetMaintenancePlanRenewalDateError", resourceCulture);
            }
        }
        
        internal static string LocalizedText65 {
            get {
                return ResourceManager.GetString("NoRetrieveProductIDForPO", resourceCulture);
            }
        }
        
        internal static string LocalizedText66 {
            get {
                return ResourceManager.GetString("DbNoRecordFound", resourceCulture);
            }
        }
        
        internal static string LocalizedText67 {
            get {
                return ResourceManager.GetString("SoftwarePackageStatusCodeIsNotOk", resourceCulture);
            }
        }
        
        internal static string LocalizedText68 {
            get {
                return ResourceManager.GetString("MultipleProductsBuildError", resourceCulture);
            }
        }
        
        internal static string LocalizedText69 {
            get {
                return ResourceManager.GetString("SoftwarePackageRequestedBuildIsInvalid", resourceCulture);
            }
        }
        
        internal static string LocalizedText70 {
            get {
                return ResourceManager.GetString("UpdaterSoftwarePackageResponseIsNull", resourceCulture);
            }
        }
        
        internal static string LocalizedText71 {
            get {
                return ResourceManager.GetString("UpdaterSoftwarePackageResponseStatusCodeNotOk", resourceCulture);
            }
        }
        
        internal static string LocalizedText72 {
            get {
                return ResourceManager.GetString("CannotGetTempPath", resourceCulture);
            }
        }
        
        internal static string LocalizedText73 {
            get {
                return ResourceManager.GetString("DataAccessObjectGetMaintenancePlanRenewalDate", resourceCulture);
            }
        }
        
        internal static string LocalizedText74 {
            get {
                return ResourceManager.GetString("GetProductsError", resourceCulture);
            }
        }
        
        internal static string LocalizedText75 {
            get {
                return ResourceManager.GetString("NoOrganizationInfo", resourceCulture);
            }
        }
        
        internal static string LocalizedText76 {
            get {
                return ResourceManager.GetString("MismatchInstallsArray", resourceCulture);
            }
        }
        
        internal static string LocalizedText77 {
            get {
                return ResourceManager.GetString("SolutionUserTransactionUploadError", resourceCulture);
            }
        }
        
        internal static string LocalizedText78 {
            get {
                return ResourceManager.GetString("WebServiceHasNotBeenCreatedToTest", resourceCulture);
            }
        }
        
        internal static string LocalizedText79 {
            get {
                return ResourceManager.GetString("TestOccurredOnAQlmProduct", resourceCulture);
            }
        }
        
        internal static string LocalizedText80 {
            get {
                return ResourceManager.GetString("SecureChannelFailureException", resourceCulture);
            }
        }
        
        internal static string LocalizedText81 {
            get {
                return ResourceManager.GetString("TimeSyncIsRequired", resourceCulture);
            }
        }
        
        internal static string LocalizedText82 {
            get {
                return ResourceManager.GetString("OfflineTimeExceededTheValueSetByClientValidationSettings", resourceCulture);
            }
        }
        
        internal static string LocalizedText83 {
            get {
                return ResourceManager.GetString("ProcessLaunchCheckError", resourceCulture);
            }
        }
        
        internal static string LocalizedText84 {
            get {
                return ResourceManager.GetString("MaintenancePlanAlreadyExists", resourceCulture);
            }
        }
        
        internal static string LocalizedText85 {
            get {
                return ResourceManager.GetString("MaintenancePlanRenewalIdInvalid", resourceCulture);
            }
        }
        
        internal static string LocalizedText86 {
            get {
                return ResourceManager.GetString("FileAccessDatabaseError", resourceCulture);
            }
        }
    }
}

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace QlmServerUtils
{
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    public class QlmServerUtilsResources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal QlmServerUtilsResources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (QlmServerUtilsResources.resourceMan == null)
                {
                    QlmServerUtilsResources.resourceMan = new ResourceManager("QlmServerUtils.QlmServerUtilsResources", typeof(QlmServerUtilsResources).Assembly);
                }
                return QlmServerUtilsResources.resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get
            {
                return QlmServerUtilsResources.resourceCulture;
            }
            set
            {
                QlmServerUtilsResources.resourceCulture = value;
            }
        }

        public static string DuplicateUserName
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Duplicate_User_Name", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string EvaluationMessageDuration
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("EvaluationMessage_Duration", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string EvaluationMessageSpecificDate
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("EvaluationMessage_SpecificDate", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string IllegalLicenseWarning_ReleasedLicenseInUse
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("IllegalLicenseWarning_ReleasedLicenseInUse", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string IllegalLicenseWarningExeededSeats
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("IllegalLicenseWarning_ExeededSeats", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string IllegalLicenseWarningNotRegistered
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("IllegalLicenseWarning_NotRegistered", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string LatestVersion
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Latest_Version", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string LicenseComputerKeyMismatch
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("License_ComputerKeyMismatch", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string LicenseNotFound
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("License_NotFound", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string LicenseNotRegistered
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("License_NotRegistered", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string LicenseRevoked
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("License_Revoked", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string LicenseViolation
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("License_Violation", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string LicenseViolationPlural
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("License_Violation_Plural", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string MissingArguments
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Missing_Arguments", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string MultipleLicenseValid
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("MultipleLicense_Valid", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string OneLicenseValid
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("OneLicense_Valid", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string ProductNotFound
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Product_NotFound", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_ActivationKeyExpired
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_ActivationKeyExpired", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_AvailableLicenses
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_AvailableLicenses", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_Bad_LicenseDll
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_Bad_LicenseDll", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_CurrentExpiryDate
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_CurrentExpiryDate", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_DefaultAffiliateName
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_DefaultAffiliateName", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_DefaultVendorName
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_DefaultVendorName", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_DefaultVendorName1
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_DefaultVendorName1", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_Duration
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_Duration", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_EmailCheckSmtpServerSettings
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_EmailCheckSmtpServerSettings", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_EngineVersion
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_EngineVersion", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_ErrorExecutingQuery
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_ErrorExecutingQuery", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_ExceededMaxCustomerAccounts
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_ExceededMaxCustomerAccounts", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_ExpiryDate
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_ExpiryDate", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_Features
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_Features", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_LicenseModel
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_License_Model", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_LicenseType
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_LicenseType", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_MaintenancePlanExpiresOn
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_MaintenancePlanExpiresOn", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_MustSyncrhonizeProducts
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_MustSyncrhonizeProducts", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_NoFeaturesSelected
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_NoFeaturesSelected", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_NoMoreEvalKeys
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_NoMoreEvalKeys", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_NoMoreEvalKeys1
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_NoMoreEvalKeys1", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_NoMorePermKeys
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_NoMorePermKeys", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_NumFloatingSeats
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_NumFloatingSeats", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_NumLicensesInDB
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_NumLicensesInDB", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_NumLicensesInKey
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_NumLicensesInKey", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_OriginalExpiryDate
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_OriginalExpiryDate", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_OriginalFeatures
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_OriginalFeatures", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string Res_Product
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("Res_Product", QlmServerUtilsResources.resourceCulture);
            }
        }

        public static string UserVersion
        {
            get
            {
                return QlmServerUtilsResources.ResourceManager.GetString("User_Version", QlmServerUtilsResources.resourceCulture);
            }
        }
    }
}

namespace QlmLicenseLib
{
    using System.Reflection;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager Manager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QlmLicenseLib.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        internal static string ErrorAccessDeniedPath
        {
            get
            {
                return Manager.GetString("Error_AccessDenied_Path", resourceCulture);
            }
        }

        internal static string ErrorAlreadyExists
        {
            get
            {
                return Manager.GetString("Error_AlreadyExists", resourceCulture);
            }
        }

        internal static string ErrorDirectoryNotFound
        {
            get
            {
                return Manager.GetString("Error_DirectoryNotFound", resourceCulture);
            }
        }

        internal static string ErrorDriveNotFound
        {
            get
            {
                return Manager.GetString("Error_DriveNotFound", resourceCulture);
            }
        }

        internal static string ErrorFileAlreadyExists
        {
            get
            {
                return Manager.GetString("Error_FileAlreadyExists", resourceCulture);
            }
        }

        internal static string ErrorInvalidFileChars
        {
            get
            {
                return Manager.GetString("Error_InvalidFileChars", resourceCulture);
            }
        }

        internal static string ErrorInvalidMode
        {
            get
            {
                return Manager.GetString("Error_InvalidMode", resourceCulture);
            }
        }

        internal static string ErrorNonFile
        {
            get
            {
                return Manager.GetString("Error_NonFile", resourceCulture);
            }
        }

        internal static string ErrorSharingViolation
        {
            get
            {
                return Manager.GetString("Error_SharingViolation", resourceCulture);
            }
        }

        internal static string ErrorStreamExists
        {
            get
            {
                return Manager.GetString("Error_StreamExists", resourceCulture);
            }
        }

        internal static string ErrorStreamNotFound
        {
            get
            {
                return Manager.GetString("Error_StreamNotFound", resourceCulture);
            }
        }

        internal static string ErrorUnknownError
        {
            get
            {
                return Manager.GetString("Error_UnknownError", resourceCulture);
            }
        }

        internal static string ResCbflConnectionToServerFailed
        {
            get
            {
                return Manager.GetString("Res_CBFL_ConnectionToServerFailed", resourceCulture);
            }
        }

        internal static string ResCbflDateTampering
        {
            get
            {
                return Manager.GetString("Res_CBFL_DateTampering", resourceCulture);
            }
        }

        internal static string ResCbflGetLicenseInfoFailed
        {
            get
            {
                return Manager.GetString("Res_CBFL_GetLicenseInfoFailed", resourceCulture);
            }
        }

        internal static string ResCbflLicenseObjectNotInitialized
        {
            get
            {
                return Manager.GetString("Res_CBFL_LicenseObject_NotInitialized", resourceCulture);
            }
        }

        internal static string ResCbflNoMoreLicenses
        {
            get
            {
                return Manager.GetString("Res_CBFL_NoMoreLicenses", resourceCulture);
            }
        }

        internal static string ResCbflOfflinePeriodExceeded
        {
            get
            {
                return Manager.GetString("Res_CBFL_OfflinePeriodExceeded", resourceCulture);
            }
        }

        internal static string ResDateTampered
        {
            get
            {
                return Manager.GetString("Res_DateTampered", resourceCulture);
            }
        }

        internal static string ResDecryptionFailed
        {
            get
            {
                return Manager.GetString("Res_DecryptionFailed", resourceCulture);
            }
        }

        internal static string ResDecryptionFormatError
        {
            get
            {
                return Manager.GetString("Res_DecryptionFormatError", resourceCulture);
            }
        }

        internal static string ResDemoVersion
        {
            get
            {
                return Manager.GetString("Res_DemoVersion", resourceCulture);
            }
        }

        internal static string ResErrorGettingLoggedInUser
        {
            get
            {
                return Manager.GetString("Res_ErrorGettingLoggedInUser", resourceCulture);
            }
        }

        internal static string ResErrorReleasingKey
        {
            get
            {
                return Manager.GetString("Res_ErrorReleasingKey", resourceCulture);
            }
        }

        internal static string ResErrorValidatingRequest
        {
            get
            {
                return Manager.GetString("Res_ErrorValidatingRequest", resourceCulture);
            }
        }

        internal static string ResEvalInvalidDate
        {
            get
            {
                return Manager.GetString("Res_EvalInvalidDate", resourceCulture);
            }
        }

        internal static string ResEvalWarning
        {
            get
            {
                return Manager.GetString("Res_EvalWarning", resourceCulture);
            }
        }

        internal static string ResExceededMaxDaysOffline
        {
            get
            {
                return Manager.GetString("Res_ExceededMaxDaysOffline", resourceCulture);
            }
        }

        internal static string ResExceptionContactingLicenseServer
        {
            get
            {
                return Manager.GetString("Res_ExceptionContactingLicenseServer", resourceCulture);
            }
        }

        internal static string ResFailedToContactWs
        {
            get
            {
                return Manager.GetString("Res_FailedToContactWS", resourceCulture);
            }
        }

        internal static string ResFailedToCreateLicenseObject
        {
            get
            {
                return Manager.GetString("Res_FailedToCreateLicenseObject", resourceCulture);
            }
        }

        internal static string ResFileDoesNotExist
        {
            get
            {
                return Manager.GetString("Res_FileDoesNotExist", resourceCulture);
            }
        }

        internal static string ResFloatingCannotRetrieveInfo
        {
            get
            {
                return Manager.GetString("Res_Floating_CannotRetrieveInfo", resourceCulture);
            }
        }

        internal static string ResFloatingCouldNotLock
        {
            get
            {
                return Manager.GetString("Res_Floating_CouldNotLock", resourceCulture);
            }
        }

        internal static string ResFloatingDbLocationDoesNotMatch
        {
            get
            {
                return Manager.GetString("Res_Floating_DbLocationDoesNotMatch", resourceCulture);
            }
        }

        internal static string ResFloatingDbPathEmpty
        {
            get
            {
                return Manager.GetString("Res_Floating_DbPath_Empty", resourceCulture);
            }
        }

        internal static string ResFloatingDbPathNotFound
        {
            get
            {
                return Manager.GetString("Res_Floating_DbPath_NotFound", resourceCulture);
            }
        }

        internal static string ResFloatingDidNotReleaseBecauseOffline
        {
            get
            {
                return Manager.GetString("Res_Floating_DidNotReleaseBecauseOffline", resourceCulture);
            }
        }

        internal static string ResFloatingErrorLoadingXml
        {
            get
            {
                return Manager.GetString("Res_Floating_ErrorLoadingXml", resourceCulture);
            }
        }

        internal static string ResFloatingErrorReadingXml
        {
            get
            {
                return Manager.GetString("Res_Floating_ErrorReadingXml", resourceCulture);
            }
        }

        internal static string ResFloatingErrorStoringDbLocation
        {
            get
            {
                return Manager.GetString("Res_Floating_ErrorStoringDbLocation", resourceCulture);
            }
        }

        internal static string ResFloatingFailedToConnectToDb
        {
            get
            {
                return Manager.GetString("Res_Floating_FailedToConnectToDB", resourceCulture);
            }
        }

        internal static string ResFloatingFailedToReleaseLicense
        {
            get
            {
                return Manager.GetString("Res_Floating_FailedToReleaseLicense", resourceCulture);
            }
        }

        internal static string ResFloatingFailedToReleaseLicenseError
        {
            get
            {
                return Manager.GetString("Res_Floating_FailedToReleaseLicenseError", resourceCulture);
            }
        }

        internal static string ResFloatingFileIsNotRightType
        {
            get
            {
                return Manager.GetString("Res_Floating_FileIsNotRightType", resourceCulture);
            }
        }

        internal static string ResFloatingFileIsNotWritable
        {
            get
            {
                return Manager.GetString("Res_Floating_FileIsNotWritable", resourceCulture);
            }
        }

        internal static string ResFloatingLicenseActivated
        {
            get
            {
                return Manager.GetString("Res_Floating_LicenseActivated", resourceCulture);
            }
        }

        internal static string ResFloatingLicenseAlreadyActivated
        {
            get
            {
                return Manager.GetString("Res_Floating_LicenseAlreadyActivated", resourceCulture);
            }
        }

        internal static string ResFloatingLicenseDbAlreadyRegistered
        {
            get
            {
                return Manager.GetString("Res_Floating_LicenseDbAlreadyRegistered", resourceCulture);
            }
        }

        internal static string ResFloatingLicenseNotActivated
        {
            get
            {
                return Manager.GetString("Res_Floating_LicenseNotActivated", resourceCulture);
            }
        }

        internal static string ResFloatingLicenseReleased
        {
            get
            {
                return Manager.GetString("Res_Floating_LicenseReleased", resourceCulture);
            }
        }

        internal static string ResFloatingNoLicenseRegistered
        {
            get
            {
                return Manager.GetString("Res_Floating_NoLicenseRegistered", resourceCulture);
            }
        }

        internal static string ResFloatingNoMoreLicenses
        {
            get
            {
                return Manager.GetString("Res_Floating_NoMoreLicenses", resourceCulture);
            }
        }

        internal static string ResFloatingOfflineLicenseExpired
        {
            get
            {
                return Manager.GetString("Res_Floating_OfflineLicense_Expired", resourceCulture);
            }
        }

        internal static string ResFloatingOfflineLicenseOk
        {
            get
            {
                return Manager.GetString("Res_Floating_OfflineLicense_Ok", resourceCulture);
            }
        }

        internal static string ResFloatingNotPublishedToServer
        {
            get
            {
                return Manager.GetString("Res_FloatingNotPublishedToServer", resourceCulture);
            }
        }

        internal static string ResIntegrityValidationError
        {
            get
            {
                return Manager.GetString("Res_IntegrityValidationError", resourceCulture);
            }
        }

        internal static string ResInvalidSignature
        {
            get
            {
                return Manager.GetString("Res_InvalidSignature", resourceCulture);
            }
        }

        internal static string ResKeyActivated
        {
            get
            {
                return Manager.GetString("Res_KeyActivated", resourceCulture);
            }
        }

        internal static string ResKeyActivatedForUser
        {
            get
            {
                return Manager.GetString("Res_KeyActivatedForUser", resourceCulture);
            }
        }

        internal static string ResKeysIssued
        {
            get
            {
                return Manager.GetString("Res_KeysIssued", resourceCulture);
            }
        }

        internal static string ResLicenseDateExpired
        {
            get
            {
                return Manager.GetString("Res_LicenseDateExpired", resourceCulture);
            }
        }

        internal static string ResLicenseDurationExpired
        {
            get
            {
                return Manager.GetString("Res_LicenseDurationExpired", resourceCulture);
            }
        }

        internal static string ResLicenseFileActivationKeyMismatch
        {
            get
            {
                return Manager.GetString("Res_LicenseFile_ActivationKeyMismatch", resourceCulture);
            }
        }

        internal static string ResLicenseFileComputerKeyMismatch
        {
            get
            {
                return Manager.GetString("Res_LicenseFile_ComputerKeyMismatch", resourceCulture);
            }
        }

        internal static string ResLicenseFileEmpty
        {
            get
            {
                return Manager.GetString("Res_LicenseFile_Empty", resourceCulture);
            }
        }

        internal static string ResLicenseKeyEmpty
        {
            get
            {
                return Manager.GetString("Res_LicenseKeyEmpty", resourceCulture);
            }
        }

        internal static string ResLicenseKeyExceededAllowedInstances
        {
            get
            {
                return Manager.GetString("Res_LicenseKeyExceededAllowedInstances", resourceCulture);
            }
        }

        internal static string ResLicenseKeyInvalid
        {
            get
            {
                return Manager.GetString("Res_LicenseKeyInvalid", resourceCulture);
            }
        }

        internal static string ResLicenseProductInvalid
        {
            get
            {
                return Manager.GetString("Res_LicenseProductInvalid", resourceCulture);
            }
        }

        internal static string ResLicenseVersionInvalid
        {
            get
            {
                return Manager.GetString("Res_LicenseVersionInvalid", resourceCulture);
            }
        }

        internal static string ResMachineInvalid
        {
            get
            {
                return Manager.GetString("Res_MachineInvalid", resourceCulture);
            }
        }

        internal static string ResMissingFile
        {
            get
            {
                return Manager.GetString("Res_MissingFile", resourceCulture);
            }
        }

        internal static string ResNeedActivation
        {
            get
            {
                return Manager.GetString("Res_NeedActivation", resourceCulture);
            }
        }

        internal static string ResNoActivationKey
        {
            get
            {
                return Manager.GetString("Res_NoActivationKey", resourceCulture);
            }
        }

        internal static string ResNoComputerId
        {
            get
            {
                return Manager.GetString("Res_NoComputerID", resourceCulture);
            }
        }

        internal static string ResNoProductProperties
        {
            get
            {
                return Manager.GetString("Res_NoProductProperties", resourceCulture);
            }
        }

        internal static string ResProductPropertyEnforceError
        {
            get
            {
                return Manager.GetString("Res_ProductPropertyEnforceError", resourceCulture);
            }
        }

        internal static string ResTamperingDetected
        {
            get
            {
                return Manager.GetString("Res_TamperingDetected", resourceCulture);
            }
        }

        internal static string ResTimeNotInSync
        {
            get
            {
                return Manager.GetString("Res_TimeNotInSync", resourceCulture);
            }
        }

        internal static string ResValidateOnServerActivationKeyRevoked
        {
            get
            {
                return Manager.GetString("Res_ValidateOnServer_ActivationKeyRevoked", resourceCulture);
            }
        }

        internal static string ResValidateOnServerNoActivationKey
        {
            get
            {
                return Manager.GetString("Res_ValidateOnServer_NoActivationKey", resourceCulture);
            }
        }

        internal static string ResValidateOnServerNoLicenseServerUrl
        {
            get
            {
                return Manager.GetString("Res_ValidateOnServer_NoLicenseServerUrl", resourceCulture);
            }
        }

        internal static string ResValidateOnServerPingFailed
        {
            get
            {
                return Manager.GetString("Res_ValidateOnServer_PingFailed", resourceCulture);
            }
        }

        internal static string ResValidateOnServerSuccess
        {
            get
            {
                return Manager.GetString("Res_ValidateOnServer_Success", resourceCulture);
            }
        }

        internal static string ResValidateOnServerTimeNotInSync
        {
            get
            {
                return Manager.GetString("Res_ValidateOnServer_TimeNotInSync", resourceCulture);
            }
        }
    }
}

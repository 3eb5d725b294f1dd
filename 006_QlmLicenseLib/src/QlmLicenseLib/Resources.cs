/*
 * Exposes the library's localized message texts as static string properties, all served by one
 * lazily created ResourceManager. Every getter passes a fixed resource key and the shared culture
 * field to GetString, so each lookup goes through ResourceManagerInstance and uses whatever
 * Culture was last assigned. The manager is built on first use and then reused for every later
 * read. Property names are shortened forms of the keys: they drop the "Res_" prefix and
 * underscores, and sometimes change letter case. Only the key literal decides which entry is
 * found, so renaming a property is harmless but changing a literal is not.
 */
namespace QlmLicenseLib
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal partial class Resources
    {
        /// <summary>
        /// Cached manager shared by every property. It is null until ResourceManagerInstance is
        /// first read, and after that it is kept for as long as the type stays loaded.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// Culture passed to every GetString call. While it is null, ResourceManager resolves
        /// against the calling thread's CultureInfo.CurrentUICulture at lookup time. The field is
        /// static, so assigning it switches the language for all callers and threads at once, not
        /// just the caller that set it.
        /// </summary>
        private static CultureInfo resourceCulture;
        /// <summary>
        /// All state and members are static, so creating an instance gives access to nothing extra.
        /// </summary>
        internal Resources()
        {
        }

        /// <summary>
        /// Builds the manager on first read for the base name "QlmLicenseLib.Resources" in the
        /// assembly that contains this type. That base name must equal the embedded .resources
        /// manifest name. If it does not, this getter still succeeds, and the first GetString call
        /// throws MissingManifestResourceException instead.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManagerInstance
        {
            get
            {
                // There is no lock here. Two threads reading this at the same moment may each
                // build a manager, and the last assignment is kept. Both use the same base name
                // and assembly, so either one returns the same texts.
                if (ReferenceEquals(resourceMan, null))
                {
                    // The constructor only records the base name and the assembly. Resource sets
                    // are located and loaded lazily, per culture, on the first lookup that needs
                    // them.
                    ResourceManager manager = new ResourceManager("QlmLicenseLib.Resources", typeof(Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// A new value takes effect on the next property read. Strings that callers already fetched
        /// keep the language they were read in.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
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

        /// <summary>
        /// Each getter does a fresh lookup and caches nothing itself. ResourceManager tries the
        /// requested culture, then its parent cultures, then the neutral resources. If none of them
        /// has the key, GetString returns null, so code that formats or displays these messages can
        /// receive null for an absent entry.
        /// </summary>
        internal static string ErrorAccessDeniedPath
        {
            get
            {
                // The key keeps its underscores ("Error_AccessDenied_Path") while the property
                // name drops them. Lookups are case-sensitive by default, so the literal has to
                // match the resource entry character for character.
                return ResourceManagerInstance.GetString("Error_AccessDenied_Path", resourceCulture);
            }
        }

        /// <summary>
        /// ErrorAlreadyExists and ErrorFileAlreadyExists, further down, read two separate keys, so
        /// their texts can differ.
        /// </summary>
        internal static string ErrorAlreadyExists
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_AlreadyExists", resourceCulture);
            }
        }

        internal static string ErrorDirectoryNotFound
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_DirectoryNotFound", resourceCulture);
            }
        }

        internal static string ErrorDriveNotFound
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_DriveNotFound", resourceCulture);
            }
        }

        internal static string ErrorFileAlreadyExists
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_FileAlreadyExists", resourceCulture);
            }
        }

        internal static string ErrorInvalidFileChars
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_InvalidFileChars", resourceCulture);
            }
        }

        /// <summary>
        /// This property and the neighbouring Error_* properties follow the same pattern: the key
        /// equals the property name with an underscore after "Error".
        /// </summary>
        internal static string ErrorInvalidMode
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_InvalidMode", resourceCulture);
            }
        }

        internal static string ErrorNonFile
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_NonFile", resourceCulture);
            }
        }

        internal static string ErrorSharingViolation
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_SharingViolation", resourceCulture);
            }
        }

        /// <summary>
        /// ErrorStreamExists and ErrorStreamNotFound read different keys that share the
        /// "Error_Stream" prefix.
        /// </summary>
        internal static string ErrorStreamExists
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_StreamExists", resourceCulture);
            }
        }

        internal static string ErrorStreamNotFound
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_StreamNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// This is the last of the "Error_" keys. From the next property on, keys start with
        /// "Res_", a prefix the property names leave out.
        /// </summary>
        internal static string ErrorUnknownError
        {
            get
            {
                return ResourceManagerInstance.GetString("Error_UnknownError", resourceCulture);
            }
        }

        /// <summary>
        /// Properties that begin with "Cbl" map to keys that begin with "Res_CBFL_". The rest of
        /// the key follows the property name, for example "Res_CBFL_ConnectionToServerFailed".
        /// </summary>
        internal static string CblConnectionToServerFailed
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_CBFL_ConnectionToServerFailed", resourceCulture);
            }
        }

        internal static string CblDateTampering
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_CBFL_DateTampering", resourceCulture);
            }
        }

        internal static string CblGetLicenseInfoFailed
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_CBFL_GetLicenseInfoFailed", resourceCulture);
            }
        }

        /// <summary>
        /// The key has an extra underscore ("LicenseObject_NotInitialized") that the property name
        /// does not show, so the property name is not a reliable guide to the exact key.
        /// </summary>
        internal static string CblLicenseObjectNotInitialized
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_CBFL_LicenseObject_NotInitialized", resourceCulture);
            }
        }

        /// <summary>
        /// CblNoMoreLicenses and FloatingNoMoreLicenses read the keys "Res_CBFL_NoMoreLicenses" and
        /// "Res_Floating_NoMoreLicenses". Changing the text of one does not affect the other.
        /// </summary>
        internal static string CblNoMoreLicenses
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_CBFL_NoMoreLicenses", resourceCulture);
            }
        }

        /// <summary>
        /// CblOfflinePeriodExceeded and ExceededMaxDaysOffline are also backed by different keys.
        /// </summary>
        internal static string CblOfflinePeriodExceeded
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_CBFL_OfflinePeriodExceeded", resourceCulture);
            }
        }

        /// <summary>
        /// DateTampered reads "Res_DateTampered", while CblDateTampering reads
        /// "Res_CBFL_DateTampering". These are two separate entries.
        /// </summary>
        internal static string DateTampered
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_DateTampered", resourceCulture);
            }
        }

        /// <summary>
        /// DecryptionFailed and DecryptionFormatError come from two distinct keys, each with its
        /// own text.
        /// </summary>
        internal static string DecryptionFailed
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_DecryptionFailed", resourceCulture);
            }
        }

        internal static string DecryptionFormatError
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_DecryptionFormatError", resourceCulture);
            }
        }

        internal static string DemoVersion
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_DemoVersion", resourceCulture);
            }
        }

        /// <summary>
        /// From here, properties without a group prefix map directly to "Res_" plus the property
        /// name, for example "Res_ErrorGettingLoggedInUser".
        /// </summary>
        internal static string ErrorGettingLoggedInUser
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ErrorGettingLoggedInUser", resourceCulture);
            }
        }

        internal static string ErrorReleasingKey
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ErrorReleasingKey", resourceCulture);
            }
        }

        internal static string ErrorValidatingRequest
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ErrorValidatingRequest", resourceCulture);
            }
        }

        /// <summary>
        /// EvalInvalidDate and EvalWarning read separate "Res_Eval" keys.
        /// </summary>
        internal static string EvalInvalidDate
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_EvalInvalidDate", resourceCulture);
            }
        }

        internal static string EvalWarning
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_EvalWarning", resourceCulture);
            }
        }

        internal static string ExceededMaxDaysOffline
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ExceededMaxDaysOffline", resourceCulture);
            }
        }

        /// <summary>
        /// ExceptionContactingLicenseServer and FailedToContactWs read unrelated keys, even though
        /// their names are similar.
        /// </summary>
        internal static string ExceptionContactingLicenseServer
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ExceptionContactingLicenseServer", resourceCulture);
            }
        }

        internal static string FailedToContactWs
        {
            get
            {
                // The key ends in upper-case "WS" while the property ends in "Ws". Because the
                // lookup is case-sensitive, the key spelling, not the property spelling, must
                // appear in the resource file.
                return ResourceManagerInstance.GetString("Res_FailedToContactWS", resourceCulture);
            }
        }

        internal static string FailedToCreateLicenseObject
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_FailedToCreateLicenseObject", resourceCulture);
            }
        }

        internal static string FileDoesNotExist
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_FileDoesNotExist", resourceCulture);
            }
        }

        /// <summary>
        /// Properties that begin with "Floating" map to keys that begin with "Res_Floating_". For
        /// example, FloatingCannotRetrieveInfo maps to "Res_Floating_CannotRetrieveInfo".
        /// </summary>
        internal static string FloatingCannotRetrieveInfo
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_CannotRetrieveInfo", resourceCulture);
            }
        }

        internal static string FloatingCouldNotLock
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_CouldNotLock", resourceCulture);
            }
        }

        internal static string FloatingDbLocationDoesNotMatch
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_DbLocationDoesNotMatch", resourceCulture);
            }
        }

        /// <summary>
        /// The key keeps an inner underscore, "DbPath_Empty". The next property does the same with
        /// "DbPath_NotFound".
        /// </summary>
        internal static string FloatingDbPathEmpty
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_DbPath_Empty", resourceCulture);
            }
        }

        internal static string FloatingDbPathNotFound
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_DbPath_NotFound", resourceCulture);
            }
        }

        internal static string FloatingDidNotReleaseBecauseOffline
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_DidNotReleaseBecauseOffline", resourceCulture);
            }
        }

        internal static string FloatingErrorLoadingXml
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_ErrorLoadingXml", resourceCulture);
            }
        }

        internal static string FloatingErrorReadingXml
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_ErrorReadingXml", resourceCulture);
            }
        }

        internal static string FloatingErrorStoringDbLocation
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_ErrorStoringDbLocation", resourceCulture);
            }
        }

        /// <summary>
        /// The key ends in upper-case "DB" while the property ends in "Db". The lookup still needs
        /// the exact key casing.
        /// </summary>
        internal static string FloatingFailedToConnectToDb
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_FailedToConnectToDB", resourceCulture);
            }
        }

        internal static string FloatingFailedToReleaseLicense
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_FailedToReleaseLicense", resourceCulture);
            }
        }

        /// <summary>
        /// FloatingFailedToReleaseLicense and FloatingFailedToReleaseLicenseError read two keys
        /// that differ only by the "Error" suffix.
        /// </summary>
        internal static string FloatingFailedToReleaseLicenseError
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_FailedToReleaseLicenseError", resourceCulture);
            }
        }

        internal static string FloatingFileIsNotRightType
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_FileIsNotRightType", resourceCulture);
            }
        }

        internal static string FloatingFileIsNotWritable
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_FileIsNotWritable", resourceCulture);
            }
        }

        internal static string FloatingLicenseActivated
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_LicenseActivated", resourceCulture);
            }
        }

        internal static string FloatingLicenseAlreadyActivated
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_LicenseAlreadyActivated", resourceCulture);
            }
        }

        internal static string FloatingLicenseDbAlreadyRegistered
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_LicenseDbAlreadyRegistered", resourceCulture);
            }
        }

        internal static string FloatingLicenseNotActivated
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_LicenseNotActivated", resourceCulture);
            }
        }

        internal static string FloatingLicenseReleased
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_LicenseReleased", resourceCulture);
            }
        }

        internal static string FloatingNoLicenseRegistered
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_NoLicenseRegistered", resourceCulture);
            }
        }

        internal static string FloatingNoMoreLicenses
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_NoMoreLicenses", resourceCulture);
            }
        }

        /// <summary>
        /// The key has an underscore before "Expired" ("OfflineLicense_Expired"), and the next key
        /// does the same with "OfflineLicense_Ok".
        /// </summary>
        internal static string FloatingOfflineLicenseExpired
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_OfflineLicense_Expired", resourceCulture);
            }
        }

        internal static string FloatingOfflineLicenseOk
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_Floating_OfflineLicense_Ok", resourceCulture);
            }
        }

        /// <summary>
        /// This key is "Res_FloatingNotPublishedToServer", with no underscore after "Floating",
        /// unlike the other Floating keys. Copying the Res_Floating_ pattern here would miss the
        /// entry.
        /// </summary>
        internal static string FloatingNotPublishedToServer
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_FloatingNotPublishedToServer", resourceCulture);
            }
        }

        /// <summary>
        /// IntegrityValidationError and TamperingDetected read different keys.
        /// </summary>
        internal static string IntegrityValidationError
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_IntegrityValidationError", resourceCulture);
            }
        }

        internal static string InvalidSignature
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_InvalidSignature", resourceCulture);
            }
        }

        internal static string KeyActivated
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_KeyActivated", resourceCulture);
            }
        }

        /// <summary>
        /// KeyActivated and KeyActivatedForUser are separate keys, so each can carry its own
        /// wording.
        /// </summary>
        internal static string KeyActivatedForUser
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_KeyActivatedForUser", resourceCulture);
            }
        }

        internal static string KeysIssued
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_KeysIssued", resourceCulture);
            }
        }

        internal static string LicenseDateExpired
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_LicenseDateExpired", resourceCulture);
            }
        }

        internal static string LicenseDurationExpired
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_LicenseDurationExpired", resourceCulture);
            }
        }

        /// <summary>
        /// Properties that begin with "LicenseFile" map to keys that begin with "Res_LicenseFile_".
        /// The underscore is kept in the key.
        /// </summary>
        internal static string LicenseFileActivationKeyMismatch
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_LicenseFile_ActivationKeyMismatch", resourceCulture);
            }
        }

        internal static string LicenseFileComputerKeyMismatch
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_LicenseFile_ComputerKeyMismatch", resourceCulture);
            }
        }

        internal static string LicenseFileEmpty
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_LicenseFile_Empty", resourceCulture);
            }
        }

        internal static string LicenseKeyEmpty
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_LicenseKeyEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// This is one of several "Res_LicenseKey" keys. The key names follow the property names
        /// exactly.
        /// </summary>
        internal static string LicenseKeyExceededAllowedInstances
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_LicenseKeyExceededAllowedInstances", resourceCulture);
            }
        }

        internal static string LicenseKeyInvalid
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_LicenseKeyInvalid", resourceCulture);
            }
        }

        internal static string LicenseProductInvalid
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_LicenseProductInvalid", resourceCulture);
            }
        }

        internal static string LicenseVersionInvalid
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_LicenseVersionInvalid", resourceCulture);
            }
        }

        internal static string MachineInvalid
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_MachineInvalid", resourceCulture);
            }
        }

        internal static string MissingFile
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_MissingFile", resourceCulture);
            }
        }

        internal static string NeedActivation
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_NeedActivation", resourceCulture);
            }
        }

        internal static string NoActivationKey
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_NoActivationKey", resourceCulture);
            }
        }

        /// <summary>
        /// The key ends in upper-case "ID" while the property ends in "Id". The literal is what
        /// must match the resource entry.
        /// </summary>
        internal static string NoComputerId
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_NoComputerID", resourceCulture);
            }
        }

        internal static string NoProductProperties
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_NoProductProperties", resourceCulture);
            }
        }

        internal static string ProductPropertyEnforceError
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ProductPropertyEnforceError", resourceCulture);
            }
        }

        internal static string TamperingDetected
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_TamperingDetected", resourceCulture);
            }
        }

        /// <summary>
        /// TimeNotInSync reads "Res_TimeNotInSync", while ValidateOnServerTimeNotInSync reads
        /// "Res_ValidateOnServer_TimeNotInSync". These are separate entries.
        /// </summary>
        internal static string TimeNotInSync
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_TimeNotInSync", resourceCulture);
            }
        }

        /// <summary>
        /// Properties that begin with "ValidateOnServer" map to keys that begin with
        /// "Res_ValidateOnServer_", with an underscore before the rest of the name.
        /// </summary>
        internal static string ValidateOnServerActivationKeyRevoked
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ValidateOnServer_ActivationKeyRevoked", resourceCulture);
            }
        }

        internal static string ValidateOnServerNoActivationKey
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ValidateOnServer_NoActivationKey", resourceCulture);
            }
        }

        internal static string ValidateOnServerNoLicenseServerUrl
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ValidateOnServer_NoLicenseServerUrl", resourceCulture);
            }
        }

        internal static string ValidateOnServerPingFailed
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ValidateOnServer_PingFailed", resourceCulture);
            }
        }

        internal static string ValidateOnServerSuccess
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ValidateOnServer_Success", resourceCulture);
            }
        }

        /// <summary>
        /// This is the last property. It follows the ValidateOnServer pattern with the
        /// "TimeNotInSync" suffix.
        /// </summary>
        internal static string ValidateOnServerTimeNotInSync
        {
            get
            {
                return ResourceManagerInstance.GetString("Res_ValidateOnServer_TimeNotInSync", resourceCulture);
            }
        }
    }
}

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace QlmLicenseLib
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0"), DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager(ik.a(258), typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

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

		internal static string Error_AccessDenied_Path
		{
			get
			{
				return ResourceManager.GetString(ik.a(319), resourceCulture);
			}
		}

		internal static string Error_AlreadyExists
		{
			get
			{
				return ResourceManager.GetString(ik.a(364), resourceCulture);
			}
		}

		internal static string Error_DirectoryNotFound
		{
			get
			{
				return ResourceManager.GetString(ik.a(376), resourceCulture);
			}
		}

		internal static string Error_DriveNotFound
		{
			get
			{
				return ResourceManager.GetString(ik.a(444), resourceCulture);
			}
		}

		internal static string Error_FileAlreadyExists
		{
			get
			{
				return ResourceManager.GetString(ik.a(475), resourceCulture);
			}
		}

		internal static string Error_InvalidFileChars
		{
			get
			{
				return ResourceManager.GetString(ik.a(521), resourceCulture);
			}
		}

		internal static string Error_InvalidMode
		{
			get
			{
				return ResourceManager.GetString(ik.a(550), resourceCulture);
			}
		}

		internal static string Error_NonFile
		{
			get
			{
				return ResourceManager.GetString(ik.a(561), resourceCulture);
			}
		}

		internal static string Error_SharingViolation
		{
			get
			{
				return ResourceManager.GetString(ik.a(699), resourceCulture);
			}
		}

		internal static string Error_StreamExists
		{
			get
			{
				return ResourceManager.GetString(ik.a(758), resourceCulture);
			}
		}

		internal static string Error_StreamNotFound
		{
			get
			{
				return ResourceManager.GetString(ik.a(808), resourceCulture);
			}
		}

		internal static string Error_UnknownError
		{
			get
			{
				return ResourceManager.GetString(ik.a(4085), resourceCulture);
			}
		}

		internal static string Res_CBFL_ConnectionToServerFailed
		{
			get
			{
				return ResourceManager.GetString(ik.a(2081), resourceCulture);
			}
		}

		internal static string Res_CBFL_DateTampering
		{
			get
			{
				return ResourceManager.GetString(ik.a(2175), resourceCulture);
			}
		}

		internal static string Res_CBFL_GetLicenseInfoFailed
		{
			get
			{
				return ResourceManager.GetString(ik.a(63122), resourceCulture);
			}
		}

		internal static string Res_CBFL_LicenseObject_NotInitialized
		{
			get
			{
				return ResourceManager.GetString(ik.a(63168), resourceCulture);
			}
		}

		internal static string Res_CBFL_NoMoreLicenses
		{
			get
			{
				return ResourceManager.GetString(ik.a(63226), resourceCulture);
			}
		}

		internal static string Res_CBFL_OfflinePeriodExceeded
		{
			get
			{
				return ResourceManager.GetString(ik.a(65445), resourceCulture);
			}
		}

		internal static string Res_DateTampered
		{
			get
			{
				return ResourceManager.GetString(ik.a(60558), resourceCulture);
			}
		}

		internal static string Res_DecryptionFailed
		{
			get
			{
				return ResourceManager.GetString(ik.a(60573), resourceCulture);
			}
		}

		internal static string Res_DecryptionFormatError
		{
			get
			{
				return ResourceManager.GetString(ik.a(60730), resourceCulture);
			}
		}

		internal static string Res_DemoVersion
		{
			get
			{
				return ResourceManager.GetString(ik.a(60764), resourceCulture);
			}
		}

		internal static string Res_ErrorGettingLoggedInUser
		{
			get
			{
				return ResourceManager.GetString(ik.a(60838), resourceCulture);
			}
		}

		internal static string Res_ErrorReleasingKey
		{
			get
			{
				return ResourceManager.GetString(ik.a(60868), resourceCulture);
			}
		}

		internal static string Res_ErrorValidatingRequest
		{
			get
			{
				return ResourceManager.GetString(ik.a(60910), resourceCulture);
			}
		}

		internal static string Res_EvalInvalidDate
		{
			get
			{
				return ResourceManager.GetString(ik.a(60917), resourceCulture);
			}
		}

		internal static string Res_EvalWarning
		{
			get
			{
				return ResourceManager.GetString(ik.a(60929), resourceCulture);
			}
		}

		internal static string Res_ExceededMaxDaysOffline
		{
			get
			{
				return ResourceManager.GetString(ik.a(60989), resourceCulture);
			}
		}

		internal static string Res_ExceptionContactingLicenseServer
		{
			get
			{
				return ResourceManager.GetString(ik.a(61040), resourceCulture);
			}
		}

		internal static string Res_FailedToContactWS
		{
			get
			{
				return ResourceManager.GetString(ik.a(60329), resourceCulture);
			}
		}

		internal static string Res_FailedToCreateLicenseObject
		{
			get
			{
				return ResourceManager.GetString(ik.a(54314), resourceCulture);
			}
		}

		internal static string Res_FileDoesNotExist
		{
			get
			{
				return ResourceManager.GetString(ik.a(54341), resourceCulture);
			}
		}

		internal static string Res_Floating_CannotRetrieveInfo
		{
			get
			{
				return ResourceManager.GetString(ik.a(54500), resourceCulture);
			}
		}

		internal static string Res_Floating_CouldNotLock
		{
			get
			{
				return ResourceManager.GetString(ik.a(54667), resourceCulture);
			}
		}

		internal static string Res_Floating_DbLocationDoesNotMatch
		{
			get
			{
				return ResourceManager.GetString(ik.a(54833), resourceCulture);
			}
		}

		internal static string Res_Floating_DbPath_Empty
		{
			get
			{
				return ResourceManager.GetString(ik.a(53620), resourceCulture);
			}
		}

		internal static string Res_Floating_DbPath_NotFound
		{
			get
			{
				return ResourceManager.GetString(ik.a(50814), resourceCulture);
			}
		}

		internal static string Res_Floating_DidNotReleaseBecauseOffline
		{
			get
			{
				return ResourceManager.GetString(ik.a(50844), resourceCulture);
			}
		}

		internal static string Res_Floating_ErrorLoadingXml
		{
			get
			{
				return ResourceManager.GetString(ik.a(50884), resourceCulture);
			}
		}

		internal static string Res_Floating_ErrorReadingXml
		{
			get
			{
				return ResourceManager.GetString(ik.a(50017), resourceCulture);
			}
		}

		internal static string Res_Floating_ErrorStoringDbLocation
		{
			get
			{
				return ResourceManager.GetString(ik.a(50086), resourceCulture);
			}
		}

		internal static string Res_Floating_FailedToConnectToDB
		{
			get
			{
				return ResourceManager.GetString(ik.a(50138), resourceCulture);
			}
		}

		internal static string Res_Floating_FailedToReleaseLicense
		{
			get
			{
				return ResourceManager.GetString(ik.a(50164), resourceCulture);
			}
		}

		internal static string Res_Floating_FailedToReleaseLicenseError
		{
			get
			{
				return ResourceManager.GetString(ik.a(52399), resourceCulture);
			}
		}

		internal static string Res_Floating_FileIsNotRightType
		{
			get
			{
				return ResourceManager.GetString(ik.a(52844), resourceCulture);
			}
		}

		internal static string Res_Floating_FileIsNotWritable
		{
			get
			{
				return ResourceManager.GetString(ik.a(52865), resourceCulture);
			}
		}

		internal static string Res_Floating_LicenseActivated
		{
			get
			{
				return ResourceManager.GetString(ik.a(52896), resourceCulture);
			}
		}

		internal static string Res_Floating_LicenseAlreadyActivated
		{
			get
			{
				return ResourceManager.GetString(ik.a(52930), resourceCulture);
			}
		}

		internal static string Res_Floating_LicenseDbAlreadyRegistered
		{
			get
			{
				return ResourceManager.GetString(ik.a(52181), resourceCulture);
			}
		}

		internal static string Res_Floating_LicenseNotActivated
		{
			get
			{
				return ResourceManager.GetString(ik.a(46096), resourceCulture);
			}
		}

		internal static string Res_Floating_LicenseReleased
		{
			get
			{
				return ResourceManager.GetString(ik.a(46159), resourceCulture);
			}
		}

		internal static string Res_Floating_NoLicenseRegistered
		{
			get
			{
				return ResourceManager.GetString(ik.a(46187), resourceCulture);
			}
		}

		internal static string Res_Floating_NoMoreLicenses
		{
			get
			{
				return ResourceManager.GetString(ik.a(46311), resourceCulture);
			}
		}

		internal static string Res_Floating_OfflineLicense_Expired
		{
			get
			{
				return ResourceManager.GetString(ik.a(46440), resourceCulture);
			}
		}

		internal static string Res_Floating_OfflineLicense_Ok
		{
			get
			{
				return ResourceManager.GetString(ik.a(46764), resourceCulture);
			}
		}

		internal static string Res_FloatingNotPublishedToServer
		{
			get
			{
				return ResourceManager.GetString(ik.a(45951), resourceCulture);
			}
		}

		internal static string Res_IntegrityValidationError
		{
			get
			{
				return ResourceManager.GetString(ik.a(49002), resourceCulture);
			}
		}

		internal static string Res_InvalidSignature
		{
			get
			{
				return ResourceManager.GetString(ik.a(49087), resourceCulture);
			}
		}

		internal static string Res_KeyActivated
		{
			get
			{
				return ResourceManager.GetString(ik.a(49108), resourceCulture);
			}
		}

		internal static string Res_KeyActivatedForUser
		{
			get
			{
				return ResourceManager.GetString(ik.a(49125), resourceCulture);
			}
		}

		internal static string Res_KeysIssued
		{
			get
			{
				return ResourceManager.GetString(ik.a(47107), resourceCulture);
			}
		}

		internal static string Res_LicenseDateExpired
		{
			get
			{
				return ResourceManager.GetString(ik.a(47122), resourceCulture);
			}
		}

		internal static string Res_LicenseDurationExpired
		{
			get
			{
				return ResourceManager.GetString(ik.a(47165), resourceCulture);
			}
		}

		internal static string Res_LicenseFile_ActivationKeyMismatch
		{
			get
			{
				return ResourceManager.GetString(ik.a(47168), resourceCulture);
			}
		}

		internal static string Res_LicenseFile_ComputerKeyMismatch
		{
			get
			{
				return ResourceManager.GetString(ik.a(47423), resourceCulture);
			}
		}

		internal static string Res_LicenseFile_Empty
		{
			get
			{
				return ResourceManager.GetString(ik.a(47615), resourceCulture);
			}
		}

		internal static string Res_LicenseKeyEmpty
		{
			get
			{
				return ResourceManager.GetString(ik.a(47625), resourceCulture);
			}
		}

		internal static string Res_LicenseKeyExceededAllowedInstances
		{
			get
			{
				return ResourceManager.GetString(ik.a(47637), resourceCulture);
			}
		}

		internal static string Res_LicenseKeyInvalid
		{
			get
			{
				return ResourceManager.GetString(ik.a(47696), resourceCulture);
			}
		}

		internal static string Res_LicenseProductInvalid
		{
			get
			{
				return ResourceManager.GetString(ik.a(47855), resourceCulture);
			}
		}

		internal static string Res_LicenseVersionInvalid
		{
			get
			{
				return ResourceManager.GetString(ik.a(47880), resourceCulture);
			}
		}

		internal static string Res_MachineInvalid
		{
			get
			{
				return ResourceManager.GetString(ik.a(42702), resourceCulture);
			}
		}

		internal static string Res_MissingFile
		{
			get
			{
				return ResourceManager.GetString(ik.a(42723), resourceCulture);
			}
		}

		internal static string Res_NeedActivation
		{
			get
			{
				return ResourceManager.GetString(ik.a(44312), resourceCulture);
			}
		}

		internal static string Res_NoActivationKey
		{
			get
			{
				return ResourceManager.GetString(ik.a(44349), resourceCulture);
			}
		}

		internal static string Res_NoComputerID
		{
			get
			{
				return ResourceManager.GetString(ik.a(44361), resourceCulture);
			}
		}

		internal static string Res_NoProductProperties
		{
			get
			{
				return ResourceManager.GetString(ik.a(44374), resourceCulture);
			}
		}

		internal static string Res_ProductPropertyEnforceError
		{
			get
			{
				return ResourceManager.GetString(ik.a(44414), resourceCulture);
			}
		}

		internal static string Res_TamperingDetected
		{
			get
			{
				return ResourceManager.GetString(ik.a(44599), resourceCulture);
			}
		}

		internal static string Res_TimeNotInSync
		{
			get
			{
				return ResourceManager.GetString(ik.a(44609), resourceCulture);
			}
		}

		internal static string Res_ValidateOnServer_ActivationKeyRevoked
		{
			get
			{
				return ResourceManager.GetString(ik.a(44655), resourceCulture);
			}
		}

		internal static string Res_ValidateOnServer_NoActivationKey
		{
			get
			{
				return ResourceManager.GetString(ik.a(44677), resourceCulture);
			}
		}

		internal static string Res_ValidateOnServer_NoLicenseServerUrl
		{
			get
			{
				return ResourceManager.GetString(ik.a(43737), resourceCulture);
			}
		}

		internal static string Res_ValidateOnServer_PingFailed
		{
			get
			{
				return ResourceManager.GetString(ik.a(37904), resourceCulture);
			}
		}

		internal static string Res_ValidateOnServer_Success
		{
			get
			{
				return ResourceManager.GetString(ik.a(37978), resourceCulture);
			}
		}

		internal static string Res_ValidateOnServer_TimeNotInSync
		{
			get
			{
				return ResourceManager.GetString(ik.a(38003), resourceCulture);
			}
		}

		internal Resources()
		{
		}
	}
}

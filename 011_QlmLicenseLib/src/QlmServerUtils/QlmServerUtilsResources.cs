using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace QlmServerUtils;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0"), DebuggerNonUserCode]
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
			object obj = resourceMan;
			if (obj == null)
			{
				obj = ResourceManagerFactory.Create(StringTable.Lookup(131465), AssemblyLocator.GetAssembly(TypeHandleResolver.TypeHandleOf(typeof(QlmServerUtilsResources).TypeHandle)));
				resourceMan = (ResourceManager)obj;
			}
			return (ResourceManager)obj;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public static CultureInfo Culture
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

	public static string DuplicateUserName => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(131284), resourceCulture);

	public static string EvaluationMessageDuration => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(131245), resourceCulture);

	public static string EvaluationMessageSpecificDate => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(131203), resourceCulture);

	public static string IllegalLicenseWarning_ReleasedLicenseInUse => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(131959), resourceCulture);

	public static string IllegalLicenseWarningExeededSeats => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(131879), resourceCulture);

	public static string IllegalLicenseWarningNotRegistered => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(131845), resourceCulture);

	public static string LatestVersion => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(192839), resourceCulture);

	public static string LicenseComputerKeyMismatch => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(193925), resourceCulture);

	public static string LicenseNotFound => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(193653), resourceCulture);

	public static string LicenseNotRegistered => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(193623), resourceCulture);

	public static string LicenseRevoked => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(191305), resourceCulture);

	public static string LicenseViolation => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(191470), resourceCulture);

	public static string LicenseViolationPlural => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(191407), resourceCulture);

	public static string MissingArguments => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(191045), resourceCulture);

	public static string MultipleLicenseValid => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(191069), resourceCulture);

	public static string OneLicenseValid => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(190992), resourceCulture);

	public static string ProductNotFound => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(188510), resourceCulture);

	public static string Res_ActivationKeyExpired => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(188470), resourceCulture);

	public static string Res_AvailableLicenses => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(188649), resourceCulture);

	public static string Res_Bad_LicenseDll => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(189298), resourceCulture);

	public static string Res_CurrentExpiryDate => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(186750), resourceCulture);

	public static string Res_DefaultAffiliateName => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(186696), resourceCulture);

	public static string Res_DefaultVendorName => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(186671), resourceCulture);

	public static string Res_DefaultVendorName1 => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(186648), resourceCulture);

	public static string Res_Duration => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(186806), resourceCulture);

	public static string Res_EmailCheckSmtpServerSettings => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(186754), resourceCulture);

	public static string Res_EngineVersion => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(186432), resourceCulture);

	public static string Res_ErrorExecutingQuery => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(186427), resourceCulture);

	public static string Res_ExceededMaxCustomerAccounts => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(186615), resourceCulture);

	public static string Res_ExpiryDate => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(186516), resourceCulture);

	public static string Res_Features => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(187703), resourceCulture);

	public static string Res_LicenseModel => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(187706), resourceCulture);

	public static string Res_LicenseType => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(187792), resourceCulture);

	public static string Res_MaintenancePlanExpiresOn => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(187488), resourceCulture);

	public static string Res_MustSyncrhonizeProducts => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(187473), resourceCulture);

	public static string Res_NoFeaturesSelected => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(183072), resourceCulture);

	public static string Res_NoMoreEvalKeys => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(183097), resourceCulture);

	public static string Res_NoMoreEvalKeys1 => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(183295), resourceCulture);

	public static string Res_NoMorePermKeys => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(183760), resourceCulture);

	public static string Res_NumFloatingSeats => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(183473), resourceCulture);

	public static string Res_NumLicensesInDB => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(183436), resourceCulture);

	public static string Res_NumLicensesInKey => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(184188), resourceCulture);

	public static string Res_OriginalExpiryDate => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(180976), resourceCulture);

	public static string Res_OriginalFeatures => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(180959), resourceCulture);

	public static string Res_Product => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(180864), resourceCulture);

	public static string UserVersion => ResourceStringLookup.GetString(InstanceHolder0182.GetResourceManager(), StringTable.Lookup(181611), resourceCulture);
}

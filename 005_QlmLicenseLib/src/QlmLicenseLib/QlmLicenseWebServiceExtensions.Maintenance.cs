/*
 * Wraps license-service operations as extension methods on QlmLicense: activation-log lookup,
 * maintenance-plan renewal dates, subscription and maintenance renewals, computer checks and
 * dashboard data. Each public method builds an ordered array of name/value pairs, with every name
 * fetched from StringResourceLookup by numeric id, and hands it with the instance, the URL and an
 * operation name to ServiceInvoker2.SendRequest. Most methods return that response unchanged.
 * Three methods pass the response to a helper that fills a ref argument and may rewrite the string
 * before it is returned. ParseLicenseInfo builds a LicenseInfo from up to four optional sections
 * of an XML tree.
 */
using System;
using System.Text.Json;
using System.Xml.Linq;
using QlmLicenseLib.Ent_Ext.Suite;

namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
	/// <summary>
	/// Builds a license object from an XML tree by locating four optional sections, each by a
	/// two-name path, and passing each section's text to its own applier. Sections that are not
	/// found are skipped, so a tree with none of them still yields a fresh LicenseInfo straight
	/// from the factory rather than null.
	/// </summary>
	private static ILicenseInfo ParseLicenseInfo(XElement rootElement)
	{
		// A null root is the only case that returns null; callers must handle both null and a
		// partly filled result.
		if (rootElement == null)
		{
			return null;
		}

		// All four appliers mutate this single instance, in a fixed order from first to fourth, so
		// any field written by more than one applier keeps the later value.
		LicenseInfo licenseInfo = LicenseInfoFactory.Create();

		// Each lookup path is a two-element array of names from the string table; the ids differ
		// per section, so changing one id moves only that section.
		var firstElement = ElementPathFinder.FindElement(rootElement, new string[]
		{
			StringResourceLookup.GetString(79972),
			StringResourceLookup.GetString(79986)
		});
		if (firstElement != null)
		{
			FirstSectionApplier.Apply(licenseInfo, ElementTextReader.ReadText(firstElement));
		}

		var secondElement = ElementPathFinder.FindElement(rootElement, new string[]
		{
			StringResourceLookup.GetString(79872),
			StringResourceLookup.GetString(79884)
		});
		if (secondElement != null)
		{
			SecondSectionApplier.Apply(licenseInfo, ElementTextReader.ReadText(secondElement));
		}

		var thirdElement = ElementPathFinder.FindElement(rootElement, new string[]
		{
			StringResourceLookup.GetString(79896),
			StringResourceLookup.GetString(79909)
		});
		if (thirdElement != null)
		{
			ThirdSectionApplier.Apply(licenseInfo, ElementTextReader.ReadText(thirdElement));
		}

		var fourthElement = ElementPathFinder.FindElement(rootElement, new string[]
		{
			StringResourceLookup.GetString(79918),
			StringResourceLookup.GetString(79933)
		});
		if (fourthElement != null)
		{
			FourthSectionApplier.Apply(licenseInfo, ElementTextReader.ReadText(fourthElement));
		}

		return licenseInfo;
	}

	/// <summary>
	/// Requests activation-log data for one activation key and computer ID and converts the reply
	/// for the caller.
	/// </summary>
	public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ref string dataSet)
	{
		string xmlResponse = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(80908), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(80936), eActivationKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80953), computerID)
		});

		// The response is passed both as input and by ref, so after this call dataSet and
		// xmlResponse hold whatever the cleaner wrote. The returned string is therefore the
		// post-conversion value, not necessarily the raw reply.
		DataSetCleaner.TransformXmlToDataset(xmlResponse, ref dataSet, ref xmlResponse);

		return xmlResponse;
	}

	/// <summary>
	/// Looks up the maintenance renewal date by computer key rather than activation key; the date
	/// arrives through the ref parameter.
	/// </summary>
	public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
	{
		string xmlResponse = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(81831), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(81744), eComputerKey)
		});

		// The element name passed here is what GetDateFromXml reads. renewalDate keeps its
		// incoming value unless the helper assigns it, so callers should seed it with a value they
		// can recognise as unchanged.
		DateParser2.GetDateFromXml(xmlResponse, StringResourceLookup.GetString(81802), ref renewalDate, ref xmlResponse);

		return xmlResponse;
	}

	/// <summary>
	/// Same flow as the computer-key variant but keyed by activation key, with its own operation
	/// and element ids.
	/// </summary>
	public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
	{
		string xmlResponse = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(81858), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(81888), eActivationKey)
		});

		// As above, renewalDate and xmlResponse are both written through ref, so the return value
		// reflects the helper's output.
		DateParser2.GetDateFromXml(xmlResponse, StringResourceLookup.GetString(81905), ref renewalDate, ref xmlResponse);

		return xmlResponse;
	}

	/// <summary>
	/// Sends a new maintenance renewal date for an activation key; the DateTime is boxed into the
	/// pair array as-is, so how it is formatted is left to SendRequest.
	/// </summary>
	public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
	{
		string result = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(81759), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(81789), eActivationKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81674), maintenanceRenewalDate)
		});

		return result;
	}

	/// <summary>
	/// Renews a subscription with expiry date, seat quantity, floating flag and product properties.
	/// The value types are boxed into the object slot of each pair, and the pairs keep the
	/// parameter order shown.
	/// </summary>
	public static string RenewSubscriptionEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties)
	{
		string result = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(81699), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(81719), eActivationKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81604), expiryDate),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81617), quantity),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81624), floating),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81635), productProperties)
		});

		return result;
	}

	/// <summary>
	/// Same five values as RenewSubscriptionEx plus qlmVersion as a sixth pair, under a separate
	/// operation id and a separate set of name ids.
	/// </summary>
	public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, string qlmVersion)
	{
		string xmlResponse = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(81653), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(81544), eActivationKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81561), expiryDate),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81570), quantity),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81581), floating),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81588), productProperties),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81478), qlmVersion)
		});

		return xmlResponse;
	}

	/// <summary>
	/// Sends a maintenance-plan renewal date for an activation key and returns the reply unparsed.
	/// </summary>
	public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
	{
		string result = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(81491), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(81512), eActivationKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81529), renewalDate)
		});

		return result;
	}

	/// <summary>
	/// Passes activation key, computer key, computer ID, computer name and qlmVersion, in that
	/// order, and returns the raw reply; nothing here interprets the result.
	/// </summary>
	public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion)
	{
		string xmlResponse = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(81413), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(81431), activationKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81444), computerKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81456), computerID),
			new ValueTuple<string, object>(StringResourceLookup.GetString(81469), computerName),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80328), qlmVersion)
		});

		return xmlResponse;
	}

	/// <summary>
	/// Extends IsIllegalComputer with the autoActivate flag as a sixth pair.
	/// </summary>
	public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate)
	{
		string result = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(80341), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(80361), activationKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80374), computerKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80258), computerID),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80271), computerName),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80282), qlmVersion),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80295), autoActivate)
		});

		return result;
	}

	/// <summary>
	/// Adds the computer type as an EComputerType enum, boxed as the enum rather than converted to
	/// a number here.
	/// </summary>
	public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType)
	{
		string result = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(80306), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(80201), activationKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80214), computerKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80226), computerID),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80239), computerName),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80250), qlmVersion),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80135), autoActivate),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80146), computerType)
		});

		return result;
	}

	/// <summary>
	/// Takes computerType as a plain int instead of the enum used by IsIllegalComputerEx2 and
	/// appends applicationVersion as the eighth pair.
	/// </summary>
	public static string IsIllegalComputerEx3(
		this QlmLicense instance,
		string webServiceUrl,
		string eActivationKey,
		string computerKey,
		string computerID,
		string computerName,
		string qlmVersion,
		bool autoActivate,
		int computerType,
		string applicationVersion)
	{
		string result = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(80161), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(80180), eActivationKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80069), computerKey),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80081), computerID),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80090), computerName),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80105), qlmVersion),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80114), autoActivate),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80001), computerType),
			new ValueTuple<string, object>(StringResourceLookup.GetString(80012), applicationVersion)
		});

		return result;
	}

	/// <summary>
	/// Requests dashboard data, with recentOrders and upcomingRenewals boxed as ints alongside the
	/// filter and affiliateID strings, and returns the reply unparsed.
	/// </summary>
	public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
	{
		string result = ServiceInvoker2.SendRequest(instance, webServiceUrl, StringResourceLookup.GetString(80033), new ValueTuple<string, object>[]
		{
			new ValueTuple<string, object>(StringResourceLookup.GetString(80053), recentOrders),
			new ValueTuple<string, object>(StringResourceLookup.GetString(79936), upcomingRenewals),
			new ValueTuple<string, object>(StringResourceLookup.GetString(79955), filter),
			new ValueTuple<string, object>(StringResourceLookup.GetString(79960), affiliateID)
		});

		return result;
	}
}

/*
 * Extension methods on QlmLicense that each call one named operation of a web service at the given
 * URL through ServiceInvoker2.Invoke. Each call passes an operation name and name/value argument
 * pairs, all names coming from StringResourceLookup. Write-style methods return the response text
 * as is. Query-style methods pass the response through DataSetCleaner.Extract, which can fill the
 * caller's dataSet and replace the text that is returned. GetServerInfoEx2 also reads the response
 * as XML and copies selected element values into its ref arguments; no method keeps state between
 * calls.
 */
using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
public static partial class QlmLicenseWebServiceExtensions
{
/// <summary>
/// Returns the raw response whatever happens, and updates a ref argument only when its element is
/// found (and, for dates, parses), so callers should preset defaults they can recognise.
/// </summary>
public static string GetServerInfoEx2(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion)
{
	// Dates are parsed into these locals first, so a failed parse cannot overwrite the caller's
	// date.
	DateTime dateTimeLastProdUpdate = default(DateTime);
	DateTime dateTimeLastAffUpd = default(DateTime);
	string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(75929), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(75944), (object)eClientLicenseKey)
	});
	// When the parser yields null, the whole block is skipped and every ref argument keeps its
	// incoming value.
	XElement xElement = XmlElementParser.Parse(response);
	if (xElement != null)
	{
		// Each value sits at a two-step element path under the root; a missing path leaves the
		// matching ref argument untouched.
		XElement dbVersionElement = ElementPathFinder.Find(xElement, new string[] { StringResourceLookup.Get(75962), StringResourceLookup.Get(75844) });
		if (dbVersionElement != null)
		{
			dbVersion = ElementTextReader.ReadText(dbVersionElement);
		}
		XElement productVersionElement = ElementPathFinder.Find(xElement, new string[] { StringResourceLookup.Get(75854), StringResourceLookup.Get(75871) });
		if (productVersionElement != null)
		{
			productVersion = ElementTextReader.ReadText(productVersionElement);
		}
		XElement productUpdateElement = ElementPathFinder.Find(xElement, new string[] { StringResourceLookup.Get(75884), StringResourceLookup.Get(75778) });
		// Copying happens only on a successful parse: if the element exists but its text does not
		// parse, dateLastProductUpdate keeps the caller's value.
		if (productUpdateElement != null && DateParser.TryParse(ElementTextReader.ReadText(productUpdateElement), ref dateTimeLastProdUpdate))
		{
			dateLastProductUpdate = dateTimeLastProdUpdate;
		}
		XElement affiliatesUpdateElement = ElementPathFinder.Find(xElement, new string[] { StringResourceLookup.Get(75800), StringResourceLookup.Get(75827) });
		// Same guarded pattern as the product-update date, applied to the affiliates-update date.
		if (affiliatesUpdateElement != null && DateParser.TryParse(ElementTextReader.ReadText(affiliatesUpdateElement), ref dateTimeLastAffUpd))
		{
			dateLastAffiliatesUpdate = dateTimeLastAffUpd;
		}
		XElement serverKeyElement = ElementPathFinder.Find(xElement, new string[] { StringResourceLookup.Get(76771), StringResourceLookup.Get(76786) });
		if (serverKeyElement != null)
		{
			serverLicenseKey = ElementTextReader.ReadText(serverKeyElement);
		}
		XElement portalKeyElement = ElementPathFinder.Find(xElement, new string[] { StringResourceLookup.Get(76677), StringResourceLookup.Get(76692) });
		if (portalKeyElement != null)
		{
			portalLicenseKey = ElementTextReader.ReadText(portalKeyElement);
		}
		XElement webServiceVersionElement = ElementPathFinder.Find(xElement, new string[] { StringResourceLookup.Get(76711), StringResourceLookup.Get(76729) });
		if (webServiceVersionElement != null)
		{
			webServiceVersion = ElementTextReader.ReadText(webServiceVersionElement);
		}
	}
	// The full response is returned even when some or none of the fields were extracted, so
	// callers can inspect it directly.
	return response;
}
/// <summary>
/// Unlike GetServerInfoEx2, hands back the response through serverInfoXml without parsing it,
/// leaving interpretation to the caller.
/// </summary>
public static void GetServerInfoEx5(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string serverInfoXml)
{
	serverInfoXml = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(76652), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringResourceLookup.Get(76557), (object)eClientLicenseKey) });
}
/// <summary>
/// Sends the byte array as an argument unchanged; this method does no compression itself, so
/// callers must supply data already in the form the service expects.
/// </summary>
public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet)
{
	string result = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(76575), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(76589), (object)eTable),
		new ValueTuple<string, object>(StringResourceLookup.Get(76594), (object)compressedDataSet)
	});
	return result;
}
/// <summary>
/// Same call as UpdateDataSet under a different operation name, with the append flag sent as a
/// third argument.
/// </summary>
public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append)
{
	string result = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(76427), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(76453), (object)eTable),
		new ValueTuple<string, object>(StringResourceLookup.Get(76458), (object)compressedDataSet),
		new ValueTuple<string, object>(StringResourceLookup.Get(76476), (object)append)
	});
	return result;
}
public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
{
	string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(76379), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(74962), (object)eTable),
		new ValueTuple<string, object>(StringResourceLookup.Get(74991), (object)filter)
	});
	// response is passed both by value and by ref, so Extract can replace it; the method returns
	// whatever text Extract leaves there, not necessarily the raw reply.
	DataSetCleaner.Extract(response, ref dataSet, ref response);
	string result = response;
	return result;
}
public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
{
	// The field name, operator and value are forwarded as three separate arguments; this method
	// does not check or combine them.
	string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(74885), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(74900), (object)eFieldName),
		new ValueTuple<string, object>(StringResourceLookup.Get(74934), (object)fieldOperator),
		new ValueTuple<string, object>(StringResourceLookup.Get(74820), (object)fieldValue)
	});
	DataSetCleaner.Extract(response, ref dataSet, ref response);
	string result = response;
	return result;
}
public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
{
	// Same argument shape as GetCustomersInfo but a different operation name, so the two differ
	// only in what the service does with them.
	string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(74857), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(74781), (object)eFieldName),
		new ValueTuple<string, object>(StringResourceLookup.Get(74806), (object)fieldOperator),
		new ValueTuple<string, object>(StringResourceLookup.Get(75716), (object)fieldValue)
	});
	DataSetCleaner.Extract(response, ref dataSet, ref response);
	string result = response;
	return result;
}
public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus)
{
	// C# requires an out parameter to be assigned on every path; orderStatus is set to empty here
	// and not changed afterwards, and the raw response is returned.
	orderStatus = string.Empty;
	string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(75759), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(75662), (object)eActivationKey)
	});
	string result = response;
	return result;
}
public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
{
	// The filter text is forwarded as the single argument without being checked here.
	string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(75693), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(75591), (object)eFilter)
	});
	// As in the other query methods, dataSet and the returned text both come from Extract.
	DataSetCleaner.Extract(response, ref dataSet, ref response);
	string result = response;
	return result;
}
public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
{
	string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(75527), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(75560), (object)eFilter)
	});
	DataSetCleaner.Extract(response, ref dataSet, ref response);
	string result = response;
	return result;
}
public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData)
{
	// The activation key and user data are sent as given; the service reply is returned without
	// post-processing or a dataSet.
	string result = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(75479), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(75491), (object)eActivationKey),
		new ValueTuple<string, object>(StringResourceLookup.Get(75504), (object)userData)
	});
	return result;
}
public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData)
{
	// Like SetUserData, but also sends a computer ID, so the call names one activation of the key
	// rather than the key alone.
	string result = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(75515), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(75412), (object)eActivationKey),
		new ValueTuple<string, object>(StringResourceLookup.Get(75429), (object)computerID),
		new ValueTuple<string, object>(StringResourceLookup.Get(75438), (object)userData)
	});
	return result;
}
public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
{
	string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.Get(75449), new ValueTuple<string, object>[]
	{
		new ValueTuple<string, object>(StringResourceLookup.Get(75348), (object)eFilter)
	});
	// Follows the same Extract pattern as GetUserData, under a different operation name.
	DataSetCleaner.Extract(response, ref dataSet, ref response);
	string result = response;
	return result;
}
}
}

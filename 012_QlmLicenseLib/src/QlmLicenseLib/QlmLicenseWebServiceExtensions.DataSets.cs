#nullable disable

using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
	/// <summary>
	/// Extension methods that call the QLM web service.
	/// The first parameter of each extension is the <see cref="QlmLicense"/> instance itself.
	/// </summary>
	public static partial class QlmLicenseWebServiceExtensions
	{
		/// <summary>
		/// Downloads the records that match the specified features.
		/// </summary>
		public static string GetDataSetFromFeatures(this QlmLicense instance, string webServiceUrl,
			string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet)
		{
			// Parameter names are resolved at call time and paired with values by position in this
			// array.
			string response = ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(164199),
				new (string, object)[] {
					(StringTable.Resolve(164168), eFeatures),
					(StringTable.Resolve(164282), licenseInfoXml),
					(StringTable.Resolve(164267), featureOperator)
				});
			// response is passed both as input and by ref, so the string returned to the caller
			// may be what the parser put there rather than the raw server reply.
			AnalyticsDataSetReader.ParseDataSetResponse(response, ref dataSet, ref response);
			return response;
		}

		/// <summary>
		/// Downloads the records of a QLM table.
		/// </summary>
		public static string GetDataSet(this QlmLicense instance, string webServiceUrl,
			string eTable, string filter, ref string dataSet)
		{
			string response = ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(164238),
				new (string, object)[] {
					(StringTable.Resolve(164331), eTable),
					(StringTable.Resolve(164332), filter)
				});
			AnalyticsDataSetReader.ParseDataSetResponse(response, ref dataSet, ref response);
			return response;
		}

		/// <summary>
		/// Downloads the records of a QLM table (extended version).
		/// </summary>
		public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl,
			string eTable, string filter, int maxRecords, ref string dataSet)
		{
			string response = ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(164313),
				new (string, object)[] {
					(StringTable.Resolve(164308), eTable),
					(StringTable.Resolve(164301), filter),
					(StringTable.Resolve(164294), maxRecords)
				});
			AnalyticsDataSetReader.ParseDataSetResponse(response, ref dataSet, ref response);
			return response;
		}

		/// <summary>
		/// Downloads the records of a QLM table (extended version 2). A distinct
		/// field can be specified to avoid duplication of records in the server response.
		/// </summary>
		public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl,
			string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet)
		{
			string response = ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(163883),
				new (string, object)[] {
					(StringTable.Resolve(163877), eTable),
					(StringTable.Resolve(163844), filter),
					(StringTable.Resolve(163953), maxRecords),
					(StringTable.Resolve(163950), distinctFieldValue),
					(StringTable.Resolve(164022), uniqueIDField)
				});
			AnalyticsDataSetReader.ParseDataSetResponse(response, ref dataSet, ref response);
			return response;
		}

		/// <summary>
		/// Downloads the records of a QLM table as compressed data.
		/// The uncompressed data is returned in dataSet.
		/// </summary>
		public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl,
			string eTable, string filter, ref string dataSet)
		{
			string response = ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(163983),
				new (string, object)[] {
					(StringTable.Resolve(164086), eTable),
					(StringTable.Resolve(164079), filter)
				});

			// Starts null so a parse that succeeds without producing bytes is caught by the null
			// check below.
			byte[] data = null;
			// dataSet is assigned only when parsing succeeds and bytes are present; otherwise the
			// caller's value is kept, and response may be replaced by the parser.
			if (DataSetDecompressor.ParseCompressedDataSetResponse(response, StringTable.Resolve(164064), ref data, ref response) && data != null)
			{
				// The bytes are converted to a string here, so dataSet holds text, unlike the Ex
				// variants that hand back raw bytes.
				dataSet = SelfHolder0242.GetStringFromByteArray(data);
			}
			return response;
		}

		/// <summary>
		/// Downloads the records of a QLM table compressed into the returned byte array.
		/// </summary>
		public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl,
			string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
		{
			string response = ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(164647),
				new (string, object)[] {
					(StringTable.Resolve(164620), eTable),
					(StringTable.Resolve(164613), filter),
					(StringTable.Resolve(164714), maxRecords)
				});
			// The bytes are handed back as received; decompressing them is left to the caller.
			CompressedResponseReader.ParseCompressedDataSetResponse(response, out compressedDataSet, ref response);
			return response;
		}

		/// <summary>
		/// Downloads the records of a QLM table (extended version) compressed into the returned byte array.
		/// </summary>
		public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl,
			string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
		{
			string response = ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(164699),
				new (string, object)[] {
					(StringTable.Resolve(164791), eTable),
					(StringTable.Resolve(164776), filter),
					(StringTable.Resolve(164769), maxRecords)
				});
			CompressedResponseReader.ParseCompressedDataSetResponse(response, out compressedDataSet, ref response);
			return response;
		}

		/// <summary>
		/// Downloads the activation log for an activation key.
		/// </summary>
		public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
		{
			string response = ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(164753),
				new (string, object)[] {
					(StringTable.Resolve(164833), eActivationKey)
				});
			AnalyticsDataSetReader.ParseDataSetResponse(response, ref dataSet, ref response);
			return response;
		}

		/// <summary>
		/// Downloads the activated systems for an activation key.
		/// </summary>
		public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
		{
			string response = ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(164408),
				new (string, object)[] {
					(StringTable.Resolve(164473), eActivationKey)
				});
			AnalyticsDataSetReader.ParseDataSetResponse(response, ref dataSet, ref response);
			return response;
		}

		/// <summary>
		/// Downloads server information and returns it in an xml formatted string.
		/// </summary>
		public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
		{
			// The raw response is returned unparsed; pass it to ParseGetServerInfoResponse to read
			// the fields.
			return ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(164421), Array.Empty<(string, object)>());
		}

		/// <summary>
		/// Parses the xml returned by <see cref="GetServerInfo"/>.
		/// </summary>
		public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion,
			out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
		{
			// Both strings start empty so a missing or unparsable element leaves them empty rather
			// than null; only qlmVersion and the two dates come from the shared parser.
			productVersion = string.Empty;
			result = string.Empty;
			// The return value reflects only the shared parser; the product version and result
			// lookups below never change it, so true can come back with productVersion still
			// empty.
			bool bRetVal = ServerInfoParser.ProcessGetServerInfoResponse(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate);
			// The response is parsed a second time here because productVersion and result are not
			// among the outputs of the shared parser.
			XElement xElement = XmlDocumentParser2.XmlToXElement(response);
			bool bIsNull = (xElement == null);

			// A response that does not parse as XML skips both lookups, leaving productVersion and
			// result empty.
			if (bIsNull == false)
			{
				// Each element is found by a two-name path, so the nesting the server returns must
				// match both names.
				XElement xProductVersion = XmlElementFinder.SelectElement(xElement, new string[] { StringTable.Resolve(164491), StringTable.Resolve(164607) });
				bool bProductVersionIsNull = (xProductVersion == null);
				if (bProductVersionIsNull == false)
				{
					productVersion = XmlValueReader.GetValueDefaultEmpty(xProductVersion);
				}
				XElement xElementResult = XmlElementFinder.SelectElement(xElement, new string[] { StringTable.Resolve(164584), StringTable.Resolve(164577) });
				bool bResultIsNull = (xElementResult == null);
				if (bResultIsNull == false)
				{
					result = XmlValueReader.GetValueDefaultEmpty(xElementResult);
				}
			}
			return bRetVal;
		}

		/// <summary>
		/// Downloads server information and returns it in parameters.
		/// </summary>
		public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl,
			ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
		{
			// Uses a different operation from GetServerInfo and parses the result here instead of
			// leaving it to the caller.
			string retVal = ServiceCaller.InvokeWebService(instance, webServiceUrl, StringTable.Resolve(171370), Array.Empty<(string, object)>());
			string serverDbVersion = null;
			string serverProductVersion = null;
			DateTime serverLastProductUpdate = default;
			DateTime serverLastAffiliatesUpdate = default;
			// Values are read into locals first so the caller's ref arguments stay untouched when
			// parsing fails.
			bool bSuccess = ServerInfoExParser.ProcessGetServerInfoEx(retVal, ref serverDbVersion, ref serverProductVersion, ref serverLastProductUpdate, ref serverLastAffiliatesUpdate);
			// On failure the caller keeps whatever it passed in; the raw response is still
			// returned for inspection.
			if (bSuccess)
			{
				dbVersion = serverDbVersion;
				productVersion = serverProductVersion;
				dateLastProductUpdate = serverLastProductUpdate;
				dateLastAffiliatesUpdate = serverLastAffiliatesUpdate;
			}
			return retVal;
		}
	}
}

/*
 * Extension methods on QlmLicense that call a license web service by method name through
 * ServiceInvoker.ExecHttpMethod and hand back the raw reply. Arguments are sent as name/value
 * pairs whose names come from nameof, so renaming a parameter changes the name sent to the
 * service. The server-info methods read values from elements under the result element of the XML
 * reply and copy each one into the caller's out or ref arguments. The query methods pass the reply
 * to DataSetExtractor.Decode, which can fill the dataSet argument and rewrite the returned string.
 * The update methods only forward a table name and compressed bytes.
 */
#region Using directives

using System;
using System.Xml.Linq;

#endregion Using directives

namespace QlmLicenseLib
{
	public static class QlmLicenseWebServiceExtensions
	{
        /// <summary>
        /// The return value comes only from ServerInfoParser.ParseLastUpdates, so finding the
        /// package or role element does not make it true. Every out parameter must be assigned on
        /// every path, which is why the strings start empty and the else branch assigns the dates.
        /// </summary>
        public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
        {
			bool success = false;
            qlmVersion = String.Empty;
            productVersion = String.Empty;
            result = String.Empty;

            XElement root = XmlResponseParser.LoadXml(response);

            if (root != null)
            {
                // get version
                XElement package = XmlElementFinder.GetXmlElementFromXmlRoot(root, new string[] { XmlProperties.XmlElementResult, XmlProperties.XmlElementPackage });

                // If the package element is missing, productVersion stays empty and parsing
                // continues.
                if (package != null)
                {
                    productVersion = package.Value;
                }

                // The text of the role element is returned through the result parameter; it is not
                // used as the success flag.
                XElement role = XmlElementFinder.GetXmlElementFromXmlRoot(root, new string[] { XmlProperties.XmlElementResult, XmlProperties.XmlElementRole });

                if (role != null)
                {
                    result = role.Value;
                }

                // ParseLastUpdates parses the raw response string again rather than reusing root,
                // and it assigns qlmVersion and both dates.
                success = ServerInfoParser.ParseLastUpdates(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate);
            }
            else
            {
                // new DateTime() equals DateTime.MinValue, so callers get MinValue dates and an
                // empty qlmVersion when the XML cannot be loaded.
                productLastUpdate = new DateTime();
                affiliatesLastUpdate = new DateTime();
            }

			return success; 
		}

		/// <summary>
		/// The service method name comes from StringTable.Lookup. The caller's ref values change
		/// only when ServerInfoFieldParser.ParseServerInfo returns true, and then all four change
		/// together; the raw response is returned in every case.
		/// </summary>
		public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
		{
			string response = ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, StringTable.Lookup(359244), Array.Empty<(string, object)>());

			// The parser writes into these locals, so a failed parse leaves the caller's ref
			// values as they were.
			string qlmVersion = null;
			string serverProductVersion = null;
			DateTime lastProductUpdate = default;
			DateTime lastAffiliatesUpdate = default;

			if (ServerInfoFieldParser.ParseServerInfo(response, ref qlmVersion, ref serverProductVersion, ref lastProductUpdate, ref lastAffiliatesUpdate))
			{
				dbVersion = qlmVersion;
				productVersion = serverProductVersion;
				dateLastProductUpdate = lastProductUpdate;
				dateLastAffiliatesUpdate = lastAffiliatesUpdate;
			}

			return response; 
		}

        /// <summary>
        /// There is no success flag here. Each ref argument is updated on its own, and only when
        /// its element exists under the result element. For example, if the server key element is
        /// present but the portal key element is not, serverLicenseKey changes and portalLicenseKey
        /// keeps the caller's value.
        /// </summary>
        public static string GetServerInfoEx2(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey,
            ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, 
            ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, 
            ref string portalLicenseKey, ref string webServiceVersion)
        {
            // The key is sent under the name eClientLicenseKey, taken from the parameter name.
            string response = ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, "GetServerInfoEx2", new (string, object)[] { (nameof(eClientLicenseKey), eClientLicenseKey) });

            XElement root = XmlResponseParser.LoadXml(    response );

            if (root != null)
            {
                XElement databaseVersionElement = XmlElementFinder.GetXmlElementFromXmlRoot(root, new string[] { XmlProperties.XmlElementResult, XmlProperties.XmlElementDatabaseVersion });
				
                if (databaseVersionElement != null)
                {
                    dbVersion = databaseVersionElement.Value;
                }
				
				
                XElement packageElement = XmlElementFinder.GetXmlElementFromXmlRoot(root, new string[] { XmlProperties.XmlElementResult, XmlProperties.XmlElementPackage });
				
                if (packageElement != null)
                {
                    productVersion = packageElement.Value;
                }

                XElement lastProductUpdateElement = XmlElementFinder.GetXmlElementFromXmlRoot(root, new string[] { XmlProperties.XmlElementResult, XmlProperties.XmlElementLastProductUpdate });
				
                // DateTime.TryParse uses the current culture. If the text does not parse, for
                // example "n/a", dateLastProductUpdate keeps the caller's value and no exception
                // is thrown.
                if (lastProductUpdateElement != null && DateTime.TryParse(lastProductUpdateElement.Value, out DateTime tempProductDate))
                {
                    dateLastProductUpdate = tempProductDate;
                }

                XElement lastAffiliatesUpdateElement = XmlElementFinder.GetXmlElementFromXmlRoot(root, new string[] { XmlProperties.XmlElementResult, XmlProperties.XmlElementLastAffiliatesUpdate });
				
                // This follows the same rule as the product date: the value is replaced only when
                // the element exists and its text parses.
                if (lastAffiliatesUpdateElement != null && DateTime.TryParse(lastAffiliatesUpdateElement.Value, out DateTime tempAffiliatesDate))
                {
                    dateLastAffiliatesUpdate = tempAffiliatesDate;
                }

                XElement serverLicenseKeyElement = XmlElementFinder.GetXmlElementFromXmlRoot(root, new string[] { XmlProperties.XmlElementResult, XmlProperties.XmlElementServerLicenseKey });
				
                if (serverLicenseKeyElement != null)
                {
                    serverLicenseKey = serverLicenseKeyElement.Value;
                }

                XElement portalLicenseKeyElement = XmlElementFinder.GetXmlElementFromXmlRoot(root, new string[] { XmlProperties.XmlElementResult, XmlProperties.XmlElementPortalLicenseKey });

                if (portalLicenseKeyElement != null)
                {
                    portalLicenseKey = portalLicenseKeyElement.Value;
                }
				
                XElement webServiceVersionElement = XmlElementFinder.GetXmlElementFromXmlRoot(root, new string[] { XmlProperties.XmlElementResult, XmlProperties.XmlElementWebServiceVersion });
				
                if (webServiceVersionElement != null)
                {
                    webServiceVersion = webServiceVersionElement.Value;
                }
            }

            return response;
		}
		
		/// <summary>
		/// The reply is not parsed here; the whole response string goes to the caller through
		/// serverInfoXml.
		/// </summary>
		public static void GetServerInfoEx5(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string serverInfoXml )
		{
			serverInfoXml = ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, "GetServerInfoEx5", new (string, object)[] { (nameof(eClientLicenseKey), eClientLicenseKey) });
		}

		public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet)
		{
			// The byte array is boxed as object in the argument tuple; how it is encoded for
			// sending is up to ExecHttpMethod.
			return ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, "UpdateDataSet", new (string, object)[] { (nameof(eTable), eTable), (nameof(compressedDataSet), compressedDataSet) });
		}

		public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append)
		{
			// The append flag is sent as a third named argument alongside the table and data.
			return ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, "UpdateDataSetEx", new (string, object)[] { (nameof(eTable), eTable), (nameof(compressedDataSet), compressedDataSet), (nameof(append), append) });
		}

		public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
		{
            string response = ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, "GetCustomerEmails", new (string, object)[] { (nameof(eTable), eTable), (nameof(filter), filter) });

            // response is passed by ref as both the source and a target, so Decode can replace the
            // string this method returns as well as fill dataSet.
            DataSetExtractor.Decode(response, ref dataSet, ref response);
			
			return response;
		}

		public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
		{
            // The field name, operator and value are sent as three separate arguments, in that
            // order.
            string response = ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, "GetCustomersInfo", new (string, object)[] { (nameof(eFieldName), eFieldName), (nameof(fieldOperator), fieldOperator), (nameof(fieldValue), fieldValue) });

            DataSetExtractor.Decode(response, ref dataSet, ref response);

			return response;
		}

		public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
		{
            string response = ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, "GetCustomerInfo", new (string, object)[] { (nameof(eFieldName), eFieldName), (nameof(fieldOperator), fieldOperator), (nameof(fieldValue), fieldValue) });

			// This uses the same decode step as GetCustomersInfo, so dataSet and the returned
			// response can both change.
			DataSetExtractor.Decode(response, ref dataSet, ref response);
			
			return response;
		}

		public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus )
		{
            // Only the activation key is sent.
            string response = ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, "GetOrderStatus", new (string, object)[] { (nameof(eActivationKey), eActivationKey) });

			orderStatus = string.Empty;
			
			return response;
		}

		public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet )
		{
			string response = ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, "GetOrder", new (string, object)[] { (nameof(eFilter), eFilter) });

			// The filter is sent unchanged, and the reply is decoded into dataSet in the same way
			// as the customer queries.
			DataSetExtractor.Decode(response, ref dataSet, ref response);
			
			return response;
		}

		public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
		{
			string response = ServiceInvoker.ExecHttpMethod(instance, webServiceUrl, "GetUserData", new (string, object)[] { (nameof(eFilter), eFilter) });

			// Decode can replace the returned response here as well as fill dataSet.
			DataSetExtractor.Decode(response, ref dataSet, ref response);
			
			return response;
		}
	}
}

/*
 * Reads and updates customer, order and user-data records on a license web service, returning
 * ADO.NET data sets, row collections, customer objects or success flags. Each service method shows
 * the nag dialog and validates the URL, encrypts its key or filter with wsUtils, then calls
 * QlmLicenseWebServiceExtensions when UseNetCoreServer says so, or otherwise a SOAP client from
 * CreateWebServiceClient whose async call is blocked on with Result. Returned XML is turned into a
 * DataSet by QlmXmlUtils.LoadDataSetFromXml. Read methods then key or map the rows; write methods
 * let ParseResults decide success and fill the error message. GetCustomersInfoEx makes no request
 * of its own and maps the rows that GetCustomersInfo returns.
 */
using System;
using System.Data;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{   
    
	public partial class QlmLicense : IQlmLicense, IDisposable
	{   

		///<include file='head.xml' path='head/QlmLicense/GetCustomerEmails/*'/>
		public DataSet GetCustomerEmails(string webServiceUrl)
		{
			// Stays null unless LoadDataSetFromXml yields a data set from the response text.
			DataSet customerEmails = null;
			// In this method the data set XML is kept in response, while the SOAP result text goes
			// to result.
			string response = string.Empty;
			string result = string.Empty;
			string encryptedXmlFilter;
			string encryptedObjectList;

			// Both checks run before the try block, so anything they throw goes straight to the
			// caller.
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			
		try {
					
			//Get an encrypted version of the filter
			encryptedXmlFilter = wsUtils.EncodeRequestData(StringTable.GetResourceString(76211), wsUtils.AdminEncryptionKey, encryptionEncoding);
			// The object list is taken from the string table and sent as is, while the filter
			// above is encoded with the admin key.
			encryptedObjectList = StringTable.GetResourceString(76178);
			
			// Determine whether to used native .NET Web Service methods or .Net Core.
			if (UseNetCoreServer(webServiceUrl))
			{		

				// The .NET Core path writes the data set XML into response through the ref
				// parameter.
				QlmLicenseWebServiceExtensions.GetCustomerEmails(this, GetWebServiceUrl(webServiceUrl), encryptedXmlFilter, encryptedObjectList, ref response);
	
			}
			else
			{
			
				// A new SOAP client is built on every call, using this instance's GUID and
				// SOAP-extension flag.
				QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

				// The request carries the shared soapExtension value, the encoded filter and the
				// object list, in that order.
				QlmAspService.GetCustomersEmailsRequest request = new QlmAspService.GetCustomersEmailsRequest(
					QlmWebServiceUtils.soapExtension,					
					encryptedXmlFilter,
					encryptedObjectList
				);	
				// Result blocks the calling thread until the service replies.
				QlmAspService.GetCustomersEmailsResponse response1 = qlmService.GetCustomersEmailsAsync(request).Result;

				response = response1.dataSet;
				result = response1.result;
			
			}

		} 		
		catch (WebException)
		{
			
		}
		
			// Runs even after a caught WebException; response is then still empty, and whatever
			// the loader returns for that decides the outcome.
			customerEmails = QlmXmlUtils.LoadDataSetFromXml(response);
			
			// The is object test is a null check on the loaded data set.
			if (customerEmails is object) {
				
				try {
					
					// Making CustomerID the primary key of the first table lets callers look up
					// rows with Rows.Find by customer ID.
					DataColumn[] pkComputerID = new DataColumn[1];
					pkComputerID[0] = customerEmails.Tables[0].Columns["CustomerID"];
					customerEmails.Tables[0].PrimaryKey = pkComputerID;
				}
				catch (Exception ex)
				{
					// If the first table is missing or the key cannot be set, the error is logged
					// with codes 1 and 585, and the data set is still returned without a key.
					LogEvent(1, 585, StringTable.GetResourceString(87838), MessageFormatter.FormatSingle(StringTable.GetResourceString(88056), ex.Message));
				}
			}
			
			return customerEmails;						

				
		}

		///<include file='head.xml' path='head/QlmLicense/GetCustomersInfo/*'/>
		public DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue, out string response)
		{

			// Holds the data set XML; it is sent empty in the SOAP request and filled from the
			// reply.
			string encryptedresponse = string.Empty;
			DataSet customerInfo = null;
			string result = string.Empty;

			// The out parameter is set first so that every path that leaves the method has
			// assigned it.
			response = string.Empty;
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			
			
			try
			{
				
				// Only the field name is encoded with the admin key; the operator and value are
				// passed as given.
				string eFieldName = wsUtils.EncodeRequestData(fieldName, wsUtils.AdminEncryptionKey, encryptionEncoding);


				// Determine whether to used native .NET Web Service methods or .Net Core.
				if (UseNetCoreServer(webServiceUrl))
				{

					// The .NET Core helper returns the result text and fills the data set XML
					// through the ref argument.
					response = QlmLicenseWebServiceExtensions.GetCustomersInfo(this, GetWebServiceUrl(webServiceUrl), eFieldName, fieldOperator, fieldValue, ref encryptedresponse);

				}
				else
				{

					QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

					QlmAspService.GetCustomersInfoRequest request = new QlmAspService.GetCustomersInfoRequest(
						QlmWebServiceUtils.soapExtension,
						eFieldName,
						fieldOperator,
						fieldValue,
						encryptedresponse
					);
					QlmAspService.GetCustomersInfoResponse response1 = qlmService.GetCustomersInfoAsync(request).Result;

					response = response1.result;
					encryptedresponse = response1.dataSet;


				}
			}
			catch (WebException webExp)
			{
				// On a WebException, response carries the error text and encryptedresponse stays
				// empty.
				response = ConstructErrorResponse(global::QlmLicenseLib.Resources.LocalizedString28, webExp, webServiceUrl);
			}

			// The data set is loaded whether or not the request succeeded.
			customerInfo = QlmXmlUtils.LoadDataSetFromXml(encryptedresponse);
			if (customerInfo is object) {
				
				try {
					
					DataColumn[] pkComputerID = new DataColumn[1];
					pkComputerID[0] = customerInfo.Tables[0].Columns["CustomerID"];
					customerInfo.Tables[0].PrimaryKey = pkComputerID;
				}
				catch (Exception ex)
				{
					// Same key setup as GetCustomerEmails; a failure is logged under different
					// resource strings.
					LogEvent(1, 585, StringTable.GetResourceString(88341), MessageFormatter.FormatSingle(StringTable.GetResourceString(88562), ex.Message));
				}
			}
			
			return customerInfo;
		}		
		
        /// <summary>
        /// Maps the rows from GetCustomersInfo into customer objects, one slot per row.
        /// </summary>
        public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue)
        {
            string response = string.Empty;

            IQlmCustomerInfo[] customersInfo = null;

            // The response text is not used here, so a service error shows only as a null result.
            DataSet dataSet = GetCustomersInfo(webServiceUrl, fieldName, fieldOperator, fieldValue, out response);
            // Returns null, never an empty array, when there is no data set, no table or no row.
            if (dataSet != null && dataSet.Tables.Count > 0)
            {
                int count = dataSet.Tables[0].Rows.Count;
                if (count > 0)
                {
                    // The array is sized to the row count before any row is mapped.
                    customersInfo = new QlmCustomerInfo[count];

                    int idx = 0;
                    foreach (DataRow ci in dataSet.Tables[0].Rows)
                    {
                        try
                        {
                            // Convert.ToBoolean on text accepts True or False in any case; a
                            // DBNull gives empty text, which throws and leaves false.
                            bool icml = false;
                            try
                            {
                                icml = Convert.ToBoolean(ci["IncludeInMailList"].ToString());
                            }
                            catch
                            {
                            }

                            bool pc = false;
                            try
                            {
                                pc = Convert.ToBoolean(ci["PrivacyConsent"].ToString());
                            }
                            catch
                            {
                            }

                            string orgName = string.Empty;
                            try
                            {
                                if (!ci.IsNull("OrganizationName"))
                                {
                                    orgName = ci["OrganizationName"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string orgNotes = string.Empty;
                            try
                            {
                                if (!ci.IsNull("OrganizationNotes"))
                                {
                                    orgNotes = ci["OrganizationNotes"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            // -1 marks a null OrganizationID, but TryParse writes 0 when the text
                            // is not a number, so a value of abc gives 0, not -1.
                            int orgId = -1;
                            try
                            {
                                if (!ci.IsNull("OrganizationID"))
                                {
                                    int.TryParse(ci["OrganizationID"].ToString(), out orgId);
                                }
                            }
                            catch
                            {
                            }

                            string loginName = string.Empty;
                            try
                            {
                                if (!ci.IsNull("LoginName"))
                                {
                                    loginName = ci["LoginName"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string userData1 = string.Empty;
                            try
                            {
                                if (!ci.IsNull("UserData1"))
                                {
                                    userData1 = ci["UserData1"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string externalId = string.Empty;
                            try
                            {
                                if (!ci.IsNull("ExternalID"))
                                {
                                    externalId = ci["ExternalID"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string emailDistributionList = string.Empty;
                            try
                            {
                                if (!ci.IsNull("EmailDistributionList"))
                                {
                                    emailDistributionList = ci["EmailDistributionList"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            // The required columns are read directly; a missing one throws to the
                            // outer catch and leaves this slot null, while a DBNull becomes empty
                            // text.
                            QlmCustomerInfo cust = new QlmCustomerInfo(ci["FullName"].ToString(), ci["Email"].ToString(),
                            ci["Phone"].ToString(), ci["Fax"].ToString(),
                            ci["Mobile"].ToString(), ci["Company"].ToString(),
                            ci["Address1"].ToString(), ci["Address2"].ToString(),
                            ci["State"].ToString(), ci["Country"].ToString(),
                            ci["IPAddress"].ToString(), ci["Zip"].ToString(),
                            ci["City"].ToString(), ci["Notes"].ToString(),
                            ci["CreatedByAffiliate"].ToString(), ci["CustomerID"].ToString(), icml, pc, orgId, loginName, userData1, externalId, emailDistributionList);

                            // The slot is filled before the dates are read, so a failed date cast
                            // keeps the customer but skips any dates after it.
                            customersInfo[idx] = cust;
                            customersInfo[idx].OrganizationInfo.OrganizationNotes = orgNotes;
                            customersInfo[idx].OrganizationInfo.OrganizationName = orgName;
                            if (!ci.IsNull("CreationDate"))
                            {
                                // The direct cast needs a DateTime column; any other type throws
                                // to the outer catch.
                                customersInfo[idx].CreationDate = (DateTime)ci["CreationDate"];
                            }

                            if (!ci.IsNull("ModifiedDate"))
                            {
                                customersInfo[idx].ModifiedDate = (DateTime)ci["ModifiedDate"];
                            }

                            if (!ci.IsNull("PrivacyConsentLastUpdate"))
                            {
                                customersInfo[idx].PrivacyConsentLastUpdate = (DateTime)ci["PrivacyConsentLastUpdate"];
                            }
                        }
                        catch
                        {
                        }

                        // idx moves on even when a row fails, so three rows with the second
                        // failing give the array [customer, null, customer].
                        idx++;
                    }
                }
            }

            return customersInfo;
        }		
		
		
        public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
		{
			// Holds the data set XML; it is sent empty and filled by whichever service call
			// succeeds.
			string encryptedresponse = string.Empty;
			
			IQlmCustomerInfo customerInfo = null;

			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			DataSet dataSet = null;
			string response = string.Empty;

			//remove any embedded activation key separator.
			//The activation key separator is designed to help people
			//read easier but it has to be removed before
			//the next Qlm function call is made
			activationKey = activationKey.Replace("-","");

			
	
		try {
			
			// The key is encoded with the communication key, not the admin key used by the
			// customer list queries.
			string eActKey = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);				
			// The field name is encoded for the generic lookup used by the .NET Core path and by
			// the SOAP fallback.
			string eField = wsUtils.EncodeRequestData("ActivationKey", wsUtils.CommunicationEncryptionKey, encryptionEncoding);
			string fieldOperator = "=";
			// Single quotes are doubled and the key is wrapped in quotes, so AB'C becomes 'AB''C'.
			string fieldValue = "'" + activationKey.Replace("'", "''") + "'";
            
            // Determine whether to used native .NET Web Service methods or .Net Core.
            if (UseNetCoreServer(webServiceUrl))
            {
	            // The return value is not kept here; only the data set XML written through the ref
	            // argument is used.
	            QlmLicenseWebServiceExtensions.GetCustomerInfo(this, GetWebServiceUrl(webServiceUrl), eField, fieldOperator, fieldValue, ref encryptedresponse);

            }
            else
            {
				QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);						
	            
				// The SOAP path first tries the lookup that takes the encoded activation key.
				QlmAspService.GetCustomerInfoFromActivationKeyRequest request = new QlmAspService.GetCustomerInfoFromActivationKeyRequest(
					QlmWebServiceUtils.soapExtension,
					eActKey,
					encryptedresponse
				);
				try
				{
					QlmAspService.GetCustomerInfoFromActivationKeyResponse response1 = qlmService.GetCustomerInfoFromActivationKeyAsync(request).Result;

					response = response1.result;
					encryptedresponse = response1.dataSet;
				}
				catch (AggregateException ex)
				{
					// Only an aggregate exception with this HRESULT triggers the retry with the
					// field, operator and value filter; any other one leaves encryptedresponse
					// empty.
					if (Marshal.GetHRForException(ex) == -2146233088)
					{
						try
						{
							QlmAspService.GetCustomerInfoRequest request2 = new QlmAspService.GetCustomerInfoRequest(
								QlmWebServiceUtils.soapExtension,
								eField, fieldOperator,
								fieldValue,
								encryptedresponse
							);
							QlmAspService.GetCustomerInfoResponse response1 = qlmService.GetCustomerInfoAsync(request2).Result;

							response = response1.result;
							encryptedresponse = response1.dataSet;
						}
						catch (Exception ex2)
						{
							ConstructConnectionErrorResponse(global::QlmLicenseLib.Resources.LocalizedString28, ex2, webServiceUrl);
						}
					}
				}
			} 
		}
		catch (WebException webExp)
        {
            ConstructErrorResponse(global::QlmLicenseLib.Resources.LocalizedString28, webExp, webServiceUrl);
        }
        
        // The load runs after both success and failure; with no reply, encryptedresponse is still
        // empty.
        dataSet = QlmXmlUtils.LoadDataSetFromXml(encryptedresponse);

        // Only the first row is used, even when the filter matches several.
        if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
		{
			DataRow customerInfoData = dataSet.Tables[0].Rows[0];
			
			bool icml = false;
			try
			{
				icml = Convert.ToBoolean(customerInfoData["IncludeInMailList"].ToString());
			}
			catch
			{
			}

			bool pc = false;
			try
			{
				pc = Convert.ToBoolean(customerInfoData["PrivacyConsent"].ToString());
			}
			catch
			{
			}

			string orgName = string.Empty;
			try
			{
				if (!customerInfoData.IsNull("OrganizationName"))
				{
					orgName = customerInfoData["OrganizationName"].ToString();
				}
			}
			catch
			{
			}

			string orgNotes = string.Empty;
			try
			{
				if (!customerInfoData.IsNull("OrganizationNotes"))
				{
					orgNotes = customerInfoData["OrganizationNotes"].ToString();
				}
			}
			catch
			{
			}

			int orgId = -1;
			try
			{
				if (!customerInfoData.IsNull("OrganizationID"))
				{
					Int32.TryParse(customerInfoData["OrganizationID"].ToString(), out orgId);
				}
			}
			catch
			{
			}

			string loginName = string.Empty;
			try
			{
				if (!customerInfoData.IsNull("LoginName"))
				{
					loginName = customerInfoData["LoginName"].ToString();
				}
			}
			catch
			{
			}

			string userData1 = string.Empty;
			try
			{
				if (!customerInfoData.IsNull("UserData1"))
				{
					userData1 = customerInfoData["UserData1"].ToString();
				}
			}
			catch
			{
			}

			string externalId = string.Empty;
			try
			{
				if (!customerInfoData.IsNull("ExternalID"))
				{
					externalId = customerInfoData["ExternalID"].ToString();
				}
			}
			catch
			{
			}

			string emailDistributionList = string.Empty;
			try
            {
				if (!customerInfoData.IsNull("EmailDistributionList"))
                {
					emailDistributionList = customerInfoData["EmailDistributionList"].ToString();
                }
			}
			catch
            {
            }

			// This construction is not wrapped in a try, so a missing required column throws out
			// of the method, unlike in GetCustomersInfoEx.
			customerInfo = new QlmCustomerInfo(customerInfoData["FullName"].ToString(), customerInfoData["Email"].ToString(),
			customerInfoData["Phone"].ToString(), customerInfoData["Fax"].ToString(),
			customerInfoData["Mobile"].ToString(), customerInfoData["Company"].ToString(),
			customerInfoData["Address1"].ToString(), customerInfoData["Address2"].ToString(),
			customerInfoData["State"].ToString(), customerInfoData["Country"].ToString(),
			customerInfoData["IPAddress"].ToString(), customerInfoData["Zip"].ToString(),
			customerInfoData["City"].ToString(), customerInfoData["Notes"].ToString(),
			customerInfoData["CreatedByAffiliate"].ToString(), customerInfoData["CustomerID"].ToString(),
				icml, pc, orgId, loginName, userData1, externalId, emailDistributionList);			

			customerInfo.OrganizationInfo.OrganizationNotes = orgNotes;
			customerInfo.OrganizationInfo.OrganizationName = orgName;
				
			// Each date is read in its own try, so one bad date does not stop the others from
			// being set.
			try
			{
				if (!customerInfoData.IsNull("CreationDate"))
				{
					customerInfo.CreationDate = (DateTime)customerInfoData["CreationDate"];
				}
			}
			catch
			{
			}

			try
			{
				if (!customerInfoData.IsNull("ModifiedDate"))
				{
					customerInfo.ModifiedDate = (DateTime)customerInfoData["ModifiedDate"];
				}
			}
			catch
			{
			}

			try
			{
				if (!customerInfoData.IsNull("PrivacyConsentLastUpdate"))
				{
					customerInfo.PrivacyConsentLastUpdate = (DateTime)customerInfoData["PrivacyConsentLastUpdate"];
				}
			}
			catch
			{
			}
		}

			return customerInfo;
		}		

		///<include file='head.xml' path='head/QlmLicense/GetOrder/*'/>
		public DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
		{
			DataRowCollection order = null;
			string encryptedresponse = string.Empty;

			response = string.Empty;
			
			
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			
			try
			{				
				long orderNumber;
				// A non-integer orderID such as 12a returns null before any request is sent.
				if (!long.TryParse(orderID, NumberStyles.Integer, CultureInfo.InvariantCulture, out orderNumber))
				{
					return order;
				}

				// For orderID 42 the filter becomes ID=42 AND (OrderTypeIndex=0 OR
				// OrderTypeIndex=1 OR OrderTypeIndex=2); the invariant culture keeps the digits
				// free of group separators.
				string ord = string.Concat("ID=", orderNumber.ToString(CultureInfo.InvariantCulture), " AND (OrderTypeIndex=0 OR OrderTypeIndex=1 OR OrderTypeIndex=2)");
				string eOrd = wsUtils.EncodeRequestData(ord, wsUtils.AdminEncryptionKey, encryptionEncoding);
	
				
				// Determine whether to used native .NET Web Service methods or .Net Core.
				if (UseNetCoreServer(webServiceUrl))
				{	

					response = QlmLicenseWebServiceExtensions.GetOrder(this, GetWebServiceUrl(webServiceUrl), eOrd, ref encryptedresponse);

				}
				else
				{
					
					QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

					// Unlike the other requests in this file, this one is built without the
					// soapExtension value.
					QlmAspService.GetOrderRequest request = new QlmAspService.GetOrderRequest(
						eOrd,
						encryptedresponse
					);
					QlmAspService.GetOrderResponse response1 = qlmService.GetOrderAsync(request).Result;

					response = response1.result;
					encryptedresponse = response1.dataSet;

				}
				
			}
			catch (WebException webExp)
			{
				response = ConstructErrorResponse(global::QlmLicenseLib.Resources.LocalizedString28, webExp, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			string status = string.Empty;
			
			// Rows are returned only when ParseResults accepts the response; the licenseInfo and
			// status it fills are not returned.
			if (ParseResults(response, ref licenseInfo, ref status))
			{				
				
				DataSet dataSet = QlmXmlUtils.LoadDataSetFromXml(encryptedresponse);
				if (dataSet is object && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
				{
					// The method returns the first table's live row collection, which stays tied
					// to its data set.
					order = dataSet.Tables[0].Rows;
				}
				
			}
			
			return order;					
		}

		///<include file='head.xml' path='head/QlmLicense/GetUserData/*'/>
		public string GetUserData(string webServiceUrl, string activationKey, out string response)
		{
			string userData = string.Empty;
			string encryptedresponse = string.Empty;			

			response = string.Empty;
			
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			// Dashes are removed and the key is normalized before the query, which GetCustomerInfo
			// does not do.
			activationKey = activationKey.Replace("-", "");
			activationKey = KeyNormalizer.Normalize(activationKey);
			
			 		
		try {
			
				// The filter quotes the key with its single quotes doubled, for example
				// ActivationKey='AB''C'.
				string qry = "ActivationKey='" + activationKey.Replace("'", "''") + "'";
				string eUserDataFilter = wsUtils.EncodeRequestData(qry, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				
				// Determine whether to used native .NET Web Service methods or .Net Core.
				if (UseNetCoreServer(webServiceUrl))
				{	

					response = QlmLicenseWebServiceExtensions.GetUserData(this, GetWebServiceUrl(webServiceUrl), eUserDataFilter, ref encryptedresponse);
	
				}
				else
				{					
					QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);	

					QlmAspService.GetUserDataRequest request = new QlmAspService.GetUserDataRequest(
						QlmWebServiceUtils.soapExtension,
						eUserDataFilter,
						encryptedresponse
					);
					QlmAspService.GetUserDataResponse response1 = qlmService.GetUserDataAsync(request).Result;

					response = response1.result;
					encryptedresponse = response1.dataSet;

					
				}
				
		
				} 
		catch (WebException webExp)
		{
			response = ConstructErrorResponse(global::QlmLicenseLib.Resources.LocalizedString28, webExp, webServiceUrl);
		}
	
			DataSet dataSet = QlmXmlUtils.LoadDataSetFromXml(encryptedresponse);
			if ((dataSet is object) && (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0))
			{
				DataRow drUserData = dataSet.Tables[0].Rows[0];
				if (drUserData is object)
				{
					try
					{
						// The column name comes from the string table; a missing column or
						// conversion error leaves userData empty.
						userData = Convert.ToString(drUserData[StringTable.GetResourceString(83034)]);
					}
					catch
					{
					}
				}
			}
				
			// Returns an empty string when the request fails or no row is found.
			return userData;

		}

		///<include file='head.xml' path='head/QlmLicense/SetUserData/*'/>
		public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
		{
			string response = string.Empty;
			errorMessage = string.Empty;

			
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			
			 		
		try {
			
			// The activation key is encoded exactly as passed, with no dash removal or
			// normalization, and userData is sent without encoding.
			string encryptedActivationKey = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
			
			// Determine whether to used native .NET Web Service methods or .Net Core.
			if (UseNetCoreServer(webServiceUrl))
			{	

				response = QlmLicenseWebServiceExtensions.SetUserData(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, userData);
	
			}
			else
			{					
				QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);
				
				// This SOAP call takes its arguments directly instead of a request object, and the
				// reply text is in its response field.
				QlmAspService.SetUserDataResponse response1 = qlmService.SetUserDataAsync(
					QlmWebServiceUtils.soapExtension, 
					encryptedActivationKey,
					userData
					).Result;

				response = response1.response;

			}

		}
		catch (WebException webExp)
		{
			response = ConstructErrorResponse(global::QlmLicenseLib.Resources.LocalizedString28, webExp, webServiceUrl);
		}

			//Get the type of message and other data from the server response
			ILicenseInfo licenseInfo = new LicenseInfo();
			string status = string.Empty;
					
			// ParseResults writes its message into errorMessage, and its result becomes the return
			// value.
			if (ParseResults(response, ref licenseInfo, ref errorMessage))
			{
				return true;
			}
			else
			{
				return false;
			}


		}

		///<include file='head.xml' path='head/QlmLicense/SetUserDataInActivationLog/*'/>
		public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage)
		{
			string response = string.Empty;
			errorMessage = string.Empty;


			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);


		try {

			// Only the activation key is encoded; computerID and userData are sent as given.
			string encryptedActivationKey = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

			// Determine whether to used native .NET Web Service methods or .Net Core.
			if  (UseNetCoreServer(webServiceUrl))
			{		

				// The .NET Core helper returns the reply text that ParseResults reads below.
				response = QlmLicenseWebServiceExtensions.SetUserDataInActivationLog(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, userData);
	
			}
			else
			{					
				QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

				QlmAspService.SetUserDataInActivationLogResponse response1 = qlmService.SetUserDataInActivationLogAsync(
					QlmWebServiceUtils.soapExtension, 
					encryptedActivationKey,
					computerID,
					userData
				).Result;

				response = response1.response;

			}

		 }
		catch (WebException webExp)
		{
			response = ConstructErrorResponse(global::QlmLicenseLib.Resources.LocalizedString28, webExp, webServiceUrl);
		}

			//Get the type of message and other data from the server response
			ILicenseInfo licenseInfo = new LicenseInfo();
			string status = string.Empty;
					
			// Success and errorMessage are decided the same way as in SetUserData.
			if (ParseResults(response, ref licenseInfo, ref errorMessage))
			{
				return true;
			}
			else
			{
				return false;
			}


		}
		
	}

}

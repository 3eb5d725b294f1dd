using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Net;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Net.Mail;
using System.Reflection;
using System.Web;
using Microsoft.Win32;

namespace QlmLicenseLib
{
	/// <summary>
	/// Class responsible for validating the license key in a computer
	/// </summary>
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// This api downloads the latest product changes a product in
        /// the QLM Web Manager
		/// </summary>
		/// <param name="webServiceUrl">a valid web service url</param>
		/// <param name="serverDate">the last product update received by the clients</param>
		/// <param name="dataSet">returns the latest products</param>
		/// <param name="response">the response from the server. Returns empty string on success</param>
		public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, 
            ref string dataSet, out string response)
		{
			// response stays empty unless the service returns text or a WebException is caught.
			response = string.Empty;
			string errorMessage = string.Empty;		
			SetWorkingResourcePath();
			SetWebServiceAddress(webServiceUrl);

			string data = "";
			// The caller's date is reset before the request is built, so the SOAP request always
			// sends DateTime.MinValue and the REST call gets MinValue by ref. The server-returned
			// date then overwrites it.
			serverDate = DateTime.MinValue;
            try
            {
				// Unlike UploadProducts, this call passes DecryptionKey explicitly to
				// EncryptDataV2.
				data = wsUtils.EncryptDataV2(GetComputerID(), wsUtils.DecryptionKey, encryptionEncoding);       

                if (IsRestVersion(webServiceUrl))
                {
					response = QlmServiceRestCalls.DownloadProducts(this, GetRestServicePath(webServiceUrl), data, ref serverDate, ref errorMessage);
				}
                else
                {
					// The SOAP client is built per call from the URL and the current trace
					// settings.
					QlmWebService.QlmService service = GetWebService(webServiceUrl, GetSoapExtensionTraceOption(), enableSoapExtension);
					QlmAspService.DownloadProductsRequest aspRequest = QlmWebServiceUtils.CreateDownloadProducts_V2_Request(
						QlmWebServiceUtils.soapExtension,
                        data,
						serverDate,
						errorMessage);
					QlmAspService.DownloadProductsResponse aspResponse = QlmWebServiceUtils.CreateDownloadProducts_V2_Response(service.DownloadProducts(aspRequest));

					response = aspResponse.result;
					serverDate = aspResponse.lastProductUpdate;
                    errorMessage = aspResponse.eDataSet;
				}
			}
			catch (WebException ex)
			{
				response = this.GetWebServiceError(MethodBase.GetCurrentMethod().Name, ex, webServiceUrl);
			}

			try
			{
				string eDataSet = string.Empty;
                // The encrypted payload arrives in errorMessage (taken from eDataSet on SOAP, or
                // filled by the REST call). It is decrypted into dataSet here. If a WebException
                // occurred, errorMessage is still empty, so dataSet comes from decrypting an empty
                // string.
                wsUtils.DecryptDataV2(errorMessage, wsUtils.DecryptionKey, encryptionEncoding,
                    out dataSet, out eDataSet);

                // If decryption yields nothing, the raw server text is passed through instead, so
                // the caller still sees what came back.
                if (String.IsNullOrWhiteSpace(dataSet))
                    dataSet = errorMessage;
			}
			catch (WebException ex)
			{
				response = this.GetWebServiceError(MethodBase.GetCurrentMethod().Name, ex, webServiceUrl);
			}
		}

		/// <summary>
		/// This api uploads and subsequently adds missing products/product versions in 
		/// a manager. This call does not overwrite existing products/product versions.
		/// </summary>
		/// <param name="webServiceUrl">a valid web service url</param>
		/// <param name="productsXml">xml data for products</param>
		/// <param name="updatedUtcDate">time of the newest product retrieved from server </param>
		/// <param name="response">the server response. Returns empty string on success.</param>
		/// <returns></returns>
		public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate,
			out string response)
		{
			// This overload always uploads with overwrite set to true.
			return this.UploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
		}

		/// <summary>
		/// This api uploads an overwrites existing products in a manager. If a product/product version already exists, 
		/// it will be overwritten with the data supplied.
		/// </summary>
		/// <param name="webServiceUrl">a valid web service url</param>
		/// <param name="productsXml">xml data for products</param>
		/// <param name="updatedUtcDate">time of the newest product retrieved from server </param>
		/// <param name="overwrite">indicates whether or not the to be added products be overwritten</param>
		/// <param name="response">the server response. Returns empty string on success.</param>
		/// <returns></returns>
		public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, 
			bool overwrite,out string response)
		{
			response = string.Empty;
			string errorMessage = string.Empty;
			ILicenseInfo license;
			QlmWebService.QlmService service = null;
			try
			{
				SetWorkingResourcePath();
				SetWebServiceAddress(webServiceUrl);			

				string data = string.Empty;                
                // This overload of EncryptDataV2 takes no explicit key, unlike the other calls in
                // this file.
                data = wsUtils.EncryptDataV2(GetComputerID(), encryptionEncoding);

                if (IsRestVersion(webServiceUrl))
                {
					// On REST, overwrite is always sent, and there is no retry path.
					response = QlmServiceRestCalls.UploadProducts(this, GetRestServicePath(webServiceUrl), data, productsXml, updatedUtcDate, overwrite);
				}
                else
                {
					service = GetWebService(webServiceUrl, GetSoapExtensionTraceOption(), enableSoapExtension);

                    try
					{
						response =
							service.UploadProducts_V2(
							   QlmWebServiceUtils.soapExtension,
							   data,
							   productsXml,
							   updatedUtcDate,
							   overwrite).result;
					}
					catch (AggregateException ae)
					{
						// Only this HResult triggers a second call without the overwrite argument.
						// Any other AggregateException is swallowed: response stays empty and goes
						// on to decryption.
						if (ae.HResult == -2146233088)
						{
							//Retry the call without the 'overwrite' option
							response =
							service.UploadProducts_V2(
							   QlmWebServiceUtils.soapExtension,
							   data,
							   productsXml,
							   updatedUtcDate).result;
						}
					}
				}
			}
			catch (WebException ex)
			{
				response = this.GetWebServiceError(MethodBase.GetCurrentMethod().Name, ex, webServiceUrl);
			}

			// Success depends only on whether the server response decrypts. A WebException message
			// from GetWebServiceError also goes through DecryptDataV2, so the result follows what
			// that method does with such text.
			license = LicenseInfoFactory.CreateLicenseInfo();

			if (!wsUtils.DecryptDataV2(response, ref license, ref errorMessage))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// This api updates the version information for a product in a 
		/// QLM Web Manager. No change is done to the production information provided in the 'versionInformation' data
		/// </summary>
		/// <param name="webServiceUrl">a valid web service url</param>
		/// <param name="xmlVersionInformation">Xml that provides version information</param>
		/// <param name="productID">the id of the product to update</param>
		/// <param name="majorVersion">the major version part of the product</param>
		/// <param name="minorVersion">the minor version part of the product</param>
		/// <param name="errorMessage">
		/// Returns true if operation succeeded, otherwise returns false and gets the error message
		/// </param>
		/// <returns></returns>
		public bool UpdateProductLatestVersionInformation(string webServiceUrl, 
			string xmlVersionInformation, int productID, int majorVersion, 
			int minorVersion, out string errorMessage)
		{
			string response = string.Empty;
			errorMessage = string.Empty;
			ILicenseInfo license;
			SetWorkingResourcePath();
			SetWebServiceAddress(webServiceUrl);
			string encryptedText;

			try
			{
                encryptedText = wsUtils.EncryptDataV2(xmlVersionInformation,
                    wsUtils.DecryptionKey, encryptionEncoding);

                if (IsRestVersion(webServiceUrl))
                {
					response = QlmServiceRestCalls.UpdateProductLatestVersionInformation(this, GetRestServicePath(webServiceUrl), encryptedText, productID, majorVersion, minorVersion);
				}
                else
                {
					response =
						GetWebService(webServiceUrl, GetSoapExtensionTraceOption(), enableSoapExtension).UpdateProductLatestVersionInformation_V2(
							QlmWebServiceUtils.soapExtension,
							encryptedText,
							productID,
							majorVersion,
							minorVersion).result;
				}
			}
			catch (WebException ex)
			{
				response = this.GetWebServiceError(MethodBase.GetCurrentMethod().Name, ex, webServiceUrl);
			}

			license = LicenseInfoFactory.CreateLicenseInfo();

			// The decryption error text is written into the out errorMessage parameter.
			if (!wsUtils.DecryptDataV2(response, ref license, ref errorMessage))
			{
				return false;
			}
		
			return true;
		}

		/// <summary>
		/// This api downloads the latest affiliate changes from a affiliate in the QLM Web Manager
		/// </summary>
		/// <param name="webServiceUrl">a valid web service url</param>
		/// <param name="lastAffiliateUpdate">the last affiliate update received by the clients</param>
		/// <param name="dataSet">returns the latest affiliates</param>
		/// <param name="response">the server response. Returns empty string on success.</param>
		public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet, out string response)
		{
			response = string.Empty;
			SetWorkingResourcePath();
			SetWebServiceAddress(webServiceUrl);

			string errorMessage = string.Empty;

			string encryptedText;
            try
			{
                // The affiliate request is keyed by the MAC address, not by GetComputerID as in
                // DownloadProducts.
                encryptedText = wsUtils.EncryptDataV2(MachineID.MacAddress(), wsUtils.DecryptionKey, encryptionEncoding);
                if (IsRestVersion(webServiceUrl))
                {
					response = QlmServiceRestCalls.DownloadAffiliates(this, GetRestServicePath(webServiceUrl), encryptedText, ref lastAffiliateUpdate, ref errorMessage);
				}
                else
                {
					QlmWebService.QlmService service = GetWebService(webServiceUrl, GetSoapExtensionTraceOption(), enableSoapExtension);
					QlmAspService.DownloadAffiliatesRequest request = QlmWebServiceUtils.CreateDownloadAffiliates_V2_Request(
						QlmWebServiceUtils.soapExtension,
                        encryptedText,
						lastAffiliateUpdate,
						errorMessage);

					QlmAspService.DownloadAffiliatesResponse aspresponse = QlmWebServiceUtils.CreateDownloadAffiliates_V2_Response(service.DownloadAffiliates(request));

					response = aspresponse.result;
					errorMessage = aspresponse.eDataSet;
					lastAffiliateUpdate = aspresponse.lastAffiliateUpdate;
				}
			}
			catch (WebException ex)
			{
				response = this.GetWebServiceError(MethodBase.GetCurrentMethod().Name, ex, webServiceUrl);
			}

			string eDataSet = string.Empty;
            // Unlike DownloadProducts, there is no fallback to the raw text, so dataSet is
            // whatever decryption returns.
            wsUtils.DecryptDataV2(errorMessage, wsUtils.DecryptionKey, encryptionEncoding,
                out dataSet, out eDataSet);
		}

		/// <summary>
		/// This api downloads all affected keys for a user group
		/// </summary>
		/// <param name="webServiceUrl">a valid web service url</param>
		/// <param name="userGroup"></param>
		/// <param name="dataSet">returns the affected keys</param>
		/// <param name="response">the server response. Returns empty string on success.</param>
		public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
		{
			response = string.Empty;
			SetWorkingResourcePath();
			SetWebServiceAddress(webServiceUrl);

			string errorMessage = string.Empty;

			string encryptedText;
            try
			{
                // The user group name is sent encrypted with the same key that is used to decrypt
                // the reply.
                encryptedText = wsUtils.EncryptDataV2(userGroup, wsUtils.DecryptionKey, encryptionEncoding);                
                if (IsRestVersion(webServiceUrl))
                {
					response = QlmServiceRestCalls.GetUserGroup(this, GetRestServicePath(webServiceUrl), encryptedText, ref errorMessage);
				}
                else
                {
					QlmWebService.QlmService service = GetWebService(webServiceUrl, GetSoapExtensionTraceOption(), enableSoapExtension);
					QlmAspService.GetUserGroupRequest request = QlmWebServiceUtils.CreateUserGroup_V2_Request(
						QlmWebServiceUtils.soapExtension,
                        encryptedText,
						errorMessage);

					QlmAspService.GetUserGroupResponse aspresponse = QlmWebServiceUtils.CreateUserGroup_V2_Response(service.UserGroup(request));

					response = aspresponse.result;
					errorMessage = aspresponse.eDataSet;
				}
			}
			catch (WebException ex)
			{
				response = this.GetWebServiceError(MethodBase.GetCurrentMethod().Name, ex, webServiceUrl);
			}

			string eDataSet = string.Empty;
            wsUtils.DecryptDataV2(errorMessage, wsUtils.DecryptionKey,
                encryptionEncoding, out dataSet, out eDataSet);
		}

		

		/// <summary>
		/// This api downloads the license properties generated on a computer to the QLM Web Manager.
		/// Required when using the Enterprise version of QLM.
		/// </summary>
		/// <param name="webServiceUrl">a valid web service url</param>
		/// <param name="activationKey">the activation key to use to download license properties</param>
		/// <param name="dataSet">returns the license properties</param>
		/// <param name="response">the server response. Returns empty string on success.</param>
		public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
		{
			response = string.Empty;
			SetWorkingResourcePath();
			SetWebServiceAddress(webServiceUrl);
			string errorMessage = string.Empty;

			string encryptedText;
            try
			{
                // The activation key itself is the encrypted request payload.
                encryptedText = wsUtils.EncryptDataV2(activationKey, wsUtils.DecryptionKey, encryptionEncoding);

                if (IsRestVersion(webServiceUrl))
                {
					response = QlmServiceRestCalls.DownloadComputerProperties(this, GetRestServicePath(webServiceUrl), encryptedText, ref errorMessage);
				}
                else
                {
					QlmWebService.QlmService service = GetWebService(webServiceUrl, GetSoapExtensionTraceOption(), enableSoapExtension);
					QlmAspService.DownloadComputerPropertiesRequest request = 
						QlmWebServiceUtils.CreateDownloadComputerProperties_V2_Request(
							QlmWebServiceUtils.soapExtension,
                            encryptedText,
							errorMessage);
					try
					{

						QlmAspService.DownloadComputerPropertiesResponse aspresponse = QlmWebServiceUtils.CreateDownloadComputerProperties_V2_Response(service.DownloadComputerProperties(request));
						response = aspresponse.result;
						errorMessage = aspresponse.eDataSet;
					}
					catch (AggregateException ae)
					{
						
						// For this HResult the caller gets a formatted certificate message in
						// response. Any other AggregateException is rethrown, and the WebException
						// handler below does not catch it.
						if (ae.HResult == -2146233088)
						{
							response = string.Format(QlmMessages.ServerCertificateSelfSignedError, ae);
						}
						else
						{
							throw ae;
						}
					}
				}
			}
			catch (WebException ex)
			{
				response = this.GetWebServiceError(MethodBase.GetCurrentMethod().Name, ex, webServiceUrl);
			}

			string eDataSet = string.Empty;
            wsUtils.DecryptDataV2(errorMessage, wsUtils.DecryptionKey,
                encryptionEncoding, out dataSet, out eDataSet);
		}

		/// <summary>
		/// This returns the path with FileSystem.UpdatePath applied. A bare file name with no
		/// directory is placed beside the executing assembly. When createDirectory is set, a
		/// missing folder is created. If creation fails, a warning is logged and the path is still
		/// returned, so the write that follows is where the error surfaces.
		/// </summary>
		private string ResolveLicenseFolder(string fileName, bool createDirectory)
        {
			string updatedFileName = FileSystem.UpdatePath(fileName);

			string directoryPath = Path.GetDirectoryName(updatedFileName);
			if (String.IsNullOrWhiteSpace(directoryPath))
			{
				//If no path is supplied, use the folder of the executing assembly to save the file
				directoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				// Path.Combine is used so the directory separator is correct.
				updatedFileName = Path.Combine(directoryPath, updatedFileName);
			}

			if (createDirectory)
			{
				if (!Directory.Exists(directoryPath))
				{
					try
					{
						Directory.CreateDirectory(directoryPath);
					}
					catch (Exception ex)
					{
						string message = string.Format("Could save to [{0}] because: [{1}]", directoryPath, ex.GetBaseException().Message);
						QlmLogger.Log(0x01,730, QlmStandardMessages.QlmWarning, message);

						//Fail silently
					}
				}
			}

			return updatedFileName;

		}

		/// <summary>
		/// This api downloads a valid license file from the manager. For this api to work, ALL of the 
		/// following conditions must be met:
		/// 1/ The machine requested for the license file must be configured as a MANAGED machine
		/// in the QLM Web Manager
		/// 2/ An appropriate license for the requested product must be available in the manager
		/// </summary>
		/// <param name="webServiceUrl"></param>
		/// <param name="ak"></param>
		/// <returns></returns>
		public bool DownloadLicenseFileFromServer(string webServiceUrl, 
			string ak, string computerID, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;

			string data;

			if (QlmServiceUtils.DownloadLicenseFile_V2(this,
               webServiceUrl, ak, string.Empty, computerID, out data))
			{
				// The cached file and computer ID are released before a new licence file is
				// written, so later reads do not use stale state.
				DisposeFile();
				DisposeComputerId();

				try
				{                    
                    // With no configured licence file path, the software manager decides where and
                    // how to write the file. Otherwise the raw server data goes to the configured
                    // path.
                    if (String.IsNullOrWhiteSpace(QlmStatus.LicFileNamePath))
					{
                        result = QlmSoftwareManager.WriteLicenseFilev2(this, 
                            data, SecurityUtils.LicenseFileSecret, false, out _, out _, out errorMessage);
						
					}
					else
					{
						string resourceFile = GetAbsoluteLicenseFileName(QlmStatus.LicFileNamePath, true);
						try
						{
							// UTF8Encoding(false) writes no byte-order mark, so the file holds
							// exactly the server's bytes.
							FileIO.WriteAllText(resourceFile, data, new UTF8Encoding(false));
							result = true;
						}
						catch (Exception ex)
						{
							errorMessage = string.Format("File [{0}] because: [{1}]", resourceFile, ex.GetBaseException().Message);
						}
					}
				}
				catch { }
			}	

			return result;
		}

		/// <summary>
		/// This api downloads product properties from the server properly encrypted. 
		/// For this api to work,the computer requesting for the properties MUST be be configured
        /// as a MANAGED computer in the QLM Web Manager
		/// </summary>
		/// <param name="webServiceUrl">a valid web service url</param>
		/// <param name="ak">an activation key</param>
		/// <param name="errorMessage">
		/// Returns true if operation succeeded, otherwise returns false and gets the error message
		/// </param>
		/// <returns></returns>
		public bool DownloadProductPropertiesFromServer(string webServiceUrl, 
			string ak, out string errorMessage)
		{		
			bool result = false;
			string encryptedText;
			ILicenseInfo license;
			string propertyErrorMessage;

			errorMessage = string.Empty;

			SetWebServiceAddress(webServiceUrl);

			//Web service call
			encryptedText = QlmServiceUtils.DownloadProductProperties_V2(this, webServiceUrl, ak);

			license = LicenseInfoFactory.CreateLicenseInfo();
			propertyErrorMessage = string.Empty;

			// The properties are decrypted only as a check. What is written to disk is still the
			// encrypted text.
			if (this.wsUtils.DecryptDataV2(encryptedText, ref license, ref propertyErrorMessage))
			{
				try
				{                    
                    if (String.IsNullOrWhiteSpace(this.GetLicProfileNamePath()))
                    {
                        result = QlmSoftwareManager.WriteProductPropertiesFilev2(this, webServiceUrl, string.Empty,
                             string.Empty, encryptedText);
					}
					else
					{
						string resourceFile = GetAbsolutePropertyFilename(GetLicProfileNamePath(), true);					
						try
						{                            
							// No byte-order mark is written, matching the licence file write.
							FileIO.WriteAllText(resourceFile, encryptedText, new UTF8Encoding(false));  
							result = true;
						}
						catch (Exception ex)
						{                            
							errorMessage = string.Format("File [{0}] because: [{1}]", resourceFile, ex.GetBaseException().Message);
						}
					}
				}
				catch{}
			}

			return result;
		}

		/// <summary>
		/// Removes characters that are not valid in xml, as well as ampersands, from a string
		/// </summary>
		/// <param name="inputString">The raw input text</param>
		/// <returns>A string that contains only the valid characters of the input.</returns>
		internal static string RemoveInvalidXmlChars(string inputString)
		{
			StringBuilder sb = new StringBuilder();
			
			// Any exception here is swallowed, and whatever was gathered so far is returned.
			try
			{
				// Null and empty input both give an empty string, never null.
				if (inputString == null || inputString == string.Empty)
				{
					return string.Empty;
				}

				int length = inputString.Length;
				char ch;
				for (int i = 0; i < length; i++)
				{
					ch = inputString[i];

					if (char.IsHighSurrogate(ch) && i + 1 < length && char.IsLowSurrogate(inputString[i + 1]))
					{
						sb.Append(ch).Append(inputString[++i]);
						continue;
					}

					if (ch != '&' &&
						(ch == 0x9 ||
						ch == 0xA ||
						ch == 0xD ||
						(ch >= 0x20 && ch <= 0xD7FF) ||
						(ch >= 0xE000 && ch <= 0xFFFD) ||
						(ch >= 0x10000 && ch <= 0x10FFFF)))
					{
						sb.Append(ch);
					}
				}
			}
			catch
			{
			}

			return sb.ToString();
		}

		/// <summary>
		/// Encodes special characters in a string by percent encoding.
		/// </summary>
		/// <param name="s">Input string</param>
		/// <returns>A Uri friendly string</returns>
		private string ProcessText(string s)
		{
			// EscapeDataString percent-encodes every character outside the unreserved set, for
			// example "a b&c" becomes "a%20b%26c". It throws on a null input.
			return Uri.EscapeDataString(s);
		}

	}
}

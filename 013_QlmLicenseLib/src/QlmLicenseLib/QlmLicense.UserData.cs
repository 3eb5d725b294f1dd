/*
 * Each public method here follows the same request path: it resets its out values, runs
 * CheckServiceCertValidation and CheckServerUrl, encrypts a key or filter with wsUtils, then calls
 * the server. It uses the secure helper when IsWebServiceSecure reports the URL as secure, and
 * otherwise a QlmService built by CreateQlmService, blocking on the async call's Result. A
 * WebException raised inside the try block is turned into a network error string by
 * NetworkErrorUtils and takes the place of the server reply, so the later parsing step handles it
 * like any other reply. The setter methods hand that reply to ResultUtils.GetResponse to get a
 * success flag and error message. The getter methods return XML or user data directly and leave
 * the raw reply in their out parameter.
 */
using System;
using System.Data;
using System.Net;
using System.Reflection;

namespace QlmLicenseLib
{
	public partial class QlmLicense: IQlmLicense, IDisposable
	{
		#region QLM public members interface IQlmLicense

		/// <summary>
		/// Устанавливает (изменяет) пользовательские данные для сайтлицензии
		/// </summary>
		/// <param name="webServiceUrl">адрес web-сервиса</param>
		/// <param name="activationKey">ключ активации</param>
		/// <param name="userData">пользовательские данные</param>
		/// <param name="errorMessage">сообщение об ошибке</param>
		/// <returns>возвращает true в случае успешного завершения, в противном случае false</returns>
		public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
		{
			// The out parameter gets a defined empty value before anything else runs; GetResponse
			// may later fill it.
			errorMessage = string.Empty;

			// Both checks run outside the try block, so anything they throw reaches the caller
			// rather than becoming an error string.
			CheckServiceCertValidation();
			CheckServerUrl(webServiceUrl);

			// cipher ends up holding either the server reply or the network error text, and
			// GetResponse parses it in either case.
			string cipher = string.Empty;
			try
			{
				//
				// Зашифровать данные перед передачей
				///////////////////////////////////////////////////////////
				string pwd = wsUtils.ActivationKeyEncryption(activationKey,
					wsUtils.GetEncryptionKey(), encryptionEncoding);

				// The key is encrypted with GetEncryptionKey and encryptionEncoding before the
				// branch, so both transports send the same encrypted value.
				if (IsWebServiceSecure(webServiceUrl))
				{
					// The secure helper receives the service from GetSecureService and returns the
					// server reply as a string.
					cipher = SetUserDataSecure(GetSecureService(webServiceUrl), pwd, userData);
				}
				else
				{
					// The binding comes from GetServiceBinding, and enableSoapExtension is passed
					// through; reading Result blocks until the async call completes, which makes
					// this method synchronous.
					QlmWebService.QlmService service = CreateQlmService(webServiceUrl, GetServiceBinding(), enableSoapExtension);
					cipher = service.SetUserDataAsync(QlmWebServiceUtils.soapExtension, pwd, userData).Result.response;
				}
			}
			catch (WebException Ex)
			{
				// The network error text replaces the reply, so GetResponse below turns it into
				// errorMessage and its returned flag.
				cipher = NetworkErrorUtils.GetNetworkErrorString (this, MethodBase.GetCurrentMethod(),
					Ex, webServiceUrl);
			}

			// result starts as a success record and is passed by ref, so GetResponse can change it
			// according to the reply.
			ILicenseInfo result = ResultUtils.SetSuccessResult ();

			// Both the returned flag and errorMessage come from GetResponse.
			bool ret = ResultUtils.GetResponse (this, cipher, ref result, ref errorMessage);
			return ret;
		}

		/// <summary>
		/// Устанавливает (изменяет) пользовательские данные в журнале активаций
		/// </summary>
		/// <param name="webServiceUrl">адрес web-сервиса</param>
		/// <param name="activationKey">ключ активации</param>
		/// <param name="computerID">идентификатор компьютера</param>
		/// <param name="userData">пользовательские данные</param>
		/// <param name="errorMessage">сообщение об ошибке</param>
		/// <returns>возвращает true в случае успешного завершения, в противном случае false</returns>
		public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, 
			out string errorMessage)
		{
			errorMessage = string.Empty;

			// This is the same flow as SetUserData; only the activation key is encrypted, while
			// computerID and userData are sent as given.
			CheckServiceCertValidation();
			CheckServerUrl(webServiceUrl);

			string cipher = string.Empty;
			try
			{
				//
				// Зашифровать данные перед передачей
				///////////////////////////////////////////////////////////
				string pwd = wsUtils.ActivationKeyEncryption(activationKey,
					wsUtils.GetEncryptionKey(), encryptionEncoding);

				if (IsWebServiceSecure(webServiceUrl))
				{
					// The secure helper receives computerID in addition to the encrypted key and
					// user data.
					cipher = SetUserDataInActivationLogSecure(GetSecureService(webServiceUrl), pwd, computerID, userData);
				}
				else
				{
					QlmWebService.QlmService service = CreateQlmService(webServiceUrl, GetServiceBinding(), enableSoapExtension);
					cipher = service.SetUserDataInActivationLogAsync(QlmWebServiceUtils.soapExtension, pwd, computerID, userData).Result.response;
				}
			}
			catch (WebException Ex)
			{
				cipher = NetworkErrorUtils.GetNetworkErrorString (this, MethodBase.GetCurrentMethod(),
					Ex, webServiceUrl);
			}

			// As in SetUserData, the reply or error text is checked by GetResponse, starting from
			// a success record.
			ILicenseInfo result = ResultUtils.SetSuccessResult ();

			bool ret = ResultUtils.GetResponse (this, cipher, ref result, ref errorMessage);
			return ret;
		}

		/// <summary>
		/// Возвращает пользовательские данные для сайтлицензии
		/// </summary>
		/// <param name="webServiceUrl">адрес web-сервиса</param>
		/// <param name="activationKey">ключ активации</param>
		/// <param name="computerID">идентификатор компьютера</param>
        /// <param name="response">данные запроса</param>
		/// <returns>возвращает пользовательские данные</returns>
		public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
		{
			// response is emptied first; from here on it carries the server status or the network
			// error, never the user data itself.
			response = String.Empty;
			CheckServiceCertValidation();
			CheckServerUrl(webServiceUrl);

			// Every occurrence of QlmConstants.ActivTail is removed, not only a trailing one,
			// before trimming; a null key throws here, outside the try block.
			activationKey = activationKey.Replace(QlmConstants.ActivTail, "");
			activationKey = activationKey.Trim();
			string ret = String.Empty;
			DataSet ds;
			String strXml = string.Empty;
			try
			{
				// The key and computer ID are merged by ActivationKeyComputerFormat, and the
				// combined string is encrypted, unlike the setters, which encrypt the key alone.
				string activationData = string.Format(QlmConstants.ActivationKeyComputerFormat, activationKey, computerID);
				string pwd = wsUtils.ActivationKeyEncryption (activationData, 
					wsUtils.GetEncryptionKey(), encryptionEncoding);
				bool isWebServiceSecure = IsWebServiceSecure(webServiceUrl);

				if (isWebServiceSecure)
				{
					// The secure helper returns the status and fills strXml by ref with the
					// dataset XML.
					response = GetUserDataFromActivationLogSecure(GetSecureService(webServiceUrl), pwd, ref strXml);
				}
				else
				{
					QlmWebService.QlmService service = CreateQlmService(webServiceUrl, GetServiceBinding(), enableSoapExtension);
					// The request carries strXml, which is still empty at this point.
					QlmAspService.GetUserDataFromActivationLogRequest request = new QlmAspService.GetUserDataFromActivationLogRequest(pwd, strXml);
					QlmAspService.GetUserDataFromActivationLogResponse response1 = service.GetUserDataFromActivationLogAsync(request).Result;
					// The dataset XML and the status come back as separate fields of the response.
					strXml = response1.dataSet;
					response = response1.result;
				}
			} catch(WebException Ex)
			{
				// strXml is not cleared here, so the parse below still runs on whatever it holds.
				response = NetworkErrorUtils.GetNetworkErrorString (this, MethodBase.GetCurrentMethod(),
					Ex, webServiceUrl);
			}
			// Only the first row of the first table is read; with no tables or no rows, the method
			// returns an empty string.
			ds = PackageUtils.GetDataSet(strXml);
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				DataRow row = ds.Tables [0].Rows [0];
				if (row != null)
				{
					try
					{
						// If the column is missing, the exception is swallowed and ret stays
						// empty; a DBNull value converts to an empty string. The status in
						// response is not checked here.
						ret = row[QlmConstants.UserDataColumn].ToString();
					} catch {}
				}
			}
			return ret;
		}

		/// <summary>
		/// Возвращает свойства продукта
		/// </summary>
		/// <param name="webServiceUrl">адрес web-сервиса</param>
		/// <param name="activationKey">ключ активации</param>
		/// <param name="response">данные запроса</param>
		/// <returns>возвращает свойства лицензии</returns>
		public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
		{
			response = string.Empty;

			CheckServiceCertValidation();
			CheckServerUrl(webServiceUrl);
			// The key is normalised the same way as in GetUserDataFromActivationLog, with the tail
			// removed and whitespace trimmed.
			activationKey = activationKey.Replace(QlmConstants.ActivTail, "");
			activationKey = activationKey.Trim();

			string cipher = string.Empty;
			try
			{
				//
				// Зашифровать данные перед передачей
				///////////////////////////////////////////////////////////
				string pwd = wsUtils.ActivationKeyEncryption (activationKey,
					wsUtils.GetEncryptionKey(), encryptionEncoding);

				if (IsWebServiceSecure(webServiceUrl))
				{
					// cipher is filled by ref with the properties XML, and response gets the
					// status string.
					response = GetProductPropertiesSecure(GetSecureService(webServiceUrl), pwd, ref cipher);
				}
				else
				{
					QlmWebService.QlmService service = CreateQlmService(webServiceUrl, GetServiceBinding(), enableSoapExtension);
                    QlmAspService.GetProductPropertiesRequest request = new QlmAspService.GetProductPropertiesRequest(QlmWebServiceUtils.soapExtension, pwd);
                    QlmAspService.GetProductPropertiesResponse response1 = service.GetProductPropertiesAsync(request).Result;
                    // The properties XML and the status come back as separate fields.
                    cipher = response1.productProperties;
                    response = response1.response;
                }

			}
			catch (WebException Ex)
			{
				// cipher keeps its current value, normally empty, so an empty string is returned
				// on network failure.
				response = NetworkErrorUtils.GetNetworkErrorString (this, MethodBase.GetCurrentMethod(),
					Ex, webServiceUrl);
			}

			// The properties XML is returned unparsed and without a GetResponse check, so callers
			// must read response to detect errors.
			string xml = cipher;
			return xml;
		}

		/// <summary>
		/// Устанавливает свойства продукта
		/// </summary>
		/// <param name="webServiceUrl">адрес web-сервиса</param>
		/// <param name="activationKey">ключ активации</param>
		/// <param name="customProperties">пользовательские свойства</param>
		/// <param name="errorMessage">сообщение об ошибке</param>
		/// <returns>возвращает true в случае успешного завершения, в противном случае false</returns>
		public bool SetProductProperties(string webServiceUrl, string activationKey, 
			string customProperties, out string errorMessage)
		{
			errorMessage = string.Empty;

			CheckServiceCertValidation();
			CheckServerUrl(webServiceUrl);

			string cipher = string.Empty;
			// Unlike the user-data setters, the key is encrypted with a digest that
			// DigestAndEncrypt derives from webServiceUrl, two constants and the server encryption
			// key, so the encrypted value depends on the URL.
			try
			{
				//
				// Зашифровать данные перед передачей
				///////////////////////////////////////////////////////////
				string digest = DigestAndEncrypt(webServiceUrl, QlmConstants.SecretSeed2, QlmConstants.UniqueData3, wsUtils.GetServerEncryptionKey());
				string pwd = wsUtils.ActivationKeyEncryption (activationKey,
					digest, encryptionEncoding);

				bool isWebServiceSecure = IsWebServiceSecure(webServiceUrl);
				if (isWebServiceSecure)
				{
					// The custom properties string is sent unencrypted next to the encrypted key.
					cipher = SetProductPropertiesSecure(GetSecureService(webServiceUrl), pwd, customProperties);
				}
				else
				{
					QlmWebService.QlmService service = CreateQlmService(webServiceUrl, GetServiceBinding(), enableSoapExtension);
					cipher = service.SetProductPropertiesAsync(QlmWebServiceUtils.soapExtension, pwd, customProperties).Result.response;
				}
			}
			catch (WebException Ex)
			{
				cipher = NetworkErrorUtils.GetNetworkErrorString (this, MethodBase.GetCurrentMethod(),
					Ex, webServiceUrl);
			}

			// The reply is interpreted exactly as in the other setters.
			ILicenseInfo result = ResultUtils.SetSuccessResult ();

			bool ret = ResultUtils.GetResponse (this, cipher, ref result, 
				ref errorMessage);
			return ret;
		}

		/// <summary>
		/// Обновить свойства всех продуктов на стадии обновления
		/// </summary>
		/// <param name="webServiceUrl">адрес web-сервиса</param>
		/// <param name="filter">строка-фильтр</param>
		/// <param name="errorMessage">сообщение об ошибке</param>
		/// <returns>возвращает true в случае успешного завершения, в противном случае false</returns>
		public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage)
		{
			errorMessage = string.Empty;

			CheckServiceCertValidation();
			CheckServerUrl(webServiceUrl);

			string cipher = string.Empty;
			// Here the filter string, not an activation key, is encrypted, using
			// GetServerEncryptionKey.
			try
			{
				//
				// Зашифровать данные перед передачей
				///////////////////////////////////////////////////////////
				string pwd = wsUtils.ActivationKeyEncryption(filter, wsUtils.GetServerEncryptionKey(), encryptionEncoding);

				bool isWebServiceSecure = IsWebServiceSecure(webServiceUrl);
				if (isWebServiceSecure)
				{
					// The secure helper receives only the encrypted filter.
					cipher = UpgradeProductPropertiesSecure(GetSecureService(webServiceUrl), pwd);
				}
				else
				{
					QlmWebService.QlmService service = CreateQlmService(webServiceUrl, GetServiceBinding(), enableSoapExtension);
					cipher = service.UpgradeProductPropertiesAsync(QlmWebServiceUtils.soapExtension, pwd).Result.response;
				}
			}
			catch (WebException Ex)
			{
				// The network error text goes to GetResponse like a normal reply.
				cipher = NetworkErrorUtils.GetNetworkErrorString (this, MethodBase.GetCurrentMethod(),
					Ex, webServiceUrl);
			}

			// The success record is passed by ref so GetResponse can mark a failure.
			ILicenseInfo result = ResultUtils.SetSuccessResult ();
			bool ret = ResultUtils.GetResponse (this, cipher, ref result, 
				ref errorMessage);
			return ret;
		}

		/// <summary>
		/// Возвращает информацию о последней версии обновления
		/// </summary>
		/// <param name="webServiceUrl">адрес web-сервиса</param>
		/// <param name="productID">идентификатор продукта</param>
		/// <param name="majorVersion">мажорная версия продукта</param>
		/// <param name="minorVersion">минорная версия продукта</param>
		/// <param name="downloadUrl">адрес файла с обновлениями</param>
		/// <param name="notes">информация об обновлении</param>
		/// <param name="response">данные запроса</param>
		/// <returns>возвращает информацию о последней версии обновления</returns>
		public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion,
			out string downloadUrl, out string notes, out string response)
		{
			// All outputs are emptied first, so failed calls return empty values unless something
			// was filled before the failure.
			string xml = string.Empty;
			downloadUrl = string.Empty;
			notes = string.Empty;
			response = string.Empty;

            // Unlike the other methods, the checks, the call and the parsing sit inside a try that
            // catches any Exception, so failures come back in response instead of being thrown.
            try
            {
                CheckServiceCertValidation();
                CheckServerUrl(webServiceUrl);

                // -1 means "use this instance's own value". For example, productID -1 with
                // majorVersion 2 and minorVersion -1 queries GetProductID(), version 2 and
                // GetMinorVersion().
                if (productID == -1)
                {
                    productID = GetProductID();
                }
                if (majorVersion == -1)
                {
                    majorVersion = GetMajorVersion();
                }
                if (minorVersion == -1)
                {
                    minorVersion = GetMinorVersion();
                }
                try
                {
                    bool isWebServiceSecure = IsWebServiceSecure(webServiceUrl);
                    if (isWebServiceSecure)
                    {
                        // The secure helper fills xml, downloadUrl and notes by ref as well as
                        // returning the status.
                        response = GetLatestVersionSecure(GetSecureService(webServiceUrl), productID, majorVersion, minorVersion, ref xml, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateQlmService(webServiceUrl, GetServiceBinding(), enableSoapExtension);
                        // The plain path returns only the result string; the other outputs are
                        // filled below from GetResponse.
                        response = service.GetLatestVersionAsync(QlmWebServiceUtils.soapExtension, productID, majorVersion, minorVersion).Result.result;
                    }
                } catch (WebException Ex)
                {
                    response = NetworkErrorUtils.GetNetworkErrorString(this, MethodBase.GetCurrentMethod(),
                        Ex, webServiceUrl);
                }

                // The reply or network error text is parsed into result, starting from a success
                // record.
                ILicenseInfo result = ResultUtils.SetSuccessResult();

                string inputResponse = response;
                // This errorMessage is local and discarded, so the caller sees a failure only
                // through response.
                string errorMessage = string.Empty;
                bool ret = ResultUtils.GetResponse(this, inputResponse, ref result, ref errorMessage);
                // On success, the three outputs are overwritten from result, replacing any values
                // the secure helper set by ref.
                if (ret)
                {
                    xml = result.versionProperties;
                    downloadUrl = result.DownloadUrl;
                    notes = result.Notes;
                }
            } catch (Exception Ex)
            {
                // response is replaced by the system error text, and xml keeps whatever value it
                // held when the exception occurred.
                response = SystemUtils.GetApplicationSystemError(Ex);
            }

			return xml;
		}

		#endregion

	}
}

/*
 * Client-side calls to a license web service: releasing an activation, deleting licenses and
 * history rows, validating and activating a key, fetching a license file, and deleting an
 * illegal-computer record. Each method runs the same sequence: DisplayNagDialog,
 * ValidateOnWebService on the URL, encoding of the key or id with a key from wsUtils, then either
 * a direct call when UseNetCoreServer is true or a SOAP client whose async call is awaited
 * synchronously. A WebException caught around the call becomes a response built by
 * ConstructErrorResponse. The release and delete methods judge success by ParseResults on the
 * response, while the validate and file methods only report that the call finished without a
 * WebException.
 */
using System;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region ReleaseLicense (3)

		/// <summary>
		/// Releases license key
		/// </summary>
		public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey,
			bool logRelease, bool useActivationCount, out string response)
		{
			response = string.Empty;
			// Forwards with adminMode set to false, so the key is encoded with the override or
			// communication key rather than the admin key.
			ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, false, out response);
		}

		/// <summary>
		/// Admin mode can be used to Release invalid activation key.
		/// </summary>
		public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey,
			bool logRelease, bool useActivationCount, bool adminMode, out string response)
		{
			ILicenseInfo info;
			string encryptionKey;
			string errorMessage;
			string euActivationKey;

			response = string.Empty;
			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			try
			{
				// Key choice order: admin mode always wins; otherwise a non-empty
				// overrideEncryptionKey replaces the default communication key.
				encryptionKey = wsUtils.CommunicationEncryptionKey;
				if (adminMode)
					encryptionKey = wsUtils.AdminEncryptionKey;
				else if (!string.IsNullOrEmpty(overrideEncryptionKey))
					encryptionKey = overrideEncryptionKey;

				// Only the activation key is encoded; computerID and computerKey are sent as
				// given.
				euActivationKey = wsUtils.EncodeRequestData(activationKey, encryptionKey, encryptionEncoding);

				// Both branches send the same arguments, but only the SOAP branch has a fallback
				// for older services.
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.ReleaseKeyEx4(GetWebServiceUrl(webServiceUrl),
						wsUtils.AppGUID, euActivationKey, computerID, computerKey, logRelease, useActivationCount, adminMode);
				}
				else
				{

					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					try
					{
						response = service.ReleaseKeyEx4Async(QlmWebServiceUtils.soapExtension, wsUtils.AppGUID,
								euActivationKey,
								computerID, computerKey, logRelease, useActivationCount, adminMode).AwaitReturnObject().result;
					}
					catch (AggregateException ae)
					{
						// Only an AggregateException with this exact HResult retries through
						// ReleaseKeyEx2Async, which takes no useActivationCount or adminMode. Any
						// other AggregateException is caught here too and leaves response as the
						// empty string set earlier.
						if (ae.HResult == -2146233088)
						{
							response = service.ReleaseKeyEx2Async(QlmWebServiceUtils.soapExtension, wsUtils.AppGUID,
									euActivationKey,
									    computerID, computerKey, logRelease).AwaitReturnObject().result;
						}
					}
				}
			}
			catch (System.Net.WebException e)
			{
				// Only WebException is turned into a response here; other exception types reach
				// the caller.
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
			}

			info = new LicenseInfo();
			errorMessage = string.Empty;
			// ParseResults works on whichever response was produced, including one built from a
			// WebException. The parsed info and error text are local and are dropped.
			if (ParseResults(response, ref info, ref errorMessage))
			{
				if (DownloadLicenseFile)
				{
					// The local activated license file is deleted only when the server reported
					// success and DownloadLicenseFile is set. The outcome of the delete is not
					// passed back to the caller.
					DeleteActivatedLicenseFile(out string deleteResponse);
				}
			}
		}

		#endregion

		#region DeleteLicense and Variants

		/// <summary>
		/// Deletes the license
		/// </summary>
		public bool DeleteLicense(string webServiceUrl, string activationKey, string computerID, string computerKey,
			bool multipleActivationsKey, bool historyTable, out string response)
		{

			ILicenseInfo info;
			string errorMessage;
			string auActivationKey;

			response = string.Empty;
			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			try
			{
				// Strips every occurrence of a resource-table string from the key before it is
				// encoded.
				activationKey = activationKey.Replace(StringTable.GetResourceString(124810), "");

				// Deletion always encodes with the admin key, whatever overrideEncryptionKey
				// holds.
				auActivationKey = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

				// Forcing this flag off makes the three branches below exclusive. A history-table
				// delete never goes through the multiple-activations call, and because each branch
				// is reached only under its condition, the historyTable argument passed in the
				// first and last branches is always false.
				if (historyTable)
					multipleActivationsKey = false;

				if (UseNetCoreServer(webServiceUrl))
				{
					if (multipleActivationsKey)
						response = this.DeleteMultipleActivationsKeyLicenseEx(GetWebServiceUrl(webServiceUrl),
							wsUtils.AppGUID, auActivationKey, computerID, computerKey, historyTable);
					else if (historyTable)
						response = this.DeleteLicenseFromHistoryTable(GetWebServiceUrl(webServiceUrl), auActivationKey,
							computerID);
					else
						response = this.DeleteLicense(GetWebServiceUrl(webServiceUrl), wsUtils.AppGUID,
							auActivationKey, historyTable);
				}
				else
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					if (multipleActivationsKey)
					{
						// On the SOAP branch, a multiple-activations delete with a null or empty
						// computer ID returns false before any service call, with this text as the
						// response.
						if (string.IsNullOrEmpty(computerID))
						{
							response = "ComputerID required for MultipleActivationKeys";
							return false;
						}
						response =
							service.DeleteMultipleActivationsKeyLicenseExAsync(QlmWebServiceUtils.soapExtension,
								wsUtils.AppGUID,
								auActivationKey,
								computerID, computerKey, historyTable).AwaitReturnObject().result;
					}
					else if (historyTable)
						response =
						service.DeleteLicenseFromHistoryTableAsync(QlmWebServiceUtils.soapExtension, auActivationKey,
								computerID).AwaitReturnObject().result;
					else
						response = service.DeleteLicenseAsync(QlmWebServiceUtils.soapExtension, wsUtils.AppGUID,
								auActivationKey,
								historyTable).AwaitReturnObject().result;
				}
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
			}

			info = new LicenseInfo();
			errorMessage = string.Empty;
			// The bool result mirrors ParseResults. For example, a WebException response still
			// returns true or false according to how ParseResults reads it.
			if (ParseResults(response, ref info, ref errorMessage))
			{
				return true;
			}
			return false;
		}

		public bool DeleteLicenseFromHistory(string webServiceUrl, string activationKey, string computerID, out string response)
		{
			ILicenseInfo info;
			string errorMessage;
			string auActivationKey;

			response = string.Empty;
			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			try
			{
				// Uses a different resource-table string from DeleteLicense for the text stripped
				// from the key.
				activationKey = activationKey.Replace(StringTable.GetResourceString(124626), "");

				// Like DeleteLicense, this encodes with the admin key. Only the activation key is
				// encoded; computerID goes to the server as given.
				auActivationKey = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.DeleteLicenseFromHistoryTable(GetWebServiceUrl(webServiceUrl), auActivationKey,
						computerID);
				}
				else
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response =
					service.DeleteLicenseFromHistoryTableAsync(QlmWebServiceUtils.soapExtension, auActivationKey,
							computerID).AwaitReturnObject().result;
				}
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
			}

			info = new LicenseInfo();
			errorMessage = string.Empty;
			if (ParseResults(response, ref info, ref errorMessage))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same flow as DeleteLicenseFromHistory, but also passes licenseID to the Ex variants of
		/// the history-table delete on both server paths.
		/// </summary>
		public bool DeleteLicenseFromHistoryEx(string webServiceUrl, string activationKey, string computerID, int licenseID, out string response)
		{
			ILicenseInfo info;
			string errorMessage;
			string auActivationKey;

			response = string.Empty;
			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			try
			{
				// A third resource-table string is stripped here before the key is encoded.
				activationKey = activationKey.Replace(StringTable.GetResourceString(124203), "");

				auActivationKey = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					// licenseID is forwarded as given; nothing in this method checks its range.
					response = this.DeleteLicenseFromHistoryTableEx(GetWebServiceUrl(webServiceUrl), auActivationKey,
						computerID, licenseID);
				}
				else
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response =
					service.DeleteLicenseFromHistoryTableExAsync(QlmWebServiceUtils.soapExtension, auActivationKey,
							computerID, licenseID).AwaitReturnObject().result;
				}
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
			}

			info = new LicenseInfo();
			errorMessage = string.Empty;
			if (ParseResults(response, ref info, ref errorMessage))
			{
				return true;
			}
			return false;
		}

		#endregion

		#region ValidateAndActivateLicenseOnServer(ValidateLicenseKey)

		/// <summary>
		/// Returns true whenever the server call completes without a WebException. The response is
		/// not parsed here, so a server-side rejection still yields true and must be read from the
		/// response.
		/// </summary>
		public bool ValidateAndActivateLicenseOnServer(string webServiceUrl, string activationKey, string email,
			string computerKey, string computerID, string computerName, string qlmVersion, string userData1,
			string affiliateID, EComputerType computerType, out string response)
		{
			bool success = false;
			response = string.Empty;
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			try
			{
				wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					// ProductID, MajorVersion and MinorVersion come from this instance's state
					// rather than from the parameters, and the two trailing flags are always true.
					response = this.ValidateLicenseKeyEx(GetWebServiceUrl(webServiceUrl), activationKey,
						computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, ProductID, MajorVersion,
						MinorVersion, true, true);
				}
				else
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response =
					service.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion,
							userData1,
							affiliateID, email,
							                   ProductID, MajorVersion, MinorVersion, true, true).AwaitResult();
				}

				// This is reached only if no WebException was thrown. Other exceptions skip it and
				// propagate, with success never assigned.
				success = true;
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
			}

			return success;
		}

		/// <summary>
		/// Same flow as ValidateAndActivateLicenseOnServer, with aLogUserData1 passed as well, to
		/// the Ex2 service methods.
		/// </summary>
		public bool ValidateAndActivateLicenseOnServerEx(string webServiceUrl, string activationKey, string email,
			string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1,
			string affiliateID, EComputerType computerType, out string response)
		{
			bool success = false;
			response = string.Empty;
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			try
			{
				wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					// The argument order places aLogUserData1 right after userData1 and before
					// affiliateID and email. The SOAP branch uses the same order.
					response = this.ValidateLicenseKeyEx2(GetWebServiceUrl(webServiceUrl), activationKey,
						computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, ProductID, MajorVersion,
						MinorVersion, true, true);
				}
				else
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response =
					service.ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion,
							userData1, aLogUserData1,
							affiliateID, email,
							                   ProductID, MajorVersion, MinorVersion, true, true).AwaitResult();
				}

				success = true;
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
			}

			return success;
		}
		#endregion

		#region Get License File

		/// <summary>
		/// Gets the license file for the specified license key from the server.
		/// </summary>
		public bool GetLicenseFile(string webServiceUrl, string activationKey, string computerKey, string computerID, out string response)
		{
			bool success = false;
			response = string.Empty;
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			try
			{
				wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					// The instance's product and version values are sent with two fixed true
					// flags, in the same way as the validate methods.
					response = this.GetLicenseFile(GetWebServiceUrl(webServiceUrl), activationKey,
						computerKey, computerID, ProductID, MajorVersion, MinorVersion, true, true);
				}
				else
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response =
					service.GetLicenseFileAsync(activationKey, computerKey, computerID,
							ProductID, MajorVersion, MinorVersion, true, true).AwaitResult();
				}

				// As with validation, true here means only that the transport call completed.
				// Whether a license file came back has to be read from the response.
				success = true;
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
			}

			return success;
		}

		#endregion

		#region DeleteIllegalComputer

		/// <summary>
		/// DeleteIllegalComputer by ID
		/// </summary>
		public bool DeleteIllegalComputer(string webServiceUrl, long id, out string response)
		{
			string errorMessage;
			ILicenseInfo info;
			string eID;

			response = string.Empty;
			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			// The numeric id is turned into text and encoded with the admin key. For example, id
			// 42 is encoded as the string "42".
			eID = wsUtils.EncodeRequestData(id.ToString(), wsUtils.AdminEncryptionKey, encryptionEncoding);

			// Unlike the other methods, the try/catch wraps only the SOAP call. A WebException on
			// the .NET Core path therefore reaches the caller.
			if (UseNetCoreServer(webServiceUrl))
			{
				response = QlmLicenseWebServiceExtensions.DeleteIllegalComputer(this, GetWebServiceUrl(webServiceUrl), eID);
			}
			else
			{
				try
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = service.DeleteIllegalComputerAsync(QlmWebServiceUtils.soapExtension, eID).AwaitReturnObject().result;
				}
				catch (System.Net.WebException e)
				{
					response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
				}
			}

			// Any exception thrown while parsing the response is caught here, and the method
			// returns false.
			try
			{
				info = new LicenseInfo();
				errorMessage = string.Empty;
				if (ParseResults(response, ref info, ref errorMessage))
				{
					return true;
				}
			}
			catch (Exception e)
			{
				// On a parse exception the response is replaced with a formatted message holding
				// the id and the exception text, so the server's original response is lost.
				response = string.Format(Resources.ErrorMessage15, id, e.Message);
			}

			return false;
		}

		#endregion
	}
}

using System;
using System.Net;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Returns basic information about the database schema installed on the server.
		/// </summary>
		/// <remarks>
		/// 	<para>This function returns basic information about the database schema installed on the server.
		/// 		   It also returns related information captured from the server's Windows file system.
		/// 	</para>
		/// </remarks>
		///
		/// <param name="webServiceUrl">   URL of the web service. </param>
		/// <param name="qlmVersion">      Version of the qlm. </param>
		/// <param name="productVersion">  Version of the product. </param>
		/// <param name="productLastUpdate">   last update of the product. </param>
		/// <param name="affiliatesLastUpdate">	last update of the affiliates. </param>
		///
		/// <returns>   True if it succeeds, false if it fails. </returns>

		public bool GetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
		{
			string serverLicenseKey, portalLicenseKey, webServiceVersion, portalLicenseKeys;
			DateTime dateLastCustomersUpdate, dateLastOrganizationsUpdate, dateLastEmailTemplatesUpdate;

			// The license keys and the extra update dates are fetched and then discarded; only the
			// first four values reach the caller.
			return GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys, out dateLastCustomersUpdate, out dateLastOrganizationsUpdate, out dateLastEmailTemplatesUpdate);
		}

		private bool TryGetServerInfo(string webServiceUrl, out string dbVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
		{
			bool rc = false;

			dbVersion = string.Empty;
			productVersion = string.Empty;

			// by default dates are set to the "empty" value

			productLastUpdate = DateTime.MinValue;
			affiliatesLastUpdate = DateTime.MinValue;

			try
			{
				// The default URL is set before the caller's URL is normalized; every entry point
				// in this class repeats this order before choosing between the local and remote
				// service.
				SetDefaultWebServiceURL();

				NormalizeWebServiceURL(webServiceUrl);

				try
				{
					if (IsLocalService(webServiceUrl))
					{
						// rc is set to true without any check of what GetServerInfoLocal wrote
						// into the outputs.
						GetServerInfoLocal(GetLocalService(webServiceUrl), out dbVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate);

						rc = true;
					}
					else
					{
						QlmWebService.QlmService lService = GetWebServiceProxy(webServiceUrl, CreateBinding(), enableSoapExtension);

						// .Result blocks the calling thread until the asynchronous call finishes;
						// a failure arrives wrapped in an AggregateException, not a WebException,
						// so the inner catch does not see it and the outer catch-all returns
						// false.
						QlmAspService.GetServerInfoExResponse response = lService.GetServerInfoExAsync(new QlmAspService.GetServerInfoExRequest(QlmWebServiceUtils.soapExtension, dbVersion, productVersion, productLastUpdate, affiliatesLastUpdate)).Result;

						if (response != null)
						{
							dbVersion = response.dbVersion;
							productVersion = response.productVersion;
							productLastUpdate = response.dateLastProductUpdate;
							affiliatesLastUpdate = response.dateLastAffiliatesUpdate;

							rc = true;
						}
					}
				}
				catch (WebException)
				{
				}
			}
			// catch any exceptions and only return a true/false boolean
			catch
			{
			} // end catch

			return rc;
		} // end function TryGetServerInfo

		/// <summary>
		/// Returns basic information about the database schema installed on the server, including the license keys.
		/// </summary>
		///
		/// <param name="webServiceUrl">   URL of the web service. </param>
		/// <param name="qlmVersion">      Version of the qlm. </param>
		/// <param name="productVersion">  Version of the product. </param>
		/// <param name="productLastUpdate">   last update of the product. </param>
		/// <param name="affiliatesLastUpdate">	last update of the affiliates. </param>
		/// <param name="serverLicenseKey">   The server license key. </param>
		/// <param name="portalLicenseKey">   The portal license key. </param>
		/// <param name="webServiceVersion">   Version of the web service. </param>
		/// <param name="portalLicenseKeys">   The portal license keys. </param>
		///
		/// <returns>   True if it succeeds, false if it fails. </returns>

		public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
		{
			// These locals only satisfy the out parameters of GetServerInfoEx2, and their values
			// are dropped on return.
			DateTime dateLastCustomersUpdate, dateLastOrganizationsUpdate, dateLastEmailTemplatesUpdate;

			// These assignments are repeated by GetServerInfoEx2, which resets every out parameter
			// on entry anyway.
			qlmVersion = string.Empty;
			productVersion = string.Empty;
			productLastUpdate = DateTime.MinValue;
			affiliatesLastUpdate = DateTime.MinValue;
			serverLicenseKey = string.Empty;
			portalLicenseKey = string.Empty;
			webServiceVersion = string.Empty;
			portalLicenseKeys = string.Empty;
			dateLastCustomersUpdate = DateTime.MinValue;
			dateLastOrganizationsUpdate = DateTime.MinValue;
			dateLastEmailTemplatesUpdate = DateTime.MinValue;

			return GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys, out dateLastCustomersUpdate, out dateLastOrganizationsUpdate, out dateLastEmailTemplatesUpdate);
		} // end function GetServerInfoEx

		/// <summary>
		/// Returns information about the database schema installed on the server, including the license keys and the last update dates.
		/// </summary>
		///
		/// <param name="webServiceUrl">   URL of the web service. </param>
		/// <param name="qlmVersion">      Version of the qlm database. </param>
		/// <param name="productVersion">  Version of the product. </param>
		/// <param name="productLastUpdate">   last update of the product. </param>
		/// <param name="affiliatesLastUpdate">	last update of the affiliates. </param>
		/// <param name="serverLicenseKey">   The server license key. </param>
		/// <param name="portalLicenseKey">   The portal license key. </param>
		/// <param name="webServiceVersion">   Version of the web service. </param>
		/// <param name="portalLicenseKeys">   The portal license keys. </param>
		/// <param name="dateLastCustomersUpdate">   last update of the customers. </param>
		/// <param name="dateLastOrganizationsUpdate">   last update of the organizations. </param>
		/// <param name="dateLastEmailTemplatesUpdate">   last update of the email templates. </param>
		///
		/// <returns>   True if it succeeds, false if it fails. </returns>

		public bool GetServerInfoEx2(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys, out DateTime dateLastCustomersUpdate, out DateTime dateLastOrganizationsUpdate, out DateTime dateLastEmailTemplatesUpdate)
		{
			// The outputs are cleared before any call, so on every failure path the caller sees
			// string.Empty and DateTime.MinValue, never stale values.
			bool rc = false;

			qlmVersion = string.Empty;
			productVersion = string.Empty;
			productLastUpdate = DateTime.MinValue;
			affiliatesLastUpdate = DateTime.MinValue;
			serverLicenseKey = string.Empty;
			portalLicenseKey = string.Empty;
			webServiceVersion = string.Empty;
			portalLicenseKeys = string.Empty;
			dateLastCustomersUpdate = DateTime.MinValue;
			dateLastOrganizationsUpdate = DateTime.MinValue;
			dateLastEmailTemplatesUpdate = DateTime.MinValue;

			try
			{
				SetDefaultWebServiceURL();

				NormalizeWebServiceURL(webServiceUrl);

				try
				{
					// performs a license check if needed

					QLM.Internal.LicenseCheck lic = License;

					// The key is encrypted even when the local branch is taken and the value is
					// then unused; any exception it throws still makes the method return false.
					string encryptedLicenseKey = wsUtils.EncryptString(lic.LicenseKey, wsUtils.EncryptionKey, encryptionEncoding);

					if (IsLocalService(webServiceUrl))
					{
						DbInfo dbInfo = LoadDbInfoLocal(GetLocalService(webServiceUrl));

						if (dbInfo != null)
						{
							qlmVersion = dbInfo.DbVersion;
							productVersion = dbInfo.ProductVersion;
							productLastUpdate = dbInfo.LastProductUpdate;
							affiliatesLastUpdate = dbInfo.LastAffiliatesUpdate;
							serverLicenseKey = dbInfo.LicenseKey;
							portalLicenseKey = dbInfo.PortalLicenseKey;
							webServiceVersion = dbInfo.WebServiceVersion;
							portalLicenseKeys = dbInfo.PortalLicenseKeys;
							dateLastCustomersUpdate = dbInfo.LastCustomersUpdate;
							dateLastOrganizationsUpdate = dbInfo.LastOrganizationsUpdate;
							dateLastEmailTemplatesUpdate = dbInfo.LastEmailTemplatesUpdate;

							rc = true;
						}
					}
					else
					{
						QlmWebService.QlmService lService = GetWebServiceProxy(webServiceUrl, CreateBinding(), enableSoapExtension);

						try
						{
							QlmAspService.GetServerInfoEx3Response response = lService.GetServerInfoEx3Async(new QlmAspService.GetServerInfoEx3Request(QlmWebServiceUtils.soapExtension, encryptedLicenseKey, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion, portalLicenseKeys)).Result;

							// A null response would throw NullReferenceException here, which is
							// not an AggregateException, so it escapes to the outer catch-all and
							// the method returns false.
							qlmVersion = response.dbVersion;
							productVersion = response.productVersion;
							productLastUpdate = response.dateLastProductUpdate;
							affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
							serverLicenseKey = response.serverLicenseKey;
							portalLicenseKey = response.portalLicenseKey;
							portalLicenseKeys = response.portalLicenseKeys;
							webServiceVersion = response.webServiceVersion;
						}
						catch (AggregateException ex)
						{
							// fall back to the GetServerInfoEx2 web service method

							if (ex.HResult == -2146233088)
							{
								// The Ex2 call has no portalLicenseKeys parameter, so on this path
								// portalLicenseKeys stays string.Empty and the three customer,
								// organization and email-template dates stay DateTime.MinValue.
								QlmAspService.GetServerInfoEx2Response response = lService.GetServerInfoEx2Async(new QlmAspService.GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, encryptedLicenseKey, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion)).Result;

								qlmVersion = response.dbVersion;
								productVersion = response.productVersion;
								productLastUpdate = response.dateLastProductUpdate;
								affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
								serverLicenseKey = response.serverLicenseKey;
								portalLicenseKey = response.portalLicenseKey;
								webServiceVersion = response.webServiceVersion;
							}
						}

						// Reached whenever the remote call returns or its AggregateException is
						// caught, not only when data was read; the three customer, organization
						// and email-template dates are never filled from the web service, so only
						// the local path sets them.
						rc = true;
					}
				}
				catch (WebException)
				{
				}
			}
			// catch any exceptions and only return a true/false boolean
			catch
			{
			} // end catch

			return rc;
		} // end function GetServerInfoEx2

		/// <summary> Retrieve the database information.</summary>
		/// <value> The DB information.</value>

		public DbInfo GetServerInfoEx5(string webServiceUrl)
		{
			DbInfo rslt = null;
			// This starts empty and is also sent as the request's value for serverInfoXml; only
			// the response or the local reader fills it in.
			string serverInfoXml = string.Empty;

			try
			{
				SetDefaultWebServiceURL();

				NormalizeWebServiceURL(webServiceUrl);

				try
				{
					// performs a license check if needed

					QLM.Internal.LicenseCheck lic = License;

					string encryptedLicenseKey = wsUtils.EncryptString(lic.LicenseKey, wsUtils.EncryptionKey, encryptionEncoding);

					if (IsLocalService(webServiceUrl))
					{
						GetServerInfoXmlLocal(GetLocalService(webServiceUrl), encryptedLicenseKey, out serverInfoXml);
					}
					else
					{
						QlmWebService.QlmService lService = GetWebServiceProxy(webServiceUrl, CreateBinding(), enableSoapExtension);

						try
						{
							QlmAspService.GetServerInfoEx5Response response = lService.GetServerInfoEx5Async(new QlmAspService.GetServerInfoEx5Request(QlmWebServiceUtils.soapExtension, encryptedLicenseKey, serverInfoXml)).Result;

							serverInfoXml = response.serverInfoXml;
						}
						catch (AggregateException ex)
						{
							if (ex.HResult == -2146233088)
							{
								// rslt is created before the fallback so its fields can be passed
								// by reference as out arguments; GetServerInfoEx2 first resets
								// each one to string.Empty or DateTime.MinValue, so a failed
								// fallback still returns a non-null DbInfo holding only defaults.
								rslt = new DbInfo();

								// read the DB & web service data using the GetServerInfoEx2 method
								GetServerInfoEx2(webServiceUrl, out rslt.DbVersion, out rslt.ProductVersion, out rslt.LastProductUpdate, out rslt.LastAffiliatesUpdate, out rslt.LicenseKey, out rslt.PortalLicenseKey, out rslt.WebServiceVersion, out rslt.PortalLicenseKeys, out rslt.LastCustomersUpdate, out rslt.LastOrganizationsUpdate, out rslt.LastEmailTemplatesUpdate);
							}
						}
					}
				}
				catch (WebException)
				{
				}

				// did the web service request returned a valid response
				if (!StringChecks.IsNullOrWhiteSpace(serverInfoXml))
				{
					rslt = new DbInfo();

					// An exception from LoadXml is caught by the outer catch, but rslt has already
					// been assigned, so the caller gets a DbInfo that may be only partly loaded
					// instead of null.
					rslt.LoadXml(serverInfoXml);
				} // end if XML

			}
			// catch any exceptions and only return the result
			catch
			{
			} // end catch

			// Null means neither the XML call nor the fallback produced data, for example after a
			// WebException or an AggregateException with a different HResult.
			return rslt;
		} // end function GetServerInfoEx5

	} // end class
} // end root namespace

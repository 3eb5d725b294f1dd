/*
 * Client-side calls to a licensing web service that read or set the location of a floating license
 * and fetch server properties, either one at a time or as a dataset. Each public method first runs
 * ServiceInitializer and ServiceUrlConfigurator for this instance, then encrypts its key input.
 * When ConnectionChecker reports true it uses an HTTP helper; otherwise it builds a SOAP client
 * and blocks on the async call. Network and service failures are turned into error text in the
 * response rather than thrown, and the floating-license methods then pass that response to
 * LicenseResponseParser to get a boolean result. Three private helpers read typed values from XML
 * child elements and fall back to a default.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Design;
using System.IO;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceModel;
using System.Text.Json;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Microsoft.Win32;

using QlmAspService;
using QlmLicenseLib.QlmWebService;

#pragma warning disable 1591

namespace QlmLicenseLib
{
	#region QlmLicense

	public partial class QlmLicense : QlmLicenseLib.IQlmLicense, IDisposable
	{
		/// <summary>
		/// Looks up the child element through the prefix mapped in ns and returns its InnerText. A
		/// missing node or any exception from the lookup yields defaultValue instead.
		/// </summary>
		private string ReadXmlString(XmlNamespaceManager ns, XmlNode node, string childElement, string defaultValue)
		{
			try
			{
				XmlNode xmlNode = node.SelectSingleNode("ql:" + childElement, ns);

				if (xmlNode != null)
					return xmlNode.InnerText;
			}
			catch
			{
			}


			return defaultValue;
		}

		/// <summary>
		/// XmlConvert accepts only "true", "false", "1" or "0", so a value such as "yes" throws,
		/// the exception is swallowed, and defaultValue is returned.
		/// </summary>
		private bool ReadXmlBool(XmlNamespaceManager ns, XmlNode node, string childElement, bool defaultValue)
		{
			try
			{
				XmlNode xmlNode = node.SelectSingleNode("qlm:" + childElement, ns);

				if (xmlNode != null)
					return (XmlConvert.ToBoolean(xmlNode.InnerText));
			}
			catch
			{
			}

			return defaultValue;
		}



		/// <summary>
		/// A non-numeric or out-of-range value such as "2147483648" makes XmlConvert throw; the
		/// exception is swallowed and defaultValue is returned.
		/// </summary>
		private int ReadXmlInt(XmlNamespaceManager ns, XmlNode node, string childElement, int defaultValue)
		{
			try
			{
				XmlNode xmlNode = node.SelectSingleNode("qlm:" + childElement, ns);

				if (xmlNode != null)
					return (XmlConvert.ToInt32(xmlNode.InnerText));
			}
			catch
			{
			}

			return defaultValue;
		}

		/// <summary>
		/// Returns true only when the server response parses successfully, with location taken from
		/// the parsed license info. On failure, message carries either the parser's text or a
		/// formatted exception.
		/// </summary>
		public bool GetFloatingLicenseLocation(string webServiceUrl, string activationKey, out string location, out string message)
		{
			bool result = false;

			message = String.Empty;
			location = String.Empty;

			ServiceInitializer.Initialize(this);

			ServiceUrlConfigurator.Configure(this, webServiceUrl);

			string response = string.Empty;

			try
			{
				// Every "QlmFLM-" occurrence is removed before trimming, so " QlmFLM-ABC " becomes
				// "ABC".
				activationKey = activationKey.Replace("QlmFLM-", "");

				activationKey = activationKey.Trim();

				string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

				bool connected = ConnectionChecker.CheckConnection(this, webServiceUrl);

				// The HTTP helper fills location through ref, but it is overwritten below if
				// parsing succeeds.
				if (connected)
				{
					response = GetFloatingLicenseLocationHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, ref location);
				}
				else
				{
					QlmService W = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

					// .Result blocks until the async WCF call completes; a failure surfaces as an
					// AggregateException, which is handled below.
					response = W.GetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, encryptedKey).Result.result;
				}
			}
			catch (WebException e)
			{
				// Errors become response text so the parse step below still runs and reports them
				// through message. Exceptions other than these two types propagate to the caller.
				response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
			}
			catch (AggregateException e)
			{
				response = ErrorResponseBuilder.FormatError(ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
			}

			try
			{
				ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

				// The parser decides success from the response text alone, whether that came from
				// the server or from one of the error handlers above.
				if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message))
				{
					location = licenseInfo.FloatingLicenseLocation;
					result = true;
				}
			}
			catch (Exception e)
			{
				message = MessageFormatter.Format(ErrorMessages.GetFloatingLicenseLocationError(), ExceptionFormatter.Format(e));
			}

			return result;
		}



		/// <summary>
		/// response receives the raw reply or the error text, and the return value is the parser's
		/// verdict on it. The parser's message is discarded.
		/// </summary>
		public bool SetFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string response)
		{
			bool result = false;

			response = String.Empty;

			ServiceInitializer.Initialize(this);

			ServiceUrlConfigurator.Configure(this, webServiceUrl);

			try
			{
				activationKey = activationKey.Replace("QlmFLM-", "");

				activationKey = activationKey.Trim();

				string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

				bool connected = ConnectionChecker.CheckConnection(this, webServiceUrl);

				if (connected)
				{
					// Unlike the key, location is sent without encryption.
					response = SetFloatingLicenseLocationHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, location);
				}
				else
				{
					QlmService W = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

					response = W.SetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, encryptedKey, location).Result.result;
				}
			}
			catch (WebException e)
			{
				// Only WebException is caught here, so an AggregateException from .Result reaches
				// the caller.
				response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
			}


			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

			string message = String.Empty;

			result = LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message);

			return result;
		}

		/// <summary>
		/// Delegates with an empty category.
		/// </summary>
		public string GetServerProperty(string webServiceUrl, string property, out string response)
		{
			string result = string.Empty;

			result = GetServerProperty(webServiceUrl, string.Empty, property, out response);

			return result;

		}

		/// <summary>
		/// Returns the property value and puts the service's status text in response. If an
		/// exception is thrown, response holds the formatted error and the value is returned as
		/// last set, which is empty unless the HTTP helper set it first.
		/// </summary>
		public string GetServerProperty(string webServiceUrl, string category, string property, out string response)
		{
			response = String.Empty;

			string result = String.Empty;

			ServiceInitializer.Initialize(this);

			ServiceUrlConfigurator.Configure(this, webServiceUrl);

			try
			{
				// Only the property name is encrypted; category is sent as given.
				property = InstanceHolder381.Encrypt(wsUtils, property, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

				bool connected = ConnectionChecker.CheckConnection(this, webServiceUrl);

				if (connected)
				{
					// The HTTP helper writes the value through ref result and returns the status
					// text.
					response = GetServerPropertyHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), property, category, ref result);
				}
				else
				{
					QlmService W = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

					GetServerPropertyExRequest Request = new GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, property, category);

					GetServerPropertyExResponse Response = W.GetServerPropertyExAsync(Request).Result;

					response = Response.result;

					result = Response.value;
				}

			}
			catch (Exception e)
			{
				response = ErrorResponseBuilder.FormatError(ErrorContextProvider.GetErrorContext(), e, webServiceUrl);

			}

			return result;

		}

		/// <summary>
		/// Follows the same steps and calls as the four-argument GetServerProperty.
		/// </summary>
		public string GetServerPropertyEx(string webServiceUrl, string category, string property, out string response)
		{
			response = String.Empty;

			string result = string.Empty;

			ServiceInitializer.Initialize(this);

			ServiceUrlConfigurator.Configure(this, webServiceUrl);

			try
			{
				property = InstanceHolder381.Encrypt(wsUtils, property, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

				bool connected = ConnectionChecker.CheckConnection(this, webServiceUrl);

				if (connected)
				{
					response = GetServerPropertyHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), property, category, ref result);
				}
				else
				{
					QlmService W = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

					GetServerPropertyExRequest Request = new GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, property, category);

					GetServerPropertyExResponse Response = W.GetServerPropertyExAsync(Request).Result;

					response = Response.result;

					result = Response.value;
				}

			}
			catch (Exception e)
			{
				response = ErrorResponseBuilder.FormatError(ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
			}

			return result;

		}


		/// <summary>
		/// Downloads a dataset of server properties. Pass a filter to restrict the output.
		/// </summary>
		public void GetServerProperties(string webServiceUrl, string filter, ref string dataSet, out string response)
		{
			response = String.Empty;

			ServiceInitializer.Initialize(this);

			ServiceUrlConfigurator.Configure(this, webServiceUrl);

			try
			{
				// A non-empty filter "abc" becomes "QlmFilter|abc"; a null or empty filter is
				// encrypted as is.
				if (!String.IsNullOrEmpty(filter))
					filter = string.Concat("QlmFilter|", filter);

				// This call uses the key from AdminKeyReader, whereas the other methods in this
				// class use InstanceHolder380.GetEncoding.
				filter = InstanceHolder381.Encrypt(wsUtils, filter, AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);

				bool connected = ConnectionChecker.CheckConnection(this, webServiceUrl);

				if (connected)
				{
					// dataSet is passed in and replaced by the downloaded data, both here and in
					// the SOAP branch.
					response = DownloadServerPropertiesHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), filter, ref dataSet);
				}
				else
				{
					QlmService W = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

					DownloadServerPropertiesRequest Request = new DownloadServerPropertiesRequest(QlmWebServiceUtils.soapExtension, filter, dataSet);


					DownloadServerPropertiesResponse Response = W.DownloadServerPropertiesAsync(Request).Result;


					response = Response.result;

					dataSet = Response.dataSet;
				}
			}
			catch (Exception e)
			{
				// On failure dataSet keeps whatever value it held when the exception was raised.
				response = ErrorResponseBuilder.FormatError(ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
			}
		}
	}

	#endregion


}
#pragma warning restore

/*
 * Turns license records returned by the QLM web service into the library's own LicenseInfo type.
 * It also reads a server validation reply as an error flag plus a server error code, and builds
 * configured SOAP service clients. TryValidateLicenseKey gets the raw reply from IsLicenseKeyValid
 * and lets ParseResults fill a LicenseInfo from it. Client creation runs in a fixed order: resolve
 * the URL, choose the binding by scheme, set the contract, initialize communication, and only then
 * apply the connectivity-simulation check that can throw.
 */
using QlmLicenseLib.QlmWebService;
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Net;
using System.Web;
using System.ComponentModel;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        #region Convert to COM Object Friendly Types

        /// <summary>
        /// Copies each web-service field into a new LicenseInfo, renaming fields and casting
        /// numeric codes to enums; a null input gives null rather than an empty record.
        /// </summary>
        internal static LicenseInfo ConvertLicenseInfo(QlmAspService.LicenseInfo wsLicenseInfo)
        {
            if (wsLicenseInfo == null)
            {
                return null;
            }

            LicenseInfo licenseInfo = new LicenseInfo();

            // The assignments run in order inside one try block. If a date string fails to parse,
            // the fields above it keep their values and the rest stay at their defaults, and the
            // partly filled object is still returned.
            try
            {
                licenseInfo.ActivationDate = DateTime.ParseExact(wsLicenseInfo.activationDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                licenseInfo.ActivationKey = wsLicenseInfo.avkey;
                // Unlike the activation, expiry and order dates, this date is parsed with
                // DATE_FORMAT rather than RETURN_DATE_FORMAT, so the service must send it in that
                // other layout.
                licenseInfo.MaintenanceRenewalDate = DateTime.ParseExact(wsLicenseInfo.maintenanceRenewalDate, DATE_FORMAT, CultureInfo.InvariantCulture);
                licenseInfo.Company = wsLicenseInfo.userCompany;
                licenseInfo.Country = wsLicenseInfo.country;
                licenseInfo.ComputerKey = wsLicenseInfo.pckey;
                licenseInfo.ComputerID = wsLicenseInfo.computerID;
                licenseInfo.ComputerName = wsLicenseInfo.computerName;
                licenseInfo.Duration = wsLicenseInfo.duration;
                licenseInfo.Email = wsLicenseInfo.userEmail;
                licenseInfo.ExpiryDate = DateTime.ParseExact(wsLicenseInfo.expiryDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                licenseInfo.Features = wsLicenseInfo.features;
                licenseInfo.FloatingLicenseLocation = wsLicenseInfo.floatingLicenseLocation;
                licenseInfo.FullName = wsLicenseInfo.userFullName;
                // Casting an int to an enum does not check its range, so an unknown model number
                // gives an undefined ELicenseModel value instead of an exception; the same holds
                // for the computer type and order status below.
                licenseInfo.LicenseModel = (ELicenseModel)wsLicenseInfo.licenseModel;
                licenseInfo.OrderID = wsLicenseInfo.orderID;
                licenseInfo.ReceiptID = wsLicenseInfo.receiptID;
                licenseInfo.ProductID = wsLicenseInfo.productID;
                licenseInfo.MajorVersion = wsLicenseInfo.majorVersion;
                licenseInfo.MinorVersion = wsLicenseInfo.minorVersion;
                licenseInfo.NumLicenses = wsLicenseInfo.numLicenses;
                licenseInfo.FloatingSeats = wsLicenseInfo.floatingSeats;
                licenseInfo.UserData = wsLicenseInfo.userData;
                licenseInfo.AffiliateID = wsLicenseInfo.affiliateID;
                licenseInfo.UserID = wsLicenseInfo.userID;
                licenseInfo.ComputerType = (EComputerType)wsLicenseInfo.computerType;
                licenseInfo.OrderStatus = (EOrderStatus)wsLicenseInfo.orderStatus;
                licenseInfo.Comment = wsLicenseInfo.comment;
                licenseInfo.LegacyKey = wsLicenseInfo.legacyKey;
                licenseInfo.GenericLicense = wsLicenseInfo.genericLicense;
                licenseInfo.AvailableLicenses = wsLicenseInfo.availableLicenses;
                licenseInfo.RevokedLicense = wsLicenseInfo.disabled;
                licenseInfo.OrderDate = DateTime.ParseExact(wsLicenseInfo.orderDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                licenseInfo.ActivationCount = wsLicenseInfo.activationCount;
                licenseInfo.ProductProperties = wsLicenseInfo.productProperties;
                licenseInfo.BundleID = wsLicenseInfo.bundleID;
                licenseInfo.ProductName = wsLicenseInfo.productName;
                licenseInfo.MaxReleaseCount = wsLicenseInfo.maxReleaseCount;
                licenseInfo.MaxReleasePeriodInDays = wsLicenseInfo.maxReleasePeriodInDays;
                licenseInfo.OrganizationID = wsLicenseInfo.organizationID;
            }
            catch
            {
            }

            return licenseInfo;
        }

        #endregion

		//We allow gettinging server error codes. 
		private bool TryValidateLicenseKey(string webServiceUrl, string activationKey, out EServerErrorCode serverErrorCode, out string proxyServerAddress)
		{
			// The proxy address starts empty and changes only if ParseResults sets it.
			proxyServerAddress = string.Empty;
            string response;
			// The boolean result of IsLicenseKeyValid is not used; only the raw response text is
			// passed on to ParseResults.
			IsLicenseKeyValid(webServiceUrl, activationKey, out response);

			ILicenseInfo licInfo = new LicenseInfo();
			// Whether or not parsing succeeds, the result follows licInfo.Status: an Error status
			// returns true and any other status returns false. In every path serverErrorCode is
			// copied from licInfo.
			if (ParseResults(response, ref licInfo, ref proxyServerAddress))
			{
				//Check for revoked license error code.
                serverErrorCode = licInfo.ServerErrorCode;
				if (licInfo.Status == ReturnStatus.Error)
				{
					return true;
				}
				return false;
			}
			else
			{
                if (licInfo.Status == ReturnStatus.Error)
                {
                    serverErrorCode = licInfo.ServerErrorCode;
                    //Treat an invalid license key as a 'revoked' license.
                    //This will will make all locking mechanisms to
                    //work if an internet connection can not be resolved.
                    return true;
                }
                serverErrorCode = licInfo.ServerErrorCode;
                return false;
            }
		}

        #region Web Service Communication Specific Methods
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'BasicHttpBinding' is unsupported on: 'ios', 'maccatalyst', 'tvos'
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'BasicHttpBinding' is unsupported on: 'ios', 'maccatalyst', 'tvos'

        internal QlmWebService.QlmService CreateServiceClient(string webServiceUrl, string guid)
        {
            // Passes the instance's enableSoapExtension setting; callers that need a different
            // setting call CreateConfiguredServiceClient directly.
            return CreateConfiguredServiceClient(webServiceUrl, guid, enableSoapExtension);
        }

        internal QlmWebService.QlmService CreateConfiguredServiceClient(string webServiceUrl, string guid, bool enableSoapExtension)
        {
            string serverUrl = GetWebServiceUrl(webServiceUrl);
            EndpointAddress endpointAddress = new EndpointAddress(serverUrl);
            // The scheme test lowercases the URL first, so a URL starting with HTTPS or https
            // selects the secure binding from ConfigBinding.
            bool secureUrl = serverUrl.ToLower().StartsWith("https");
            QlmLicenseLib.QlmWebService.QlmService qlmService = new QlmLicenseLib.QlmWebService.QlmService(ConfigBinding(secureUrl), endpointAddress);

            // Replaces the endpoint's contract with the one built by ConfigContractDescription
            // before communication is initialized.
            qlmService.Endpoint.Contract = ConfigContractDescription();

            //Add the extensions for SOAP messaging.
            wsUtils.InitializeCommunication(qlmService, GUID, enableSoapExtension);

            // This check runs after the client is fully configured, so simulation mode still goes
            // through setup but gives callers a WebException instead of a client.
            if (simulateNoConnectivity)
            {
                // Simulate a network failure
                throw new WebException("Failed to connect to the License Server - Connectivity Failure Simulation Mode is ON.");
            }
            return qlmService;
        }

        #endregion
    }
}

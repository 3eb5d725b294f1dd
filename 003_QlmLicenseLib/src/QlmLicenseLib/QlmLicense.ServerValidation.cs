using System;
using System.Reflection;
using System.Net;
using System.Text;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Management;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;

using QlmLicenseLib.QlmWebService;

#pragma warning disable 1591

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Methods

        public DateTime GetSubscriptionExpiryDate(string webServiceUrl, string activationKey,
            string computerKey, out string response)
        {
            DateTime dt;
            string encryptedEmail;
            bool bIsPost;
            QlmWebService.QlmService qlmServices;
            QlmAspService.GetSubscriptionExpiryDateRequest request;
            QlmAspService.GetSubscriptionExpiryDateResponse xmlres;

            // Both outputs are set first so a caller still gets an empty response and
            // DateTime.MinValue when the call fails; MinValue here means no expiry date was
            // obtained.
            response = string.Empty;
            dt = DateTime.MinValue;
            
            // Configuration and the secure web request are set up before anything is encrypted or
            // sent, because the encryption password and transport choice below both read from
            // wsUtils and the current config.
            SetCurrentConfig();
            SetupSecureWebRequest(webServiceUrl);

            try
            {
                string encryptedActivationKey = QlmHelper.EncryptString(wsUtils, activationKey, QlmManagedUtilsHelper.EncryptionPass(wsUtils), encryptionEncoding);

                // The computer key is encrypted with the same password and encoding as the
                // activation key, so the server can decrypt both with one key.
                encryptedEmail = QlmHelper.EncryptString(wsUtils, computerKey, QlmManagedUtilsHelper.EncryptionPass(wsUtils), encryptionEncoding);
                // UpdateWSTransport decides the wire format: true sends the call through wsUtils
                // as a plain web request, false goes through the WCF client proxy built below.
                bIsPost = UpdateWSTransport(webServiceUrl);
                if (bIsPost)
                {
                    response = wsUtils.GetSubscriptionExpiryDate(UpdateWSQlmService(webServiceUrl), encryptedActivationKey, encryptedEmail, ref dt);
                }
                else
                {
                    qlmServices = UpdateQlmService(webServiceUrl, CreateBinding(), enableSoapExtension);

                    request = new QlmAspService.GetSubscriptionExpiryDateRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, encryptedEmail);
                    // .Result blocks the calling thread until the WCF call finishes; an exception
                    // from the task surfaces wrapped in an AggregateException, which the
                    // WebException handler below does not catch.
                    xmlres = qlmServices.GetSubscriptionExpiryDateAsync(request).Result;
                    response = xmlres.response;
                    dt = xmlres.subscriptionExpiryDate;
                }
            }
            catch (WebException ex)
            {
                // On a WebException the parsed error text replaces the response, and dt keeps
                // whatever value it had, normally DateTime.MinValue.
                response = (QlmHelper.ParseWebServiceException(this, MethodBase.GetCurrentMethod(), ex, webServiceUrl));
            }

            return dt;
        }

        /// <summary>
        /// Encrypts the properties XML, sends it to the server, and returns true only when
        /// AnalyzeResult accepts the server's reply; errorMessage carries the reason on failure.
        /// </summary>
        public bool UploadServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            string editionOption = string.Empty;

            SetCurrentConfig();
            SetupSecureWebRequest(webServiceUrl);

            errorMessage = string.Empty;
            try
            {
                string encryptedPropertiesXml = QlmHelper.EncryptString(wsUtils, propertiesXml, QlmManagedUtilsHelper.EncryptionPass(wsUtils), encryptionEncoding);

                bool bIsPost = UpdateWSTransport(webServiceUrl);
                if (bIsPost)
                {
                    editionOption = wsUtils.UploadServerProperties(UpdateWSQlmService(webServiceUrl), encryptedPropertiesXml);
                }
                else
                {
                    QlmService qlmServices;
                    qlmServices = UpdateQlmService(webServiceUrl, CreateBinding(), enableSoapExtension);
                    editionOption = qlmServices.UploadServerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedPropertiesXml).Result.result;
                }
            }
            catch (WebException ex)
            {
                // The parsed exception text is fed into AnalyzeResult like a normal reply, so a
                // transport failure is reported through errorMessage rather than thrown.
                editionOption = (QlmHelper.ParseWebServiceException(this, MethodBase.GetCurrentMethod(), ex, webServiceUrl));
            }

            // jsonInfo is assigned here only to satisfy the compiler; AnalyzeResult overwrites it
            // through its out parameter and the value is not used.
            ILicenseInfo jsonInfo = new QlmLicenseInfoJSON();
            if (!AnalyzeResult(editionOption, out jsonInfo, out errorMessage))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same flow as UploadServerProperties, but calls the Ex variant of the server operation on
        /// both transports.
        /// </summary>
        public bool UploadServerPropertiesEx(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            string editionOption = string.Empty;

            SetCurrentConfig();
            SetupSecureWebRequest(webServiceUrl);

            errorMessage = string.Empty;
            try
            {

                string encryptedPropertiesXml = QlmHelper.EncryptString(wsUtils, propertiesXml, QlmManagedUtilsHelper.EncryptionPass(wsUtils), encryptionEncoding);

                bool bIsPost = UpdateWSTransport(webServiceUrl);
                if (bIsPost)
                {
                    editionOption = wsUtils.UploadServerPropertiesEx(UpdateWSQlmService(webServiceUrl), encryptedPropertiesXml);
                }
                else
                {
                    QlmService qlmServices;
                    qlmServices = UpdateQlmService(webServiceUrl, CreateBinding(), enableSoapExtension);
                    editionOption = qlmServices.UploadServerPropertiesExAsync(QlmWebServiceUtils.soapExtension, encryptedPropertiesXml).Result.result;
                }
            }
            catch (WebException ex)
            {
                editionOption = (QlmHelper.ParseWebServiceException(this, MethodBase.GetCurrentMethod(), ex, webServiceUrl));
            }

            ILicenseInfo jsonInfo = new QlmLicenseInfoJSON();
            if (!AnalyzeResult(editionOption, out jsonInfo, out errorMessage))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same encrypt, send and analyze flow as UploadServerProperties, calling
        /// SetServerProperties on the server instead.
        /// </summary>
        public bool SetServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            string editionOption = string.Empty;

            SetCurrentConfig();
            SetupSecureWebRequest(webServiceUrl);

            errorMessage = string.Empty;
            try
            {
                string encryptedPropertiesXml = QlmHelper.EncryptString(wsUtils, propertiesXml, QlmManagedUtilsHelper.EncryptionPass(wsUtils), encryptionEncoding);

                bool bIsPost = UpdateWSTransport(webServiceUrl);
                if (bIsPost)
                {
                    editionOption = wsUtils.SetServerProperties(UpdateWSQlmService(webServiceUrl), encryptedPropertiesXml);
                }
                else
                {
                    QlmService qlmServices;
                    qlmServices = UpdateQlmService(webServiceUrl, CreateBinding(), enableSoapExtension);
                    editionOption = qlmServices.SetServerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedPropertiesXml).Result.result;
                }
            }
            catch (WebException ex)
            {
                editionOption = QlmHelper.ParseWebServiceException(this, MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            ILicenseInfo jsonInfo = new QlmLicenseInfoJSON();
            if (!AnalyzeResult(editionOption, out jsonInfo, out errorMessage))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets a single server property and returns the AnalyzeResult verdict; every failure is
        /// logged and yields false instead of throwing.
        /// </summary>
        public bool SetServerProperty(string webServiceUrl, string category, string name, string value)
        {
            bool bRtn = false;
            string errorMsg = string.Empty;

            try
            {
                // Config setup sits inside the outer try so failures there are caught by the
                // general handler and logged, unlike the other methods in this file.
                SetCurrentConfig();
                SetupSecureWebRequest(webServiceUrl);
                try
                {
                    // Only the property name is encrypted; category and value are sent as given.
                    string encryptedName = QlmHelper.EncryptString(wsUtils, name, QlmManagedUtilsHelper.EncryptionPass(wsUtils), encryptionEncoding);
                    string editionOption = string.Empty;

                    bool bIsPost = UpdateWSTransport(webServiceUrl);
                    if (bIsPost)
                    {
                        editionOption = wsUtils.SetServerProperty(UpdateWSQlmService(webServiceUrl), encryptedName, category, value);
                    }
                    else
                    {
                        QlmService qlmServices;
                        qlmServices = UpdateQlmService(webServiceUrl, CreateBinding(), enableSoapExtension);
                        editionOption = qlmServices.SetServerPropertyAsync(QlmWebServiceUtils.soapExtension, encryptedName, category, value).Result.result;
                    }

                    ILicenseInfo jsonInfo = new QlmLicenseInfoJSON();
                    // bRtn stays false unless the server reply is analyzed successfully.
                    bRtn = AnalyzeResult(editionOption, out jsonInfo, out errorMsg);
                }
                catch (WebException ex)
                {
                    // Network failures are logged under the set-server-property error code; any
                    // other exception falls through to the outer handler.
                    errorMsg = QlmHelper.ParseWebServiceException(this, MethodBase.GetCurrentMethod(), ex, webServiceUrl);
                    QlmHelper.LogMessage(_Test_tagQlmLogCategory.LogInfo, (int)_Test_tagQlmErrorCodes.ErrorCodeFailedToSetServerProperty, QlmConst.VALIDATE_LICENSE_SERVER, errorMsg);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                QlmHelper.LogMessage(_Test_tagQlmLogCategory.LogInfo, (int)_Test_tagQlmErrorCodes.ErrorCodeFailedToDownloadProducts, QlmConst.VALIDATE_LICENSE_SERVER, errorMsg);
            }
            return bRtn;
        }

        /// <summary>
        /// Validates the product license by calling the QLM web service, specified in the webServiceUrl property. 
        /// The result of the call is used to determine if the software license is still valid.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM web service.</param>
        /// <param name="activationKey">The activation key of the product.</param>
        /// <param name="computerKey">The registration key that determines if the computer is registered with QLM.</param>
        /// <param name="computerID">A unique computer identifier generated using the QlmComputerID property.</param>
        ///<param name="errorCode">An error code describing the possible return condition. (See EServerErrorCode enum for details)</param>
        ///<param name="returnMsg">A string value specifying the return message to be displayed to the user. (See QlmHelper.GetEServerErrorCodeMsg(EServerErrorCode) method)</param>
        /// <returns>true if the license is valid; otherwise, false</returns>
        public bool ValidateLicenseOnServer(string webServiceUrl, string activationKey, string computerKey, string computerID,
            out EServerErrorCode errorCode, out string returnMsg)
        {
            // Uses the local machine name and always requests automatic reactivation.
            bool value = ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID,
                SystemInformation.ComputerName, true, out errorCode, out returnMsg);
            return value;
        }

        /// <summary>
        /// Validates the product license by calling the QLM web service, specified in the webServiceUrl property. 
        /// The result of the call is used to determine if the software license is still valid.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM web service.</param>
        /// <param name="activationKey">The activation key of the product.</param>
        /// <param name="computerKey">The registration key that determines if the computer is registered with QLM.</param>
        /// <param name="computerID">A unique computer identifier generated using the QlmComputerID property.</param>
        /// <param name="computerName">A computer name To be authorized And validated against.</param>
        /// <param name="autoReactivate">A flag indicating whether to automatically re-activate the license.</param>
        ///<param name="errorCode">An error code describing the possible return condition. (See EServerErrorCode enum for details)</param>
        ///<param name="returnMsg">A string value specifying the return message to be displayed to the user. (See QlmHelper.GetEServerErrorCodeMsg(EServerErrorCode) method)</param>
        /// <returns>true if the license is valid; otherwise, false</returns>
        public bool ValidateLicenseOnServerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate,
            out EServerErrorCode errorCode, out string returnMsg)
        {
            // The ILicenseInfo returned by the full overload is discarded; callers of this
            // overload only get the validity flag, error code and message.
            ILicenseInfo info = new QlmLicenseInfoJSON();
            bool value = ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate,
                out info, out errorCode, out returnMsg);
            return value;
        }

        /// <summary>
        /// Validates the product license by calling the QLM web service, specified in the webServiceUrl property. 
        /// The result of the call is used to determine if the software license is still valid.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM web service.</param>
        /// <param name="activationKey">The activation key of the product.</param>
        /// <param name="computerKey">The registration key that determines if the computer is registered with QLM.</param>
        /// <param name="computerID">A unique computer identifier generated using the QlmComputerID property.</param>
        /// <param name="computerName">A computer name To be authorized And validated against.</param>
        /// <param name="autoReactivate">A flag indicating whether to automatically re-activate the license.</param>
        ///<param name="errorCode">An error code describing the possible return condition. (See EServerErrorCode enum for details)</param>
        ///<param name="returnMsg">A string value specifying the return message to be displayed to the user. (See QlmHelper.GetEServerErrorCodeMsg(EServerErrorCode) method)</param> 
        /// <param name="result">true if the license is valid; otherwise, false.</param>
        /// <returns>A <see cref="ILicenseInfo"/> object containing license information.</returns>
        public ILicenseInfo ValidateLicenseOnServerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate,
            out EServerErrorCode errorCode, out string returnMsg, out bool result)
        {
            // Same validation as ValidateLicenseOnServerEx, but the validity flag moves to the out
            // parameter and the license information becomes the return value.
            ILicenseInfo info = new QlmLicenseInfoJSON();
            ILicenseInfo infoRtn;
            result = ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate,
                out info, out errorCode, out returnMsg);
            infoRtn = info;
            return infoRtn;
        }

        /// <summary>
        /// Updates the number of days belonging to the offline window in the current application config file.
        /// This will create the Days Offline key if needed.
        /// </summary>
        /// <param name="daysOffline">Number of days a customer has to connect to the server again to re-validate the license before it can be locked</param>
        public void StoreDaysOffline(int daysOffline)
        {
            // The out values from WriteConfigValue are not inspected, so a failed write that does
            // not throw goes unreported here.
            bool bDummy1, bDummy2;
            string dummy;
            DateTime lastSuccessfulVal;

            try
            {
                // A MinValue date means no successful server validation has been recorded, so the
                // current time is stored as the start of the offline window instead.
                if (SuccessfullServerValDate == DateTime.MinValue)
                {
                    lastSuccessfulVal = DateTime.Now;
                }
                else
                {
                    lastSuccessfulVal = SuccessfullServerValDate;
                }
                QlmHelper.LogMessage(_Test_tagQlmLogCategory.LogInfo,
                    (int)_Test_tagQlmErrorCodes.ErrorCodeNone,
                    QlmConst.VALIDATE_LICENSE_SERVER,
                    QlmResources.GetString("LDDaysOfflineLogLastSuccessfulVal", lastSuccessfulVal.ToString("f")));

                // Both values go under the same config key: index 0 holds the day count and index
                // 1 the last successful validation time. For example, 30 days with a last
                // validation of noon on the first of a month allows offline use for 30 days from
                // that moment.
                QlmHelper.WriteConfigValue(this, daysOffline.ToString(), QlmConst.DAYSOFFLINE_CONFIGKEY, 0, out bDummy1, out bDummy2, out dummy);
                // The date is written in the "f" pattern (full date, short time) of the current
                // culture, so whatever reads it back must parse with the same culture.
                QlmHelper.WriteConfigValue(this, lastSuccessfulVal.ToString("f"), QlmConst.DAYSOFFLINE_CONFIGKEY, 1, out bDummy1, out bDummy2, out dummy);

                QlmHelper.LogMessage(_Test_tagQlmLogCategory.LogInfo,
                    (int)_Test_tagQlmErrorCodes.ErrorCodeDaysOfflineStored,
                    QlmConst.VALIDATE_LICENSE_SERVER,
                    QlmResources.GetString("LDDaysOfflineLogStored", daysOffline, lastSuccessfulVal.ToString("f")));
            }
            catch (Exception ex)
            {
                // Write errors are logged but not rethrown, so a caller cannot tell from this
                // method whether the offline window was saved.
                QlmHelper.LogMessage(_Test_tagQlmLogCategory.LogError,
                    (int)_Test_tagQlmErrorCodes.ErrorCodeFailedToSaveValidation,
                    QlmConst.VALIDATE_LICENSE_SERVER,
                    QlmResources.GetString("LDDaysOffLineWriteToConfigError", ex.Message));
            }
        }
        #endregion
    }
}
#pragma warning restore 1591

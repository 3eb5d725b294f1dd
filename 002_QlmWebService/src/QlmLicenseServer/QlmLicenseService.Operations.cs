// Written for part 002: five operations that the SOAP selector (WebServiceController) and the REST API
// (QlmApiController) call and that no file holds: IsIllegalComputer, UpgradeLicenseEx, DownloadProducts,
// DownloadUserAccounts and MobileAppLogin. Each is written from its callers (the controllers and the client's
// QlmLicenseWebServiceExtensions) and follows the neighbouring operations it names: the licence check and the request
// validation first, then the managers and adapters that stand (ValidateLicenseKey2, UpgradeLicense, the Products
// adapter, the Identity users, QlmDeviceSessionMgr), the outcome written as an IsResult document.
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Brilanor;
using QlmLicenseLib;
using QlmRestService;
using QlmServerHelper;
using QlmServerHelper.Data;
using QlmServerUtils;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Looks the computer up in the illegal computer list: an entry of the key for the same computer ID is an error
        /// (the client reads an error as "illegal"). A computer that is not listed has its
        /// key validated, which lists it when the key is bound to another computer, and activates it when autoActivate.
        /// </summary>
        public static void IsIllegalComputer(QlmContext qlmContext, string eActivationKey, string computerKey, string computerID,
            string computerName, string qlmVersion, bool autoActivate, QlmAspService.EComputerType computerType,
            string applicationVersion, out string response)
        {
            IsResult result = new IsResult();
            response = string.Empty;
            try
            {
                result.WriteStartElement("ZenvoTor"); // the root the clients' ParseResults reads

                string error = string.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(result, out error))
                {
                    result.WriteError(error);
                    return;
                }

                string activationKey = string.Empty;
                EServerErrorCode errorCode;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmLicenseServiceRest.GetCommunicationEncryptionKey(),
                    "IsIllegalComputer", ref activationKey, ref error, out errorCode))
                {
                    result.WriteError(error, (int)errorCode);
                    return;
                }
                activationKey = (activationKey ?? string.Empty).Replace("-", "");

                var adapter = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                object listed = adapter.Scalar("SELECT COUNT(*) FROM IllegalComputers WHERE ActivationKey = ? AND ComputerID = NULLIF(?, '')",
                    activationKey, computerID ?? string.Empty);
                if (Convert.ToInt32(listed) > 0)
                {
                    string message = string.Format("The computer {0} ({1}) is listed as illegal for the key {2}.", computerName, computerID, activationKey);
                    LogEvent(qlmContext, "QlmLicenseService", 5035, QlmEventType.Warning, "IsIllegalComputer", string.Empty, message);
                    result.WriteError(message, (int)EServerErrorCode.License_Illegal);
                    return;
                }

                QlmLicenseServiceRest.ValidateLicenseKey2(qlmContext, ref result, activationKey, computerKey, computerID, computerName, qlmVersion,
                    string.Empty, string.Empty, string.Empty, string.Empty, true, false, -1, -1, -1, autoActivate,
                    QlmWebService.Properties.Settings.Default.writeBOM, computerType);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 5036, QlmEventType.Error, "IsIllegalComputer", string.Empty, ex.Message);
                result.WriteError(ex.Message, (int)EServerErrorCode.Unexpected_Error);
            }
            finally
            {
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }

        /// <summary>
        /// Upgrades a licence (the key arrives encrypted with the admin key) to the product version, features and expiry
        /// given: the new key is issued and stored in place of the old one by the REST service's UpgradeLicense.
        /// </summary>
        public static void UpgradeLicenseEx(QlmContext qlmContext, string eActivationKey, int productID, int majorVersion, int minorVersion,
            string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment, out string response)
        {
            IsResult result = new IsResult();
            response = string.Empty;
            try
            {
                result.WriteStartElement("ZenvoTor");

                string error = string.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(result, out error))
                {
                    result.WriteError(error);
                    return;
                }

                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, "enableUpgradeLicense", QlmWebService.Properties.Settings.Default.enableUpgradeLicense))
                {
                    result.WriteError("The UpgradeLicense operation is disabled on this server.", (int)EServerErrorCode.RequestBlocked_OperationDisabled);
                    return;
                }

                string activationKey = string.Empty;
                EServerErrorCode errorCode;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmLicenseServiceRest.GetAdminEncryptionKey(),
                    "UpgradeLicenseEx", ref activationKey, ref error, out errorCode))
                {
                    result.WriteError(error, (int)errorCode);
                    return;
                }

                // The provider only carries the order's key output, which this operation does not return.
                ECommerceProvider provider = new ECommerceProvider(qlmContext, new IsResult());
                QlmLicenseServiceRest.UpgradeLicense(qlmContext, provider, result, activationKey, productID, majorVersion, minorVersion, qlmVersion,
                    features, dtExpiry, expiryDuration, comment, string.Empty, string.Empty);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 55, QlmEventType.Error, "UpgradeLicenseEx", string.Empty, ex.Message);
                result.WriteError(ex.Message, 3000);
            }
            finally
            {
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }

        /// <summary>
        /// Downloads the products (the request is the command encrypted with the admin key): the Products table as a
        /// data set with the column names the product manager reads, encrypted with the admin key when the server encrypts its arguments, and the date of the last
        /// product update.
        /// </summary>
        public static void DownloadProducts(QlmContext qlmContext, string eRequest, ref DateTime lastProductUpdate, ref string eDataSet, out string result)
        {
            IsResult qlmResult = new IsResult();
            eDataSet = string.Empty;
            result = string.Empty;
            try
            {
                qlmResult.WriteStartElement("ZenvoTor"); // the root QlmProductMgr.DownloadProduct's ParseResults reads

                string error = string.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(qlmResult, out error))
                {
                    qlmResult.WriteError(error);
                    return;
                }

                string request = string.Empty;
                EServerErrorCode errorCode;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eRequest, QlmLicenseServiceRest.GetAdminEncryptionKey(), "DownloadProducts",
                    ref request, ref error, out errorCode))
                {
                    qlmResult.WriteError(error, (int)errorCode);
                    return;
                }

                var adapter = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                DataSet ds = new DataSet("ProductsDs");
                DataTable products = adapter.GetAllProducts();
                // Under the names QlmProductMgr.LoadFromDataSet reads (the stored ID, ProductName and Key are the product's
                // id, name and encryption key, as QlmDbUtils reads a product row).
                products.Columns["ID"].ColumnName = "ProductID";
                products.Columns["ProductName"].ColumnName = QlmProductMgr.XML_ATT_NAME;
                products.Columns["Key"].ColumnName = "EncryptionKey";
                ds.Tables.Add(products);
                string data = DataSetToXml(qlmContext, ds);

                eDataSet = QlmWebService.Properties.Settings.Default.encryptArgs
                    ? QlmApp.EncryptData(data, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseServiceRest.GetUseNewEncryption(qlmContext))
                    : data;

                string dbVersion = string.Empty, productVersion = string.Empty, serverKey = string.Empty, portalKey = string.Empty,
                    webServiceVersion = string.Empty, portalKeys = string.Empty;
                DateTime lastAffiliatesUpdate = DateTime.MinValue;
                QlmLicenseServiceRest._GetServerInfoEx2(qlmContext, string.Empty, ref dbVersion, ref productVersion, ref lastProductUpdate,
                    ref lastAffiliatesUpdate, ref serverKey, ref portalKey, ref webServiceVersion, ref portalKeys);
                qlmResult.WriteResult(QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_DownloadProducts_ResOk"));
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 340, QlmEventType.Error, "DownloadProducts", string.Empty, QlmUtility.ExceptionMsg(ex));
                qlmResult.WriteError(ex, QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_DownloadProductCSS_ExGen"), 3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.ToString();
            }
        }

        /// <summary>
        /// Downloads the user accounts (the request is the command encrypted with the admin key) as a data set, one row
        /// per account with the columns of QlmUserAccount that the reader sets (UserName, Email, Mobile, VendorID,
        /// AffiliateID, UserType, IsLocked); passwords are not sent.
        /// </summary>
        public static void DownloadUserAccounts(QlmContext qlmContext, string eRequestData, ref string dataSet, out string result)
        {
            IsResult xr = new IsResult();
            dataSet = string.Empty;
            result = string.Empty;
            try
            {
                xr.WriteStartElement("ZenvoTor");

                string error = string.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(xr, out error))
                {
                    xr.WriteError(error);
                    return;
                }

                string request = string.Empty;
                EServerErrorCode errorCode;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eRequestData, QlmLicenseServiceRest.GetAdminEncryptionKey(), "DownloadUserAccounts",
                    ref request, ref error, out errorCode))
                {
                    xr.WriteError(error, (int)errorCode);
                    return;
                }

                QlmUserAccountsMgr mgr = new QlmUserAccountsMgr(qlmContext, -1, QlmLicenseServiceRest.GetServerProperty(qlmContext, "loggingLevel", 3));
                DataTable table = new DataTable("UserAccounts");
                foreach (string column in new[] { "UserName", "Email", "Mobile", "VendorID", "AffiliateID", "UserType" })
                    table.Columns.Add(column);
                table.Columns.Add("IsLocked", typeof(bool));
                DateTimeOffset now = DateTimeOffset.UtcNow;
                foreach (QlmIdentityUser user in mgr.IdentityManager.UserManager.Users.OrderBy(u => u.UserName).ToList())
                {
                    QlmProfile profile = mgr.IdentityManager.GetProfileByUserIdAsync(user.Id).GetAwaiter().GetResult();
                    table.Rows.Add(user.UserName, user.Email, profile?.Mobile, profile?.VendorID, user.AffiliateID,
                        ((QlmUserAccount.EUserType)(profile?.UserType ?? 0)).ToString(), user.LockoutEnd != null && user.LockoutEnd > now);
                }
                DataSet ds = new DataSet("UserAccountsDs");
                ds.Tables.Add(table);
                dataSet = DataSetToXml(qlmContext, ds);
                xr.WriteResult(string.Format("{0} user accounts downloaded.", table.Rows.Count));
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 1636, QlmEventType.Error, "DownloadUserAccounts", string.Empty, Utils3.GetErrorMessage(ex));
                xr.WriteError(ex, QlmLicenseServiceRest.GetResource("Res_CannotGetQlmLicenseInformation"), (int)Market.EPortalError.EExceptionError);
            }
            finally
            {
                xr.WriteFullEndElement();
                result = xr.ToString();
            }
        }

        /// <summary>
        /// Signs a user in from a mobile app (the password arrives encrypted with the communication key) and opens the
        /// device's session; when another device holds the session and forceLogin is set, that session is ended first.
        /// The reply holds the session token that MobileAppVerifySession and MobileAppLogout take.
        /// </summary>
        public static async Task<string> MobileAppLogin(QlmContext qlmContext, QlmUserAccountsMgr qlmUserAccountsMgr, string username, string ePassword,
            string deviceId, string deviceName, bool forceLogin)
        {
            IsResult result = new IsResult();
            try
            {
                result.WriteStartElement("ZenvoTor");

                string error = string.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(result, out error))
                {
                    throw new QlmException(EServerErrorCode.Unexpected_Error, result, error);
                }

                string password = string.Empty;
                EServerErrorCode errorCode;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, ePassword, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "MobileAppLogin",
                    ref password, ref error, out errorCode))
                {
                    throw new QlmException(errorCode, result, error);
                }
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(deviceId))
                {
                    throw new QlmException(EServerErrorCode.Login_Error, result, "Username, password, and deviceId are required");
                }
                if (!await qlmUserAccountsMgr.IdentityManager.ValidateUserAsync(username, password, qlmContext))
                {
                    throw new QlmException(EServerErrorCode.Login_Error, result, "Invalid username or password.");
                }
                if (!CanUserLoginToMobileApp(qlmContext, qlmUserAccountsMgr, username, result))
                {
                    throw new QlmException(EServerErrorCode.Login_Error, result, string.Empty);
                }

                var sessions = new QlmDeviceSessionMgr(QlmLicenseServiceRest.GetAspConnectionString(), 60, false);
                string ipAddress = QlmContext.GetRemoteIpAddress(qlmContext);
                string fingerprint = QlmDeviceSessionMgr.GenerateDeviceFingerprint(qlmContext);
                var session = sessions.CheckDeviceSession(username, deviceId, deviceName, fingerprint, ipAddress, string.Empty);
                if (!session.CanLogin && forceLogin)
                {
                    sessions.ForceLogoutUser(username);
                    session = sessions.CheckDeviceSession(username, deviceId, deviceName, fingerprint, ipAddress, string.Empty);
                }
                if (!session.CanLogin)
                {
                    throw new QlmException(EServerErrorCode.Login_AlreadyLoggedIn_Error, result,
                        $"Login failed because you're already logged in from device {session.OtherDeviceNames}." + session.ErrorMessage);
                }

                result.WriteAttributeResult("session", "token", session.SessionToken);
                result.WriteResult(string.Format("User {0} logged in.", username));
            }
            catch (QlmException ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 6275, QlmEventType.Error, "MobileApp", username, ex.Message);
            }
            catch (Exception ex)
            {
                result.WriteError(ex, "Login failed due to system error", (int)EServerErrorCode.Login_Error);
                LogEvent(qlmContext, "QlmLicenseService", 6280, QlmEventType.Error, "MobileApp", username, ex.Message);
            }
            finally
            {
                result.WriteFullEndElement();
            }
            return result.GetResult();
        }
    }
}

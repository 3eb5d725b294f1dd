/*
 * Upgrades an existing license key to a new product version and seat count. ValidateProductLicense
 * first checks the old key against its product. UpgradeLicense then reads the old database record,
 * fills any expiry, duration and features the caller left unset from that record or the decoded
 * license, and creates a new key. It writes that key into the same record, reactivates the
 * machines that held the old key, and reports the key through both writers. Errors inside
 * UpgradeLicense are caught, written to isResult as error 3000, and the method returns the new
 * key, which stays empty if creation was never reached.
 */
using QlmWebService.Properties;
namespace QlmRestService;

using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using System;
using System.Data.Common;


public partial class QlmLicenseServiceRest
{
    /// <summary>
    /// Returns false and logs an error when no product was found for the key. Otherwise it loads
    /// the product into license, fetches the keys manager for that version through GetEK and leaves
    /// the result to ValidateLicense, whose renewal-expired output is discarded.
    /// </summary>
    internal static bool ValidateProductLicense(QlmServerHelper.QlmContext qlmContext, string licenseKey, string computerID, bool ignoreVersion, QlmLicenseLib.QlmLicense license, QlmServerUtils.QlmProduct product, System.DateTime dtDbExpiryDate, ref string errorMessage)
    {
        // dt serves only as the ref argument GetEK fills. Its value is not read afterwards.
        System.DateTime dt = DateTime.MinValue;
        if (product == null)
        {
            errorMessage = MessageFormatter.FormatSingle(GetResource(StringTable.GetResourceString(344733)), licenseKey);
            LogEvent(qlmContext, StringTable.GetResourceString(344439), 1280, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(344477), string.Empty, errorMessage);
            return false;
        }
        // The product's ID, version, encryption key and GUID must be on license before
        // ValidateLicense works with it.
        license.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);
        // The ECC key pair is copied only when the product has a private key. Otherwise license
        // keeps the keys it already had.
        if (!StringChecks.IsNullOrEmpty(product.PrivateKey))
        {
            license.PrivateKey = product.PrivateKey;
            license.PublicKey = product.PublicKey;
        }
        string version = string.Empty;
        QlmServerUtils.QlmKeysManager keysManager = GetEK(qlmContext, product.ID, product.MajorVersion, product.MinorVersion, license.Version, ref version, ref dt);
        return ValidateLicense(qlmContext, license, keysManager, licenseKey, computerID, ignoreVersion, dtDbExpiryDate, out bool isRenewalExpired, ref errorMessage);
    }

    /// <summary>
    /// Sentinels mean "keep the old value": features null, dtExpiry DateTime.MinValue,
    /// expiryDuration -1. ep receives order info and the new key, and isResult collects the textual
    /// outcome. The return value is the new key.
    /// </summary>
    public static string UpgradeLicense(QlmServerHelper.QlmContext qlmContext, Brilanor.ECommerceProvider ep, Brilanor.IsResult isResult, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment, string productProperties, string affiliateID)
    {
        string error;
        string version;
        System.DateTime dt;
        QlmLicenseLib.QlmLicense license;
        QlmServerUtils.QlmProduct product;
        string _features;
        // str holds the new key and is the return value. It stays empty if an exception occurs
        // before CreateLicenseKey.
        string str = string.Empty;
        // flag records whether the old key passed validation, or was accepted under the grace
        // rule.
        bool flag = false;
        Microsoft.AspNetCore.Http.HttpContext currentContext = QlmServerHelper.QlmContext.GetCurrentContext(qlmContext);
        string str2 = string.Empty;
        try
        {
            LogEvent(qlmContext, StringTable.GetResourceString(344183), 675, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(344124), string.Empty, StringTable.GetResourceString(344107));
            LogContextData(qlmContext);
            // loggingLevel is a static field, so setting it here affects every later use of
            // QlmDbUtils in the process.
            QlmServerUtils.QlmDbUtils.loggingLevel = LoggingLevel;
            // An empty qlmVersion falls back to the version the server reports.
            if (StringChecks.IsNullOrEmpty(qlmVersion))
            {
                qlmVersion = GetServerQlmVersion(qlmContext);
            }
            ep.WriteOrderInfo();
            // The resolved key is the one used for the database lookup, validation, the update's
            // WHERE value and all messages below.
            activationKey = ResolveConfigValue(activationKey);
            using DbConnection connection = GetConnection(qlmContext);
            CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
            adapter.Connection.ConnectionString = GetConnectionString();
            // Only the first row of the lookup is used.
            CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseInfo = adapter.GetLicenseInfo(activationKey);
            CalneLio.LicenseKeysDs.LicenseKeysRow row = null;
            QlmLicenseLib.LicenseInfo info = new QlmLicenseLib.LicenseInfo();
            // The model defaults to none. The cast below sits in a try with an empty catch, so a
            // failing conversion leaves none in place.
            QlmAspService.ELicenseModel none = QlmAspService.ELicenseModel.none;
            if (licenseInfo.Rows.Count > 0)
            {
                row = (CalneLio.LicenseKeysDs.LicenseKeysRow)licenseInfo[0];
                info.Initialize(row);
                if (!row.IsLicenseModelNull())
                {
                    try
                    {
                        none = (QlmAspService.ELicenseModel)row.LicenseModel;
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // An unknown key is logged and thrown here. The outer catch then reports it as
                // error 3000.
                string str12 = MessageFormatter.FormatSingle(GetResource(StringTable.GetResourceString(344097)), activationKey);
                LogEvent(qlmContext, StringTable.GetResourceString(344183), 9885, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(344124), string.Empty, str12);
                throw new Exception(str12);
            }
            // The stored affiliate is replaced only when the caller supplies one.
            if (!StringChecks.IsNullOrEmpty(affiliateID))
            {
                info.AffiliateID = affiliateID;
            }

            str2 = string.Empty;
            error = string.Empty;
            version = string.Empty;
            dt = DateTime.UtcNow;
            // A fresh license receives the multibyte setting and version before FindProduct and
            // validation use it.
            license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.EnableMultibyte = global::QlmWebService.Properties.Settings.Default.enableMultiByte;
            license.Version = qlmVersion;
            // FindProduct may return null. ValidateProductLicense handles that by returning false
            // with an error message.
            product = QlmServerUtils.QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), activationKey, string.Empty, license);
            // No computer ID is given and ignoreVersion is true. The stored expiry date is passed
            // for comparison.
            flag = ValidateProductLicense(qlmContext, activationKey, string.Empty, true, license, product, info.ExpiryDate, ref error);
            if (!flag)
            {
                // A failed validation still passes for an expiring (evaluation) license
                // whose expiry lies within the grace period. -DaysLeft is the number of days since
                // expiry, so 10 days past with a grace period of 30 is accepted. The caller's
                // dtExpiry must also be in the past, so DateTime.MinValue (the "not given" value)
                // qualifies.
                if (license.IsEvaluation() && (-license.DaysLeft <= GetServerProperty(qlmContext, StringTable.GetResourceString(344070), global::QlmWebService.Properties.Settings.Default.subscriptionGracePeriod)) && (dtExpiry < DateTime.UtcNow))
                {
                    flag = true;
                }
            }
            if (flag)
            {
                // Expiry falls back in order: the caller's date, then the record's date, then the
                // date decoded from the old key. For example, MinValue passed with no stored date
                // gives license.ExpiryDate.
                if (dtExpiry == DateTime.MinValue)
                {
                    if (info.ExpiryDate == DateTime.MinValue)
                    {
                        dtExpiry = license.ExpiryDate;
                    }
                    else
                    {
                        dtExpiry = info.ExpiryDate;
                    }
                }
                // A duration of -1 inherits the record's duration if it is positive, otherwise the
                // license's.
                if (expiryDuration == -1)
                {
                    if (info.Duration > 0)
                    {
                        expiryDuration = info.Duration;
                    }
                    else
                    {
                        expiryDuration = license.Duration;
                    }
                }
                // With no features given, the old record's feature string is converted back to an
                // array.
                if (features == null)
                {
                    features = license.ConvertFeaturesToArray(info.Features);
                }
            }
            else
            {
                // The failure message from validation is logged and thrown, so the outer catch
                // writes it as error 3000.
                LogEvent(qlmContext, StringTable.GetResourceString(344183), 770, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(344124), string.Empty, error);
                throw new Exception(error);
            }
            // GetEK resolves the target version's keys and fills version, which is then passed as
            // the product name to DefineProduct.
            QlmServerUtils.QlmKeysManager eK = GetEK(qlmContext, productID, majorVersion, minorVersion, qlmVersion, ref version, ref dt);

            // license is redefined for the target product and version, with the new encryption key
            // and an empty GUID, so CreateLicenseKey builds a key for the upgrade target.
            license.DefineProduct(productID, version, majorVersion, minorVersion, eK.EncryptionKey, "");
            license.Version = qlmVersion;

            // The ECC keys are replaced only when the target keys manager holds a private key.
            if (!StringChecks.IsNullOrEmpty(eK.EccKey.Prk))
            {
                license.PrivateKey = eK.EccKey.Prk;
                license.PublicKey = eK.EccKey.Puk;
            }
            // -1 in the record means the seat count is taken from the decoded license.
            int num = info.NumLicenses;
            if (num == -1)
            {
                num = license.NumberOfLicenses;
            }
            int nqty = num;
            // A positive RawQuantity on the order replaces the seat count with ep.Quantity. A
            // warning logs the old and new counts.
            int rawQuantity = ep.RawQuantity;
            if (0 < rawQuantity)
            {
                nqty = ep.Quantity;
                LogEvent(qlmContext, StringTable.GetResourceString(344183), 775, QlmLicenseLib.QlmEventType.Warning, StringTable.GetResourceString(344124), string.Empty, StringFormatter.FormatTemplate(GetResourceForLog(qlmContext, StringTable.GetResourceString(344302)), license.NumberOfLicenses, ep.Quantity));
            }
            int availableLicenses = info.AvailableLicenses;
            // Available seats shift by the change in quantity. With num 5 and 2 available, nqty 8
            // gives 2 + 8 - 5 = 5. nqty 2 gives 2 - 5 + 2 = -1, which is clamped to 0.
            if (nqty > num)
            {
                availableLicenses = (availableLicenses + nqty) - num;
            }
            else if (nqty < num)
            {
                availableLicenses = (availableLicenses - num) + nqty;
                if (availableLicenses < 0)
                {
                    availableLicenses = 0;
                }
            }
            // The new key uses the adjusted quantity, the stored floating seats and model, and the
            // resolved features, expiry and duration.
            str = CreateLicenseKey(qlmContext, connection, license, nqty, info.FloatingSeats, features, dtExpiry, expiryDuration, none);
            // Every path that reaches here has flag true, because a false flag threw earlier.
            if (flag)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(344183), 999, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(344194), string.Empty, MessageFormatter.FormatSingle(GetResourceForLog(qlmContext, StringTable.GetResourceString(345971)), str));
            }
            // The old key's record goes to the history before the update below replaces it.
            bool migrated = GetServerProperty(qlmContext, StringTable.GetResourceString(345707), true) && MigrateLicenseKey(qlmContext, activationKey, activationKey, 4);
            // Both branches below write the new key into the row matched by the old activationKey,
            // set status 4 and the current time, and report how many rows changed.
            int updatedRows = -1;
            // An unset expiry is stored as null rather than as DateTime.MinValue.
            if (dtExpiry > DateTime.MinValue)
            {
                _features = license.ConvertFeaturesToString(features);
                updatedRows = adapter.UpdateActivationKey(
                    str,
                    new int?(productID),
                    new int?(majorVersion),
                    new int?(minorVersion),
                    new System.DateTime?(DateTime.UtcNow),
                    comment,
                    4L,
                    _features,
                    nqty,
                    availableLicenses,
                    dtExpiry,
                    expiryDuration,
                    info.UserData,
                    (long)info.LicenseModel,
                    info.RevokedLicense,
                    info.AffiliateID,
                    info.FloatingSeats,
                    activationKey);
            }
            else
            {
                _features = license.ConvertFeaturesToString(features);
                updatedRows = adapter.UpdateActivationKey(
                    str,
                    new int?(productID),
                    new int?(majorVersion),
                    new int?(minorVersion),
                    new System.DateTime?(DateTime.UtcNow),
                    comment,
                    4L,
                    _features,
                    nqty,
                    availableLicenses,
                    null,
                    expiryDuration,
                    info.UserData,
                    (long)info.LicenseModel,
                    info.RevokedLicense,
                    info.AffiliateID,
                    info.FloatingSeats,
                    activationKey);
            }
            // str6 stays empty, so the properties string passed on is either empty or its
            // encrypted form.
            string str6 = string.Empty;

            // Upgrade product properties
            string encProdPrp = QlmWebService.Properties.Settings.Default.encryptArgs ? QlmServerUtils.QlmApp.EncryptData(str6, GetAdminEncryptionKey()) : str6;
            UpgradeProductProperties(qlmContext, encProdPrp, str, productID, majorVersion, minorVersion, out string _polprp);

            // Custom properties go onto the new key only when supplied. row is non-null here,
            // since a missing row threw earlier.
            if (!StringChecks.IsNullOrEmpty(productProperties) && (row != null))
            {
                UpdateLicenseKeyProperties(qlmContext, productProperties, str, row);
            }

            // Success requires exactly one updated row and the same server property that enabled
            // migration. Otherwise error 200 is written, and the new key is still returned.
            if (updatedRows == 1 && GetServerProperty(qlmContext, StringTable.GetResourceString(345707), true))
            {
                // Messages and reactivation follow only when the old record was migrated.
                if (migrated)
                {
                    if (license.IsEvaluation())
                    {
                        // The evaluation message also carries the remaining days of the old
                        // license.
                        str2 = string.Format(GetResource(StringTable.GetResourceString(345788)), new object[] { activationKey, majorVersion, minorVersion, license.DaysLeft, str });
                    }
                    else
                    {
                        str2 = string.Format(GetResource(StringTable.GetResourceString(345763)), new object[] { activationKey, majorVersion, minorVersion, str });
                    }
                    isResult.WriteResult(str2);
                    // For a multi-seat new key, available seats are reset to nqty. A single-seat
                    // old key then gets its one machine reactivated; otherwise
                    // ReleaseAndReactivateKey handles every seat.
                    if (nqty > 1)
                    {
                        // The row is re-read by the new key, because the update replaced the key
                        // column. The read happens before ClearActivation, so the recorded
                        // computer fields are still present.
                        CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseInfo2 = adapter.GetLicenseInfo(str);
                        CalneLio.LicenseKeysDs.LicenseKeysRow row2 = (CalneLio.LicenseKeysDs.LicenseKeysRow)licenseInfo2[0];
                        adapter.ClearActivation(new System.DateTime?(DateTime.UtcNow), new int?(nqty), str);
                        if (num == 1)
                        {
                            string computerIDKey = GetStringField(row2, StringTable.GetResourceString(345743));
                            string computerNameKey = GetStringField(row2, StringTable.GetResourceString(345464));
                            Brilanor.IsResult result1 = new Brilanor.IsResult();
                            result1.WriteStartElement(StringTable.GetResourceString(345451));
                            // The activation result goes into its own writer. GetResult is called
                            // on it but its text is not merged into isResult.
                            _ActivateKeyForUser(qlmContext, result1, str, string.Empty, computerIDKey, computerNameKey, productID, majorVersion, minorVersion, qlmVersion, string.Empty, string.Empty, 0, IsUtils.IsBool.IsNotSet, false, string.Empty, true, string.Empty);
                            result1.WriteFullEndElement();
                            result1.GetResult();
                        }
                        else
                        {
                            ReleaseAndReactivateKey(qlmContext, activationKey, str, productID, majorVersion, minorVersion, qlmVersion, nqty, true, out string str8, out string str9);
                        }
                    }
                    else
                    {
                        // For a single-seat new key, a multi-seat old key is released through
                        // ReleaseAndReactivateKey, which returns a computer ID and name. A
                        // single-seat old key uses the ID and name stored on the row.
                        CalneLio.LicenseKeysDs.LicenseKeysDataTable plookup = adapter.GetLicenseInfo(str);
                        CalneLio.LicenseKeysDs.LicenseKeysRow row2 = (CalneLio.LicenseKeysDs.LicenseKeysRow)plookup[0];
                        // Any exception during reactivation is swallowed, so the upgrade is still
                        // reported below as completed.
                        try
                        {
                            string str8 = string.Empty;
                            string str9 = string.Empty;
                            if (num > 1)
                            {
                                ReleaseAndReactivateKey(qlmContext, activationKey, str, productID, majorVersion, minorVersion, qlmVersion, nqty, false, out str8, out str9);
                            }
                            else
                            {
                                if (!row2.IsComputerIDNull())
                                {
                                    str8 = row2.ComputerID;
                                }
                                if (!row2.IsComputerNameNull())
                                {
                                    str9 = row2.ComputerName;
                                }
                            }
                            // With a known computer, activation is cleared with available seats
                            // raised by one (for example 0 becomes 1), and the key is then
                            // activated again on that computer.
                            if (!StringChecks.IsNullOrEmpty(str8))
                            {
                                adapter.ClearActivation(new System.DateTime?(DateTime.UtcNow), new int?(row2.AvailableLicenses + 1), str);
                            }
                            if (!StringChecks.IsNullOrEmpty(str8))
                            {
                                Brilanor.IsResult ec7 = new Brilanor.IsResult();
                                ec7.WriteStartElement(StringTable.GetResourceString(345451));
                                _ActivateKeyForUser(qlmContext, ec7, str, string.Empty, str8, str9, productID, majorVersion, minorVersion, qlmVersion, string.Empty, string.Empty, 0, IsUtils.IsBool.IsNotSet, false, string.Empty, true, string.Empty);
                                ec7.WriteFullEndElement();
                                ec7.GetResult();
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Logs the same message that was written to isResult above.
                    LogEvent(qlmContext, StringTable.GetResourceString(344183), 85, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(344124), string.Empty, str2);
                }
                // flag is true on this path, so the new key is always written to isResult and,
                // formatted, to the ecommerce provider.
                if (flag)
                {
                    isResult.WriteResultEx(StringTable.GetResourceString(345268), str);
                    ep.WriteKeyStart(productID, majorVersion, minorVersion);
                    ep.WriteKey(FormatLicenseKey(qlmContext, str));
                    ep.WriteKeyEnd();
                }
            }
            else
            {
                // A missing or duplicated row update, or migration disabled, ends here with error
                // code 200.
                str2 = MessageFormatter.FormatSingle(GetResource(StringTable.GetResourceString(345262)), activationKey);
                isResult.WriteError(str2, 200);
                LogEvent(qlmContext, StringTable.GetResourceString(344183), 50, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(344124), string.Empty, str2);
            }
            LogEvent(qlmContext, StringTable.GetResourceString(344183), 45, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(345236), string.Empty, str2);
        }
        catch (Exception exception)
        {
            // Every exception in the try block, including the thrown validation and lookup errors,
            // becomes error code 3000.
            isResult.WriteError(ExceptionFormatter.GetExceptionText(exception), 3000);
            LogEvent(qlmContext, StringTable.GetResourceString(344183), 55, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(344194), string.Empty, ExceptionFormatter.GetExceptionText(exception));
        }
        finally
        {
            // GetResult runs on every path, but its text only replaces str2. The method returns
            // str, the new key.
            str2 = isResult.GetResult();
            LogEvent(qlmContext, StringTable.GetResourceString(344183), 685, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(344194), string.Empty, StringTable.GetResourceString(347004));
        }
        return str;
    }


    /// <summary>
    /// True when the two numbers are equal, or when each is 0 or -1, so 0 and -1 match each other.
    /// </summary>
    private static bool IsVersionMatch(int num1, int num2) =>
        ((num1 == 0) || (num1 == -1)) && ((num2 == 0) || (num2 == -1)) || (num1 == num2);
}

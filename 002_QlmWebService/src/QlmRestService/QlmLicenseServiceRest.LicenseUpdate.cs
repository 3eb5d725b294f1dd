/*
 * Updates the stored record of an existing license key and then sends notification hooks about the
 * change. UpdateLicense loads the key's row and fills every argument the caller left unset from
 * the stored values. It validates the license, works out the new seat counts and writes the row
 * back. If anything material changed, it re-provisions the key's activations before sending the
 * notifications. SendLicenseEventNotification runs only when notifications are enabled on the
 * server and a URL is set for the event; it then loads the key's license info and posts it to the
 * event hooks.
 */
using System;
using System.Data.Common;
using Microsoft.AspNetCore.Http;
using IsUtils;
using QlmLicenseLib;
using CalneLio;
using CalneLio.LicenseKeysDsTableAdapters;
using CalneLio.LicenseInfoDsTableAdapters;
using Brilanor;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Returns the activation key after it has passed through ResolveConfigValue, or an empty
        /// string on failure outside the legacy HTTP API. Results and errors go to isResult.
        /// Arguments left unset keep the stored values: null userData, revoke IsNotSet, blank
        /// affiliateID or comment, dtExpiry IsDate.MinAspValue, licenseModel none, -1 for
        /// ep.FloatingSeats, and -3 for both release limits.
        /// </summary>
        public static string UpdateLicense(
     QlmServerHelper.QlmContext qlmContext,
     ECommerceProvider ep,
     IsResult isResult,
     string activationKey,
     int productID,
     int majorVersion,
     int minorVersion,
     string qlmVersion,
     int[] features,
     DateTime dtExpiry,
     int expiryDuration,
     string comment,
     string productProperties,
     string userData,
     ELicenseModel licenseModel,
     IsBool revoke,
     string affiliateID,
     int maxReleaseCount,
     int maxReleasePeriod,
     out string errorMessage)
        {
            LicenseKeysTableAdapter ta;
            LicenseKeysDs.LicenseKeysDataTable dt;
            LicenseKeysDs.LicenseKeysRow keyRow;
            string sLicenseInfo;

            int availableLicenses;
            int numLicenses;
            int maxRelCount;
            int maxRelPeriod;
            // -1 stands for a null stored duration. Any expiryDuration other than -1 then differs
            // from it and marks the license as changed further down.
            int subDuration = -1;
            int floatingSeats = 0;
            DateTime subExpiryDate;
            string features1;
            HttpContext context = QlmServerHelper.QlmContext.GetCurrentContext(qlmContext);
            string validatedActivationKey;
            QlmAspService.ELicenseModel optionalLicenseModel;

            QlmLicense license;
            string sEK;
            DateTime dtNow;
            QlmServerUtils.QlmProduct product;
            IsResult provisionKeyResult;
            bool changed;
            // Each flag only adds one notification near the end. The flags do not decide whether
            // activations are re-provisioned.
            bool bSubscriptionChanged = false;
            bool bUpdateRevokeStatus = false;
            int m_result;
            bool isValid;
            string sResult = string.Empty;
            // The out parameter must be set on every path, including the ones that end in the
            // catch blocks.
            errorMessage = string.Empty;

            try
            {
                LogEvent(qlmContext, StringTable.GetResourceString(357339), 8905, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(358039), string.Empty, StringTable.GetResourceString(358025));

                LogContextData(qlmContext);
                // This setting is assigned through the type, so it is shared state that also
                // applies to later database calls from other requests.
                QlmServerUtils.QlmDbUtils.loggingLevel = QlmLicenseServiceRest.LoggingLevel;

                if (string.IsNullOrWhiteSpace(qlmVersion))
                    qlmVersion = GetServerQlmVersion(qlmContext);

                ep.WriteOrderInfo();

                // The key is resolved before the lookup, so every query, the update, the
                // notifications and the return value use the resolved form.
                activationKey = ResolveConfigValue(activationKey);
                DbConnection connection = GetConnection(qlmContext);

                changed = false;

                // Get License Info
                ta = new LicenseKeysTableAdapter();
                // The connection string must be set before GetLicenseInfo runs, or the query goes
                // to whatever the adapter was configured with.
                ta.Connection.ConnectionString = GetConnectionString();
                dt = ta.GetLicenseInfo(activationKey);

                // An unknown key aborts the update. Legacy HTTP callers get a plain Exception,
                // which the generic catch writes as error 3000. Other callers get a QlmException
                // with License_NotFound, which the first catch only logs.
                if (dt.Rows.Count <= 0)
                {
                    if (IsLegacyHttpApi(qlmContext))
                    {
                        errorMessage = string.Format(GetResource(StringTable.GetResourceString(357754)), activationKey);
                        throw new System.Exception(errorMessage);
                    }
                    else
                    {
                        errorMessage = string.Format(GetResource(StringTable.GetResourceString(357754)), activationKey);

                        throw new QlmServerUtils.QlmException(EServerErrorCode.License_NotFound, isResult, errorMessage);
                    }
                }

                keyRow = (LicenseKeysDs.LicenseKeysRow)dt.Rows[0];

                // -1 marks a null stored value. numLicenses is later replaced by the license's own
                // count when it is -1.
                if (keyRow.IsAvailableLicensesNull())
                    availableLicenses = -1;
                else
                    availableLicenses = keyRow.AvailableLicenses;

                if (keyRow.IsNumLicensesNull())
                    numLicenses = -1;
                else
                    numLicenses = keyRow.NumLicenses;

                // ep.FloatingSeats of -1 means the order carried no value, so the stored seat
                // count is used.
                if (!keyRow.IsFloatingSeatsNull())
                {
                    floatingSeats = keyRow.FloatingSeats;

                    if (ep.FloatingSeats == -1)
                        ep.FloatingSeats = floatingSeats;
                }

                if (userData == null)
                {
                    if (!keyRow.IsUserData1Null())
                        userData = keyRow.UserData1;
                }

                // optionalLicenseModel keeps the stored model so that it can be compared with the
                // requested one further down.
                if (keyRow.IsLicenseModelNull())
                    optionalLicenseModel = ELicenseModel.none;
                else
                {
                    optionalLicenseModel = (QlmAspService.ELicenseModel)keyRow.LicenseModel;

                    if (licenseModel == ELicenseModel.none)
                        licenseModel = optionalLicenseModel;
                }

                // An unset revoke takes the stored Disabled value, so the comparison below only
                // sees a difference the caller asked for.
                if (revoke == IsBool.IsNotSet)
                {
                    if (!keyRow.IsDisabledNull())
                        revoke = (IsUtils.IsBool)keyRow.Disabled;
                }

                if (string.IsNullOrWhiteSpace(affiliateID))
                {
                    if (!keyRow.IsAffiliateIDNull())
                        affiliateID = keyRow.AffiliateID;
                    else
                        affiliateID = StringTable.GetResourceString(357759);
                }

                if (string.IsNullOrWhiteSpace(comment))
                {
                    if (!keyRow.IsCommentNull())
                        comment = keyRow.Comment;
                }

                // -3 marks a null stored value, the same marker the caller uses for "not
                // supplied".
                if (!keyRow.IsMaxReleaseCountNull())
                    maxRelCount = keyRow.MaxReleaseCount;
                else
                    maxRelCount = -3;

                if (!keyRow.IsMaxReleasePeriodInDaysNull())
                    maxRelPeriod = keyRow.MaxReleasePeriodInDays;
                else
                    maxRelPeriod = -3;

                // Example: stored Disabled false and revoke passed as true sets the flag. With
                // revoke unset, it was filled from the row above, so the flag stays false.
                if (keyRow.IsDisabledNull())
                {
                    if (revoke != IsBool.IsNotSet)
                    {
                        bUpdateRevokeStatus = true;
                    }
                }
                else if (revoke != (IsBool)keyRow.Disabled)
                {
                    bUpdateRevokeStatus = true;
                }

                // MinAspValue means no new expiry was given, so the stored one is kept and nothing
                // counts as changed. Any other value that differs from the stored date, or meets a
                // null stored date, marks both the license and the subscription as changed.
                if (dtExpiry == IsDate.MinAspValue)
                {
                    if (!keyRow.IsSubscriptionExpiryDateNull())
                    {
                        dtExpiry = keyRow.SubscriptionExpiryDate;
                    }
                }
                else
                {
                    if (!keyRow.IsSubscriptionExpiryDateNull())
                    {
                        subExpiryDate = keyRow.SubscriptionExpiryDate;

                        if (subExpiryDate != dtExpiry)
                        {
                            changed = true;
                            bSubscriptionChanged = true;
                        }
                    }
                    else
                    {
                        changed = true;
                        bSubscriptionChanged = true;
                    }
                }

                // Create a new license information
                license = new QlmLicense(
                    false,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    false);
                // Version and multibyte mode are set before the license object parses features or
                // validates anything.
                license.Version = qlmVersion;
                license.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;

                // A null stored feature string becomes empty, so ConvertFeaturesToArray always
                // receives a string.
                if (!keyRow.IsFeaturesNull())
                {
                    features1 = keyRow.Features;
                }
                else
                {
                    features1 = string.Empty;
                }

                // Features count as changed only when the caller supplied a set and it differs
                // from the stored one. A null argument is filled from the license after
                // validation.
                if (features != null)
                {
                    int[] features2;

                    features2 = license.ConvertFeaturesToArray(features1);
                    changed |= !license.CompareFeatures(features, features2);
                }

                if (!keyRow.IsSubscriptionDurationNull())
                {
                    subDuration = keyRow.SubscriptionDuration;
                }

                sResult = string.Empty;
                sEK = string.Empty;
                // dtNow is passed by reference to GetEK below and may be reset there.
                dtNow = DateTime.Now;

                // The later reads of ExpiryDate, Duration, GetFeatures, IsEvaluation, DaysLeft and
                // NumberOfLicenses use the state the license object has after these two calls.
                product = QlmServerUtils.QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), activationKey, string.Empty, license);

                isValid = ValidateProductLicense(qlmContext, activationKey, string.Empty, true, license, product, dtExpiry, ref errorMessage);
                if (!isValid)
                {
                    // An invalid evaluation license is still accepted inside the grace period when
                    // the new expiry lies in the future. Example: DaysLeft -5 with a grace of 7
                    // gives 5 <= 7, so a dtExpiry of tomorrow makes it valid.
                    if (license.IsEvaluation() && -license.DaysLeft <= GetServerProperty(qlmContext, StringTable.GetResourceString(357727), QlmWebService.Properties.Settings.Default.subscriptionGracePeriod))
                    {
                        if (dtExpiry > DateTime.Now)
                            isValid = true;
                    }
                }

                // Values the caller did not supply are taken from the validated license.
                if (isValid)
                {
                    // Set new values
                    if (dtExpiry == DateTime.MinValue)
                        dtExpiry = license.ExpiryDate;

                    if (expiryDuration == -1)
                        expiryDuration = license.Duration;

                    if (features == null)
                        features = license.GetFeatures();
                }
                else
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(357339), 8910, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(358039), string.Empty, errorMessage);
                    // The plain Exception lands in the generic catch, which writes it to isResult
                    // as error 3000.
                    throw new System.Exception(errorMessage);
                }

                if (numLicenses == -1)
                    numLicenses = license.NumberOfLicenses;

                int updateToNumLicenses = numLicenses;

                // The order quantity replaces the stored count only when a positive raw quantity
                // differs from it. Note that ep.Quantity is the value written, not RawQuantity.
                if (ep.RawQuantity > 0 && ep.RawQuantity != numLicenses)
                {
                    updateToNumLicenses = ep.Quantity;
                }

                // Figure out available licenses
                if (updateToNumLicenses > numLicenses)
                {
                    // User is upgrading the volume count as part of an upgrade purchase transaction
                    availableLicenses += updateToNumLicenses - numLicenses;
                    // Example: 5 stored seats with 2 available, raised to 8, gives 2 + 3 = 5
                    // available.
                    changed = true;
                }
                else if (updateToNumLicenses < numLicenses)
                {
                    // User is downgrading the volume count as part of an upgrade purchase transaction
                    availableLicenses -= numLicenses - updateToNumLicenses;

                    // Available seats never go below zero. Example: 5 seats with 1 available cut
                    // to 2 gives 1 - 3 = -2, which is clamped to 0.
                    if (availableLicenses < 0)
                    {
                        availableLicenses = 0;
                    }

                    changed = true;
                }

                validatedActivationKey = activationKey;
                sLicenseInfo = license.ConvertFeaturesToString(features);

                // A floating-seat count that differs from the stored one marks the license as
                // changed.
                if (!IsVersionMatch(ep.FloatingSeats, floatingSeats))
                    changed = true;

                // A licenseModel of none never counts as a change, because it means none was
                // requested.
                if (licenseModel != ELicenseModel.none && licenseModel != optionalLicenseModel)
                    changed = true;

                if (expiryDuration != subDuration)
                    changed = true;

                // GetEK fills sEK and may reset dtNow. Its encryption key defines the product, and
                // its ECC keys are applied only when a private key is present.
                QlmServerUtils.QlmKeysManager ek = GetEK(qlmContext, productID, majorVersion, minorVersion, qlmVersion, ref sEK, ref dtNow);

                license.DefineProduct(productID, sEK, majorVersion, minorVersion, ek.EncryptionKey, "");

                if (!string.IsNullOrWhiteSpace(ek.EccKey.Prk))
                {
                    license.PrivateKey = ek.EccKey.Prk;
                    license.PublicKey = ek.EccKey.Puk;
                }

                // Migration runs before the update when the server property is on; it defaults to
                // on.
                if (GetServerProperty(qlmContext, StringTable.GetResourceString(357703), true))
                    MigrateLicenseKey(qlmContext, activationKey, activationKey, 4);

                // The call returns the number of rows affected. Fewer than one means the row was
                // not written, and the method aborts with an exception.
                m_result = ta.UpdateActivationKey(
                    activationKey,
                    productID,
                    majorVersion,
                    minorVersion,
                    DateTime.Now,
                    comment,
                    4L,
                    sLicenseInfo,
                    updateToNumLicenses,
                    availableLicenses,
                    dtExpiry,
                    expiryDuration,
                    userData,
                    (long)licenseModel,
                    (bool)revoke,
                    affiliateID,
                    ep.FloatingSeats,
                    activationKey
                );

                if (m_result < 1)
                {
                    sResult = string.Format(GetResource(StringTable.GetResourceString(357657)), activationKey);
                    throw new System.Exception(sResult);
                }

                // The release limits are written only when at least one of them was supplied; the
                // missing one keeps its stored value. Example: count 2 with period -3 and a stored
                // period of 30 writes (2, 30).
                if ((!(maxReleaseCount == -3 && maxReleasePeriod == -3)))
                {
                    if (maxReleaseCount == -3)
                        maxReleaseCount = maxRelCount;

                    if (maxReleasePeriod == -3)
                        maxReleasePeriod = maxRelPeriod;

                    // This replaces m_result, so the success check below then depends on this
                    // update and not on the main one.
                    m_result = ta.UpdateMaxReleaseInfo(maxReleaseCount, maxReleasePeriod, activationKey);
                }

                // keyRow was set from the first loaded row, so the properties are applied whenever
                // productProperties is not blank.
                if (!string.IsNullOrWhiteSpace(productProperties))
                {
                    if (keyRow != null)
                        UpdateLicenseKeyProperties(qlmContext, productProperties, activationKey, keyRow);
                }

                // Any value other than exactly 1 goes to the error branch below.
                if (m_result == 1)
                {
                    if (license.IsEvaluation())
                        sResult = string.Format(GetResource(StringTable.GetResourceString(357862)), activationKey, majorVersion, minorVersion, license.DaysLeft, activationKey);
                    else
                        sResult = string.Format(GetResource(StringTable.GetResourceString(357807)), activationKey, majorVersion, minorVersion, activationKey);

                    isResult.WriteResult(sResult);

                    // The row is reloaded so that the computer ID, name and available count used
                    // below are the values after the update.
                    if (changed)
                    {
                        dt = ta.GetLicenseInfo(activationKey);

                        LicenseKeysDs.LicenseKeysRow keyRow1 = (LicenseKeysDs.LicenseKeysRow)dt.Rows[0];

                        // For multi-seat keys, the activation is cleared using the new seat count.
                        // A key that had one seat is activated again for the computer stored on
                        // the row. A key that already had several seats is released and
                        // reactivated.
                        if (updateToNumLicenses > 1)
                        {
                            ta.ClearActivation(DateTime.Now, updateToNumLicenses, activationKey);

                            string computerID1;
                            string computerName1;
                            if (numLicenses == 1)
                            {
                                computerID1 = GetStringField(keyRow1, StringTable.GetResourceString(357499));
                                computerName1 = GetStringField(keyRow1, StringTable.GetResourceString(433015));

                                string result;
                                provisionKeyResult = new IsResult();
                                provisionKeyResult.WriteStartElement(StringTable.GetResourceString(431254));

                                _ActivateKeyForUser(qlmContext, provisionKeyResult, activationKey, string.Empty, computerID1, computerName1, productID, majorVersion, minorVersion, qlmVersion, string.Empty, string.Empty, 0, IsBool.IsNotSet, false, string.Empty, true, string.Empty);

                                provisionKeyResult.WriteFullEndElement();

                                result = provisionKeyResult.GetResult();
                            }
                            else
                            {
                                string myStatus;
                                string myText;

                                ReleaseAndReactivateKey(qlmContext, activationKey, activationKey, productID, majorVersion, minorVersion, qlmVersion, updateToNumLicenses, true, out myStatus, out myText);
                            }
                        }
                        else
                        {
                            // Single-seat result: a key that had several seats gets the released
                            // computer back from ReleaseAndReactivateKey. Otherwise the computer
                            // comes from the reloaded row. Any exception inside this block is
                            // discarded, so the notifications still go out.
                            try
                            {
                                string computerID;
                                string computerName;
                                computerID = "";
                                computerName = "";
                                if (numLicenses > 1)
                                {
                                    ReleaseAndReactivateKey(qlmContext, activationKey, activationKey, productID, majorVersion, minorVersion, qlmVersion, updateToNumLicenses, false, out computerID, out computerName);
                                }
                                else
                                {
                                    if (!keyRow1.IsComputerIDNull())
                                        computerID = keyRow1.ComputerID;

                                    if (!keyRow1.IsComputerNameNull())
                                        computerName = keyRow1.ComputerName;
                                }

                                // Only a known computer has its activation cleared, with one seat
                                // returned to the available count, and is then activated again.
                                if (!(string.IsNullOrWhiteSpace(computerID)))
                                {
                                    ta.ClearActivation(DateTime.Now, keyRow1.AvailableLicenses + 1, activationKey);
                                }

                                if (!(string.IsNullOrWhiteSpace(computerID)))
                                {
                                    string strProvision = string.Empty;

                                    IsResult provResult = new IsResult();
                                    provResult.WriteStartElement(StringTable.GetResourceString(431254));
                                    _ActivateKeyForUser(qlmContext, provResult, activationKey, string.Empty, computerID, computerName, productID, majorVersion, minorVersion, qlmVersion, string.Empty, string.Empty, 0, IsBool.IsNotSet, false, string.Empty, true, string.Empty);
                                    provResult.WriteFullEndElement();
                                    strProvision = provResult.GetResult();

                                }
                            }
                            catch
                            {
                            }

                        }
                    }

                    // The subscription and revoke notifications depend on their flags. The
                    // modified notification is always sent after a successful update.
                    if (bSubscriptionChanged)
                        SendLicenseEventNotification(qlmContext, ELicenseEvent.license_subscription_updated, StringTable.GetResourceString(432992), activationKey, isResult);

                    if ((bUpdateRevokeStatus))
                    {
                        SendLicenseEventNotification(qlmContext, ELicenseEvent.license_revoked, StringTable.GetResourceString(432948), activationKey, isResult);
                    }

                    SendLicenseEventNotification(qlmContext, ELicenseEvent.license_modified, StringTable.GetResourceString(433079), activationKey, isResult);

                    LogEvent(qlmContext, StringTable.GetResourceString(357339), 8920, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(358039), string.Empty, sResult);

                    if (isValid)
                    {
                        // The key is written to the result, and legacy HTTP callers also get it in
                        // the e-commerce provider's key block.
                        isResult.WriteResultEx(StringTable.GetResourceString(432643), activationKey);

                        if (IsLegacyHttpApi(qlmContext))
                        {
                            ep.WriteKeyStart(productID, majorVersion, minorVersion);
                            ep.WriteKey(FormatLicenseKey(qlmContext, activationKey));
                            ep.WriteKeyEnd();
                        }
                    }
                }
                else
                {
                    // Reached when the last update's row count was not exactly 1. The error goes
                    // to isResult with code 200 instead of being thrown.
                    sResult = string.Format(GetResource(StringTable.GetResourceString(357657)), activationKey);
                    isResult.WriteError(sResult, 200);
                    LogEvent(qlmContext, StringTable.GetResourceString(357339), 8925, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(358039), string.Empty, sResult);
                }

                LogEvent(qlmContext, StringTable.GetResourceString(357339), 8930, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(358039), string.Empty, sResult);
            }
            catch (QlmServerUtils.QlmException eq)
            {
                // Callers outside the legacy HTTP API get an empty key back as the sign of
                // failure.
                if (!IsLegacyHttpApi(qlmContext))
                    activationKey = string.Empty;

                LogEvent(qlmContext, StringTable.GetResourceString(357339), 8935, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(358039), string.Empty, eq.ToString());
            }
            catch (System.Exception ex)
            {
                if (!IsLegacyHttpApi(qlmContext))
                    activationKey = string.Empty;

                // Any other exception is written to isResult with code 3000 and then logged.
                isResult.WriteError(ex.ToString(), 3000);
                LogEvent(qlmContext, StringTable.GetResourceString(357339), 8935, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(358039), string.Empty, ex.ToString());
            }
            finally
            {
                // This runs on every path, so the completion event is logged even after an error.
                sResult = isResult.GetResult();
                LogEvent(qlmContext, StringTable.GetResourceString(357339), 8940, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(358039), string.Empty, StringTable.GetResourceString(432493));
            }

            return activationKey;
        }

        /// <summary>
        /// Does nothing unless notifications are enabled (the server property defaults to true) and
        /// a URL is configured for sLicenseEvent. When both hold, the key's license info row is
        /// loaded through the context's connection string and passed to the event hooks; a key with
        /// no row sends nothing.
        /// </summary>
        internal static void SendLicenseEventNotification(
            QlmServerHelper.QlmContext qlmContext,
            ELicenseEvent licenseEventID,
            string sLicenseEvent,
            string activationKey,
            IsResult isResult)
        {
            string respUrl;
            bool bNotify;
            qryLicenseInfoTableAdapter ta;
            LicenseInfoDs.qryLicenseInfoDataTable dt;

            bNotify = GetServerProperty(qlmContext, StringTable.GetResourceString(440864), true);
            if (!bNotify)
                return;

            respUrl = GetServerProperty(qlmContext, StringTable.GetResourceString(440848), sLicenseEvent, "");
            if (string.IsNullOrWhiteSpace(respUrl))
                return;

            ta = new qryLicenseInfoTableAdapter();

            ta.Connection.ConnectionString = qlmContext.ConnectionString;
            dt = ta.GetLicenseInfo(activationKey);

            // Only the first row is used. A null or empty table means no hook is posted.
            if ((!(dt == null) && dt.Rows.Count > 0))
            {
                LicenseInfoDs.qryLicenseInfoRow dr = (LicenseInfoDs.qryLicenseInfoRow)dt.Rows[0];
                PostLicenseRowEventHooks(qlmContext, licenseEventID, sLicenseEvent, dr, isResult);
            }
        }
    }
}

/*
 * Releases a license held by a computer. For an affiliate, it rebuilds a license object from the
 * product's key material and validates the supplied computer key against it. It then asks the
 * affiliate's user group to release either a trial or a permanent computer-key license, depending
 * on the resulting status. The ReleaseKey overloads only forward to ReleaseKeyEx4, each fixing
 * some of its arguments.
 */
using System;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using QlmWebService.Classes;
using QlmWebService.Model.License;
using QlmWebService.Properties;


namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {

        /// <summary>
        /// Returns true only when both IDs are non-empty, the affiliate is found and the group's
        /// ReleaseLicense call reports success. Failures are logged and reported through isResult
        /// rather than thrown to the caller.
        /// </summary>
        public static bool ReleaseAffilateKey(QlmContext qlmContext, string affiliateID, int productID, int majorVersion, int minorVersion, string computerID, string computerKey, Brilanor.IsResult isResult)
        {
            bool releaseLicense;

            string productName;
            DateTime timeUtc;
            QlmKeysManager keyMan;

            QlmLicense qlmLicense;
            ELicenseStatus licStatus;
            string logDescription;


            releaseLicense = false;
            try
            {
                // An empty affiliate ID or computer ID skips all work without logging, so the
                // method returns false silently.
                if (Common.GetStrLen(affiliateID) > 0 && Common.GetStrLen(computerID) > 0)
                {
                    QlmUserGroupMgr qlmGroupMgr = new QlmUserGroupMgr(qlmContext);
                    if (qlmGroupMgr != null)
                    {
                        QlmUserGroup qlmGroup = qlmGroupMgr.DbFindAffiliate(affiliateID);
                        if (qlmGroup != null)
                        {
                            string releaseReason = string.Empty;
                            productName = string.Empty;
                            timeUtc = DateTime.UtcNow;
                            // GetEK fills productName through its ref parameter, and that name is
                            // then passed to DefineProduct below.
                            keyMan = GetEK(qlmContext, productID, majorVersion, minorVersion, string.Empty, ref productName, ref timeUtc);

                            qlmLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                            qlmLicense.EnableMultibyte = Settings.Default.enableMultiByte;
                            qlmLicense.DefineProduct(productID, productName, majorVersion, minorVersion, keyMan.EncryptionKey, "");

                            // ECC keys are assigned only when a private key is present. Otherwise
                            // only the encryption key given to DefineProduct is defined.
                            if (keyMan.EccKey.Prk.IsNotEmpty())
                            {
                                qlmLicense.PrivateKey = keyMan.EccKey.Prk;
                                qlmLicense.PublicKey = keyMan.EccKey.Puk;
                            }

                            logDescription = string.Empty;
                            // Validation is used only for its effect on qlmLicense's status. Its
                            // return value and out value are discarded, so an invalid key does not
                            // by itself stop the release.
                            ValidateLicense(qlmContext, qlmLicense, keyMan, computerKey, computerID, false, DateTime.MinValue, out _, ref logDescription);

                            licStatus = qlmLicense.GetStatus();
                            // If flag 4 is set in the status, the license is released as a trial.
                            // Any other status releases it as a permanent computer-key license.
                            if (IsUtils.IsMiscPT.CompareFlag((int)licStatus, 4))
                            {
                                releaseLicense = qlmGroup.ReleaseLicense(computerID, ELicenseType.Trial, ref releaseReason);
                            }
                            else
                            {
                                releaseLicense = qlmGroup.ReleaseLicense(computerID, ELicenseType.PermanentComputerKey, ref releaseReason);
                            }
                        }
                        else
                        {
                            // An unknown affiliate is logged as informational event 920, and the
                            // method returns false.
                            LogEvent(qlmContext, strLogServiceId, eventID: 920, QlmLicenseLib.QlmEventType.Information,
                                     strLogEventCategoryLog, string.Empty,
                                     string.Format("AFFILIATE IS NOT AUTHORISED OR KNOWN BY THIS SERVER. Affiliate ID: {0}", affiliateID));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // releaseLicense is assigned only after ReleaseLicense returns, so any exception
                // leaves the result false. The error is logged as event 330 and written to
                // isResult with code 3000.
                LogEvent(qlmContext, strLogServiceId, eventID: 330, QlmLicenseLib.QlmEventType.Error,
                         strLogEventCategoryLogError, string.Empty,
                         e.DecodeException());
                isResult.WriteError(e,
                            string.Format(GetResource("ERROR: FAILED TO RELEASE THE AFFILIATE LICENSE. Affiliate ID: {0}"), affiliateID), 3000);
            }

            return releaseLicense;
        }


        public static void ReleaseKey(QlmContext qlmContext, string fieldName, string eFieldValue, string computerID, bool logRelease, out string result)
        {
            // Passes an empty computer key and false for both trailing flags, and lets the caller
            // choose whether to log.
            ReleaseKeyEx4(qlmContext, fieldName, eFieldValue, computerID, computerKey: string.Empty, logRelease, false, false, out result);
        }

        public static void ReleaseKeyEx(QlmContext qlmContext, string fieldName, string eFieldValue, string computerID, string computerKey,
                                out string result)
        {
            // Unlike ReleaseKey, this overload forwards the caller's computer key and always
            // requests logging.
            ReleaseKeyEx4(qlmContext, fieldName, eFieldValue, computerID: computerID, computerKey: computerKey, logRelease: true, false, false, out result);
        }

        public static void ReleaseKeyEx2(QlmContext qlmContext, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease,
                                out string result)
        {
            // Same as ReleaseKeyEx, except the caller decides whether the release is logged.
            ReleaseKeyEx4(qlmContext, fieldName, eFieldValue, computerID: computerID, computerKey: computerKey, logRelease: logRelease, false, false, out result);
        }
    }
}

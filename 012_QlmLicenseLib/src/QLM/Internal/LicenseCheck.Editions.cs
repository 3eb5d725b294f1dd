/*
 * Releases an activated license, reports the license's edition, validates a key, and maps feature
 * bits of License to capabilities and a product count. ReleaseLicense and the parameterless
 * ValidateLicense both begin with InstanceHolder405.adwb. ValidateLicense fills cachedLicenseKey,
 * which CurrentKey exposes, and passes it to InstanceHolder401.advt and InstanceHolder409.adwj.
 * Each feature query asks FeatureBindingChecker.yvy about one bit in group 0 or group 1 of
 * License. WrongProductVersion reads and writes the isOffline field.
 */
using QLM.Internal;
using QlmLicenseLib;
using System;

namespace QLM.Internal {
    public partial class LicenseCheck {
        /// <summary>
        /// Returns true only when KeyValidator.tas accepts what InstanceHolder358.adsl wrote into
        /// strLicenseData. The analytics cleanup runs whatever that result is, and its error text
        /// is joined onto errorMsg instead of replacing it. Any exception replaces errorMsg with
        /// the formatted exception text and leaves the result false.
        /// </summary>
        public bool ReleaseLicense(string url, out string errorMsg) {
            bool HasReleased = false;
            errorMsg = "";
            try {
                string strLicenseData = "";
                // The return value is discarded, so this call matters only for its effect on this
                // instance and on errorMsg.
                InstanceHolder405.adwb(this, ref errorMsg);
                if (!StringHelper.tcg(activationKey)) {
                    InstanceHolder358.adsl(License, url, activationKey, InstanceHolder339.adqz(), ref strLicenseData);
                    ILicenseInfo LicInfo = LicenseInfoFactory.taq();
                    if (KeyValidator.tas(License, strLicenseData, ref LicInfo, ref errorMsg))
                        HasReleased = true;
                    string sErrMsg = "";
                    QlmAnalytics QlmAnalyticsUpdated = AnalyticsFactory.zjf(License);
                    // The token is stored on the instance before AnalyticsRemover.zjt is given it.
                    deactivationToken = InstanceHolder360.adsp(this, QlmAnalyticsUpdated, ref sErrMsg);
                    if (!AnalyticsRemover.zjt(QlmAnalyticsUpdated, deactivationToken, ref sErrMsg))
                        errorMsg = StringJoiner.szx(errorMsg, sErrMsg);
                }
                else {
                    // The string-table message is used only when no earlier step set errorMsg, so
                    // a message from adwb takes priority.
                    if (StringHelper.tcg(errorMsg))
                        errorMsg = StringTable.Resolve(31781);
                }
            }
            catch (Exception ex) {
                errorMsg = ExceptionFormatter.taw(ex);
            }
            return HasReleased;
        }
        #region License type
        public bool IsEnterpriseEdition() {
            bool isEnterprise = false;
            // This local shadows the activationKey field, so adwd receives the local by ref and
            // the field is left unchanged.
            string activationKey = "";
            if (InstanceHolder406.adwd(this, ref activationKey))
                isEnterprise = InstanceHolder407.adwf(this);
            return isEnterprise;
        }
        public bool IsDocsEdition() {
            bool isEditionDocsApp = false;
            string activationKey = "";
            if (InstanceHolder406.adwd(this, ref activationKey))
                isEditionDocsApp = InstanceHolder408.adwh(this);
            return isEditionDocsApp;
        }
        #endregion

        #region License validation
        /// <summary>
        /// If StringHelper.tcg holds for computerKey, the key is taken from adwb's result, then
        /// from activationKey, then from computerKey. When tcg still holds for the last candidate,
        /// event 55 is logged and the method returns false. If tcg does not hold for computerKey,
        /// computerKey is used directly. Events 60, 70 and 75 then record an advt rejection, a
        /// setup failure and success.
        /// </summary>
        public bool ValidateLicense(ref string errorMsg) {
            if (StringHelper.tcg(computerKey)) {
                cachedLicenseKey = InstanceHolder405.adwb(this, ref errorMsg);
                if (StringHelper.tcg(cachedLicenseKey)) {
                    cachedLicenseKey = activationKey;
                    if (StringHelper.tcg(cachedLicenseKey))
                        cachedLicenseKey = computerKey;
                    if (StringHelper.tcg(cachedLicenseKey)) {
                        EventLogger.zbo(1, 55, StringTable.Resolve(32611), StringTable.Resolve(32590));
                        return false;
                    }
                }
            }
            else {
                cachedLicenseKey = computerKey;
            }
            if (InstanceHolder401.advt(this, cachedLicenseKey, string.Empty)) {
                errorMsg = MessageFormatter.szv(StringTable.Resolve(32678), cachedLicenseKey);
                EventLogger.zbo(1, 60, StringTable.Resolve(32611), errorMsg);
                return false;
            }
            string strLicenseReqRes = MessageFormatter.szv(StringTable.Resolve(32742), cachedLicenseKey);
            EventLogger.zbo(4, 65, StringTable.Resolve(32611), strLicenseReqRes);
            bool needsActivation = false;
            // The needsActivation value that adwj reports is not used here; only the success flag
            // decides the result.
            bool setupLicenseFailed = !InstanceHolder409.adwj(this, cachedLicenseKey, ref needsActivation, ref errorMsg);
            if (setupLicenseFailed) {
                EventLogger.zbo(1, 70, StringTable.Resolve(32611), errorMsg);
                return false;
            }
            strLicenseReqRes = MessageFormatter.szv(StringTable.Resolve(32308), cachedLicenseKey);
            EventLogger.zbo(4, 75, StringTable.Resolve(32611), strLicenseReqRes);
            return true;
        }
        /// <summary>
        /// errorMsg is overwritten by uxx's result before any bit is tested. If any of bits 8, 16,
        /// 32, 256 or 128 is set, the result is false. Otherwise bit 4 decides first: true unless
        /// 64 is also set. Next, 512 sets needsActivation and returns false, and then 2 returns
        /// true. Examples: 6 gives true, 68 gives false, and 514 gives false with needsActivation
        /// set.
        /// </summary>
        public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg) {
            needsActivation = false;
            errorMsg = SelfHolder524.uxx(License, licenseKey, InstanceHolder339.adqz());
            int retProps = (int)SelfHolder502.uwf(License);
            if (!InstanceHolder398.advn(this, retProps, 8) &&
                !InstanceHolder398.advn(this, retProps, 16) &&
                !InstanceHolder398.advn(this, retProps, 32) &&
                !InstanceHolder398.advn(this, retProps, 256) &&
                !InstanceHolder398.advn(this, retProps, 128)) {
                if (InstanceHolder398.advn(this, retProps, 4)) {
                    if (InstanceHolder398.advn(this, retProps, 64)) {
                        return false;
                    }
                    return true;
                }
                if (InstanceHolder398.advn(this, retProps, 512)) {
                    needsActivation = true;
                    return false;
                }
                if (InstanceHolder398.advn(this, retProps, 2)) {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region License properties
        internal bool HasCoreFeature() {
            return FeatureBindingChecker.yvy(License, 0, 1);
        }
        internal bool HasExtendedFeature() {
            return FeatureBindingChecker.yvy(License, 0, 2);
        }
        internal bool HasReportingFeature() {
            return FeatureBindingChecker.yvy(License, 0, 4);
        }
        internal bool HasAdvancedFeature() {
            return FeatureBindingChecker.yvy(License, 0, 8);
        }
        public int GetMaxProducts() {
            // Bits 1, 2, 4, 8 and 16 of group 1 map to counts 1 to 5. The lowest set bit wins, so
            // 1|8 gives 1. The result is -1 when none of these bits is set.
            int maxProducts = -1;
            if (FeatureBindingChecker.yvy(License, 1, 1)) {
                maxProducts = 1;
            }
            else if (FeatureBindingChecker.yvy(License, 1, 2)) {
                maxProducts = 2;
            }
            else if (FeatureBindingChecker.yvy(License, 1, 4)) {
                maxProducts = 3;
            }
            else if (FeatureBindingChecker.yvy(License, 1, 8)) {
                maxProducts = 4;
            }
            else if (FeatureBindingChecker.yvy(License, 1, 16)) {
                maxProducts = 5;
            }
            return maxProducts;
        }
        internal string CurrentKey { get { return cachedLicenseKey; } }
        public bool WrongProductVersion {
            get { return isOffline; }
            set { isOffline = value; }
        }
        #endregion
    }
}

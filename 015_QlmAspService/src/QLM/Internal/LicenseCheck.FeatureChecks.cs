/*
 * Validates license keys and answers feature and product-count queries against the shared License
 * object. It also reads identity values from the registry. ValidateLicense and
 * ValidateAffiliatesPortalLicense both turn a numeric status into a result through MatchesFlags,
 * checked in a fixed priority order. ValidatePortalLicense tries version 11 of a portal key and
 * then, if allowed, version 10. The three registry readers look under CurrentUser first and under
 * LocalMachine second. They store a secondary value in the aete field, and GetCachedRegistryValue
 * keeps its answer in the static cachedRegistryValue.
 */
using System;
using Microsoft.Win32;
using QlmLicenseLib;

namespace QLM.Internal
{
    #region LicenseCheck

    /// <summary>
    /// The License Check
    /// </summary>
    public partial class LicenseCheck
    {
        /// <summary>
        /// The License
        /// </summary>
        /// <param name="licenseKey">The License Key</param>
        /// <param name="needsActivation">The Needs Activation</param>
        /// <param name="errorMsg">The Error Message</param>
        /// <returns>The results</returns>
        public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg)
        {
            needsActivation = false;
            // errorMsg is passed by ref, but its incoming value is discarded and replaced with the
            // text returned by the validation call. The status is read from this.License only
            // after that call, so it reflects the key just checked.
            errorMsg = SingletonHolder2033.bpss(this.License, licenseKey, ApplicationIdProvider.appr());
            int num = (int)LicenseStatusReader.ayqs(this.License);
            // These five flags are checked first, so any one of them makes the result false, even
            // if the bits tested later are also set. Because of how MatchesFlags works, a status
            // of 0 matches flag 8 here, so a zero status returns false.
            if ((this.MatchesFlags(num, 8)) || (this.MatchesFlags(num, 16)) || (this.MatchesFlags(num, 32)) || (this.MatchesFlags(num, 256)) || (this.MatchesFlags(num, 128)))
            {
                return false;
            }
            // Flag 4 with flag 64 also present gives false. For example, with status 68 (4|64),
            // none of the flags 8, 16, 32, 256 or 128 match, flag 4 matches because 68&4 equals 4,
            // and 68&64 equals 64, so the result is false.
            if (this.MatchesFlags(num, 4))
            {
                return !this.MatchesFlags(num, 64);
            }
            // Flag 512 is the only path that sets needsActivation, and that path still returns
            // false. Callers must read the out value to tell this case apart from an outright
            // rejection.
            if (this.MatchesFlags(num, 512))
            {
                needsActivation = true;
                return false;
            }
            // Reached only when none of the earlier flags match. For example, status 2 passes
            // every earlier test and returns true here.
            return this.MatchesFlags(num, 2);
        }

        internal bool HasFeatureBit1()
        {
            // Tests mask 1 in group 0 of this.License through bcgx. The three methods below test
            // masks 2, 4 and 8 of the same group.
            return BindingMatcher.bcgx(this.License, 0, 1);
        }

        internal bool HasFeatureBit2()
        {
            return BindingMatcher.bcgx(this.License, 0, 2);
        }

        internal bool HasFeatureBit4()
        {
            return BindingMatcher.bcgx(this.License, 0, 4);
        }

        internal bool HasFeatureBit8()
        {
            return BindingMatcher.bcgx(this.License, 0, 8);
        }

        /// <summary>
        /// The Get Max Products
        /// </summary>
        /// <returns>The results</returns>
        public int GetMaxProducts()
        {
            // Masks 1, 2, 4, 8 and 16 of group 1 are tested in that order and map to 1 through 5.
            // The first match wins: if masks 2 and 4 are both set, the result is 2. If no mask
            // matches, the result is -1.
            return (BindingMatcher.bcgx(this.License, 1, 1) ? 1 :
                (BindingMatcher.bcgx(this.License, 1, 2) ? 2 :
                (BindingMatcher.bcgx(this.License, 1, 4) ? 3 :
                (BindingMatcher.bcgx(this.License, 1, 8) ? 4 :
                (BindingMatcher.bcgx(this.License, 1, 16) ? 5 : -1)))));
        }

        /// <summary>
        /// Returns true when status is a bit-subset of status1 or contains all of its bits. For
        /// example, status 6 and flag 4 give 6&amp;4 = 4, which equals the flag, so true. Status 8
        /// and flag 2 give 0, which equals neither, so false. Status 0 matches every flag, because
        /// 0&amp;x equals 0, which equals status.
        /// </summary>
        private bool MatchesFlags(int status, int status1)
        {
            if ((status & status1) == status || (status & status1) == status1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The License Key
        /// </summary>
        internal string LicenseKey
        {
            get
            {
                return CurrentKey;
            }
        }

        /// <summary>
        ///  The Wrong Product Version
        /// </summary>
        public bool WrongProductVersion
        {
            get
            {
                // Reading or writing this property reads or writes IsRestricted directly. The two
                // names always hold the same value.
                return this.IsRestricted;
            }
            set
            {
                this.IsRestricted = value;
            }
        }

        /// <summary>
        /// Returns the value read under keyPath, not a path. iniPath gathers message text through
        /// aqon: a note when the first value is absent, and exception text when a registry access
        /// throws. The second value read here, when present, is written into this.aete.
        /// </summary>
        private string ReadInstallPath(out string iniPath)
        {
            iniPath = string.Empty;
            string computerId = string.Empty;
            string keyPath = ResourceStrings.GetMessage(390269);
            bool retry = false;

            // When the awqw check is false, no registry access happens and both the result and
            // iniPath stay empty.
            if (!DebuggerChecker.awqw())
            {
                return string.Empty;
            }
            try
            {
                RegistryKey reg = RegistryKeyDeleter.awhc(Microsoft.Win32.Registry.CurrentUser, keyPath);
                if (reg != null)
                {
                    object obj = dqg.awgi(reg, ResourceStrings.GetMessage(390512));
                    if (obj != null)
                    {
                        computerId = ObjectToStringConverter.apox(obj);
                        // retry is set when the CurrentUser value fails the apvn test. The
                        // LocalMachine read below is then skipped, so a CurrentUser value takes
                        // precedence.
                        retry = !StringChecker.apvn(computerId);
                    }
                    else
                    {
                        iniPath = MessageBuilder.aqon(iniPath, ResourceStrings.GetMessage(390629));
                    }
                    obj = dqg.awgi(reg, ResourceStrings.GetMessage(390674));
                    if (obj != null)
                    {
                        this.aete = ObjectToStringConverter.apox(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                iniPath = MessageBuilder.aqon(iniPath, MessageFormatter.appv(ResourceStrings.GetMessage(390688), ExceptionFormatter.apud(ex)));
            }
            // Runs only when CurrentUser gave no value that passes apvn. A LocalMachine value
            // replaces computerId, and a LocalMachine aete value overwrites the one read from
            // CurrentUser.
            if (!retry)
            {
                try
                {
                    RegistryKey reg = RegistryKeyDeleter.awhc(Microsoft.Win32.Registry.LocalMachine, keyPath);
                    if (reg != null)
                    {
                        object obj = dqg.awgi(reg, ResourceStrings.GetMessage(390512));
                        if (obj != null)
                        {
                            computerId = ObjectToStringConverter.apox(obj);
                        }
                        else
                        {
                            iniPath = MessageBuilder.aqon(iniPath, ResourceStrings.GetMessage(390751));
                        }
                        obj = dqg.awgi(reg, ResourceStrings.GetMessage(390674));
                        if (obj != null)
                        {
                            this.aete = ObjectToStringConverter.apox(obj);
                        }
                    }
                }
                catch (Exception ex)
                {
                    iniPath = MessageBuilder.aqon(iniPath, MessageFormatter.appv(ResourceStrings.GetMessage(390688), ExceptionFormatter.apud(ex)));
                }
            }
            return computerId;
        }

        /// <summary>
        /// Same two-hive lookup as ReadInstallPath, but under its own key and value names. If the
        /// result still fails the apvn test, ReadInstallPath is tried as a second source.
        /// </summary>
        private string ReadInstallPathWithFallback(out string iniPath)
        {
            bool retry = false;
            string computerId = string.Empty;
            iniPath = string.Empty;

            string keyPath = ResourceStrings.GetMessage(391038);

            if (!DebuggerChecker.awqw())
            {
                return string.Empty;
            }
            try
            {
                RegistryKey reg = RegistryKeyDeleter.awhc(Microsoft.Win32.Registry.CurrentUser, keyPath);
                if (reg != null)
                {
                    object obj = dqg.awgi(reg, ResourceStrings.GetMessage(389380));
                    if (obj != null)
                    {
                        computerId = ObjectToStringConverter.apox(obj);
                        retry = !StringChecker.apvn(computerId);
                    }
                    else
                    {
                        iniPath = MessageBuilder.aqon(iniPath, ResourceStrings.GetMessage(392869));
                    }
                    obj = dqg.awgi(reg, ResourceStrings.GetMessage(392914));
                    if (obj != null)
                    {
                        this.aete = ObjectToStringConverter.apox(obj);
                    }
                    // Two different values are read into this.aete in turn, so when both exist the
                    // later one wins.
                    obj = dqg.awgi(reg, ResourceStrings.GetMessage(392967));
                    if (obj != null)
                    {
                        this.aete = ObjectToStringConverter.apox(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                iniPath = MessageBuilder.aqon(iniPath, MessageFormatter.appv(ResourceStrings.GetMessage(392979), ExceptionFormatter.apud(ex)));
            }
            if (!retry)
            {
                try
                {
                    RegistryKey reg2 = RegistryKeyDeleter.awhc(Microsoft.Win32.Registry.LocalMachine, keyPath);
                    if (reg2 != null)
                    {
                        object obj2 = dqg.awgi(reg2, ResourceStrings.GetMessage(389380));
                        if (obj2 != null)
                        {
                            computerId = ObjectToStringConverter.apox(obj2);
                        }
                        else
                        {
                            iniPath = MessageBuilder.aqon(iniPath, ResourceStrings.GetMessage(393048));
                        }
                        obj2 = dqg.awgi(reg2, ResourceStrings.GetMessage(392914));
                        if (obj2 != null)
                        {
                            this.aete = ObjectToStringConverter.apox(obj2);
                        }
                    }
                }
                catch (Exception ex)
                {
                    iniPath = MessageBuilder.aqon(iniPath, MessageFormatter.appv(ResourceStrings.GetMessage(392979), ExceptionFormatter.apud(ex)));
                }
            }
            // The messages from the fallback call go into fallbackError and are dropped. That call
            // can also overwrite this.aete again.
            if (StringChecker.apvn(computerId))
            {
                string fallbackError = string.Empty;
                computerId = this.ReadInstallPath(out fallbackError);
            }

            return computerId;
        }

        /// <summary>
        /// Static, so cachedRegistryValue is shared by every instance. Once it holds a value that
        /// fails apvn, later calls return it at once and never touch the registry again.
        /// </summary>
        private static string GetCachedRegistryValue(string thisComputer, out string iniPath)
        {
            iniPath = string.Empty;
            if (!StringChecker.apvn(cachedRegistryValue))
            {
                return cachedRegistryValue;
            }
            string computerId = string.Empty;
            string keyPath = ResourceStrings.GetMessage(385046);
            if (!DebuggerChecker.awqw())
            {
                // This early return leaves the cache unset, so the lookup is tried again on the
                // next call.
                return thisComputer;
            }
            try
            {
                RegistryKey reg = RegistryKeyDeleter.awhc(Microsoft.Win32.Registry.CurrentUser, keyPath);
                if (reg != null)
                {
                    object obj = dqg.awgi(reg, ResourceStrings.GetMessage(385142));
                    if (obj != null)
                    {
                        computerId = ObjectToStringConverter.apox(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                iniPath = MessageBuilder.aqon(iniPath, MessageFormatter.appv(ResourceStrings.GetMessage(385156), ExceptionFormatter.apud(ex)));
            }
            // LocalMachine is consulted only when CurrentUser gave nothing usable. An exception in
            // either hive appends text to iniPath, and the lookup continues.
            if (StringChecker.apvn(computerId))
            {
                try
                {
                    RegistryKey reg = RegistryKeyDeleter.awhc(Microsoft.Win32.Registry.LocalMachine, keyPath);
                    if (reg != null)
                    {
                        object obj = dqg.awgi(reg, ResourceStrings.GetMessage(385142));
                        if (obj != null)
                        {
                            computerId = ObjectToStringConverter.apox(obj);
                        }
                    }
                }
                catch (Exception ex)
                {
                    iniPath = MessageBuilder.aqon(iniPath, MessageFormatter.appv(ResourceStrings.GetMessage(385156), ExceptionFormatter.apud(ex)));
                }
            }
            // If neither hive produced a usable value, thisComputer is cached and returned
            // instead. When thisComputer also passes apvn, the cache is still open to a fresh
            // lookup later.
            if (StringChecker.apvn(computerId))
            {
                cachedRegistryValue = thisComputer;
            }
            else
            {
                cachedRegistryValue = computerId;
            }
            return cachedRegistryValue;
        }

        /// <summary>
        /// Removes one resource string from both names. Each entry in knownNames is then compared
        /// with each name through atdo, and a result of 0 counts as a match. Any exception,
        /// including one from a null knownNames array, makes the method return false.
        /// </summary>
        private bool MatchesKnownName(string computerID, string thisComputer)
        {
            try
            {
                computerID = StringReplacer.aqvx(computerID, ResourceStrings.GetMessage(385533), "");
                if (!StringChecker.apvn(thisComputer))
                {
                    thisComputer = StringReplacer.aqvx(thisComputer, ResourceStrings.GetMessage(385533), "");
                }
                string[] reqComputers = this.knownNames;
                for (int i = 0; i < reqComputers.Length; i++)
                {
                    string req = reqComputers[i];

                    // A name is compared only when it fails the apvn test. So when both names pass
                    // it, no entry can match and the result is false.
                    if (!StringChecker.apvn(computerID))
                    {
                        if (ProcessNameMatcher.atdo(req, computerID, true) == 0)
                        {
                            return true;
                        }
                    }

                    if (!StringChecker.apvn(thisComputer))
                    {
                        if (ProcessNameMatcher.atdo(req, thisComputer, true) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Copies seven settings from this.License into the given license, each read with a getter
        /// call and applied with the paired setter. This lets a separately created license behave
        /// like the main one.
        /// </summary>
        private void ApplyLicenseSettings(QlmLicenseLib.QlmLicense license)
        {
            lfu.blki(license, SingletonHolder2213.bpuc(this.License));
            lfw.blkm(license, SingletonHolder2223.bpue(this.License));
            lfv.blkk(license, SingletonHolder2233.bpug(this.License));
            lfx.blko(license, SingletonHolder2243.bpui(this.License));
            lft.blkg(license, SingletonHolder2253.bpuk(this.License));
            SingletonHolder1733.bpqk(license, SingletonHolder2263.bpum(this.License));
            SingletonHolder1743.bpqm(license, SingletonHolder2273.bpuo(this.License));
        }

        /// <summary>
        /// The Validate Affiliates Portal License
        /// </summary>
        /// <param name="portalLicenseKey">The Portal License Key</param>
        /// <param name="errorMsg">The Error Message</param>
        /// <returns>The results</returns>
        public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
        {
            // num3 starts at 1 and result at false. If any step in the try throws, the exception
            // is swallowed, false is returned, and errorMsg holds whatever was set before the
            // failure.
            int num3 = 1;
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                QlmLicense license = SingletonHolder1283.bpmy(false);
                // The shared settings are copied first, so the explicit settings that follow
                // override any of the same properties.
                this.ApplyLicenseSettings(license);
                SingletonHolder1293.bpna(license, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                gul.bcof(license, this.ComputerKey2);
                evg.ayqe(license, 10, ResourceStrings.GetMessage(388140), QLM_TORBEREL_MAJOR_VERSION, 0, "", ResourceStrings.GetMessage(388205));
                evi.ayqi(license, ResourceStrings.GetMessage(385940));
                SingletonHolder1303.bpnc(license, false);
                SingletonHolder1343.bpnk(license, EStoreKeysTo.EFileCommonData);
                SingletonHolder484.bcbj(license, this.ProductKey);
                LicenseUrlSetter.bdsx(license, ResourceStrings.GetMessage(385844));
                SingletonHolder1433.bpoc(license, true);
                SingletonHolder1373.bpnq(license, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                SingletonHolder1473.bpok(license, false);
                SingletonHolder1233.bpmo(license, SingletonHolder1533.bpow(this));
                // The portal key is checked against this freshly set up license object, not
                // against this.License, so the main license state is left alone.
                errorMsg = LicenseActivator.ayqq(license, portalLicenseKey, ApplicationIdProvider.appr(), true, true);
                num3 = (int)LicenseStatusReader.ayqs(license);
                // Same priority order as ValidateLicense, with one difference: flag 512 gives true
                // here instead of false, and no activation flag is reported.
                if (!((this.MatchesFlags(num3, 8)) || (this.MatchesFlags(num3, 16)) || (this.MatchesFlags(num3, 32)) || (this.MatchesFlags(num3, 256)) || (this.MatchesFlags(num3, 128))))
                {
                    if (this.MatchesFlags(num3, 4))
                    {
                        result = !this.MatchesFlags(num3, 64);
                    }
                    else if (this.MatchesFlags(num3, 512))
                    {
                        result = true;
                    }
                    else
                    {
                        result = this.MatchesFlags(num3, 2);
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// The Validate Portal License
        /// </summary>
        /// <param name="portalActivationKey">The Portal Activation Key</param>
        /// <param name="portalComputerKey">The Portal Computer Key</param>
        /// <param name="computerID">The Computer ID</param>
        /// <param name="allowOlderRelease">The Allow Older Release</param>
        /// <param name="requiresActivation">The Requires Activation</param>
        /// <param name="errorMsg">The Error Message</param>
        /// <returns>The results</returns>
        public bool ValidatePortalLicense(string portalActivationKey, string portalComputerKey, string computerID, bool allowOlderRelease, out bool requiresActivation, out string errorMsg)
        {
            // Version 11 is tried first. If it succeeds, its requiresActivation and errorMsg are
            // returned unchanged.
            if (this.ValidatePortalKey(11, ResourceStrings.GetMessage(388474), ResourceStrings.GetMessage(388558), ResourceStrings.GetMessage(388582), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
            {
                return true;
            }
            // When allowOlderRelease is false, a failed version-11 check returns false with that
            // check's out values.
            if (allowOlderRelease)
            {
                bool allowActivation = false;
                string error2 = string.Empty;
                // Both out parameters are written again by this call. On failure they keep the
                // version-10 results, not the version-11 ones.
                if (this.ValidatePortalKey(10, ResourceStrings.GetMessage(388643), ResourceStrings.GetMessage(388761), ResourceStrings.GetMessage(366019), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
                {
                    // After a version-10 success, requiresActivation is forced to false and
                    // errorMsg to empty, whatever the call reported.
                    requiresActivation = allowActivation;
                    errorMsg = error2;
                    return true;
                }
            }
            return false;
        }
    }

    #endregion
}

/*
 * Checks and activates portal client-access license keys, gathers per-key error text, reads debug
 * options from the current user's registry hive and reports usage to an analytics service.
 * ValidatePortalCALs and ActivatePortalCALs each build a new license object with a fixed chain of
 * setter calls, then walk the keys one at a time. Both methods keep going after a bad key and
 * swallow exceptions, so they return partial results. AddLicense and
 * AnalyticsUpdateLastAccessedDate share the instance fields LastServerError and deactivationToken.
 * A non-NoError LastServerError makes both return true at once. An empty token is fetched before
 * use.
 */
namespace QLM.Internal
{
    using QlmLicenseLib;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text;

    public partial class LicenseCheck
    {
        /// <summary>
        /// Check if the license is activated
        /// </summary>
        /// <returns></returns>
        public bool ValidatePortalCALs(List<ILicenseInfo> portalLicenseKeys, string computerID, out int numLicenses, out bool requiresActivation, out string keysToReactivate, out string errorMsg)
        {
            // Stays false for a null or empty list. Becomes true only once the license object is
            // fully configured, and any failing key can set it back to false.
            var initialRet = false;

            requiresActivation = false;

            errorMsg = string.Empty;
            keysToReactivate = string.Empty;

            numLicenses = 0;

            if (portalLicenseKeys != null && portalLicenseKeys.Count > 0)
            {
                try
                {
                    var license = LicenseLoader.vkl(false);
                    InstanceHolder416.adwx(this, license);
                    asz.vlt(license, ELicenseEngineLibrary.DotNet);
                    ary.vjr(license, this.ContactEmail);
                    asn.vkv(license, 12, StringTable.Resolve(123330), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Resolve(123007));
                    LicenseClearer.vjt(license, StringTable.Resolve(130822));
                    InstanceHolder338.adqx(license, false);
                    asa.vjv(license, EStoreKeysTo.EFileCommonData);
                    CommunicationEncryptionKeyWriter.vjl(license, this.LicenseOwnerName);
                    LicenseWebServiceUrlWriter.vlr(license, StringTable.Resolve(129371));
                    InstanceHolder343.adrh(license, true);
                    EncryptLicenseKeysWriter.yrq(license, QlmEncryptionAlgorigthm.None);
                    cic.ypy(license, false);
                    cia.ypu(license, true);
                    cub.znv(license, 720);
                    ClientVersionWriter.yqg(license, InstanceHolder347.adrp(this));
                    InstanceHolder425.adxp(this, license);

                    initialRet = true;

                    foreach (var portalLicenseKey in portalLicenseKeys)
                    {
                        // Uses the value from SelfHolder519.uxn, unless tcg reports it empty; in
                        // that case it falls back to SelfHolder522.uxt.
                        var portalLicenseKeyValue = (StringHelper.tcg(SelfHolder519.uxn(portalLicenseKey)) ? SelfHolder522.uxt(portalLicenseKey) : SelfHolder519.uxn(portalLicenseKey));
                        bool reactivate = false;

                        // errorMsg is overwritten for every key, so after the loop it holds the
                        // last key's message, or a server message set further down.
                        errorMsg = InstanceHolder417.adwz(license, portalLicenseKeyValue, computerID, true, true);
                        int computerLastError = (int)SelfHolder502.uwf(license);
                        bool reactivationRequired = InstanceHolder398.advn(this, computerLastError, 512);
                        // The invalid codes are tested before all others. A key whose status
                        // matches 8 and also 4 is therefore treated as invalid and never counted.
                        bool isInvalid = InstanceHolder398.advn(this, computerLastError, 8)
                            || InstanceHolder398.advn(this, computerLastError, 16)
                            || InstanceHolder398.advn(this, computerLastError, 256)
                            || InstanceHolder398.advn(this, computerLastError, 128);

                        // An invalid key only clears the result. The loop keeps going, so later
                        // keys still add to numLicenses and keysToReactivate.
                        if (isInvalid)
                        {
                            initialRet = false;
                        }
                        else if (InstanceHolder398.advn(this, computerLastError, 4))
                        {
                            // Status 4 combined with 64 compares the license expiry date with the
                            // value from SelfHolder3532.xxk. Below 24, the key's count is still
                            // added; otherwise the result becomes false. Either way the key is
                            // queued for activation.
                            if (InstanceHolder398.advn(this, computerLastError, 64))
                            {
                                TimeSpan elapsed = DateDifferenceCalculator.zdg(SelfHolder3532.xxk(), LicenseExpiryDateReader.zcy(license));
                                if (InstanceHolder426.adxr(ref elapsed) < 24d)
                                {
                                    numLicenses += ComputerKeyFormatter.zgc(license);
                                }
                                else
                                {
                                    initialRet = false;
                                }
                                requiresActivation = true;
                                // Appends the key to the running list, passing a separator
                                // resolved from the string table.
                                keysToReactivate = SelfHolder323.uik(keysToReactivate, SelfHolder522.uxt(portalLicenseKey), StringTable.Resolve(129077));
                            }
                            else if (reactivationRequired)
                            {
                                requiresActivation = true;
                                keysToReactivate = SelfHolder323.uik(keysToReactivate, SelfHolder522.uxt(portalLicenseKey), StringTable.Resolve(129077));
                            }
                            else
                            {
                                // Status 4 without 64 or 512 is counted and then confirmed with
                                // the server below. For example, key A with status 4 and key B
                                // with status 8 leave numLicenses equal to A's count and return
                                // false.
                                numLicenses += ComputerKeyFormatter.zgc(license);
                                reactivate = true;
                            }
                        }
                        else if (InstanceHolder398.advn(this, computerLastError, 32))
                        {
                            initialRet = false;
                            requiresActivation = true;
                            keysToReactivate = SelfHolder323.uik(keysToReactivate, SelfHolder522.uxt(portalLicenseKey), StringTable.Resolve(129077));
                        }
                        else if (reactivationRequired)
                        {
                            initialRet = false;
                            requiresActivation = true;
                            // This branch joins the key with StringJoiner.szx and no separator
                            // argument, unlike the other branches.
                            keysToReactivate = StringJoiner.szx(keysToReactivate, SelfHolder522.uxt(portalLicenseKey));
                        }
                        else if (InstanceHolder398.advn(this, computerLastError, 2))
                        {
                            reactivate = true;
                            numLicenses += ComputerKeyFormatter.zgc(license);
                        }

                        // Only keys counted under status 4 or 2 reach the server check.
                        if (reactivate)
                        {
                            ILicenseInfo licenseInfo = LicenseInfoFactory.taq();

                            if (!LicenseServerClient.yzo(license, string.Empty, SelfHolder522.uxt(portalLicenseKey), SelfHolder519.uxn(portalLicenseKey), computerID, SelfHolder516.uxh(), false, ref licenseInfo, ref this.LastServerError, ref this.LastServerMessage))
                            {
                                // Assigned here rather than combined with the earlier value, so
                                // this key's server error replaces whatever earlier keys set.
                                requiresActivation =
                                    this.LastServerError == EServerErrorCode.License_ComputerKeyMismatch
                                    || this.LastServerError == EServerErrorCode.License_NotActivatedOnServer;

                                if (requiresActivation)
                                    keysToReactivate = SelfHolder323.uik(keysToReactivate, SelfHolder522.uxt(portalLicenseKey), StringTable.Resolve(129077));

                                errorMsg = this.LastServerMessage;

                                initialRet = false;
                            }

                            if (this.LastServerError == EServerErrorCode.NoError)
                            {
                                // Activation is also flagged when the returned info has a date
                                // other than DateTime.MinValue, a non-empty string field, or an
                                // integer other than -1. The non-short-circuit | evaluates all
                                // three operands.
                                requiresActivation = requiresActivation |
                                    (DateComparer.abuv(InstanceHolder385.adun(licenseInfo), DateTime.MinValue) ||
                                    !StringHelper.tcg(InstanceHolder386.adup(licenseInfo)) ||
                                    InstanceHolder387.adur(licenseInfo) != -1);

                                if (requiresActivation)
                                    keysToReactivate = SelfHolder323.uik(keysToReactivate, SelfHolder522.uxt(portalLicenseKey), StringTable.Resolve(129077));

                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // An exception inside the try ends the loop. The value reached so far is returned, and
            // the out parameters stay as already set.
            return initialRet;
        }

        /// <summary>
        /// Get the error messages from the response
        /// </summary>
        /// <param name="licenseInfoList"></param>
        /// <returns></returns>
        public static string GetErrorsFromLicenseInfoList(List<ILicenseInfo> licenseInfoList)
        {
            // Returns an empty string for a null list, and also when no item has error text.
            if (licenseInfoList == null)
                return string.Empty;

            var logMessage = new StringBuilder();
            foreach (var item in licenseInfoList)
            {
                // Items whose formatted error is empty are skipped, and each remaining message is
                // added to the builder through tks.
                if (!StringHelper.tcg(LicenseErrorFormatter.zit(item)))
                {
                    SelfHolder0162.tks(logMessage, LicenseErrorFormatter.zit(item));
                }
            }

            return logMessage.ToString();
        }

        /// <summary>
        /// Token activation function.
        /// </summary>
        /// <returns></returns>
        public bool ActivatePortalCALs(string portalCALs, string computerID, string computerName, ref List<ILicenseInfo> licenseInfoList)
        {
            bool initialRet = false;

            // An empty input means nothing needs activating, so the method returns true without
            // contacting anything.
            if (!StringHelper.tcg(portalCALs))
            {
                try
                {
                    // Uses the same setup sequence as ValidatePortalCALs, except that the cia, cub
                    // and reactivation settings are left out.
                    var license = LicenseLoader.vkl(false);
                    InstanceHolder416.adwx(this, license);
                    asz.vlt(license, ELicenseEngineLibrary.DotNet);
                    ary.vjr(license, this.ContactEmail);
                    asn.vkv(license, 12, StringTable.Resolve(127572), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Resolve(127658));
                    LicenseClearer.vjt(license, StringTable.Resolve(127619));
                    InstanceHolder338.adqx(license, false);
                    asa.vjv(license, EStoreKeysTo.EFileCommonData);
                    CommunicationEncryptionKeyWriter.vjl(license, this.LicenseOwnerName);
                    LicenseWebServiceUrlWriter.vlr(license, StringTable.Resolve(127515));
                    InstanceHolder343.adrh(license, true);
                    EncryptLicenseKeysWriter.yrq(license, QlmEncryptionAlgorigthm.None);
                    cic.ypy(license, false);
                    ClientVersionWriter.yqg(license, InstanceHolder347.adrp(this));
                    InstanceHolder425.adxp(this, license);

                    // Declared outside the loop and passed by ref, so whatever adyn leaves in them
                    // carries over to the next key.
                    string cuponCode = null;
                    string customID = null;

                    // Commas and semicolons both separate keys. Empty entries such as those from
                    // "A,,B" or a trailing ";" are dropped.
                    foreach (var licenseKey in portalCALs.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        InstanceHolder437.adyn(licenseKey, ref cuponCode, ref customID);

                        if (StringHelper.tcg(cuponCode))
                        {
                            // Falls back to the custom ID when no coupon code was parsed from the
                            // key.
                            cuponCode = customID;
                        }

                        var hardware = SelfHolder3842.xzu();
                        // The hardware check chooses computer type 2 when it is true and 1
                        // otherwise.
                        var computerType = (EComputerType)(clr.yxc(hardware) ? 2 : 1);

                        string requestData = string.Empty;
                        InstanceHolder427.adxt(license, string.Empty, cuponCode, string.Empty, computerID, computerName, this.ContactEmail,
                            string.Empty, string.Empty, computerType, true, false, ref requestData);


                        ILicenseInfo resultAdd = LicenseInfoFactory.taq();
                        string response = string.Empty;

                        // One successful request is enough to make the whole call return true,
                        // even if other keys fail.
                        if (KeyValidator.tas(license, requestData, ref resultAdd, ref response))
                        {
                            initialRet = true;
                        }

                        // The result is appended whether the request succeeded or not, so the
                        // caller's list gets one entry per processed key. The list must already
                        // exist.
                        licenseInfoList.Add(resultAdd);
                    }
                }
                catch
                {

                }
            }
            else
            {
                initialRet = true;
            }

            return initialRet;
        }


        public static void GetLoggingOptions(
            out bool enableBADebug, 
            out bool loadFromDll,
            out bool enableVirtualRegistry,
            out bool enableVirtualFileSystem)
        {
            // The defaults are set first so every out parameter has a value even after the early
            // return or a caught exception. Only the virtual file system option defaults to true.
            enableBADebug = false;
            enableVirtualRegistry = false;
            enableVirtualFileSystem = true;
            loadFromDll = false;

            try
            {
                // The registry is read only when adwl returns true; otherwise the defaults above
                // are kept.
                if (!InstanceHolder410.adwl())
                    return;
               
                // All four flags come from the same registry key under the current user. Each
                // call's last argument is the fallback used when that value is missing.
                enableBADebug               = InstanceHolder443.adyz(Microsoft.Win32.Registry.CurrentUser, StringTable.Resolve(68764), StringTable.Resolve(68740), false);
                enableVirtualRegistry       = InstanceHolder443.adyz(Microsoft.Win32.Registry.CurrentUser, StringTable.Resolve(68764), StringTable.Resolve(69420), false);
                loadFromDll                 = InstanceHolder443.adyz(Microsoft.Win32.Registry.CurrentUser, StringTable.Resolve(68764), StringTable.Resolve(69525), false);
                enableVirtualFileSystem     = InstanceHolder443.adyz(Microsoft.Win32.Registry.CurrentUser, StringTable.Resolve(68764), StringTable.Resolve(69569), true);
            }
            catch
            {
            }            
        }


        /// <summary>
        /// Helper function to add a license through the QLM server
        /// </summary>
        /// <param name="customData1"></param>
        /// <param name="customData2"></param>
        /// <param name="customData3"></param>
        /// <returns></returns>
        public bool AddLicense(string customData1, string customData2, string customData3)
        {
            var ret = false;

            // A prior server error makes this report success without contacting the analytics
            // service.
            if (this.LastServerError != EServerErrorCode.NoError)
                return true;

            var analytics = AnalyticsFactory.zjf(this.License);
            var assembly = Assembly.GetExecutingAssembly();
            // The version sent with the report is read from the executing assembly's name.
            var version = AssemblyNameReader.zqx(AssemblyLocator.zqv(assembly));

            // With no token yet, one is requested first, and its message output is ignored.
            if (StringHelper.tcg(this.deactivationToken))
            {
                string messageA = null;
                this.deactivationToken = InstanceHolder360.adsp(this, analytics, ref messageA);
            }

            // While the token is still empty, a new record is registered through adzb, which can
            // fill the token by ref. A follow-up call through adzd runs only if that registration
            // succeeded.
            if (StringHelper.tcg(this.deactivationToken))
            {
                ret = InstanceHolder444.adzb(analytics, version.ToString(), crv.zjl(analytics),
                    SelfHolder516.uxh(), InstanceHolder339.adqz(), this.activationKey, this.computerKey, this.isEvaluation,
                    StringTable.Resolve(69271),
                    LicenseOwnerReader.tak(this.License), LicenseDateReader.tam(this.License), customData1, customData2, customData3, ref this.deactivationToken);

                if (ret)
                {
                    string messageB = string.Empty;
                    ret = InstanceHolder445.adzd(this, analytics, ref messageB);
                }
            }
            else
            {
                // Once a token exists, the record is updated through adzf using that token, and
                // the call's result becomes the return value.
                ret = InstanceHolder446.adzf(analytics, this.deactivationToken, version.ToString(), crv.zjl(analytics),
                    SelfHolder516.uxh(), InstanceHolder339.adqz(), this.activationKey, this.computerKey, this.isEvaluation,
                    StringTable.Resolve(69271),
                    LicenseOwnerReader.tak(this.License), LicenseDateReader.tam(this.License), customData1, customData2, customData3);

            }

            return ret;
        }

        public bool AnalyticsUpdateLastAccessedDate()
        {
            var ret = false;

            // As in AddLicense, a stored server error short-circuits to true.
            if (this.LastServerError != EServerErrorCode.NoError)
                return true;

            var analytics = AnalyticsFactory.zjf(this.License);

            if (StringHelper.tcg(this.deactivationToken))
            {
                string messageA = null;
                this.deactivationToken = InstanceHolder360.adsp(this, analytics, ref messageA);
            }

            // Returns false when no token could be obtained; otherwise the result of the
            // last-accessed update is returned.
            if (!StringHelper.tcg(this.deactivationToken))
            {
                ret = InstanceHolder447.adzh(analytics, this.deactivationToken);
            }

            return ret;
        }
    }
}

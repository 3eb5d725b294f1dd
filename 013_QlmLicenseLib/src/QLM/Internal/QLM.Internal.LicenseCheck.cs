/*
 * Reads license data from registry keys, trying CurrentUser first and falling back to
 * LocalMachine, and validates a portal license key by configuring a fresh license object and
 * testing the value it reports against edition flags. The registry readers do their work only when
 * DebuggerAttachChecker.vyy() returns true. They collect problems into an errorMsg string instead
 * of throwing, and may overwrite the shared activationKey field along the way. LoadCachedKey keeps
 * its result in a static field, so whatever value it first caches is returned to every later
 * caller.
 */
using System;
using Microsoft.Win32;

namespace QLM.Internal
{
    public class LicenseCheck
    {
        /// <summary>
        /// Passed as the major version argument to aaun when ValidateAffiliatesPortalLicense
        /// configures its license.
        /// </summary>
        public const int QLM_TORBEREL_MAJOR_VERSION = 20;
        private string productKey;
        internal QlmLicenseLib.QlmLicense License;
        /// <summary>
        /// Overwritten by each registry read that finds a value, so after a LocalMachine fallback
        /// the LocalMachine value replaces any CurrentUser one.
        /// </summary>
        private string activationKey;
        /// <summary>
        /// Entries that ContainsLicenseKey compares against; if this is null, reading Length
        /// throws, the exception is swallowed and the result is false.
        /// </summary>
        private string[] apiEndpointNames;

        private string ProductEdition;

        /// <summary>
        /// Static cache for LoadCachedKey, shared by all instances; once vho reports it as
        /// non-empty it is never reloaded.
        /// </summary>
        private static string UnusedStringTwo;

        /// <summary>
        /// True when either argument's bits are a subset of the other's. With value 4 and flags 6,
        /// 4&amp;6 = 4 = value gives true; with value 4 and flags 2, 4&amp;2 = 0 gives false; a
        /// value of 0 always gives true.
        /// </summary>
        private bool MatchesFlags(int value, int flags)
        {
            return (value & flags) == value || (value & flags) == flags;
        }

        /// <summary>
        /// Reads the stored license key and activation key from the registry
        /// </summary>
        private string ReadRegistryLicense(out string errorMsg)
        {
            errorMsg = string.Empty;
            string retConcatentedEmail = string.Empty;
            string regDataStr = string.Empty;
            bool doesRegKeyExists = false;
            string regKey = StringTable.uza(62080);

            // When vyy() returns false, nothing is read and the method returns an empty string
            // with an empty errorMsg.
            if (DebuggerAttachChecker.vyy())
            {
                try
                {
                    RegistryKey regCU = Microsoft.Win32.Registry.CurrentUser;
                    RegistryKey QlmRegCU = RegistryKeyOpener2.wgs(regCU, regKey);
                    if (QlmRegCU != null)
                    {
                        object regVal = RegistryValueReader2.wgq(QlmRegCU, StringTable.uza(62901));
                        if (regVal != null)
                        {
                            regDataStr = ObjectFormatter.vns(regVal);
                            // Only a value that vho does not flag counts as found; any other
                            // outcome leaves the flag false and lets the LocalMachine fallback
                            // run.
                            doesRegKeyExists = (StringChecks.vho(regDataStr)) ? false : true;
                        }
                        else
                        {
                            // A missing value adds a message but does not stop the activation key
                            // from being read from the same key.
                            errorMsg = StringConcatenator.vms(errorMsg, StringTable.uza(64062));
                        }

                        regVal = RegistryValueReader2.wgq(QlmRegCU, StringTable.uza(64009));
                        if (regVal != null)
                        {
                            this.activationKey = ObjectFormatter.vns(regVal);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the CurrentUser block leaves doesRegKeyExists false, so the
                    // LocalMachine attempt still follows and may add a second message.
                    errorMsg = StringConcatenator.vms(errorMsg, MessageFormatter2.viu(StringTable.uza(64251), ExceptionFormatter.viw(ex)));
                }

                // Check Local Machine only if it step previous step not found in CurrentUser
                if (!doesRegKeyExists)
                {
                    // switch to LocalMachine
                    try
                    {
                        RegistryKey regLM = Microsoft.Win32.Registry.LocalMachine;
                        RegistryKey QlmRegLM = RegistryKeyOpener2.wgs(regLM, regKey);
                        if (QlmRegLM != null)
                        {
                            object regVal = RegistryValueReader2.wgq(QlmRegLM, StringTable.uza(62901));
                            if (regVal != null)
                            {
                                // The LocalMachine value replaces regDataStr unconditionally, even
                                // when it comes back empty.
                                regDataStr = ObjectFormatter.vns(regVal);
                            }
                            else
                            {
                                errorMsg = StringConcatenator.vms(errorMsg, StringTable.uza(64846));
                            }

                            regVal = RegistryValueReader2.wgq(QlmRegLM, StringTable.uza(64009));
                            if (regVal != null)
                            {
                                this.activationKey = ObjectFormatter.vns(regVal);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMsg = StringConcatenator.vms(errorMsg, MessageFormatter2.viu(StringTable.uza(64251), ExceptionFormatter.viw(ex)));
                    }
                }
                // Only a value that vho does not flag is returned; otherwise the caller gets an
                // empty string.
                if (StringChecks.vho(regDataStr) == false)
                {
                    retConcatentedEmail = regDataStr;
                }
            }
            return retConcatentedEmail;
        }

        /// <summary>
        /// Reads the stored license key and activation key from the alternative registry key
        /// </summary>
        private string ReadUserRegistryLicense(out string errorMsg)
        {
            errorMsg = string.Empty;
            string retConcatentedEmail = string.Empty;
            string regDataStr = string.Empty;
            bool doesRegKeyExists = false;
            // Same CurrentUser-then-LocalMachine flow as ReadRegistryLicense but under a different
            // key, with an extra activation value and a final fallback.
            string regKey = StringTable.uza(57696);

            if (DebuggerAttachChecker.vyy())
            {
                try
                {
                    RegistryKey regCU = Microsoft.Win32.Registry.CurrentUser;
                    RegistryKey QlmRegCU = RegistryKeyOpener2.wgs(regCU, regKey);
                    if (QlmRegCU != null)
                    {
                        object regVal = RegistryValueReader2.wgq(QlmRegCU, StringTable.uza(57674));
                        if (regVal != null)
                        {
                            regDataStr = ObjectFormatter.vns(regVal);
                            doesRegKeyExists = (StringChecks.vho(regDataStr)) ? false : true;
                        }
                        else
                        {
                            errorMsg = StringConcatenator.vms(errorMsg, StringTable.uza(57655));
                        }

                        regVal = RegistryValueReader2.wgq(QlmRegCU, StringTable.uza(57602));
                        if (regVal != null)
                        {
                            this.activationKey = ObjectFormatter.vns(regVal);
                        }

                        // A second value is read into activationKey; when present it overwrites
                        // the one read just before.
                        regVal = RegistryValueReader2.wgq(QlmRegCU, StringTable.uza(57612));
                        if (regVal != null)
                        {
                            this.activationKey = ObjectFormatter.vns(regVal);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = StringConcatenator.vms(errorMsg, MessageFormatter2.viu(StringTable.uza(57848), ExceptionFormatter.viw(ex)));
                }

                // Check Local Machine only if it step previous step not found in CurrentUser
                if (!doesRegKeyExists)
                {
                    // switch to LocalMachine
                    try
                    {
                        RegistryKey regLM = Microsoft.Win32.Registry.LocalMachine;
                        RegistryKey QlmRegLM = RegistryKeyOpener2.wgs(regLM, regKey);
                        if (QlmRegLM != null)
                        {
                            object regVal = RegistryValueReader2.wgq(QlmRegLM, StringTable.uza(57674));
                            if (regVal != null)
                            {
                                regDataStr = ObjectFormatter.vns(regVal);
                            }
                            else
                            {
                                errorMsg = StringConcatenator.vms(errorMsg, StringTable.uza(57801));
                            }

                            regVal = RegistryValueReader2.wgq(QlmRegLM, StringTable.uza(57602));
                            if (regVal != null)
                            {
                                this.activationKey = ObjectFormatter.vns(regVal);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMsg = StringConcatenator.vms(errorMsg, MessageFormatter2.viu(StringTable.uza(57848), ExceptionFormatter.viw(ex)));
                    }
                }

                // When neither registry location gave usable data, aber supplies the result and
                // any errors it reports are dropped.
                if (StringChecks.vho(regDataStr))
                {
                    string ignoreErrors = string.Empty;
                    regDataStr = PathResolver.aber(this, ref ignoreErrors);
                }
                // Unlike ReadRegistryLicense, this returns regDataStr as is, including whatever
                // aber produced.
                retConcatentedEmail = regDataStr;
            }
            return retConcatentedEmail;
        }

        /// <summary>
        /// Returns the cached key, loading it from the registry on first use
        /// </summary>
        private static string LoadCachedKey(string IN_cdKey, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (StringChecks.vho(UnusedStringTwo))
            {
                string regDataStr = string.Empty;
                string regKey = StringTable.uza(58159);

                // When vyy() returns false, the argument is returned without caching, so a later
                // call tries again.
                if (DebuggerAttachChecker.vyy() == false)
                {
                    return IN_cdKey;
                }
                else
                {
                    try
                    {
                        RegistryKey regCU = Microsoft.Win32.Registry.CurrentUser;
                        RegistryKey QlmRegCU = RegistryKeyOpener2.wgs(regCU, regKey);
                        if (QlmRegCU != null)
                        {
                            object regVal = RegistryValueReader2.wgq(QlmRegCU, StringTable.uza(58325));
                            if (regVal != null)
                            {
                                regDataStr = ObjectFormatter.vns(regVal);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMsg = StringConcatenator.vms(errorMsg, MessageFormatter2.viu(StringTable.uza(59692), ExceptionFormatter.viw(ex)));
                    }

                    // Check Local Machine only if it step previous step not found in CurrentUser
                    if (StringChecks.vho(regDataStr))
                    {
                        // switch to LocalMachine
                        try
                        {
                            RegistryKey regLM = Microsoft.Win32.Registry.LocalMachine;
                            RegistryKey QlmRegLM = RegistryKeyOpener2.wgs(regLM, regKey);
                            if (QlmRegLM != null)
                            {
                                object regVal = RegistryValueReader2.wgq(QlmRegLM, StringTable.uza(58325));
                                if (regVal != null)
                                {
                                    regDataStr = ObjectFormatter.vns(regVal);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMsg = StringConcatenator.vms(errorMsg, MessageFormatter2.viu(StringTable.uza(59692), ExceptionFormatter.viw(ex)));
                        }
                    }

                    // With no registry value, the first caller's IN_cdKey is cached and later
                    // calls get it back whatever they pass; if IN_cdKey is itself flagged by vho,
                    // the next call loads again.
                    if (StringChecks.vho(regDataStr))
                    {
                        UnusedStringTwo = IN_cdKey;
                    }
                    else
                    {
                        UnusedStringTwo = regDataStr;
                    }
                }
            }
            return UnusedStringTwo;
        }

        /// <summary>
        /// Checks whether either value exactly matches one of the configured entries
        /// </summary>
        private bool ContainsLicenseKey(string TargetEmail, string dSAEmailAddress)
        {
            bool retVal = false;
            try
            {
                // TargetEmail is cleaned without a vho check, unlike dSAEmailAddress; any
                // exception here ends in the empty catch and a false result.
                TargetEmail = StringReplacer.vro(TargetEmail, StringTable.uza(60968), "");
                if (StringChecks.vho(dSAEmailAddress) == false)
                {
                    dSAEmailAddress = StringReplacer.vro(dSAEmailAddress, StringTable.uza(60968), "");
                }
                // Each entry is tested against TargetEmail, then dSAEmailAddress, skipping inputs
                // flagged by vho. With entries "a","b", an empty TargetEmail and dSAEmailAddress
                // "b", index 0 fails and index 1 matches, returning true.
                for (int i = 0; i < this.apiEndpointNames.Length; i++)
                {
                    string currentEmail = apiEndpointNames[i];
                    if (StringChecks.vho(TargetEmail) == false)
                    {
                        if (StringComparer.voe(currentEmail, TargetEmail, true) == 0)
                        {
                            retVal = true;
                            break;
                        }
                    }

                    if (StringChecks.vho(dSAEmailAddress) == false)
                    {
                        if (StringComparer.voe(currentEmail, dSAEmailAddress, true) == 0)
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Validates the portal license key and checks its edition flags
        /// </summary>
        public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
        {
            bool retVal = false;
            errorMsg = string.Empty;
            try
            {
                QlmLicenseLib.QlmLicense license = LicenseFactory.aauf(false);
                LicenseCheckBridge.abfh(this, license);
                LicenseEngineSetter.aauh(license, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                LicenseProductNameSetter.aaul(license, this.ProductEdition);
                LicenseConfigurer.aaun(license, 10, StringTable.uza(71500), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.uza(71248));
                LicenseActivator.aaur(license, StringTable.uza(71225));
                LicenseAutoSetter.aauj(license, false);
                LicenseStorageSetter.aauz(license, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                CommunicationKeyWriter.aavt(license, this.productKey);
                LicenseNameSetter.aawz(license, StringTable.uza(71300));
                LicenseFlagSetter2.aavx(license, true);
                LicenseEncryptionSetter.aavf(license, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                LicenseBoolSetter.aawh(license, false);
                LicenseLinker2.aatt(license, LicenseContextProvider.aawt(this));
                // The string abfj returns becomes errorMsg, but retVal below depends only on the
                // value aazl reports, not on this message.
                errorMsg = LicenseActivator3.abfj(license, portalLicenseKey, LicenseTimestampProvider.aaup(), true, true);

                int bitEditionInfo = (int)LicenseCountReader.aazl(license);
                // The checks run in priority order: if abdh reports any of 8, 16, 32, 256 or 128,
                // the result is false whatever else is reported. So if abdh reports both 2 and 8,
                // the result is false.
                if (LicenseFlagChecker.abdh(this, bitEditionInfo, 8) || LicenseFlagChecker.abdh(this, bitEditionInfo, 16)
            || LicenseFlagChecker.abdh(this, bitEditionInfo, 32) || LicenseFlagChecker.abdh(this, bitEditionInfo, 256)
            || LicenseFlagChecker.abdh(this, bitEditionInfo, 128))
                {
                    retVal = false;
                }
                else if (LicenseFlagChecker.abdh(this, bitEditionInfo, 4))
                {
                    // With 4 reported, reporting 64 as well turns the result to false.
                    if (LicenseFlagChecker.abdh(this, bitEditionInfo, 64))
                    {
                        retVal = false;
                    }
                    else
                    {
                        retVal = true;
                    }
                }
                else if (LicenseFlagChecker.abdh(this, bitEditionInfo, 512))
                {
                    retVal = true;
                }
                else if (LicenseFlagChecker.abdh(this, bitEditionInfo, 2))
                {
                    retVal = true;
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Copies seven values from this.License into the given license, one reader and writer pair
        /// each, so this.License must be assigned before the call.
        /// </summary>
        private void ApplyLicenseSettings(QlmLicenseLib.QlmLicense license)
        {
            LicenseCompanyWriter.aaxt(license, LicenseCompanyReader.abet(this.License));
            LicenseExpiryWriter.aayd(license, LicenseExpiryReader.abev(this.License));
            LicenseCountWriter.aaxx(license, LicenseCountReader3.abex(this.License));
            LicenseTypeWriter.aayh(license, LicenseTypeReader2.abez(this.License));
            LicenseNameWriter.aaxp(license, LicenseNameReader.abfb(this.License));
            LicenseEmailWriter.aazv(license, LicenseEmailReader.abfd(this.License));
            LicenseAddressWriter.aazx(license, LicenseAddressReader.abff(this.License));
        }
    }
}

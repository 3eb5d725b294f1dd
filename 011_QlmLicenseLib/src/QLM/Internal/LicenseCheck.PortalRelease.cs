/*
 * Validates and releases QLM licenses for extensions and portal users, and converts portal license
 * key strings between their single, pipe-separated and comma- or semicolon-separated forms.
 * ValidateExtensionLicense configures a QlmLicense for the caller's product and reads an integer,
 * startupFlags, from it. That value chooses whether an offline check, an online check, both or
 * neither run, and the outcome and any server error go into the returned ILicenseInfo.
 * ReleasePortalLicense and ReleasePortalCAL configure a license object the same way for the fixed
 * product identifiers 11 and 12, then report whether Holder370.afxl succeeds. The instance members
 * ServerUrl, ProductId, LastServerError, LastServerMessage and ComputerKey2 are shared across
 * these calls.
 */
using QlmLicenseLib;
using System;
using System.Collections.Generic;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Returns true unless a branch below or an exception sets result to false. licenseInfo is
        /// always created, but _license is null after the early return or if StaticHolder121.avqm
        /// throws.
        /// </summary>
        public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo, out QlmLicense _license)
        {
            bool checkOnline = false;
            bool forceOnline = false;
            int startupFlags = 0;
            // result starts true, so a startupFlags value that matches none of the branches below
            // counts as valid with no check run.
            bool result = true;
            string hardwareFingerprint = string.Empty;

            licenseInfo = Holder369.afxj();
            _license = null;

            // When both keys pass StringChecks.aelr, a message is stored and false is returned
            // before any license object exists. majorVersion and minorVersion are joined as text
            // after a string, so 3 and 1 appear as "31".
            if (StringChecks.aelr(activationKey) && StringChecks.aelr(computerKey))
            {
                StaticHolder247.awae(licenseInfo, StringTable.Lookup(158512) + productID + StringTable.Lookup(158627) + majorVersion + minorVersion + StringTable.Lookup(158654));
                return false;
            }

            StaticHolder248.awag(licenseInfo, activationKey);
            StaticHolder249.awai(licenseInfo, computerKey);

            bool checkOffline = false;
            try
            {
                _license = StaticHolder121.avqm(false);
                LicenseOwnerSetter.agyl(_license, ProductId);
                StaticHolder235.avzg(this, _license);
                StaticHolder118.avqg(4, 85, StringTable.Lookup(158280), StringFormatter.aenb(StringTable.Lookup(158255), (object)StaticHolder233.avzc(_license), (object)StaticHolder234.avze(_license), StaticHolder229.avyu(_license)));
                StaticHolder122.avqo(_license, ELicenseEngineLibrary.DotNet);
                StaticHolder124.avqs(_license, productID, StringTable.Lookup(158862), majorVersion, minorVersion, "", "");
                StaticHolder125.avqu(_license, publicKey);
                StaticHolder123.avqq(_license, false);
                StaticHolder129.avrc(_license, EStoreKeysTo.EFileCommonData);
                Holder330.afuj(_license, ServerUrl);
                Holder335.afut(_license, StringTable.Lookup(158652));
                StaticHolder140.avry(_license, true);
                StaticHolder132.avri(_license, QlmEncryptionAlgorigthm.None);
                StaticHolder144.avsg(_license, false);
                StaticHolder142.avsc(_license, true);
                StaticHolder143.avse(_license, 720);
                string fingerprint = string.Empty;

                // The computer key is the preferred key source, and the activation key is used
                // when the computer key passes StringChecks.aelr.
                string keySource = computerKey;
                if (StringChecks.aelr(keySource))
                {
                    keySource = activationKey;
                }

                hardwareFingerprint = StaticHolder236.avzi(_license, keySource, computerID, true, true);

                startupFlags = (int)StaticHolder170.avug(_license);
                StaticHolder250.awak(licenseInfo, startupFlags);
                StaticHolder251.awam(licenseInfo, StaticHolder167.avua(_license));
                StaticHolder252.awao(licenseInfo, StaticHolder166.avty(_license));
                StaticHolder247.awae(licenseInfo, hardwareFingerprint);
                // forceOnline records whether StaticHolder210.avxi accepts startupFlags with 512.
                forceOnline = StaticHolder210.avxi(this, startupFlags, 512);

                // Branch order matters: if any of 8, 16, 256 or 128 is accepted, result is false
                // and no check runs, even when 4, 32 or 512 would also match.
                if (StaticHolder210.avxi(this, startupFlags, 8) || StaticHolder210.avxi(this, startupFlags, 16) || StaticHolder210.avxi(this, startupFlags, 256) || StaticHolder210.avxi(this, startupFlags, 128))
                {
                    result = false;
                }
                else if (StaticHolder210.avxi(this, startupFlags, 4))
                {
                    // Together with 64, result depends on whether the Holder548.agld value of the
                    // elapsed time is under 24. checkOnline is set here, so the online check
                    // reassigns result afterwards.
                    if (StaticHolder210.avxi(this, startupFlags, 64))
                    {
                        TimeSpan sinceLastCall = DateDifferenceCalculator.aedp(Holder094.afcf(), StaticHolder167.avua(_license));
                        result = Holder548.agld(ref sinceLastCall) < 24d;
                        checkOnline = true;
                    }
                    else if (forceOnline)
                    {
                        checkOnline = true;
                    }
                    else
                    {
                        checkOffline = true;
                    }
                }
                else if (StaticHolder210.avxi(this, startupFlags, 32))
                {
                    // Both checks run with result already false. A passing offline check never
                    // sets result back to true, so only the online check can make this case
                    // succeed.
                    result = false;
                    checkOffline = true;
                    checkOnline = true;
                }
                else if (forceOnline)
                {
                    // forceOnline without 4 makes the online check the only way for result to
                    // become true.
                    result = false;
                    checkOnline = true;
                }
                else if (StaticHolder210.avxi(this, startupFlags, 2))
                {
                    // With only 2 accepted, the offline check runs and result stays true unless
                    // that check fails.
                    checkOffline = true;
                }

                if (checkOffline)
                {
                    // The offline check fills a separate offlineInfo. licenseInfo receives only
                    // the error code and message, and only on failure. LastServerError and
                    // LastServerMessage are instance fields passed by ref, so they keep this
                    // call's values afterwards.
                    ILicenseInfo offlineInfo = Holder369.afxj();
                    if (!StaticHolder192.avvy(_license, string.Empty, activationKey, computerKey, computerID, MachineNameProvider.anbz(), false, ref offlineInfo, ref LastServerError, ref LastServerMessage))
                    {
                        // A License_ComputerKeyMismatch failure still leads to an online check,
                        // which may then set result to true.
                        if (LastServerError == EServerErrorCode.License_ComputerKeyMismatch)
                        {
                            checkOnline = true;
                        }

                        StaticHolder253.awaq(licenseInfo, LastServerError);
                        StaticHolder247.awae(licenseInfo, LastServerMessage);
                        result = false;
                    }

                    if (LastServerError == EServerErrorCode.NoError)
                    {
                        // Even after an offline success, an online check is added if
                        // Holder531.agjv returns true for the StaticHolder193.avwa value and
                        // DateTime.MinValue, if the StaticHolder194.avwc value fails
                        // StringChecks.aelr, or if StaticHolder195.avwe is not -1.
                        checkOnline |= Holder531.agjv(StaticHolder193.avwa(offlineInfo), DateTime.MinValue) || !StringChecks.aelr(StaticHolder194.avwc(offlineInfo)) || StaticHolder195.avwe(offlineInfo) != -1;
                    }
                }

                if (checkOnline)
                {
                    // fingerprint is filled here, and the Holder370.afxl result then replaces
                    // result and refills licenseInfo.
                    StaticHolder202.avws(_license, string.Empty, activationKey, computerID, ref fingerprint);
                    result = Holder370.afxl(_license, fingerprint, ref licenseInfo, ref LastServerMessage);
                    if (StaticHolder204.avww(licenseInfo) == EServerErrorCode.License_Expired)
                    {
                        // For an expired license, result is recomputed from the time between
                        // Holder094.afcf and the StaticHolder254.awas value. A Holder548.agld
                        // value of 10 gives true, while 30 gives false.
                        TimeSpan sinceExpiry = DateDifferenceCalculator.aedp(Holder094.afcf(), StaticHolder254.awas(licenseInfo));
                        result = Holder548.agld(ref sinceExpiry) < 24d;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and gives false, and _license may be left partly
                // configured.
                StaticHolder118.avqg(1, 90, StringTable.Lookup(158280), MessageFormatter2.aepn(StringTable.Lookup(159526), Holder108.afdh(ex)));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Clears errorMsg and ComputerKey2 and returns true only when Holder370.afxl does.
        /// Exceptions are swallowed, giving false, and licenseInfo stays null if one occurs before
        /// it is created.
        /// </summary>
        public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
        {
            bool result = false;
            errorMsg = string.Empty;
            ComputerKey2 = string.Empty;
            licenseInfo = null;
            try
            {
                QlmLicense qlmLicense = StaticHolder121.avqm(false);
                StaticHolder235.avzg(this, qlmLicense);
                StaticHolder122.avqo(qlmLicense, ELicenseEngineLibrary.DotNet);
                LicenseOwnerSetter.agyl(qlmLicense, ProductId);
                // Product 11 with QLM_TORBEREL_MAJOR_VERSION and minor version 0, while
                // ReleasePortalCAL uses 12 with its own strings.
                StaticHolder124.avqs(qlmLicense, 11, StringTable.Lookup(156338), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Lookup(157024));
                StaticHolder125.avqu(qlmLicense, StringTable.Lookup(156961));
                StaticHolder123.avqq(qlmLicense, false);
                StaticHolder129.avrc(qlmLicense, EStoreKeysTo.EFileCommonData);
                Holder330.afuj(qlmLicense, ServerUrl);
                Holder335.afut(qlmLicense, StringTable.Lookup(156976));
                StaticHolder140.avry(qlmLicense, true);
                StaticHolder132.avri(qlmLicense, QlmEncryptionAlgorigthm.None);
                StaticHolder144.avsg(qlmLicense, false);
                StaticHolder116.avqc(qlmLicense, StaticHolder150.avss(this));

                string fingerprint = string.Empty;
                StaticHolder159.avtk(qlmLicense, string.Empty, portalLicenseKey, computerID, ref fingerprint);
                licenseInfo = Holder369.afxj();

                if (Holder370.afxl(qlmLicense, fingerprint, ref licenseInfo, ref errorMsg))
                {
                    result = true;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Follows the same sequence as ReleasePortalLicense but for product 12, with portalCAL as
        /// the key passed to StaticHolder159.avtk.
        /// </summary>
        public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
        {
            bool result = false;
            errorMsg = string.Empty;
            ComputerKey2 = string.Empty;
            licenseInfo = null;
            try
            {
                QlmLicense qlmLicense = StaticHolder121.avqm(false);
                StaticHolder235.avzg(this, qlmLicense);
                StaticHolder122.avqo(qlmLicense, ELicenseEngineLibrary.DotNet);
                LicenseOwnerSetter.agyl(qlmLicense, ProductId);
                StaticHolder124.avqs(qlmLicense, 12, StringTable.Lookup(156891), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Lookup(157535));
                StaticHolder125.avqu(qlmLicense, StringTable.Lookup(157644));
                StaticHolder123.avqq(qlmLicense, false);
                StaticHolder129.avrc(qlmLicense, EStoreKeysTo.EFileCommonData);
                Holder330.afuj(qlmLicense, ServerUrl);
                Holder335.afut(qlmLicense, StringTable.Lookup(156734));
                StaticHolder140.avry(qlmLicense, true);
                StaticHolder132.avri(qlmLicense, QlmEncryptionAlgorigthm.None);
                StaticHolder144.avsg(qlmLicense, false);
                StaticHolder116.avqc(qlmLicense, StaticHolder150.avss(this));

                string fingerprint = string.Empty;
                StaticHolder159.avtk(qlmLicense, string.Empty, portalCAL, computerID, ref fingerprint);
                licenseInfo = Holder369.afxj();

                if (Holder370.afxl(qlmLicense, fingerprint, ref licenseInfo, ref errorMsg))
                {
                    result = true;
                }
            }
            catch
            {
            }

            return result;
        }

        public static void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)
        {
            activationKey = string.Empty;
            // computerKey defaults to the StaticHolder255.awau value of the whole input, and the
            // else branch copies that same value into activationKey.
            computerKey = StaticHolder255.awau(portalLicenseKey);
            char[] separators = new char[] { '|' };
            bool hasSeparator = Holder581.StringEquals(portalLicenseKey, StringTable.Lookup(157316));

            // The input is split on '|' only when Holder581.StringEquals returns true.
            if (hasSeparator)
            {
                string[] parts = portalLicenseKey.Split(separators);
                // For "A|B", activationKey comes from "A" and computerKey from "B". For "A||C",
                // the third part replaces the second when the second's StaticHolder255.awau value
                // passes StringChecks.aelr.
                if (parts != null && parts.Length > 1)
                {
                    activationKey = StaticHolder255.awau(parts[0]);
                    computerKey = StaticHolder255.awau(parts[1]);
                    if (parts.Length > 2 && StringChecks.aelr(computerKey))
                    {
                        computerKey = StaticHolder255.awau(parts[2]);
                    }
                }
            }
            else
            {
                activationKey = computerKey;
            }
        }

        public static List<ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(string portalLicenseKeys)
        {
            List<ILicenseInfo> licenseList = new List<ILicenseInfo>();
            char[] separators = new char[] { ',', ';' };
            // Splits on commas and semicolons and drops empty entries, so "K1;K2,,K3" yields three
            // entries. A null argument throws at Split.
            string[] licenseKeys = portalLicenseKeys.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            string activationKey = null;
            string computerKey = null;

            for (int i = 0; i < licenseKeys.Length; i++)
            {
                string licenseKey = licenseKeys[i];
                // activationKey and computerKey are reused across iterations without reset, so any
                // value StaticHolder257.away leaves unchanged carries over from the previous
                // entry.
                StaticHolder257.away(licenseKey, ref activationKey, ref computerKey);
                ILicenseInfo licenseInfo = Holder369.afxj();
                StaticHolder248.awag(licenseInfo, activationKey);
                StaticHolder249.awai(licenseInfo, computerKey);
                licenseList.Add(licenseInfo);
            }

            return licenseList;
        }

        public static string ConvertPortalUserLicensesFromListToCsv(List<ILicenseInfo> licenseInfoList, bool skipInvalidLicenses)
        {
            string text = string.Empty;
            foreach (ILicenseInfo current in licenseInfoList)
            {
                // With skipInvalidLicenses set, entries whose StaticHolder201.avwq value is
                // ReturnStatus.Error are left out.
                bool skip = skipInvalidLicenses && StaticHolder201.avwq(current) == ReturnStatus.Error;
                if (!skip)
                {
                    // Each kept entry is formatted from its LicenseIdReader.auai and
                    // StaticHolder203.avwu values and appended through Holder242.afnp. An empty
                    // list returns string.Empty.
                    text = Holder242.afnp(text, ErrorFormatter.aent(StringTable.Lookup(154083), LicenseIdReader.auai(current), StaticHolder203.avwu(current)));
                }
            }

            return text;
        }
    }
}

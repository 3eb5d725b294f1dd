/*
 * Implements license release, key validation, edition checks and feature-bit queries on the shared
 * LicenseCheck state (License, ActivationKey2, ComputerKey2 and the licenseKey field). The
 * one-argument ValidateLicense picks a key, stores it in licenseKey (later read through
 * CurrentLicenseKey), rejects a product mismatch, then hands off to StaticHolder225.ValidateKey.
 * The three-argument overload turns the status of License into a pass, fail or needs-activation
 * result. Edition checks return true only after StaticHolder222.CheckLicense succeeds.
 */
using QlmLicenseLib;
using System;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        public bool ReleaseLicense(string url, out string errorMsg)
        {
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                var license = string.Empty;

                // The return value is discarded, but this call can put text into errorMsg, which
                // the empty-key branch below keeps.
                StaticHolder221.GetServerProductId(this, ref errorMsg);

                if (!StringChecks.IsEmpty(ActivationKey2))
                {
                    //Obtain the license
                    StaticHolder159.GetLicense(License, url, ActivationKey2, ComputerIdProvider3.GetComputerId(), ref license);

                    //Validate the license
                    ILicenseInfo licInfo = Holder369.CreateLicenseInfo();
                    bool valid = Holder370.VerifyLicense(License, license, ref licInfo, ref errorMsg);

                    if (valid)
                    {
                        // Because result is set before the analytics steps, an exception thrown by
                        // them still returns true, with errorMsg set by the catch block.
                        result = true;
                    }

                    string analyticsError = string.Empty;

                    QlmAnalytics analytics = StaticHolder161.CreateAnalytics(License);

                    LicenseKey = StaticHolder162.GetServerProductId(this, analytics, ref analyticsError);

                    bool success = StaticHolder163.PublishAnalytics(analytics, LicenseKey, ref analyticsError);

                    // A failed publish only appends its error to errorMsg; it does not change
                    // result.
                    if (success == false)
                    {
                        errorMsg = Holder242.Append(errorMsg, analyticsError);
                    }
                }
                else
                {
                    // A message already left by StaticHolder221 takes priority over the default
                    // text.
                    if (StringChecks.IsEmpty(errorMsg))
                        errorMsg = StringTable.Lookup(109802);
                }
            }
            catch (Exception e)
            {
                errorMsg = Holder108.GetMessage(e);
            }
            return result;
        }

        public bool IsEnterpriseEdition()
        {
            bool result = false;
            // The error text is discarded, so callers see only false when the check fails.
            var errorMsg = string.Empty;

            if (StaticHolder222.CheckLicense(this, ref errorMsg))
            {
                result = StaticHolder223.IsEnterprise(this);
            }

            return result;
        }

        public bool IsDocsEdition()
        {
            bool result = false;
            var errorMsg = string.Empty;

            if (StaticHolder222.CheckLicense(this, ref errorMsg))
            {
                result = StaticHolder224.IsDocs(this);
            }

            return result;
        }

        public bool ValidateLicense(ref string errorMsg)
        {
            bool result = false;

            // Key choice: ComputerKey2 when it is set; otherwise StaticHolder221's value, then
            // ActivationKey2. The chosen key is kept in the licenseKey field.
            if (StringChecks.IsEmpty(ComputerKey2))
            {
                licenseKey = StaticHolder221.GetServerProductId(this, ref errorMsg);
                if (StringChecks.IsEmpty(licenseKey))
                {
                    licenseKey = ActivationKey2;
                    if (StringChecks.IsEmpty(licenseKey))
                    {
                        licenseKey = ComputerKey2;
                    }

                    // With no key found, the method logs and returns false without touching
                    // errorMsg.
                    if (StringChecks.IsEmpty(licenseKey))
                    {
                        StaticHolder118.Log(1, 55, StringTable.Lookup(107314), StringTable.Lookup(107273));
                        result = false;
                        return result;
                    }
                }
            }
            else
            {
                licenseKey = ComputerKey2;
            }

            if (StaticHolder212.IsWrongProduct(this, licenseKey, string.Empty))
            {
                errorMsg = MessageFormatter2.Format(StringTable.Lookup(107514), licenseKey);
                StaticHolder118.Log(1, 60, StringTable.Lookup(107314), errorMsg);
                result = false;
                return result;
            }

            var message = MessageFormatter2.Format(StringTable.Lookup(107631), licenseKey);
            StaticHolder118.Log(4, 65, StringTable.Lookup(107314), message);

            bool needsActivation = false;
            // The needsActivation flag this returns is not passed on to the caller of this
            // overload.
            result = StaticHolder225.ValidateKey(this, licenseKey, ref needsActivation, ref errorMsg);
            if (!result)
            {
                StaticHolder118.Log(1, 70, StringTable.Lookup(107314), errorMsg);
            }
            else
            {
                message = MessageFormatter2.Format(StringTable.Lookup(107598), licenseKey);
                StaticHolder118.Log(4, 75, StringTable.Lookup(107314), message);
            }

            return result;
        }

        /// <summary>
        /// The licenseKey parameter hides the field of the same name, so this overload leaves
        /// CurrentLicenseKey unchanged.
        /// </summary>
        public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg)
        {
            bool result = false;
            needsActivation = false;

            errorMsg = StaticHolder206.ValidateOnComputer(License, licenseKey, ComputerIdProvider3.GetComputerId());

            var status = (int)StaticHolder170.GetStatus(License);

            // The checks run in order, so a failing bit wins over every other bit. For example,
            // status 10 (8|2) gives false. Status 6 (4|2) gives true, and status 68 (64|4) gives
            // false.
            if (StaticHolder210.IsStatusFlagSet(this, status, 8) || StaticHolder210.IsStatusFlagSet(this, status, 16) || StaticHolder210.IsStatusFlagSet(this, status, 32) || StaticHolder210.IsStatusFlagSet(this, status, 256) || StaticHolder210.IsStatusFlagSet(this, status, 128))
            {
                result = false;
            }
            else if (StaticHolder210.IsStatusFlagSet(this, status, 4))
            {
                result = !StaticHolder210.IsStatusFlagSet(this, status, 64);
            }
            else if (StaticHolder210.IsStatusFlagSet(this, status, 512))
            {
                result = false;
                needsActivation = true;
            }
            else if (StaticHolder210.IsStatusFlagSet(this, status, 2))
            {
                result = true;
            }
            // A status with none of the tested bits falls through and returns false.
            return result;
        }

        /// <summary>
        /// These four helpers test single bits 1, 2, 4 and 8 of feature group 0 on License.
        /// </summary>
        internal bool HasLicenseFlag1()
        {
            return StaticHolder226.IsFeatureEnabled(License, 0, 1);
        }

        internal bool HasLicenseFlag2()
        {
            return StaticHolder226.IsFeatureEnabled(License, 0, 2);
        }

        internal bool HasLicenseFlag4()
        {
            return StaticHolder226.IsFeatureEnabled(License, 0, 4);
        }

        internal bool HasLicenseFlag8()
        {
            return StaticHolder226.IsFeatureEnabled(License, 0, 8);
        }

        public int GetMaxProducts()
        {
            int result = -1;

            // The first bit set in group 1 decides the result. For example, with bits 2 and 8 both
            // enabled the result is 2. With no bit among 1 to 16 set, it stays -1.
            if (StaticHolder226.IsFeatureEnabled(License, 1, 1))
                result = 1;
            else if (StaticHolder226.IsFeatureEnabled(License, 1, 2))
                result = 2;
            else if (StaticHolder226.IsFeatureEnabled(License, 1, 4))
                result = 3;
            else if (StaticHolder226.IsFeatureEnabled(License, 1, 8))
                result = 4;
            else if (StaticHolder226.IsFeatureEnabled(License, 1, 16))
                result = 5;

            return result;
        }

        /// <summary>
        /// This holds the key most recently chosen by the one-argument ValidateLicense. It can be
        /// empty if that overload has not yet chosen a key.
        /// </summary>
        internal string CurrentLicenseKey
        {
            get { return licenseKey; }
        }

        /// <summary>
        /// This property has no storage of its own; reads and writes pass straight through to
        /// IsLocalOverride.
        /// </summary>
        public bool WrongProductVersion
        {
            get { return IsLocalOverride; }
            set { IsLocalOverride = value; }
        }
    }
}

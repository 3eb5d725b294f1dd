/*
 * Holds the engine settings of the license class: a private helper that transforms a string when
 * multibyte mode is on, and public properties for the engine library, product name, SDK license,
 * computer identifier and offline-period limits. Most properties read and write their backing
 * field directly. The SDK license setter and the multibyte helper pass values through helper calls
 * first, and the engine library setter ignores its input.
 */
using System;
using MelleVio;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using Microsoft.Win32;
using QlmLicenseLib;
using QuickWMI;
using System.Text;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// When enableMultibyte is false, the input is returned unchanged. Otherwise Encoder.lwk
        /// transforms it with the value from DefaultPathProvider.mmk. If the result's length equals
        /// what StringLengthHelper.kwz reports for the input, the input is returned as is; if not,
        /// the result is returned through Base64Encoder.lvi.
        /// </summary>
        private string DecodeMultibyte(string a)
        {
            var b = enableMultibyte;
            string c;

            if (!b)
                c = a;
            else
            {
                var d = global::Encoder.lwk(DefaultPathProvider.mmk(), a);

                if (d.Length == StringLengthHelper.kwz(a))
                    return a;

                return Base64Encoder.lvi(d);
            }

            return c;
        }

        public ELicenseEngineLibrary LicenseEngineLibrary
        {
            get
            {
                var c = licenseEngineLibrary;
                return c;
            }

            // The assigned value is discarded, so the property always ends up as
            // ELicenseEngineLibrary.DotNet.
            set { licenseEngineLibrary = ELicenseEngineLibrary.DotNet; }
        }

        public string ProductName
        {
            get { var a = productName; return a; }
            set { productName = value; }
        }

        /// <summary>
        /// This property is write-only. If VersionStringChecker.lny accepts the value, it is stored
        /// unchanged; otherwise the string looked up as resource 125554 is removed from it before
        /// it is stored.
        /// </summary>
        public string SdkLicense
        {
            set
            {
                var a = !VersionStringChecker.lny(value);

                if (!a)
                    sdkLicense = value;
                else
                    sdkLicense = StringReplacer.lzs(value, StringResourceLookup.kol(125554), "");
            }
        }

        public string ComputerIdentifier
        {
            get { return computerID; }
            set { computerID = value; }
        }

        /// <summary>
        /// Returns false when FlagChecker.uhq finds flag 8 in gah.yhk(netLicenseMgr), and true
        /// otherwise.
        /// </summary>
        private bool IsNetLicenseActive
        {
            get
            {
                var eq = FlagChecker.uhq(gah.yhk(netLicenseMgr), 8);

                if (eq)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// There is no range check, so any int, including zero or a negative number, is stored as
        /// given.
        /// </summary>
        public int MaxDaysOffline
        {
            get { var a = maxDaysOffline; return a; }
            set { maxDaysOffline = value; }
        }

        public int MaxDaysOfflineDuringTrial
        {
            get { var a = maxDaysOfflineDuringTrial; return a; }
            set { maxDaysOfflineDuringTrial = value; }
        }

        public bool MaxDaysOfflineTimerEnabled
        {
            get { var a = maxDaysOfflineTimerEnabled; return a; }
            set { maxDaysOfflineTimerEnabled = value; }
        }

        public EOfflinePeriodExceededAction OfflinePeriodExceededAction
        {
            get { var a = offlinePeriodExceededAction; return a; }
            set { offlinePeriodExceededAction = value; }
        }
    }
}

/*
 * Exposes a license's feature, product, version, date and log-file data through thin members that
 * forward to static helpers, most of which get the instance's netLicenseMgr field. Several members
 * first call Holder245.rrj(this). When that returns false, GetFeaturesAsString returns an empty
 * string, the ExpiryDateRoundHoursUp getter returns true and its setter does nothing.
 */
using System;
using System.Security.Permissions;
using Microsoft.Win32;

#pragma warning disable 1591

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        [System.Security.SecuritySafeCritical]
        public int[] GetFeatures() {
            return Holder279.rtz(netLicenseMgr);
        }

        [System.Security.SecuritySafeCritical]
        public int GetFeatures(int featureSet) {
            // The array is fetched again on every call, and featureSet is used directly as an
            // index, so a value below zero or past the array's end throws
            // IndexOutOfRangeException.
            int[] featureSetData = Holder279.rtz(netLicenseMgr);
            return featureSetData[featureSet];
        }

        [System.Security.SecuritySafeCritical]
        public string GetFeaturesAsString() {
            if (Holder245.rrj(this)) {
                string result = string.Empty;
                int featureSetCount;
                // Feature sets 0 through 3 are scanned, and a set adds text only when its count
                // from FeatureReader.lfj is above zero.
                featureSetCount = 4;
                for (int i = 0; i < featureSetCount; i++) {
                    int featureCount = FeatureReader.lfj(netLicenseMgr, i);
                    if (featureCount > 0) {
                        // For example, set 2 with a count of 5 gets a part built by Holder280.rub
                        // from both values, and StringJoiner.jtx adds that part to the text
                        // gathered so far.
                        result = StringJoiner.jtx(result, Holder280.rub(ErrorCodeProvider.lbe(ref i), ErrorCodeProvider.lbe(ref featureCount)));
                    }
                }
                return result;
            } else {
                return string.Empty;
            }
        }

        public int ProductID {
            [System.Security.SecuritySafeCritical]
            get {
                return Holder281.rud( netLicenseMgr);
            }
        }

        public int MajorVersion {
            [System.Security.SecuritySafeCritical]
            get {
                return Holder282.ruf( netLicenseMgr);
            }
        }

        public int MinorVersion {
            [System.Security.SecuritySafeCritical]
            get {
                return Holder283.ruh( netLicenseMgr);
            }
        }

        [System.Security.SecuritySafeCritical]
        public bool IsFeatureEnabled(int featureID) {
            // Same call as IsFeatureEnabledEx with the feature set fixed at 0.
            return Holder284.ruj(netLicenseMgr, 0, featureID);
        }

        [System.Security.SecuritySafeCritical]
        public bool IsFeatureEnabledEx(int featureSet, int featureID) {
            return Holder284.ruj(netLicenseMgr, featureSet, featureID);
        }

        public int DaysLeft {
            [System.Security.SecuritySafeCritical]
            get {
                return Holder285.rul(netLicenseMgr);
            }
        }

        public bool ExpiryDateRoundHoursUp {
            [System.Security.SecuritySafeCritical]
            get {
                    // Any exception while reading gives true, the same value returned when
                    // Holder245.rrj fails.
                    try {
                    if (Holder245.rrj(this)) {
                        return Holder286.run(netLicenseMgr);
                    } else {
                        return true;
                    }
                } catch {
                    return true;
                }
            }
            set {
                if (Holder245.rrj(this)) {
                    Holder287.rup(netLicenseMgr, value);
                }
            }
        }

        public DateTime ExpiryDate {
            [System.Security.SecuritySafeCritical]
            get { return Holder288.rur(netLicenseMgr); }
        }

        public DateTime InstallationDate {
            [System.Security.SecuritySafeCritical]
            get { return Holder289.rut(netLicenseMgr); }
        }

        public string LogFile {
            [System.Security.SecuritySafeCritical]
            set {
                // The helper gets the normalized path, while the steps below work from value as it
                // was passed in.
                Holder290.ruv(netLicenseMgr, PathNormalizer.kzw(value));
                // The extra message is built and handed to Holder292.ruz only when the check on
                // Holder291.rux() passes.
                if (StringChecks.kqi(Holder291.rux())) {
                    string encodedValue = Base64Reader.lag(value);
                    string combinedValue = ValueCombiner.lkn(PathBuilder2.kzk(value), ByteReader.lae(value));
                    Holder292.ruz(ExceptionMessageBuilder.jwl(combinedValue, ResourceStringLookup.jkz(55869), encodedValue));
                }
            }
        }

        public static string QlmLogFile {
            get {
                try {
                    return qlmLogFile;
                } catch {
                    return string.Empty;
                }
            }
            set {
                // The static field is assigned before Holder238.rqv gets the same value, so the
                // getter returns the new path from then on.
                qlmLogFile = value;
                Holder238.rqv(value);
            }
        }

        public void SetVersion(string version) {
            Holder210.roq(this,version);
        }

    } 
} 

/*
 * Exposes license-manager settings and web-service credentials, and converts feature sets between
 * an array of four integer slots and text made of "set:value" pairs separated by commas or
 * semicolons. The evaluation and date-tampering properties pass straight through to netLicenseMgr,
 * and credentials go through wsUtils when that object exists. ConvertFeaturesToString writes each
 * non-zero slot as "index:value;", and ConvertFeaturesToArray reads that form back by ORing each
 * value into its slot. License-key formatting is handed to the IsKeyGenerator singleton.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net.Mail;
using System.Security;
using System.Security.Cryptography;
using System.Net.Http;
using System.Management;
using System.IO.Compression;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense,IDisposable
    {
        public bool EvaluationPerUser
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.EvaluationPerUser;
            }
            [SecuritySafeCritical]
            set
            {
                netLicenseMgr.EvaluationPerUser = value;
            }
        }

        public int DateTamperingGracePeriod
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.DateTamperingGracePeriod;
            }
            [SecuritySafeCritical]
            set
            {
                netLicenseMgr.DateTamperingGracePeriod = value;
            }
        }

        public WebServiceCredentials WSCredentials
        {
            get
            {
                // Returns null when wsUtils is absent, and the setter below drops the value in
                // that case instead of storing it.
                return (wsUtils != null) ? wsUtils.Credentials : null;
            }
            set
            {
                if (wsUtils != null) wsUtils.Credentials = value;
            }
        }

        /// <summary>
        /// Compare two feature sets
        /// </summary>
        /// <param name="features1">Feature Array</param>
        /// <param name="features2">Feature Array</param>
        /// <returns>true if the two feature sets are the same</returns>
        public bool CompareFeatures(int[] features1,int[] features2)
        {
            bool rez = true;

            // Exactly one null array makes the sets unequal.
            if (features1 == null && features2 != null ||
                features1 != null && features2 == null)
            {
                rez = false;
            }
            else if (!(features1.Length == features2.Length))
            {
                rez = false;
            }
            else
            {
                // The comparison is by position, so {1,2} and {2,1} are not equal. It stops at the
                // first differing slot.
                for (int i = 0; i < features1.Length; i++)
                {
                    bool bRez = (features1[i] == features2[i]);

                    if (!bRez)
                    {
                        rez = false;
                        break;
                    }
                }
            }

            return rez;
        }

        /// <summary>
        /// Converts the features from an array to a string format
        /// </summary>
        /// <param name="features">Array of features</param>
        /// <returns>String with features</returns>
        public string ConvertFeaturesToString(int[] features)
        {
            string rez = String.Empty;

            if (features == null) return String.Empty;

            try
            {
                // Only the first four slots are read. If the array is shorter, the index error is
                // swallowed by the empty catch, and the pairs built so far are returned.
                for (int j = 0; j < 4; j++)
                {
                    int value = 0;

                    // A FEATURES mask is added only when all of its bits are set in the slot, so
                    // bits not covered by any mask are dropped. For example, if masks 1 and 4 are
                    // both present in a slot holding 5, the value is 5.
                    for (int i = 0; i < 8; i++)
                    {
                        if ((features[j] & FEATURES[i]) == FEATURES[i])
                        {
                            value += FEATURES[i];
                        }
                    }

                    // Slots with no matching masks are left out of the text. For example,
                    // {3,0,8,0} gives "0:3;2:8;" when those bits are covered by FEATURES.
                    if(value>0)
                        rez = rez + (j + ":" + value + ";");
                }
            }
            catch { }

            return rez;
        }

        /// <summary>
        /// Converts a string format of the features into an array
        /// </summary>
        /// <param name="featureString">String with features</param>
        /// <param name="featureSet">Feature set ID</param>
        /// <param name="featureID">Feature ID</param>
        public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
        {
            // Both outputs stay -1 when no entry parses, which is the case where false is
            // returned.
            featureSet = -1;
            featureID = -1;

            char[] delimiter = new char[] { ',', ';' };
            char[] delimiter2 = new char[] { ':' };

            if (!String.IsNullOrEmpty(featureString))
            {
                string[] rezStr = featureString.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

                // Returns the first entry that parses completely and skips malformed ones. For
                // example, "x;1:4;2:8" yields set 1 and ID 4, and "2:8" is never read.
                foreach (var rez in rezStr)
                {
                    try
                    {
                        string[] rez2Str = rez.Split(delimiter2, StringSplitOptions.RemoveEmptyEntries);
                        featureSet = Int32.Parse(rez2Str[0]);
                        featureID = Int32.Parse(rez2Str[1]);
                        return true;
                    }
                    catch { }

                }
            }

            return false;

        }

        /// <summary>
        /// Converts features from a list to an array
        /// </summary>
        /// <param name="featureList">String list</param>
        /// <returns>Array of features</returns>
        public int[] ConvertFeaturesToArray(string featureList)
        {
            // Always returns four slots, all zero for null or empty input.
            int[] rez = new int[4];

            char[] delimiter = new char[] { ',', ';' };
            char[] delimiter2 = new char[] { ':' };

            if (!String.IsNullOrEmpty(featureList))
            {
                string[] rezStr = featureList.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

                foreach (var rez1 in rezStr)
                {
                    try
                    {
                        string[] rez2Str = rez1.Split(delimiter2, StringSplitOptions.RemoveEmptyEntries);
                        int arrayPos = Int32.Parse(rez2Str[0]);
                        int arrayOffset = Int32.Parse(rez2Str[1]);
                        // ORing merges repeated positions, so "0:1;0:4" gives slot 0 the value 5.
                        // Entries that are non-numeric, lack a colon, or name a position outside 0
                        // to 3 throw and are skipped by the catch.
                        rez[arrayPos] |= arrayOffset;
                    }
                    catch { }

                }
            }           

            return rez;
        }

        /// <summary>
        /// Formats a license key to make it readeable
        /// </summary>
        /// <param name="licenseKey">License Key</param>
        /// <param name="groupSize">Suggested group size</param>
        /// <param name="maxGroupSize">Max group size</param>
        /// <returns></returns>
        public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)
        {
            // Static form, usable without a QlmLicense instance.
            return IsKeyGenerator.Instance.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }

        /// <summary>
        /// Formats a license key to make it readeable
        /// </summary>
        /// <param name="licenseKey">License Key</param>
        /// <param name="groupSize">Suggested group size</param>
        /// <param name="maxGroupSize">Max group size</param>
        /// <returns></returns>
        public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
        {
            // Instance form that makes the same call as the static FormatLicenseKey.
            return IsKeyGenerator.Instance.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }
    }
}

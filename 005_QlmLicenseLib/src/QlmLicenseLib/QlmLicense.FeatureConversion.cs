/*
 * Exposes license-manager settings and converts feature flags between a four-slot int array and
 * strings of "index:mask" pairs separated by commas or semicolons. The settings getters and
 * setters pass through to netLicenseMgr and wsUtils, and the grace-period setting also requires
 * LicenseBindingChecker.Check to pass. ConvertFeaturesToString and ConvertFeaturesToArray are near
 * inverses, and the parsers skip malformed entries instead of throwing. Key formatting delegates
 * to LicenseKeyFormatter.
 */
using Google.Apis.Util;
using HtmlAgilityPack;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;
using Microsoft.AspNetCore.Http;
using MimeKit;
using Newtonsoft.Json;
using QlmAspService;
using QlmFingerPrint;
using QlmHelper;
using QlmLicenseDLL;
using QlmLicenseDLL.Models;
using QlmLicenseDLL.Reports;
using System;
using System.Management;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Principal;
using System.Text.Json;
using System.Web;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public bool EvaluationPerUser
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.EvaluationPerUser; }
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.EvaluationPerUser = value; }
        }

        public int DateTamperingGracePeriod 
        { 
            [System.Security.SecuritySafeCritical]
            get
            {
                // When the binding check fails, the getter reports 1 instead of the manager's
                // value.
                if (LicenseBindingChecker.Check(this))
                    return netLicenseMgr.DateTamperingGracePeriod;
                return 1;
            } 
            [System.Security.SecuritySafeCritical]
            set
            {
                // When the binding check fails, the assigned value is silently dropped.
                if (LicenseBindingChecker.Check(this))
                    netLicenseMgr.DateTamperingGracePeriod = value;
            } 
        }

        public WebServiceCredentials WSCredentials
        {
            // Yields null when wsUtils is absent, and the setter then discards the assignment.
            get { return wsUtils==null? null : wsUtils.Credentials; }
            set { if(wsUtils!=null) wsUtils.Credentials = value; }
        }

        /// <summary>
        /// Two nulls count as equal and a single null as unequal; otherwise the comparison is
        /// positional, so {1,2} and {2,1} differ.
        /// </summary>
        public bool CompareFeatures(int[] features1, int[] features2)
        {
            if (features1 == null && features2 == null)
                return true;
            if (features1 == null && features2 != null)
                return false;
            if (features1 != null && features2 == null)
                return false;
            if (features1.Length != features2.Length)
                return false;

            bool isSame = true;
            int index = 0;
            while (index < features1.Length)
            {
                isSame = features1[index] == features2[index];
                if (!isSame)
                    return false;
                index++;
            }
            return true;
        }

        public string ConvertFeaturesToString(int[] features)
        {
            string result = string.Empty;

            if (features == null)
                return string.Empty;
            else
                try
                {
                    // Only slots 0 to 3 are read and extra elements are ignored. A shorter array
                    // throws at the missing slot, the empty catch absorbs it, and the entries
                    // built so far are returned.
                    for (int i = 0; i < 4; i++)
                    {
                        int sum = 0;
                        for (int b = 0; b < 8; b++)
                        {
                            // A FEATURES value counts only when all of its bits are set in the
                            // slot, so bits not covered by any of the eight checked values never
                            // reach sum.
                            bool match = (features[i] & FEATURES[b]) == FEATURES[b];
                            if (match)
                                sum += FEATURES[b];
                        }
                        // Slots with no matching value are omitted, so an all-zero array gives an
                        // empty string.
                        if (sum > 0)
                        {
                            // Each entry keeps a trailing comma, e.g. slot 2 with sum 8 appends
                            // "2:8,".
                            result += i + ":" + sum + ",";
                        }
                    }
                }
                catch { }

            return result;
        }

        /// <summary>
        /// Both outputs stay -1 whenever false is returned.
        /// </summary>
        public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
        {
            bool result = false;
            featureSet = -1;
            featureID = -1;

            if (!String.IsNullOrEmpty(featureString))
            {
                int[] features = new int[4];
                char[] delimiters = new char[] { ',', ';' };
                char[] delimiterSet = new char[] { ':' };
                string[] fArray = featureString.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < fArray.Length; i++)
                {
                    // An entry with a missing part or non-numeric text throws and is skipped. The
                    // loop stops at the first good pair, so "x,1:4" gives set 1 and ID 4.
                    try
                    {
                        string[] rawFeatures = fArray[i].Split(delimiterSet, StringSplitOptions.RemoveEmptyEntries);
                        featureSet = Convert.ToInt32(rawFeatures[0]);
                        featureID = Convert.ToInt32(rawFeatures[1]);
                        result = true;
                        break;
                    }
                    catch { }
                }
            }

            return result;
        }

        /// <summary>
        /// An empty or null list returns all zeros; for example, "0:3;2:8" gives {3,0,8,0}.
        /// </summary>
        public int[] ConvertFeaturesToArray(string featureList)
        {
            int[] features = new int[4];

            if (!String.IsNullOrEmpty(featureList))
            {
                char[] delimiters = new char[] { ',', ';' };
                char[] delimiterSet = new char[] { ':' };
                string[] fArray = featureList.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < fArray.Length; i++)
                {
                    try
                    {
                        string[] rawFeatures = fArray[i].Split(delimiterSet, StringSplitOptions.RemoveEmptyEntries);

                        int index = Convert.ToInt32(rawFeatures[0]);
                        int featureSet = Convert.ToInt32(rawFeatures[1]);

                        // OR-ing lets repeated indexes accumulate, so "1:1,1:4" leaves slot 1 at
                        // 5. An index outside 0 to 3 throws and only that entry is dropped.
                        features[index] = features[index] | featureSet;
                    }
                    catch { }
                }
            }

            return features;
        }

        public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)
        {
            return LicenseKeyFormatter.Format(licenseKey, groupSize, maxGroupSize);
        }

        /// <summary>
        /// Instance wrapper returning exactly what the static FormatLicenseKey returns.
        /// </summary>
        public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
        {
            string formatted;

            formatted = QlmLicenseLib.QlmLicense.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);

            return formatted;
        }
    }
}

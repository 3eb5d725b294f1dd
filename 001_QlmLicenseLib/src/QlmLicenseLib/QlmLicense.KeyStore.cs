/*
 * Finds where license keys are stored on disk, checks whether the network can be reached with a
 * ping, and records an offline-days allowance. The folder and file name come from configured
 * templates. In each, %ProductName% and %Guid% are replaced without regard to case, then
 * environment variables are expanded. GetSuffixedFilename builds on the filename result.
 * StoreDaysOffline writes the day count and the current or simulated date as two StoreCookie
 * entries under one key.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
    {


        #region Methods


        /// <summary>
        /// Returns true only when the ping gets a Success reply. Any exception is logged and its
        /// message passed out through errorMessage, and the result stays false. A reply that is not
        /// Success leaves errorMessage empty.
        /// </summary>
        private bool IsInternetReachable(out string errorMessage)
        {
            bool valid = false;
            errorMessage = string.Empty;

            try
            {
                using System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
                string address = "www.google.com";
                byte[] buffer = new byte[32];
                System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();
                int timeout = Timeout;
                // A Timeout of -1 falls back to 2000 milliseconds for the ping.
                if (timeout == -1)
                    timeout = 2000;

                System.Net.NetworkInformation.PingReply reply = pingSender.Send(address, timeout, buffer, options);

                if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    valid = true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 95, THIS_MODULE, ex.Message);
            }

            return valid;
        }


        internal string GetStoreKeysFolder()
        {
            string folderPath = StoreKeysCommonDataFolder;
            if (string.IsNullOrEmpty(folderPath))
            {
                // With no template, the bare product name is used as the folder.
                folderPath = ProductName;
            }
            else
            {
                // A null ProductName or GUID becomes an empty string, so the token is removed
                // rather than left in the path.
                folderPath = Regex.Replace(folderPath, ("%ProductName%"), (((ProductName == null) ? ("") : (ProductName))), RegexOptions.IgnoreCase);
                folderPath = Regex.Replace(folderPath, ("%Guid%"), (((GUID == null) ? ("") : (GUID))), RegexOptions.IgnoreCase);
                // Tokens are replaced before expansion, so %ProductName% and %Guid% are never
                // looked up as environment variables.
                folderPath = Environment.ExpandEnvironmentVariables(folderPath);
            }

            return folderPath;
        }

        internal string GetStoreKeysFilename()
        {
            string filename = StoreKeysCommonDataFilename;
            if (string.IsNullOrEmpty(filename))
            {
                filename = "license.txt";
            }
            else
            {
                filename = Regex.Replace(filename, ("%ProductName%"), (((ProductName == null) ? ("") : (ProductName))), RegexOptions.IgnoreCase);
                filename = Regex.Replace(filename, ("%Guid%"), (((GUID == null) ? ("") : (GUID))), RegexOptions.IgnoreCase);
                filename = Environment.ExpandEnvironmentVariables(filename);
            }

            return filename;
        }


        /// <summary>
        /// Puts the prefix before the extension: "license.txt" with prefix "bak" gives
        /// "license.bak.txt", and "license" gives "license.bak".
        /// </summary>
        internal string GetSuffixedFilename(string prefix)
        {
            string filename = GetStoreKeysFilename();
            string extension = System.IO.Path.GetExtension(filename);
            return System.IO.Path.GetFileNameWithoutExtension(filename) + "." + prefix + extension;
        }


        #endregion
        #region Public Methods (1) 

        public void StoreDaysOffline(int daysOffline)
        {
            try
            {
                bool valid;
                bool stored;
                string errorMessage;

                DateTime currentDate;
                // DateTime.MinValue means no simulated date is set, so the real clock is used.
                if (SimulatedDateTime != DateTime.MinValue)
                {
                    currentDate = SimulatedDateTime;
                }
                else
                {
                    currentDate = DateTime.Now;
                }

                LogEvent(4, 560, THIS_MODULE, ("StoreDaysOffline - Storing DaysOffline using current date: " + currentDate.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)));
                // Both values share the key "DO". Index 0 holds the day count and index 1 holds
                // the date it was stored, in the invariant culture.
                StoreCookie(daysOffline.ToString(), "DO", 0, out valid, out stored, out errorMessage);
                StoreCookie(currentDate.ToString(DATE_FORMAT, CultureInfo.InvariantCulture), "DO", 1, out valid, out stored, out errorMessage);

                LogEvent(4, 565, THIS_MODULE, ("StoreDaysOffline - Stored DaysOffline: " + daysOffline + ", currentDate: " + currentDate.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)));

            }
            catch (Exception ex)
            {
                // Failures are only logged, and the caller sees no exception.
                LogEvent(1, 535, THIS_MODULE, ("StoreDaysOffline Error: " + ex.Message));
            }

        }

        #endregion
    }

/*
 * Turns an XML dataset string into a license object built from the first row of its first table.
 * When incValue carries flag 1, the remaining-deactivations count is then taken from the raw
 * response instead. An empty dataset returns null without logging, while a dataset with no tables
 * or no rows logs an event and returns null.
 */
using System;
using System.Data;
using System.Net;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    using QlmAspService;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {


        private ILicenseInfo ConvertDataSetToLicenseInfo(string activationKey, string response, string dataSet, ExtendedLicenseInformation incValue)
        {
            ILicenseInfo results = null;
            if (string.IsNullOrEmpty(dataSet))
            {
                return null;
            }

            try
            {
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if ((ds != null) &&
                    (ds.Tables.Count > 0))
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataRow row = ds.Tables[0].Rows[0];
                        results = new LicenseInfo();
                        results.Initialize(row);

                        // Only when HasFlag matches 1 in incValue is the response parsed a second
                        // time; the other fields still come from the dataset row.
                        if (HasFlag(1, (int)incValue))
                        {
                            ILicenseInfo latestLicenseInfo = new LicenseInfo();
                            string errMessage = string.Empty;
                            if (ParseResults(response, ref latestLicenseInfo, ref errMessage))
                            {
                                // If ParseResults fails, the count read from the dataset row is
                                // kept.
                                results.RemainingDeactivations = latestLicenseInfo.RemainingDeactivations;
                            }
                        }
                    }
                    else
                    {
                        // Event 775 means the table exists but has no rows, unlike 770, which
                        // means no dataset or no tables.
                        LogEvent(4, 775, THIS_MODULE, "No license found for activation key: " + activationKey + ". Dataset: " + dataSet);
                        return null;
                    }
                }
                else
                {
                    LogEvent(4, 770, THIS_MODULE, "No license found for activation key: " + activationKey + ". Dataset: " + dataSet);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Nothing is rethrown, so a failure inside Initialize returns a partly filled
                // object rather than null.
                LogEvent(1, 765, THIS_MODULE, string.Format("Exception in ConvertDataSetToLicenseInfo: {0},", ex.Message));
            }

            return results;
        }

    }
}

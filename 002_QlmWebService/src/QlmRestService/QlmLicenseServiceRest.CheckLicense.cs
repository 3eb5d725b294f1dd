// Written for part 002: CheckLicense, the licence server's check of its own licence, which 78 operations of
// QlmLicenseServer and QlmRestService call before they do any work and which no file holds. The server's licence key
// is the LicenseKey of the DbInfo row; it is validated through QLM.Internal.LicenseCheck, and the outcome is cached in
// Global.licenseValid / Global.licenseMessage (ActivatePortalLicense clears the cache and checks again).
using System;
using Brilanor;
using QLM.Internal;
using QlmWebService;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Returns true when the server's own licence is valid; otherwise false with the reason in errorMessage (the
        /// callers write it to their result).
        /// </summary>
        public static bool CheckLicense(IsResult result, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (Global.licenseValid)
                return true;
            if (!string.IsNullOrEmpty(Global.licenseMessage))
            {
                errorMessage = Global.licenseMessage;
                return false;
            }

            try
            {
                string licenseKey = string.Empty;
                // The adapter's connection comes from the factory's engine (as GetConnection selects it first).
                ZallaTra.ZallaTraFactory.Initialize(QlmWebService.QlmWebServiceHelper.DbEngine);
                var adapter = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
                adapter.Connection.ConnectionString = GetConnectionString();
                var dbInfo = adapter.GetData();
                if (dbInfo.Rows.Count > 0 && !dbInfo[0].IsNull("LicenseKey"))
                    licenseKey = dbInfo[0]["LicenseKey"].ToString();

                if (string.IsNullOrEmpty(licenseKey))
                {
                    errorMessage = "The license server has no license key.";
                }
                else
                {
                    var licenseCheck = new LicenseCheck(false, false, false);
                    bool needsActivation;
                    string msg = string.Empty;
                    bool valid = licenseCheck.ValidateLicense(licenseKey, out needsActivation, ref msg);
                    Global.licenseValid = valid && !needsActivation;
                    if (!Global.licenseValid)
                        errorMessage = string.IsNullOrEmpty(msg) ? "The license of the license server is not valid." : msg;
                }
            }
            catch (Exception ex)
            {
                // Not cached: the next call checks again.
                errorMessage = "The license of the license server could not be checked: " + ex.Message;
                return false;
            }

            Global.licenseMessage = errorMessage;
            return Global.licenseValid;
        }
    }
}

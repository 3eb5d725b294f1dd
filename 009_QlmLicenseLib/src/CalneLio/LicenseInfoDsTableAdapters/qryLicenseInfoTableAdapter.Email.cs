// Written for the build: the query of the licence-info view by the customer's e-mail address, which the customer
// site's "e-mail my licence keys" page calls (QlmEmailLicense.cshtml.cs); a piece of the adapter written in
// 002_QlmWebService/src/CalneLio/LicenseInfoDs.cs.
namespace CalneLio.LicenseInfoDsTableAdapters
{
    public partial class qryLicenseInfoTableAdapter
    {
        public virtual LicenseInfoDs.qryLicenseInfoDataTable GetDataByEmail(string Email) => GetWith<LicenseInfoDs.qryLicenseInfoDataTable>("WHERE Email = ?", Email);
    }
}

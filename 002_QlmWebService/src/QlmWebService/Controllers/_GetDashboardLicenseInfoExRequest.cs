/*
 * Adds an auto-implemented string to the three inherited key strings.
 */
namespace QlmWebService.Controllers {
	public class _GetDashboardLicenseInfoExRequest : _GetDashboardLicenseInfoRequest {
		
		public string affiliateID {
			get;
			set;
		}
	}
}

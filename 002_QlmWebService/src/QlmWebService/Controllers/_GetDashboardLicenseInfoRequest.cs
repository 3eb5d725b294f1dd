/*
 * Three auto-implemented strings, all null until assigned, with no validation.
 */
namespace QlmWebService.Controllers {
	public class _GetDashboardLicenseInfoRequest {
		
		public string eActivationKey {
			get;
			set;
		}
		
		public string computerKey {
			get;
			set;
		}
		
		public string computerID {
			get;
			set;
		}
	}
}

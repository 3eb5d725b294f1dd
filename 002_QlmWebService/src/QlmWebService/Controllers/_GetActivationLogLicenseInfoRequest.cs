/*
 * Two auto-implemented string properties, both null until they are set.
 */
namespace QlmWebService.Controllers {
	public class _GetActivationLogLicenseInfoRequest {
		
		public string eActivationKey {
			get;
			set;
		}
		
		public string computerID {
			get;
			set;
		}
	}
}

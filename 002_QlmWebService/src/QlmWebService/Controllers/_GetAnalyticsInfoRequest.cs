/*
 * Pairs two auto-implemented strings, and nothing links or validates them.
 */
namespace QlmWebService.Controllers {
	public class _GetAnalyticsInfoRequest {
		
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

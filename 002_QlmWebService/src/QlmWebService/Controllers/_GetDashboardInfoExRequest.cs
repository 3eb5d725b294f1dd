/*
 * Adds one string to the inherited search text and two period counts.
 */
namespace QlmWebService.Controllers {
	public class _GetDashboardInfoExRequest : _GetDashboardInfoRequest {
		
		private string _affiliateID;
		
		public string affiliateID {
			get {
				return _affiliateID;
			}
			set {
				_affiliateID = value;
			}
		}
	}
}

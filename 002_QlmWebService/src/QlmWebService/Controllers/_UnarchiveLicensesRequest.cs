/*
 * Holds one keys string; the archive request carries the same field along with filters.
 */
namespace QlmWebService.Controllers {
	public class _UnarchiveLicensesRequest {
		
		private string _eActivationKeys;
		
		public string eActivationKeys {
			get {
				return _eActivationKeys;
			}
			set {
				_eActivationKeys = value;
			}
		}
	}
}

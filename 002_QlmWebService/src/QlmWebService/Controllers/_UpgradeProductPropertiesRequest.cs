/*
 * Carries one filter string, null until it is assigned.
 */
namespace QlmWebService.Controllers {
	public class _UpgradeProductPropertiesRequest {
		
		private string _eFilter;
		
		public string eFilter {
			get {
				return _eFilter;
			}
			set {
				_eFilter = value;
			}
		}
	}
}

/*
 * Carries a single filter string, with no parsing done here.
 */
namespace QlmWebService.Controllers {
	public class _GetUserDataRequest {
		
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

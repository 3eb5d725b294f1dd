/*
 * Wraps one string key property, null until a value is assigned.
 */
namespace QlmWebService.Controllers {
	public class _GetProductPropertiesRequest {
		
		private string _eActivationKey;
		
		public string eActivationKey {
			get {
				return _eActivationKey;
			}
			set {
				_eActivationKey = value;
			}
		}
	}
}

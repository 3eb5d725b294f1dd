/*
 * One string property over a backing field; the set counterpart adds a location.
 */
namespace QlmWebService.Controllers {
	public class _GetFloatingLicenseLocationRequest {
		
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

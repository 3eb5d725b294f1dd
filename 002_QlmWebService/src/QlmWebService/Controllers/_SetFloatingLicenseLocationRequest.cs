/*
 * Pairs a key string with a location string; the get-side counterpart carries only the key.
 */
namespace QlmWebService.Controllers {
	public class _SetFloatingLicenseLocationRequest {
		
		private string _eActivationKey;
		
		private string _location;
		
		public string eActivationKey {
			get {
				return _eActivationKey;
			}
			set {
				_eActivationKey = value;
			}
		}
		
		public string location {
			get {
				return _location;
			}
			set {
				_location = value;
			}
		}
	}
}

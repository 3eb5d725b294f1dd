/*
 * Two strings, a key and user data, both null until set and stored unchanged.
 */
namespace QlmWebService.Controllers {
	public class _SetUserDataRequest {
		
		private string _eActivationKey;
		
		private string _userData;
		
		public string eActivationKey {
			get {
				return _eActivationKey;
			}
			set {
				_eActivationKey = value;
			}
		}
		
		public string userData {
			get {
				return _userData;
			}
			set {
				_userData = value;
			}
		}
	}
}

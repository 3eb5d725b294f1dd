/*
 * Holds a key, a computer identifier and free-form user data; it differs from the plain
 * set-user-data request by adding the computer identifier.
 */
namespace QlmWebService.Controllers {
	public class _SetUserDataInActivationLogRequest {
		
		private string _eActivationKey;
		
		private string _computerID;
		
		private string _userData;
		
		public string eActivationKey {
			get {
				return _eActivationKey;
			}
			set {
				_eActivationKey = value;
			}
		}
		
		public string computerID {
			get {
				return _computerID;
			}
			set {
				_computerID = value;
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

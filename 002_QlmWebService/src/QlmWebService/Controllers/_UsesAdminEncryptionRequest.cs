/*
 * Holds a single method-name string, stored unchanged, with no checks.
 */
namespace QlmWebService.Controllers {
	public class _UsesAdminEncryptionRequest {
		
		private string _eMethodName;
		
		public string eMethodName {
			get {
				return _eMethodName;
			}
			set {
				_eMethodName = value;
			}
		}
	}
}

/*
 * Carries one string, stored as given and null until assigned.
 */
namespace QlmWebService.Controllers {
	public class _DownloadEmailTemplatesRequest {
		
		private string _eVersion;
		
		public string eVersion {
			get {
				return _eVersion;
			}
			set {
				_eVersion = value;
			}
		}
	}
}

/*
 * Holds three strings, an address, a template name and a key, with no format check on any of them.
 */
namespace QlmWebService.Controllers {
	public class _SendMailRequest {
		
		/// <summary>
		/// Null until assigned; an empty string is kept as is.
		/// </summary>
		private string _eEmail;
		
		private string _emailTemplateName;
		
		private string _activationKey;
		
		public string eEmail {
			get {
				return _eEmail;
			}
			set {
				_eEmail = value;
			}
		}
		
		public string emailTemplateName {
			get {
				return _emailTemplateName;
			}
			set {
				_emailTemplateName = value;
			}
		}
		
		public string activationKey {
			get {
				return _activationKey;
			}
			set {
				_activationKey = value;
			}
		}
	}
}

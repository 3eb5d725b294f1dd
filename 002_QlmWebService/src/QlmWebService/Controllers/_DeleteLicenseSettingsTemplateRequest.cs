/*
 * Holds a template name and a numeric ID side by side, and neither one is required by this class.
 */
namespace QlmWebService.Controllers {
	public class _DeleteLicenseSettingsTemplateRequest {
		
		private string _eTemplateName;
		
		/// <summary>
		/// Reads 0 when unset, the same as an explicit 0.
		/// </summary>
		private int _templateID;
		
		public string eTemplateName {
			get {
				return _eTemplateName;
			}
			set {
				_eTemplateName = value;
			}
		}
		
		public int templateID {
			get {
				return _templateID;
			}
			set {
				_templateID = value;
			}
		}
	}
}

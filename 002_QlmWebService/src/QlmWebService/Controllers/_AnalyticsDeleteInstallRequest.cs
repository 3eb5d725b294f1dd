/*
 * Carries a single string through a get/set property; it stays null until assigned.
 */
namespace QlmWebService.Controllers {
	public class _AnalyticsDeleteInstallRequest {
		
		private string _eInstallID;
		
		public string eInstallID {
			get {
				return _eInstallID;
			}
			set {
				_eInstallID = value;
			}
		}
	}
}

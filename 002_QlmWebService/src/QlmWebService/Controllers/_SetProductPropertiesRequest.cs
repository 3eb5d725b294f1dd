/*
 * Pairs a key with a properties string that is stored verbatim, with no parsing or size limit
 * here.
 */
namespace QlmWebService.Controllers {
	public class _SetProductPropertiesRequest {
		
		private string _eActivationKey;
		
		private string _productProperties;
		
		public string eActivationKey {
			get {
				return _eActivationKey;
			}
			set {
				_eActivationKey = value;
			}
		}
		
		public string productProperties {
			get {
				return _productProperties;
			}
			set {
				_productProperties = value;
			}
		}
	}
}

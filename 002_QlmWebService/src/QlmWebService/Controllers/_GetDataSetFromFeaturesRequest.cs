/*
 * Stores three strings exactly as given, one of them named as XML; no parsing happens in this
 * class.
 */
namespace QlmWebService.Controllers {
	public class _GetDataSetFromFeaturesRequest {
		
		private string _eFeatures;
		
		private string _licenseInfoXml;
		
		/// <summary>
		/// Any string is accepted here, and no fixed set of operators is enforced.
		/// </summary>
		private string _featureOperator;
		
		public string eFeatures {
			get {
				return _eFeatures;
			}
			set {
				_eFeatures = value;
			}
		}
		
		public string licenseInfoXml {
			get {
				return _licenseInfoXml;
			}
			set {
				_licenseInfoXml = value;
			}
		}
		
		public string featureOperator {
			get {
				return _featureOperator;
			}
			set {
				_featureOperator = value;
			}
		}
	}
}

/*
 * Holds a string named as XML and three ints that identify a product version, all stored as given.
 */
namespace QlmWebService.Controllers {
	public class _UpdateProductLatestVersionInformationRequest {
		
		private string _eXmlVersionInformation;
		
		private int _productID;
		
		/// <summary>
		/// Both version numbers default to 0, so omitting them reads as 0 rather than as missing.
		/// </summary>
		private int _majorVersion;
		
		private int _minorVersion;
		
		public string eXmlVersionInformation {
			get {
				return _eXmlVersionInformation;
			}
			set {
				_eXmlVersionInformation = value;
			}
		}
		
		public int productID {
			get {
				return _productID;
			}
			set {
				_productID = value;
			}
		}
		
		public int majorVersion {
			get {
				return _majorVersion;
			}
			set {
				_majorVersion = value;
			}
		}
		
		public int minorVersion {
			get {
				return _minorVersion;
			}
			set {
				_minorVersion = value;
			}
		}
	}
}

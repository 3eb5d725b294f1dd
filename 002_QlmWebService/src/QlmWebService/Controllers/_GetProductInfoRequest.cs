/*
 * Holds a product name string plus three ints; a name and an ID can both be supplied, and this
 * class does not pick between them.
 */
namespace QlmWebService.Controllers {
	public class _GetProductInfoRequest {
		
		private string _eProductName;
		
		private int _productID;
		
		/// <summary>
		/// Major and minor both default to 0 when omitted, so an unset value cannot be told apart
		/// from 0.
		/// </summary>
		private int _major;
		
		private int _minor;
		
		public string eProductName {
			get {
				return _eProductName;
			}
			set {
				_eProductName = value;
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
		
		public int major {
			get {
				return _major;
			}
			set {
				_major = value;
			}
		}
		
		public int minor {
			get {
				return _minor;
			}
			set {
				_minor = value;
			}
		}
	}
}

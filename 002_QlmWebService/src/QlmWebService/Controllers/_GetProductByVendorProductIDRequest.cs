/*
 * Holds one string identifier, stored as given and null until assigned.
 */
namespace QlmWebService.Controllers {
	public class _GetProductByVendorProductIDRequest {
		
		private string _vendorProductID;
		
		public string vendorProductID {
			get {
				return _vendorProductID;
			}
			set {
				_vendorProductID = value;
			}
		}
	}
}

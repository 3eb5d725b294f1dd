/*
 * Third level of the data-set chain: table and filter come from the root and the record limit from
 * the middle class, and it adds two more strings.
 */
namespace QlmWebService.Controllers {
	public class _GetDataSetEx2Request : _GetDataSetExRequest {
		
		private string _distinctFieldValue;
		
		private string _uniqueIDField;
		
		public string distinctFieldValue {
			get {
				return _distinctFieldValue;
			}
			set {
				_distinctFieldValue = value;
			}
		}
		
		public string uniqueIDField {
			get {
				return _uniqueIDField;
			}
			set {
				_uniqueIDField = value;
			}
		}
	}
}

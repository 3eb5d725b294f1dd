/*
 * Inherits the table and filter strings from its base and adds one int, which is 0 when unset.
 */
namespace QlmWebService.Controllers {
	public class _GetCompressedDataSetExRequest : _GetCompressedDataSetRequest {
		
		private int _maxRecords;
		
		public int maxRecords {
			get {
				return _maxRecords;
			}
			set {
				_maxRecords = value;
			}
		}
	}
}

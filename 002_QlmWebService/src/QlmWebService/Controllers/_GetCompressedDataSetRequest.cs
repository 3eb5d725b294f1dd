/*
 * Holds two strings, a table value and a filter, passed through untouched; a subclass adds a
 * record limit.
 */
namespace QlmWebService.Controllers {
	public class _GetCompressedDataSetRequest {
		
		private string _eTable;
		
		private string _filter;
		
		public string eTable {
			get {
				return _eTable;
			}
			set {
				_eTable = value;
			}
		}
		
		public string filter {
			get {
				return _filter;
			}
			set {
				_filter = value;
			}
		}
	}
}

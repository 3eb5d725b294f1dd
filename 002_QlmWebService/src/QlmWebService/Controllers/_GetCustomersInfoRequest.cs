/*
 * Holds a field name, an operator and a value as three separate strings, stored as given with no
 * parsing or agreement check.
 */
namespace QlmWebService.Controllers {
	public class _GetCustomersInfoRequest {
		
		private string _eFieldName;
		
		private string _fieldOperator;
		
		private string _fieldValue;
		
		public string eFieldName {
			get {
				return _eFieldName;
			}
			set {
				_eFieldName = value;
			}
		}
		
		public string fieldOperator {
			get {
				return _fieldOperator;
			}
			set {
				_fieldOperator = value;
			}
		}
		
		public string fieldValue {
			get {
				return _fieldValue;
			}
			set {
				_fieldValue = value;
			}
		}
	}
}

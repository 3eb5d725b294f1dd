/*
 * Groups three strings and an int that describe an event, all stored as given with no checks.
 */
namespace QlmWebService.Controllers {
	public class _LogToAuditTrailRequest {
		
		private string _eEventCategory;
		
		private string _eventDescription;
		
		private string _eventOwner;
		
		/// <summary>
		/// Defaults to 0 when not set, so an unset ID reads the same as an explicit 0.
		/// </summary>
		private int _eventID;
		
		public string eEventCategory {
			get {
				return _eEventCategory;
			}
			set {
				_eEventCategory = value;
			}
		}
		
		public string eventDescription {
			get {
				return _eventDescription;
			}
			set {
				_eventDescription = value;
			}
		}
		
		public string eventOwner {
			get {
				return _eventOwner;
			}
			set {
				_eventOwner = value;
			}
		}
		
		public int eventID {
			get {
				return _eventID;
			}
			set {
				_eventID = value;
			}
		}
	}
}

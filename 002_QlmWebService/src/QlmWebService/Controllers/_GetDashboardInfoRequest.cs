/*
 * Holds a search string and two int periods, stored without checks; a subclass adds one more
 * string.
 */
namespace QlmWebService.Controllers {
	public class _GetDashboardInfoRequest {
		
		private string _eCustomSearch;
		
		/// <summary>
		/// Both periods default to 0 and accept negatives, since nothing here bounds them.
		/// </summary>
		private int _recentOrdersPeriod;
		
		private int _upcomingRenewalsPeriod;
		
		public string eCustomSearch {
			get {
				return _eCustomSearch;
			}
			set {
				_eCustomSearch = value;
			}
		}
		
		public int recentOrdersPeriod {
			get {
				return _recentOrdersPeriod;
			}
			set {
				_recentOrdersPeriod = value;
			}
		}
		
		public int upcomingRenewalsPeriod {
			get {
				return _upcomingRenewalsPeriod;
			}
			set {
				_upcomingRenewalsPeriod = value;
			}
		}
	}
}

/*
 * Groups a keys string, three flags, a day count, two dates and a simulate flag as plain settable
 * properties, with no checks between them. The class never enforces that From comes before To or
 * that expiredDays is positive, so any such rule lies with the code that reads these values.
 */
using System;

namespace QlmWebService.Controllers {
	public class _ArchiveLicensesRequest {
		
		private string _eActivationKeys;
		
		private bool _revoked;
		
		private bool _expiredTrials;
		
		/// <summary>
		/// Defaults to 0 when not set, and any int, negatives included, is accepted.
		/// </summary>
		private int _expiredDays;
		
		/// <summary>
		/// Left unset, both dates hold DateTime.MinValue rather than null, and the bools default to
		/// false.
		/// </summary>
		private System.DateTime _from;
		
		private System.DateTime _to;
		
		private bool _simulate;
		
		public string eActivationKeys {
			get {
				return _eActivationKeys;
			}
			set {
				_eActivationKeys = value;
			}
		}
		
		public bool revoked {
			get {
				return _revoked;
			}
			set {
				_revoked = value;
			}
		}
		
		public bool expiredTrials {
			get {
				return _expiredTrials;
			}
			set {
				_expiredTrials = value;
			}
		}
		
		public int expiredDays {
			get {
				return _expiredDays;
			}
			set {
				_expiredDays = value;
			}
		}
		
		public System.DateTime From {
			get {
				return _from;
			}
			set {
				_from = value;
			}
		}
		
		public System.DateTime To {
			get {
				return _to;
			}
			set {
				_to = value;
			}
		}
		
		public bool simulate {
			get {
				return _simulate;
			}
			set {
				_simulate = value;
			}
		}
	}
}

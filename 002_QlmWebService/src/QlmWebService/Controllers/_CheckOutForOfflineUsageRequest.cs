/*
 * Bundles a string key, a computer identifier and a DateTime as settable properties, with no
 * validation.
 */
using System;

namespace QlmWebService.Controllers {
	public class _CheckOutForOfflineUsageRequest {
		
		private string _eActivationKey;
		
		private string _computerID;
		
		/// <summary>
		/// If never assigned, this holds DateTime.MinValue rather than null, since DateTime is a
		/// value type.
		/// </summary>
		private System.DateTime _offlineExpiryDate;
		
		public string eActivationKey {
			get {
				return _eActivationKey;
			}
			set {
				_eActivationKey = value;
			}
		}
		
		public string computerID {
			get {
				return _computerID;
			}
			set {
				_computerID = value;
			}
		}
		
		public System.DateTime offlineExpiryDate {
			get {
				return _offlineExpiryDate;
			}
			set {
				_offlineExpiryDate = value;
			}
		}
	}
}

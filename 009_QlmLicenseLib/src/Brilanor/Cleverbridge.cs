using Microsoft.AspNetCore.Http;
using QlmServerHelper;
using System;
using System.Collections;

namespace Brilanor
{

	/// <summary>
	/// Summary description for Cleverbridge
	/// </summary>
	public class Cleverbridge : ECommerceProvider
	{
		public Cleverbridge(QlmContext qlmContext) : base(qlmContext)
		{
			Initialize();
		}
		public Cleverbridge(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
		{
			Initialize();
		}

		#region Private
		/// <summary>
		/// Fixed product identity for this provider, set by both constructors after the base
		/// constructor runs.
		/// </summary>
		private void Initialize()
		{
			QlmProductID = 23; // cleverbridge
			QlmMajorVersion = 20; // cleverbridge
			QlmMinorVersion = 0;
			QlmPublicKey = "RwAz6iozpic8yw==";

			QlmRequiresLicense = true;
		}

		#endregion

		#region ECommerceProvider Implementation

		public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
		{
			try {
				// referrer - generic for all types of Fulfillment systems
				// is_avkey = special for affiliates
				if (!hashArguments.Contains("referrer")) {
					// The referrer is copied into is_avkey only when the arguments did not already
					// carry a referrer, and only if it is non-empty.
					string referrer = RequestForm(context.Request, "referrer");
					if (!string.IsNullOrEmpty(referrer)) {
						hashArguments["is_avkey"] = referrer;
					}
				}
			}
			catch (Exception ex) {
				// Failure is reported through errorMessage rather than thrown, so parsing carries
				// on for the caller.
				errorMessage = "Error extracting referrer. " + ex.Message;
			}
		}
		public override void SetPropertiesFromHashtable(Hashtable hashArguments)
		{
			// A null table leaves every property to be read lazily from the request.
			if (hashArguments == null) {
				return;
			}
			try {
				base.SetPropertiesFromHashtable(hashArguments);

				// Values taken from the table are cached in the fields, so the property getters
				// never consult the request for them.
				if (hashArguments.Contains("PURCHASE_ID")) {
					orderID = hashArguments["PURCHASE_ID"].ToString();
				}
				if (hashArguments.Contains("subscriptionReference")) {
					receiptID = hashArguments["subscriptionReference"].ToString();
				}
			}
			catch {
			}
		}

		public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
		{
		}

		public override void WriteKey(string strKey)
		{
			// keys are separated by a semicolon
			if (m_strKeys.Length > 0) {
				m_strKeys = m_strKeys + ";" + strKey;
			}
			else {
				m_strKeys = strKey;
			}
		}

		public override string WriteKeyEnd()
		{
			// 02/06/2014 - done in the WriteUpgradeLicense function instead
			// because two responses are sent back and these generated only a
			//single response per WriteKeyStart/WriteKeyEnd.
			if (HttpApiVersion == "2.0" && WriteType==EWriteType.UpgradeLicense) {
				return string.Empty;
			}
			// Without an HTTP context there is nowhere to write, so no keys are returned either.
			if (m_context != null) {
				m_context.Response.ContentType = "text/plain";
				WriteTheResponse(m_strKeys);
				return m_strKeys;
			}
			return string.Empty;
		}

		public override void WriteEnd()
		{
			// API 1.0 writes the result only when it holds errors, since the keys were already
			// written; 2.0 writes it whenever WriteEndResponse allows.
			if (HttpApiVersion == "1.0") {
				if (isResult!=null && isResult.HasErrors) {
					WriteTheResponse(isResult.GetResult());
				}
			}
			else {
				// prevents key being generated at the last minute in UpgradeLicense.
				if (this.isResult!=null && WriteEndResponse) {
					WriteTheResponse(isResult.GetResult());
				}
			}
		}

		public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
		{
			WriteTheResponse(msg);
		}

		public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
		{
			// New support because you should not write out license keys to this
			if (HttpApiVersion == "1.0") {
				base.WriteUpgradeLicenseResponse(activationKey, msg, success);
			}
		}

		public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
		{
			// let's not overwrite the license key output
			// for APIv2 that new license key will be output
			// as a result of the ReceiptLicense yes code.
			// send it over because we need to drop this here out of it.
			base.WriteRenewSubscriptionResponse(activationKey, msg, success);
		}

		#endregion

		#region ECommerceProvider Properties

		/// <summary>
		/// The unique identifier you generated for this order.
		/// </summary>
		public override string OrderID
		{
			get
			{
				// The first request lookup is cached in orderID; an empty result is looked up
				// again on the next read.
				if (!string.IsNullOrWhiteSpace(orderID)) {
					return orderID;
				}
				if (m_context != null) {
					orderID = RequestQueryString(m_context.Request, "PURCHASE_ID");
				}
				return orderID;
			}
		}

		public override string ReceiptID
		{
			get {
				if (!string.IsNullOrWhiteSpace(receiptID)) {
					return receiptID;
				}
				if (m_context != null) {
					receiptID = RequestQueryString(m_context.Request, "subscriptionReference");
				}
				return receiptID;
			}
		}

		/// <summary>
		/// A valid email that was provided by the customer at the ecommerce site during the purchase.  It is the customers contact email.
		/// Returned in the email field
		/// </summary>
		public override string CustomerEmail
		{
			get	{
				// Email uses IsNullOrEmpty, so a whitespace-only stored value is returned as is
				// rather than re-read.
				if (!string.IsNullOrEmpty(customerEmail)) {
					return customerEmail;
				}
				if (m_context != null) {
					customerEmail = RequestQueryString(m_context.Request, "EMAIL");
				}
				return customerEmail;
			}
		}

		/// <summary>
		/// The registrant's name.
		/// </summary>
		public override string CustomerName
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerName)) {
					return customerName;
				}
				if (m_context != null) {
					// Unlike the other fields, the fallback name is returned without being cached.
					// With no REG_NAME it becomes first and last name joined by a space, so
					// missing parts give e.g. " Smith" or a lone space.
					string tmpCustomerName = RequestQueryString(m_context.Request, "REG_NAME");
					if (string.IsNullOrEmpty(tmpCustomerName)) {
						string firstName = RequestQueryString(m_context.Request, "FIRSTNAME");
						string lastName = RequestQueryString(m_context.Request, "LASTNAME");
						tmpCustomerName = firstName + " " + lastName;
					}
					return tmpCustomerName;
				}
				return customerName;
			}
		}

		/// <summary>
		/// The registrant's company.
		/// </summary>
		public override string CustomerCompany
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerCompany)) {
					return customerCompany;
				}
				if (m_context != null) {
					// Address fields read from the request are not cached and are re-read on every
					// access.
					return RequestQueryString(m_context.Request, "COMPANY");
				}
				return customerCompany;
			}
		}

		/// <summary>
		/// The registrant's street address.
		/// </summary>
		public override string CustomerAddress1
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerAddress1)) {
					return customerAddress1;
				}
				if (m_context != null) {
					return RequestQueryString(m_context.Request, "STREET");
				}
				return customerAddress1;
			}
		}

		/// <summary>
		/// The registrant's second address line.
		/// </summary>
		public override string CustomerAddress2
		{
			get {
				if (!string.IsNullOrWhiteSpace(customerAddress2)) {
					return customerAddress2;
				}
				if (m_context != null) {
					return RequestQueryString(m_context.Request, "STREET2");
				}
				return customerAddress2;
			}
		}

		/// <summary>
		/// This parameter returns the registrant's city.  It is a dynamic string variable that will return any value submitted by the buyer during the checkout process.
		/// </summary>
		public override string CustomerCity
		{
			get {
				if (!string.IsNullOrWhiteSpace(customerCity)) {
					return customerCity;
				}
				if (m_context != null) {
					return RequestQueryString(m_context.Request, "CITY");
				}
				return customerCity;
			}
		}

		/// <summary>
		/// This parameter returns the registrant's State.  It is a dynamic string variable that will return any value submitted by the buyer during the checkout process.
		/// </summary>
		public override string CustomerState
		{
			get {
				if (!string.IsNullOrWhiteSpace(customerState)) {
					return customerState;
				}
				if (m_context != null) {
					return RequestQueryString(m_context.Request, "STATE");
				}
				return customerState;
			}
		}

		/// <summary>
		/// This parameter returns the registrant's ZIP.
		/// </summary>
		public override string CustomerZip {
			get {
				if (!string.IsNullOrWhiteSpace(customerZip)) {
					return customerZip;
				}
				if (m_context != null) {
					return RequestQueryString(m_context.Request, "ZIP");
				}
				return customerZip;
			}
		}

		/// <summary>
		/// This parameter returns the registrant's Country.  It is a dynamic string variable that will return any value submitted by the buyer during the checkout process.
		/// </summary>
		public override string CustomerCountry
		{
			get {
				if (!string.IsNullOrWhiteSpace(customerCountry)) {
					return customerCountry;
				}
				if (m_context != null) {
					return RequestQueryString(m_context.Request, "COUNTRY");
				}
				return customerCountry;
			}
		}

		/// <summary>
		/// This parameter returns the registrant's Phone.  It is a dynamic string variable that will return any value submitted by the buyer during the checkout process.
		/// </summary>
		public override string CustomerPhone
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerPhone)) {
					return customerPhone;
				}
				if (m_context != null) {
					return RequestQueryString(m_context.Request, "PHONE");
				}
				return customerPhone;
			}
		}

		/// <summary>
		/// This is the internet protocol address of the visitor attempting to purchase your product.
		/// </summary>
		public override string CustomerIP
		{
			get {
				return "";
			}
		}

		/// <summary>
		/// Notes are not provided by this ecommerce provider.
		/// </summary>
		public override string CustomerNotes
		{
			get { return "";
			}
		}

		/// <summary>
		/// This will return the quantity of seats purchased.
		/// </summary>
		public override int Quantity
		{
			get {
				// -1 from RawQuantity means no quantity was supplied, so one seat is assumed; e.g.
				// a request without QUANTITY yields 1, while QUANTITY=5 yields 5.
				quantity = RawQuantity;
				if (quantity == -1) {
					return 1;
				}
				return quantity;
			}
		}

		/// <summary>
		/// Returns raw quantity (which may be -1) in the case of bill-to / fixed priced (or undefined) 
		/// sites (not calculated on the fly).
		/// </summary>
		public override int RawQuantity
		{
			get {
				// Any value other than -1 is treated as already resolved, so the request is read
				// at most once per instance unless it yields -1 again.
				if (quantity != -1) {
					return quantity;
				}
				// In version 1.0, it was not passed in. In 2.0, it is
				if (m_context != null) {
					int newQuantity = quantity;
					string requestQuantity = string.Empty;
					try {
						requestQuantity = RequestForm(m_context.Request, "QUANTITY");
					}
					catch {
					}
					// The form value wins over the query string; a non-numeric value is swallowed
					// and leaves quantity at -1.
					try {
						if (string.IsNullOrEmpty(requestQuantity)) {
							requestQuantity = RequestQueryString(m_context.Request, "QUANTITY");
						}
						if (!string.IsNullOrEmpty(requestQuantity)) {
							newQuantity = Convert.ToInt32(requestQuantity);
						}
					}
					catch {
					}
					quantity = newQuantity;
					return quantity;
				}
				return quantity;
			}
		}

		private string GetCustomValue(string tagName)
		{
			if (m_context != null) {
				string requestTagValues = RequestForm(m_context.Request, "tagValues");
				if (string.IsNullOrEmpty(requestTagValues)) {
					requestTagValues = RequestQueryString(m_context.Request, "tagValues");
				}

				if (!string.IsNullOrEmpty(requestTagValues)) {
					char[] separator = { '=' };
					string[] tagValues = requestTagValues.Split(separator, StringSplitOptions.RemoveEmptyEntries);

					// tagValues is split on '=' only, so entries are read as alternating
					// name/value pairs; an odd trailing element is ignored, and empty entries are
					// dropped before pairing, which shifts every later pair.
					for (int i = 0; i + 1 < tagValues.Length; i += 2) {
						// Tag names match case-insensitively, and the first matching name wins
						// when a tag appears more than once.
						if (String.Compare(tagValues[i], tagName, true) == 0) {
							return tagValues[i + 1];
						}
					}
				}
				else {

					// 08/26/2015 - used to manually drive the values being passed in
					// by using a tag on the QlmLicenseOrder
					return RequestQueryString(m_context.Request, tagName);
				}
			}
			return String.Empty;
		}

		/// <summary>
		/// int
		/// </summary>
		public override int MaintenancePlan
		{
			get {
				// The plan is recomputed from the request on each read; a missing or non-numeric
				// tag gives 0, overwriting any earlier value.
				if (m_context != null) {
					string maintenancePlanCust = GetCustomValue("is_maintenance_plan");

					try {
						if (string.IsNullOrEmpty(maintenancePlanCust)) {
							maintenancePlan = 0;
						}
						else {
							this.maintenancePlan = Convert.ToInt32(maintenancePlanCust);
						}
					}
					catch {
						maintenancePlan = 0;
					}
				}
				return maintenancePlan;
			}
		}



		#endregion

	}
}

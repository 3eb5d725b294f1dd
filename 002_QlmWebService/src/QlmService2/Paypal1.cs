/*
 * Paypal1 is an ECommerceProvider that fills order and customer data from an HTTP request and
 * writes license results back, either through isResult or as raw text to the HTTP context. Each
 * customer getter returns a field set earlier, for example by SetPropertiesFromHashtable, and
 * otherwise reads a query-string entry named by a resource string. Quantity and MaintenancePlan
 * parse numbers from the query string or form, and on any failure fall back to a default. The key
 * writers are meant to be called as WriteKeyStart, then WriteKey, then WriteKeyEnd, because the
 * start call opens the element that the end call closes.
 */
using System.Collections;
using System.Collections.Generic;
using QlmLicenseLib;
using Microsoft.AspNetCore.Http;

namespace QlmService2
{
	public class Paypal1 : ECommerceProvider
	{
		/// <summary>
		/// Both constructors run InitializeProduct after the base constructor, so the product
		/// settings replace any values the base set.
		/// </summary>
		public Paypal1(QlmServerHelper.QlmContext qlmContext) : base(qlmContext)
		{
			InitializeProduct();
		}

		/// <summary>
		/// This overload also hands the HttpContext to the base. The request-reading getters need
		/// that context when their fields are empty.
		/// </summary>
		public Paypal1(QlmServerHelper.QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
		{
			InitializeProduct();
		}

		private void InitializeProduct()
		{
			// Fixes this provider to product 18, version 20.0, and marks it as needing a license.
			// The public key comes from a resource string.
			QlmProductID = 18;
			QlmMajorVersion = 20;
			QlmMinorVersion = 0;
			QlmPublicKey = StringResourceLookup.GetResourceString(133743);
			QlmRequiresLicense = true;
		}

		//*************************************************
		// Public properties
		//*************************************************

		public override string OrderID
		{
			get
			{
				// Without an HttpContext, the field value is returned even when it is empty, so
				// there is no request lookup.
				if (!StringHasValueChecker.IsNullOrEmpty(orderID) || m_context == null)
				{
					return orderID;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(140615));
			}
		}

		public override string ReceiptID
		{
			get
			{
				if (!StringHasValueChecker.IsNullOrEmpty(receiptID))
				{
					return receiptID;
				}
				// The value read here is stored in receiptID, so later reads return the cached
				// value. Two query keys are tried in order, and the second is used only if the
				// first gives null or empty.
				if (m_context != null)
				{
					receiptID = RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(140557));
					if (StringHasValueChecker.IsNullOrEmpty(receiptID))
					{
						receiptID = RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(141890));
					}
				}
				return receiptID;
			}
		}

		public override string CustomerEmail
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerEmail))
				{
					return customerEmail;
				}
				// Unlike OrderID and ReceiptID, this getter and the ones that follow do not check
				// m_context before reading the request.
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(141867));
			}
		}

		public override string CustomerName
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerName))
				{
					return customerName;
				}
				string lastName = RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(141840));
				// Joins the value of one query key, a separator resource string and the last-name
				// value. If both name keys are missing, the result is just the separator.
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(142071)) + StringResourceLookup.GetResourceString(142045) + lastName;
			}
		}

		public override string CustomerCompany
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerCompany))
				{
					return customerCompany;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(142970));
			}
		}

		public override string CustomerAddress1
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerAddress1))
				{
					return customerAddress1;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(142950));
			}
		}

		public override string CustomerAddress2
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerAddress2))
				{
					return customerAddress2;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(142860));
			}
		}

		public override string CustomerCity
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerCity))
				{
					return customerCity;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(143093));
			}
		}

		public override string CustomerState
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerState))
				{
					return customerState;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(143064));
			}
		}

		public override string CustomerZip
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerZip))
				{
					return customerZip;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(142487));
			}
		}

		public override string CustomerCountry
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerCountry))
				{
					return customerCountry;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(142475));
			}
		}

		public override string CustomerPhone
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerPhone))
				{
					return customerPhone;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(152415));
			}
		}

		public override string CustomerIP
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerIP))
				{
					return customerIP;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(153550));
			}
		}

		public override string CustomerNotes
		{
			get
			{
				if (!StringEmptyChecker.IsNullOrEmpty(customerNotes))
				{
					return customerNotes;
				}
				return RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(153012));
			}
		}

		public override int Quantity
		{
			get
			{
				// RawQuantity keeps -1 when nothing could be parsed. Here -1 becomes 1 and is
				// written back to quantity, so later reads return 1 without reading the request
				// again.
				this.quantity = this.RawQuantity;
				if (this.quantity == -1)
				{
					this.quantity = 1;
				}
				return this.quantity;
			}
		}

		public override int RawQuantity
		{
			get
			{
				// Any value other than -1 counts as already known, including a 1 stored earlier by
				// Quantity.
				if (this.quantity != -1)
				{
					return this.quantity;
				}

				// Starts from -1. If a read or parse throws, the empty catch leaves -1 in place,
				// and that -1 is cached.
				int value = this.quantity;
				try
				{
					string selector = RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(152993));
					// The selector value decides which of two query keys holds the quantity. For
					// example, if the selector does not match and the other key reads "3", then 3
					// is parsed and cached.
					if (StringComparer2.Compare(selector, StringResourceLookup.GetResourceString(152972)) == 0)
					{
						value = IntegerParser.Parse(RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(152700)));
					}
					else
					{
						value = IntegerParser.Parse(RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(152670)));
					}
				}
				catch
				{
				}

				this.quantity = value;
				return this.quantity;
			}
		}

		public override int MaintenancePlan
		{
			get
			{
				int plan = 0;
				try
				{
					IFormCollection form = InstanceHolder376.GetForm(HttpRequestAccessor.GetRequest(m_context));
					// Form fields are scanned only when this query value matches the expected
					// resource string. Otherwise plan stays 0 and the base value is used.
					if (StringComparer2.Compare(RequestQueryString(HttpRequestAccessor.GetRequest(m_context), StringResourceLookup.GetResourceString(155071)), StringResourceLookup.GetResourceString(155062)) == 0)
					{
						IEnumerator<string> keys = InstanceHolder482.GetEnumerator(Holder023.GetKeys(form));
						try
						{
							while (EnumeratorMover.MoveNext(keys))
							{
								string key = InstanceHolder483.GetCurrent(keys);
								// A form entry whose value matches the resource string marks a
								// selected row. The rest of the loop keeps going, so the last
								// matching key decides the plan.
								if (StringComparer2.Compare(InstanceHolder377.GetValue(form, key).ToString(), StringResourceLookup.GetResourceString(149415)) == 0)
								{
									// Takes the part of the key from position length-1, meaning
									// its last character. For example, key "x2" gives "2", and
									// that suffix builds the name of the form field holding the
									// plan number.
									string index = InstanceHolder182.Substring(key, StringLengthReader.GetLength(key) - 1);
									plan = IntegerParser.Parse(InstanceHolder277.ToText(InstanceHolder377.GetValue(form, StringConcatenator.Concat(StringResourceLookup.GetResourceString(149236), index))));
								}
							}
						}
						finally
						{
							if (keys != null)
							{
								// Disposes the key enumerator whether the scan ends normally or
								// throws.
								DisposableReleaser.DisposeObject(keys);
							}
						}
					}
				}
				catch
				{
					// Any failure, such as a missing form or a value that cannot be parsed, resets
					// plan to 0 so that the base value is used.
					plan = 0;
				}

				if (plan == 0)
				{
					plan = base.MaintenancePlan;
				}
				return plan;
			}
		}

		public override void SetPropertiesFromHashtable(Hashtable hashArguments)
		{
			if (hashArguments == null)
			{
				return;
			}

			try
			{
				// The base fills its fields first. The two keys below can then set orderID and
				// receiptID, which the getters return before looking at the request.
				base.SetPropertiesFromHashtable(hashArguments);
				if (HashtableKeyChecker.ContainsKey(hashArguments, StringResourceLookup.GetResourceString(135110)))
				{
					// Exceptions are swallowed, so any value assigned before a failure stays set.
					this.orderID = StringValueConverter.ToText(HashtableValueReader.GetValue(hashArguments, StringResourceLookup.GetResourceString(135110)));
				}
				if (HashtableKeyChecker.ContainsKey(hashArguments, StringResourceLookup.GetResourceString(134749)))
				{
					this.receiptID = StringValueConverter.ToText(HashtableValueReader.GetValue(hashArguments, StringResourceLookup.GetResourceString(134749)));
				}

			}
			catch
			{
			}
		}

		public override void WriteEnd()
		{
			// Only the isResult path writes anything. With no result object this method does
			// nothing.
			if (isResult != null)
			{
				WriteTheResponse(isResult.GetResult());
				return;
			}
		}

		public override void WriteOrderInfo()
		{
			if (isResult != null)
			{
				// The result-object path records the order ID and customer email as entries,
				// without escaping.
				isResult.WriteResultEx(StringResourceLookup.GetResourceString(146265), OrderID);
				isResult.WriteResultEx(StringResourceLookup.GetResourceString(143676), CustomerEmail);
				return;
			}
			if (m_context != null)
			{
				if (WriteResponse)
				{
					// The raw-text path escapes each value for XML with SecurityElement.Escape and
					// wraps it in resource-string fragments.
					HttpContextWrite(StringResourceLookup.GetResourceString(146212) + System.Security.SecurityElement.Escape(OrderID) + StringResourceLookup.GetResourceString(146202));
					HttpContextWrite(StringResourceLookup.GetResourceString(146191) + System.Security.SecurityElement.Escape(CustomerEmail) + StringResourceLookup.GetResourceString(146183));
				}
			}
		}

		public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
		{
			int quantityValue;
			if (isResult != null)
			{
				// Opens an element that stays open for WriteKey entries until WriteKeyEnd closes
				// it.
				isResult.WriteStartElement(StringResourceLookup.GetResourceString(146430));
				// Copied into a local because a property cannot be passed by ref. Reading Quantity
				// here may parse and cache the quantity from the request.
				quantityValue = Quantity;
				isResult.WriteAttribute(StringResourceLookup.GetResourceString(146392), InstanceHolder001.FormatNumber(ref quantityValue));
				isResult.WriteAttribute(StringResourceLookup.GetResourceString(146032), InstanceHolder001.FormatNumber(ref nProductID));
				isResult.WriteAttribute(StringResourceLookup.GetResourceString(145768), InstanceHolder001.FormatNumber(ref nMajorVersion));
				isResult.WriteAttribute(StringResourceLookup.GetResourceString(145774), InstanceHolder001.FormatNumber(ref nMinorVersion));

				return;
			}
			if (m_context != null)
			{
				if (WriteResponse)
				{
					quantityValue = Quantity;
					// Builds the opening tag text with quantity, product ID, major version and
					// minor version in that order, each placed between resource-string fragments.
					var strAttrs = InstanceHolder123.ConcatAll(new[] { StringResourceLookup.GetResourceString(145762), InstanceHolder001.FormatNumber(ref quantityValue), StringResourceLookup.GetResourceString(145750), InstanceHolder001.FormatNumber(ref nProductID), StringResourceLookup.GetResourceString(145738), InstanceHolder001.FormatNumber(ref nMajorVersion), StringResourceLookup.GetResourceString(145728), InstanceHolder001.FormatNumber(ref nMinorVersion), StringResourceLookup.GetResourceString(145718) });
					HttpContextWrite(StringResourceLookup.GetResourceString(145666) + strAttrs);
				}
			}
		}

		public override void WriteKey(string strKey)
		{
			if (isResult != null)
			{
				isResult.WriteResultEx(StringResourceLookup.GetResourceString(145805), strKey);
				return;
			}
			if (m_context != null)
			{
				if (WriteResponse)
				{
					// The key is inserted between two fragments as given, without escaping.
					HttpContextWrite(StringResourceLookup.GetResourceString(147407) + strKey + StringResourceLookup.GetResourceString(147387));
				}
			}
		}

		public override string WriteKeyEnd()
		{
			if (isResult != null)
			{
				// Closes the element opened by WriteKeyStart.
				isResult.WriteFullEndElement();
			}
			else if (m_context != null)
			{
				if (WriteResponse)
				{
					var endTag = StringResourceLookup.GetResourceString(147369);
					HttpContextWrite(endTag);
				}
			}

			// Always returns an empty string on every path.
			return string.Empty;
		}

		public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
		{
			// Only msg is written. The activation key is not part of this response.
			WriteTheResponse(msg);
		}

		public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
		{
			// Nothing is written unless HttpApiVersion matches the expected resource string. When
			// it matches, the base class builds the response.
			if (StringMatcher.Matches(HttpApiVersion, StringResourceLookup.GetResourceString(147151)))
			{
				base.WriteUpgradeLicenseResponse(activationKey, msg, success);
			}

		}

		public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
		{
			// Writes straight to the HTTP context without checking isResult or WriteResponse. The
			// opening and closing fragments surround both outcomes.
			HttpContextWrite(StringResourceLookup.GetResourceString(141179));
			if (success)
			{
				// On success the message and then the activation key are written, each between
				// their own fragments. On failure only the message is written.
				HttpContextWrite(StringResourceLookup.GetResourceString(141157));
				HttpContextWrite(msg);
				HttpContextWrite(StringResourceLookup.GetResourceString(141229));
				HttpContextWrite(StringResourceLookup.GetResourceString(141191));
				HttpContextWrite(activationKey);
				HttpContextWrite(StringResourceLookup.GetResourceString(141116));
			}
			else
			{
				HttpContextWrite(StringResourceLookup.GetResourceString(141185));
				HttpContextWrite(msg);
				HttpContextWrite(StringResourceLookup.GetResourceString(140921));
			}

			HttpContextWrite(StringResourceLookup.GetResourceString(140879));
		}

	}
}

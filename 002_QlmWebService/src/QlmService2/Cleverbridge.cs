/*
 * Adapts a shared e-commerce provider base to one payment provider's order callbacks. Both
 * constructors fix the product, the version and the public key. ParseUrl and
 * SetPropertiesFromHashtable fill fields from an argument hashtable, and the property getters fall
 * back to the request's query string or form only while those fields are empty. Key output runs
 * WriteKeyStart, then WriteKey once per key, then WriteKeyEnd, which sends the joined keys.
 * WriteEnd and the other Write methods send results depending on HttpApiVersion.
 */
using QlmService2.Model.EHandler;
using System;
using Microsoft.AspNetCore.Mvc;
using QlmService2.Extensions;
using System.Collections;
using Microsoft.AspNetCore.Http;

namespace QlmService2;

/// <summary>
/// Cleverbridge - European Payment Group
/// </summary>
public class Cleverbridge : ECommerceProvider
{
	/// <summary>
	/// Both constructors assign identical product id, version, key and license flag, so a change to
	/// one must be copied to the other.
	/// </summary>
	public Cleverbridge(QlmServerHelper.QlmContext qlmContext) : base(qlmContext)
	{
		QlmProductID = 23;
		QlmMajorVersion = 20;
		QlmMinorVersion = 0;
		QlmPublicKey = "<RSAKeyValue><Sign/><Valid/><VerifyAlgorithm/><Modulus>ld4F6oCNH+/ZO1v5AlijWZU2Wfec46E77ObNUVxsnwC0u3giMmSL4/pe2mJRMJ4yRMk2ePK1ZsnEUYeMYNkK1xzYT00nBlk+YQ4TU7qG16Q57GxbUpTfNm0uJaiY/XwXd7W41Lc03/DRtfqEbf0AQvVXimAAG+OljF0nOKluUN8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		QlmRequiresLicense = true;
	}
	/// <summary>
	/// This overload also hands the HTTP context to the base, which the getters and Write methods
	/// need to reach the request and response.
	/// </summary>
	public Cleverbridge(QlmServerHelper.QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
	{
		QlmProductID = 23;
		QlmMajorVersion = 20;
		QlmMinorVersion = 0;
		QlmPublicKey = "<RSAKeyValue><Sign/><Valid/><VerifyAlgorithm/><Modulus>ld4F6oCNH+/ZO1v5AlijWZU2Wfec46E77ObNUVxsnwC0u3giMmSL4/pe2mJRMJ4yRMk2ePK1ZsnEUYeMYNkK1xzYT00nBlk+YQ4TU7qG16Q57GxbUpTfNm0uJaiY/XwXd7W41Lc03/DRtfqEbf0AQvVXimAAG+OljF0nOKluUN8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		QlmRequiresLicense = true;
	}
	public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
	{
		try
		{
			// The form field is read only when the arguments lack "referrer", and its value is
			// stored under "is_avkey" rather than "referrer". Exceptions are caught and their
			// message is placed in errorMessage instead of propagating.
			if (!hashArguments.Contains("referrer"))
			{
				string referrer = RequestForm(context.Request, "referrer");
				if (!string.IsNullOrEmpty(referrer))
				{
					hashArguments["is_avkey"] = referrer;
				}
			}
		}
		catch (Exception ex)
		{
			errorMessage = "Error extracting referrer. " + ex.Message;
		}
	}
	public override void SetPropertiesFromHashtable(Hashtable hashArguments)
	{
		if (hashArguments is null) return;
		try
		{
			// The base fills shared fields first, so the "referrer" and "receiptid" entries then
			// override orderID and receiptID. Any exception is swallowed, leaving fields as
			// already set.
			base.SetPropertiesFromHashtable(hashArguments);
			if (hashArguments.ContainsKey("referrer"))
			{
				orderID = hashArguments.RetrieveValueFromHashtable("referrer").ToStringFromHashtable();
			}
			if (hashArguments.ContainsKey("receiptid"))
			{
				receiptID = hashArguments.RetrieveValueFromHashtable("receiptid").ToStringFromHashtable();
			}
		}
		catch
		{
		}
	}
	public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
	{
		// don't need any
	}
	public override void WriteKey(string strKey)
	{
		// Keys are joined with a closing and an opening qlm tag between them, so keys "A" then "B"
		// give "A</qlm><qlm>B". The outermost tags are not added here.
		if (m_strKeys.Length > 0)
		{
			m_strKeys += "</qlm><qlm>"; // Cleverbrige likes this
			m_strKeys += strKey;
		}
		else
			m_strKeys = strKey;
	}
	public override string WriteKeyEnd()
	{
		// Under API version 9.0, an upgrade-license write returns empty and sends no keys, leaving
		// the reply to WriteUpgradeLicenseResponse.
		if (HttpApiVersion.IsEqual("9.0") && WriteType == EWriteType.UpgradeLicense)
		{
			return string.Empty;
		}
		// Without an HTTP context nothing is sent and empty is returned, even if keys were
		// collected.
		if (m_context is not null)
		{
			m_context.Response.Headers.Append("Cache-Control", "no-cache");
			WriteTheResponse(m_strKeys);
			return m_strKeys;
		}
		return string.Empty;
	}
	public override void WriteEnd()
	{
		// Under version 10.0 the result is written only when it has errors. Other versions write
		// it whenever WriteEndResponse is set.
		if (HttpApiVersion.IsEqual("10.0"))
		{
			if (isResult is not null)
			{
				if (isResult.HasErrors)
				{
					WriteTheResponse(isResult.GetResult());
				}
			}
		}
		else
		{
			if (isResult is not null)
			{
				if (WriteEndResponse)
				{
					WriteTheResponse(isResult.GetResult());
				}
			}
		}
	}
	public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
	{
		WriteTheResponse(msg);
	}
	public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
	{
		// Upgrade replies are sent only for API version 9.0, and other versions write nothing
		// here.
		if (HttpApiVersion.IsEqual("9.0"))
		{
			base.WriteUpgradeLicenseResponse(activationKey, msg, success);
		}
	}
	public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
	{
		base.WriteRenewSubscriptionResponse(activationKey, msg, success);
	}

	#region Properties
	public override string OrderID
	{
		get
		{
			// OrderID, ReceiptID and CustomerEmail store the request value in their field, so
			// later calls skip the request.
			if (string.IsNullOrEmpty(orderID))
			{
				if (m_context is not null)
				{
					orderID = RequestQueryString(m_context.Request, "referrer");
				}
			}
			return orderID;
		}
	}
	public override string ReceiptID
	{
		get
		{
			if (string.IsNullOrEmpty(receiptID))
			{
				if (m_context is not null)
				{
					receiptID = RequestQueryString(m_context.Request, "receiptid");
				}
			}
			return receiptID;
		}
	}
	public override string CustomerEmail
	{
		get
		{
			if (!string.IsNullOrEmpty(customerEmail))
			{
				return customerEmail;
			}
			if (m_context is not null)
			{
				customerEmail = RequestQueryString(m_context.Request, "email");
			}
			return customerEmail;
		}
	}
	public override string CustomerName
	{
		get
		{
			if (string.IsNullOrEmpty(customerName))
			{
				if (m_context is not null)
				{
					// When "first" is missing, the name is built as "last", a space, then "mid".
					// For example, last=Doe and mid=J give "Doe J". The result is not stored in
					// customerName.
					string first = RequestQueryString(m_context.Request, "first");
					if (string.IsNullOrEmpty(first))
					{
						string last = RequestQueryString(m_context.Request, "last");
						string mid = RequestQueryString(m_context.Request, "mid");
						first = $"{last} {mid}";
					}
					return first;
				}
			}
			return customerName;
		}
	}
	public override string CustomerCompany
	{
		get
		{
			// This getter and the address, city, state, zip, country and phone getters return the
			// request value without storing it. Each call rereads the query string while the field
			// stays empty.
			if (string.IsNullOrEmpty(customerCompany))
			{
				if (m_context is not null)
				{
					return RequestQueryString(m_context.Request, "company");
				}
			}
			return customerCompany;
		}
	}
	public override string CustomerAddress1
	{
		get
		{
			if (string.IsNullOrEmpty(customerAddress1))
			{
				if (m_context is not null)
				{
					return RequestQueryString(m_context.Request, "street1");
				}
			}
			return customerAddress1;
		}
	}
	public override string CustomerAddress2
	{
		get
		{
			if (string.IsNullOrEmpty(customerAddress2))
			{
				if (m_context is not null)
				{
					return RequestQueryString(m_context.Request, "street2");
				}
			}
			return customerAddress2;
		}
	}
	public override string CustomerCity
	{
		get
		{
			if (string.IsNullOrEmpty(customerCity))
			{
				if (m_context is not null)
				{
					return RequestQueryString(m_context.Request, "city");
				}
			}
			return customerCity;
		}
	}
	public override string CustomerState
	{
		get
		{
			if (string.IsNullOrEmpty(customerState))
			{
				if (m_context is not null)
				{
					return RequestQueryString(m_context.Request, "state");
				}
			}
			return customerState;
		}
	}
	public override string CustomerZip
	{
		get
		{
			if (string.IsNullOrEmpty(customerZip))
			{
				if (m_context is not null)
				{
					return RequestQueryString(m_context.Request, "zip");
				}
			}
			return customerZip;
		}
	}
	public override string CustomerCountry
	{
		get
		{
			if (string.IsNullOrEmpty(customerCountry))
			{
				if (m_context is not null)
				{
					return RequestQueryString(m_context.Request, "country");
				}
			}
			return customerCountry;
		}
	}
	public override string CustomerPhone
	{
		get
		{
			if (string.IsNullOrEmpty(customerPhone))
			{
				if (m_context is not null)
				{
					return RequestQueryString(m_context.Request, "phone");
				}
			}
			return customerPhone;
		}
	}
	public override string CustomerIP
	{
		get
		{
			// CustomerIP and CustomerNotes ignore the request and return empty.
			return (string.Empty);
		}
	}
	public override string CustomerNotes
	{
		get
		{
			return (string.Empty);
		}
	}
	public override int Quantity
	{
		get
		{
			// -1 marks a quantity that was not read or could not be parsed. In that case Quantity
			// reports 1, so a request with no usable quantity counts as one unit.
			quantity = RawQuantity;
			if (quantity == -1)
			{
				return 1;
			}
			return quantity;
		}
	}
	public override int RawQuantity
	{
		get
		{
			// The form field is tried before the query string. For example, "5" stores 5, while
			// "abc" makes int.Parse throw, which is caught and leaves -1. Since -1 is what gets
			// stored, the next call reads the request again.
			if (quantity != -1) return quantity;
			if (m_context is not null)
			{
				int qty = quantity;
				string qtyString = string.Empty;
				try
				{
					qtyString = RequestForm(m_context.Request, "quantity");
				}
				catch { }
				try
				{
					if (string.IsNullOrEmpty(qtyString))
					{
						qtyString = RequestQueryString(m_context.Request, "quantity");
					}
					if (!string.IsNullOrEmpty(qtyString))
					{
						qty = int.Parse(qtyString);
					}
				}
				catch { }
				quantity = qty;
			}
			return quantity;
		}
	}
	private string ExtractQlmVariable(string property)
	{
		if (m_context is not null)
		{
			string qlm = RequestForm(m_context.Request, "qlm");
			if (string.IsNullOrEmpty(qlm))
			{
				qlm = RequestQueryString(m_context.Request, "qlm");
			}
			if (!string.IsNullOrEmpty(qlm))
			{
				// The "qlm" value is split on '=' and read as alternating name and value tokens,
				// with names matched case-insensitively at even indexes. For example,
				// "upgrades=12" gives ["upgrades","12"], matches at 0 and returns "12". A missing
				// name yields empty.
				String[] qlms = qlm.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
				int i = 0;
				while (i < qlms.Length && String.Compare(qlms[i], property, true) != 0)
				{
					i += 2;
				}
				if (i + 1 < qlms.Length)
				{
					return qlms[i + 1];
				}
			}
			else
				return RequestQueryString(m_context.Request, property);
		}
		return string.Empty;
	}
	public override int MaintenancePlan
	{
		get
		{
			if (m_context is not null)
			{
				// The value is reread on every access while a context exists. An empty value gives
				// 0, and TryParse also sets 0 when parsing fails. Without a context, the stored
				// field is returned unchanged.
				string valAsString = ExtractQlmVariable("upgrades");
				try
				{
					if (string.IsNullOrEmpty(valAsString))
						maintenancePlan = 0;
					else
						_ = int.TryParse(valAsString, out maintenancePlan);
				}
				catch
				{
					maintenancePlan = 0;
				}
			}
			return maintenancePlan;
		}
	}
	#endregion
}

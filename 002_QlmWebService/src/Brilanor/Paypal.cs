/*
 * Paypal adapts the ECommerceProvider base to PayPal order callbacks for one fixed product, and
 * both constructors stamp that product's identity after the base constructor runs. Order data
 * reaches it in two ways: from a hashtable through SetPropertiesFromHashtable, or, when a stored
 * field is empty, from request query values read through m_context. Output also goes one of two
 * ways: to the isResult writer when it exists, or else straight to the HTTP response when
 * m_context is set and WriteResponse is true. WriteKeyStart, any WriteKey calls and WriteKeyEnd
 * must run in that order, because the first opens an element that the last closes.
 */
namespace Brilanor
{
	public class Paypal : ECommerceProvider
	{
		public Paypal(QlmServerHelper.QlmContext qlmContext)
			: base(qlmContext)
		{
			// Runs after the base constructor, so the product values set here replace any defaults
			// the base assigned; the second constructor does the same.
			InitializeProductInfo();
		}

		public Paypal(QlmServerHelper.QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext m_context)
			: base(qlmContext, m_context)
		{
			InitializeProductInfo();
		}

		private void InitializeProductInfo()
		{
			// Fixed identity: product 18, version 20.0, with a license required; the public key
			// comes from the string resources.
			QlmProductID = 18;

			QlmMajorVersion = 20;

			QlmMinorVersion = 0;

			QlmPublicKey = StringResourceLookup.GetResourceString(199638);

			QlmRequiresLicense = true;
		}

		public override void SetPropertiesFromHashtable(System.Collections.Hashtable hashArguments)
		{
			// A null hashtable returns before the base is called, so no property changes.
			if (hashArguments == null)
			{
				return;
			}
			// The empty catch swallows any exception from the base or the lookups below. Fields
			// assigned before the failure keep their new values, and the ones after it are
			// skipped.
			try
			{
				base.SetPropertiesFromHashtable(hashArguments);

				// Each key is read only when tby reports it present, so a missing key leaves the
				// earlier orderID or receiptID as it was.
				if (HashtableKeyChecker.tby(hashArguments, StringResourceLookup.GetResourceString(199607)))
				{
					orderID = StringValueConverter.ToText(HashtableValueReader.tca(hashArguments, StringResourceLookup.GetResourceString(199607)));
				}
				if (HashtableKeyChecker.tby(hashArguments, StringResourceLookup.GetResourceString(199134)))
				{
					receiptID = StringValueConverter.ToText(HashtableValueReader.tca(hashArguments, StringResourceLookup.GetResourceString(199134)));
				}
			}
			catch
			{
			}
		}

		public override void WriteEnd()
		{
			// Sends the accumulated result only in writer mode; in direct HTTP mode the earlier
			// writes have already gone out, so nothing is written here.
			if (isResult != null)
			{
				WriteTheResponse(isResult.GetResult());
			}
		}

		public override void WriteOrderInfo()
		{
			// Writer mode takes priority. Direct writing also needs a context and WriteResponse
			// true; with neither, the call writes nothing.
			if (isResult != null)
			{
				isResult.WriteResultEx(StringResourceLookup.GetResourceString(200573), OrderID);
				isResult.WriteResultEx(StringResourceLookup.GetResourceString(200553), CustomerEmail);
			}
			else if ((object)m_context != null)
			{
				if (WriteResponse)
				{
					// Each value is HTML-encoded and placed between two fixed resource fragments.
					HttpContextWrite(StringJoiner.tde(StringResourceLookup.GetResourceString(200547), System.Net.WebUtility.HtmlEncode(OrderID), StringResourceLookup.GetResourceString(200526)));
					HttpContextWrite(StringJoiner.tde(StringResourceLookup.GetResourceString(200502), System.Net.WebUtility.HtmlEncode(CustomerEmail), StringResourceLookup.GetResourceString(200494)));
				}
			}
		}

		public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
		{
			int quantityValue;
			if (isResult != null)
			{
				isResult.WriteStartElement(StringResourceLookup.GetResourceString(208952));
				// Quantity is copied to a local because tfg takes a ref argument, and C# cannot
				// pass a property by ref.
				quantityValue = Quantity;
				isResult.WriteAttribute(StringResourceLookup.GetResourceString(209047), InstanceHolder001.tfg(ref quantityValue));
				isResult.WriteAttribute(StringResourceLookup.GetResourceString(208947), InstanceHolder001.tfg(ref nProductID));
				isResult.WriteAttribute(StringResourceLookup.GetResourceString(208939), InstanceHolder001.tfg(ref nMajorVersion));
				isResult.WriteAttribute(StringResourceLookup.GetResourceString(209038), InstanceHolder001.tfg(ref nMinorVersion));
			}
			else if ((object)m_context != null)
			{
				if (WriteResponse)
				{
					string pr = null;
					quantityValue = Quantity;
					pr = InstanceHolder123.tor(new string[]
					{
						StringResourceLookup.GetResourceString(209032),
						InstanceHolder001.tfg(ref quantityValue),
						StringResourceLookup.GetResourceString(210812),
						InstanceHolder001.tfg(ref nProductID),
						StringResourceLookup.GetResourceString(210800),
						InstanceHolder001.tfg(ref nMajorVersion),
						StringResourceLookup.GetResourceString(210790),
						InstanceHolder001.tfg(ref nMinorVersion),
						StringResourceLookup.GetResourceString(210780)
					});
					HttpContextWrite(StringConcatenator.tbu(StringResourceLookup.GetResourceString(210777), pr));
				}
			}
		}

		public override void WriteKey(string strKey)
		{
			if (isResult != null)
			{
				isResult.WriteResultEx(StringResourceLookup.GetResourceString(210441), strKey);
			}
			else if ((object)m_context != null)
			{
				if (WriteResponse)
				{
					HttpContextWrite(StringJoiner.tde(StringResourceLookup.GetResourceString(210974), strKey, StringResourceLookup.GetResourceString(210968)));
				}
			}
		}

		public override string WriteKeyEnd()
		{
			if (isResult != null)
			{
				// Closes the element that WriteKeyStart opened, so calling this without that
				// earlier call unbalances the writer.
				isResult.WriteFullEndElement();
			}
			else if ((object)m_context != null)
			{
				if (WriteResponse)
				{
					HttpContextWrite(StringResourceLookup.GetResourceString(218540));
				}
			}
			// Returns an empty string on every path.
			return string.Empty;
		}

		public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
		{
			// activationKey is not used; only msg is written.
			WriteTheResponse(msg);
		}

		public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
		{
			// The base response is written only when HttpApiVersion matches one resource string;
			// for any other version this override writes nothing.
			if (StringMatcher.tcs(HttpApiVersion, StringResourceLookup.GetResourceString(218238)))
			{
				base.WriteUpgradeLicenseResponse(activationKey, msg, success);
			}
		}

		public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
		{
			HttpContextWrite(StringResourceLookup.GetResourceString(218223));
			if (success)
			{
				HttpContextWrite(StringResourceLookup.GetResourceString(218190));
				HttpContextWrite(msg);
				HttpContextWrite(StringResourceLookup.GetResourceString(220590));
				HttpContextWrite(StringResourceLookup.GetResourceString(220596));
				HttpContextWrite(activationKey);
				HttpContextWrite(StringResourceLookup.GetResourceString(220579));
			}
			else
			{
				HttpContextWrite(StringResourceLookup.GetResourceString(220572));
				HttpContextWrite(msg);
				HttpContextWrite(StringResourceLookup.GetResourceString(220564));
			}
			HttpContextWrite(StringResourceLookup.GetResourceString(220555));
		}

		public override string OrderID
		{
			get
			{
				// An ID already set from the hashtable wins over the request; without an HTTP context
				// the request cannot be read, so the stored value is returned unchanged.
				if (!StringHasValueChecker.IsNullOrEmpty(orderID) || (object)m_context == null)
				{
					return orderID;
				}
				// The query value is not stored back into orderID, so each read queries the
				// request again, unlike ReceiptID.
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(220238));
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
				if ((object)m_context != null)
				{
					// Tries two query keys in order and caches the result in receiptID. If both
					// are empty, the empty value is returned and the lookup runs again on the next
					// read.
					receiptID = RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(220356));
					if (StringHasValueChecker.IsNullOrEmpty(receiptID))
					{
						receiptID = RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(214009));
					}
				}
				return receiptID;
			}
		}

		public override string CustomerEmail
		{
			get
			{
				// Like the other customer getters below, this returns the stored field unless sxf
				// flags it, and otherwise reads a query value each time without caching it.
				if (!StringEmptyChecker.sxf(customerEmail))
				{
					return customerEmail;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(213423));
			}
		}

		public override string CustomerName
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerName))
				{
					return customerName;
				}
				// Two query values are joined with a resource separator, with the value read
				// second placed first: query values "A" for key 213411 and "B" for key 213389 give
				// "B", separator, "A".
				string pr = RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(213411));
				return StringJoiner.tde(RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(213389)), StringResourceLookup.GetResourceString(215257), pr);
			}
		}

		public override string CustomerCompany
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerCompany))
				{
					return customerCompany;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(215236));
			}
		}

		public override string CustomerAddress1
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerAddress1))
				{
					return customerAddress1;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(215208));
			}
		}

		public override string CustomerAddress2
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerAddress2))
				{
					return customerAddress2;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(216807));
			}
		}

		public override string CustomerCity
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerCity))
				{
					return customerCity;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(225776));
			}
		}

		public override string CustomerState
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerState))
				{
					return customerState;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(225763));
			}
		}

		public override string CustomerZip
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerZip))
				{
					return customerZip;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(225739));
			}
		}

		public override string CustomerCountry
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerCountry))
				{
					return customerCountry;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(227260));
			}
		}

		public override string CustomerPhone
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerPhone))
				{
					return customerPhone;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(226928));
			}
		}

		public override string CustomerIP
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerIP))
				{
					return customerIP;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(226585));
			}
		}

		public override string CustomerNotes
		{
			get
			{
				if (!StringEmptyChecker.sxf(customerNotes))
				{
					return customerNotes;
				}
				return RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(226565));
			}
		}

		public override int Quantity
		{
			get
			{
				// Maps the -1 sentinel to 1 and stores it in quantity. For example, if RawQuantity
				// yields -1, quantity becomes 1, so later RawQuantity reads return 1 without
				// parsing.
				quantity = RawQuantity;
				if (quantity == -1)
				{
					quantity = 1;
				}
				return quantity;
			}
		}

		public override int RawQuantity
		{
			get
			{
				// -1 marks a quantity that has not been resolved yet; any other value is returned
				// as cached.
				if (quantity != -1)
				{
					return quantity;
				}

				// Starts at -1, so if parsing throws, quantity stays -1 and the next read tries
				// the request again.
				int parsedQuantity = quantity;
				try
				{
					// zdx returning 0 means the query value matched, which picks which of two
					// query keys holds the count.
					if (StringComparer2.zdx(RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(228277)), StringResourceLookup.GetResourceString(227936)) == 0)
					{
						parsedQuantity = IntegerParser.toj(RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(222682)));
					}
					else
					{
						parsedQuantity = IntegerParser.toj(RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(222644)));
					}
				}
				catch
				{
				}
				quantity = parsedQuantity;
				return quantity;
			}
		}


		public override int MaintenancePlan
		{
			get
			{
				// Takes a year count from the form only when one query value matches a resource
				// string. The loop visits every form key whose value equals another resource
				// string and overwrites planYears each time, so the last matching key decides.
				int planYears = 0;
				try
				{
					Microsoft.AspNetCore.Http.IFormCollection itemName = InstanceHolder376.uig(HttpRequestAccessor.tbk(m_context));
					if (StringComparer2.zdx(RequestQueryString(HttpRequestAccessor.tbk(m_context), StringResourceLookup.GetResourceString(222606)), StringResourceLookup.GetResourceString(222275)) == 0)
					{
						System.Collections.Generic.IEnumerator<string> _enumerator = InstanceHolder482.uqk(Holder023.vay(itemName));
						try
						{
							while (EnumeratorMover.tdw(_enumerator))
							{
								string pr = InstanceHolder483.uqm(_enumerator);
								if (StringComparer2.zdx(InstanceHolder377.uii(itemName, pr).ToString(), StringResourceLookup.GetResourceString(222270)) == 0)
								{
									// mtqty comes from the key and its length minus one; a
									// resource prefix is then added to it to name the form field
									// that is parsed as the year count.
									string mtqty = InstanceHolder182.ttg(pr, StringLengthReader.tbg(pr) - 1);
									planYears = IntegerParser.toj(InstanceHolder277.uaq(InstanceHolder377.uii(itemName, StringConcatenator.tbu(StringResourceLookup.GetResourceString(223688), mtqty))));
								}
							}
						}
						finally
						{
							if (_enumerator != null)
							{
								// The enumerator is disposed in finally, so it is released even
								// when parsing throws partway through the loop.
								DisposableReleaser.DisposeObject(_enumerator);
							}
						}
					}
				}
				catch
				{
					planYears = 0;
				}
				if (planYears == 0)
				{
					planYears = base.MaintenancePlan;
				}
				return planYears;
			}
		}
	}
}

/*
 * Adapts ShareIt order notifications to the licensing server's e-commerce provider model. Order
 * details are read either from fields filled by SetPropertiesFromHashtable or straight from the
 * posted request form, with the stored field winning when set. WebHookHandler parses a URL-encoded
 * notification body into a list of actions: a user-information update for first purchases, then a
 * key delivery or subscription renewal. Per-product settings, such as email templates, come from
 * the server property "shareit_" plus the product ID. Generated keys are gathered with semicolons
 * and written back as plain text only under HTTP API version 1.0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using System.Net.Http.Headers;
using System.Text;
using NameValueCollection = System.Collections.Specialized.NameValueCollection;
using static Brilanor.ShareIt;
using Newtonsoft.Json;

namespace Brilanor
{

	public class ShareIt : ECommerceProvider
	{
		/// <summary>
		/// Created in Initialize and used by BuildKeyDeliveryFromOrder to read per-product and
		/// regional settings, so both constructors must run Initialize before any webhook is
		/// handled.
		/// </summary>
		private QlmServerPropertyMgr qlmServerPropertyMgr;

		public ShareIt(QlmContext qlmContext) : base(qlmContext)
		{
			// Both constructors share the same setup, so the product identity and the property
			// manager are set no matter which one is used.
			Initialize();
		}
		public ShareIt(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
		{
			Initialize();
		}
		private void Initialize()
		{
			QlmProductID = 24;
			QlmMajorVersion = 20;
			QlmMinorVersion = 0;
			QlmPublicKey = "c0plHQUH8IPbFQ==";
			QlmRequiresLicense = true;
			qlmServerPropertyMgr = new QlmServerPropertyMgr(qlmContext);
		}	
		/// <summary>
		/// Copies the ShareIt purchase and subscription IDs into the fields that OrderID and
		/// ReceiptID check first, so later reads skip the request form. Any exception, including
		/// one from the base call, is swallowed; fields assigned before the failure keep their
		/// values and the rest stay unset.
		/// </summary>
		public override void SetPropertiesFromHashtable(Hashtable hashArguments)
		{
			if (hashArguments == null) return;

			try 
			{
				base.SetPropertiesFromHashtable(hashArguments);

				if (hashArguments.Contains("PURCHASE_ID"))
				{
					orderID = hashArguments["PURCHASE_ID"].ToString();
				}
				if (hashArguments.Contains("subscriptionid"))
				{
					receiptID = hashArguments["subscriptionid"].ToString();
				}
			} 
			catch {}
		}

		/// <summary>
		/// Under API version 1.0 the response is ended only when a result holds errors, whatever
		/// was assigned; other versions return the stored flag.
		/// </summary>
		protected override bool WriteEndResponse
		{
			get
			{
				if (HttpApiVersion == "1.0")
				{
					if ((isResult != null) && (isResult.HasErrors)) return true;
					else return false;
				} 
				return this.writeEndResponse;
			}
			set
			{
				this.writeEndResponse = value;
			}
		}
		/// <summary>
		/// Left empty because keys are gathered one by one in WriteKey and output only in
		/// WriteKeyEnd.
		/// </summary>
		public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
		{
		}
		public override void WriteKey(string strKey)
		{
			// Joins keys with semicolons, so writing "A" then "B" yields "A;B". m_strKeys must be
			// non-null before the first call, since its Length is read.
			if (m_strKeys.Length>0) m_strKeys = m_strKeys + ";" + strKey;
			else m_strKeys = strKey;
		}
		public override string WriteKeyEnd()
		{
			// Only API version 1.0 writes the joined keys to the response as plain text; every
			// version returns them to the caller.
			if (HttpApiVersion == "1.0")
			{
				WriteResponseContentType("text/plain");
				WriteTheResponse(m_strKeys);
			}

			return m_strKeys;
		}
		public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
		{
			// The upgrade response is written only for API version 1.0; for other versions nothing
			// is written here.
			if (HttpApiVersion == "1.0")
			{
				base.WriteUpgradeLicenseResponse(activationKey, msg, success);
			}
		}
		public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
		{
			base.WriteRenewSubscriptionResponse(activationKey, msg, success);
		}

		public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
		{
			// Writes only the message; the activation key is not included in this response.
			WriteTheResponse(msg);
		}
		/// <summary>
		/// Order ID
		/// </summary>
		public override string OrderID
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(orderID)) return orderID;
				// Falls back to the posted PURCHASE_ID form field when no order ID was stored,
				// such as by SetPropertiesFromHashtable or BuildRevokeLicenseAction.
				return RequestForm(m_context.Request, "PURCHASE_ID");
			}
		}		
		/// <summary>
		/// customer email
		/// </summary>
		public override string CustomerEmail
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerEmail)) return customerEmail;
				return RequestForm(m_context.Request, "EMAIL");
			}
		}		
		/// <summary>
		/// customer name
		/// </summary>
		public override string CustomerName
		{
			get
			{
				// A stored name wins; otherwise first and last names are joined with one space.
				// For example FIRSTNAME "Ann" and LASTNAME "Lee" give "Ann Lee", only LASTNAME
				// "Lee" gives "Lee", and when both are empty REG_NAME is used.
				if (!string.IsNullOrWhiteSpace(customerName)) return customerName;

				string customerFirstName = RequestForm(m_context.Request, "FIRSTNAME");
				string customerLastName = RequestForm(m_context.Request, "LASTNAME");
				string fullname = string.Empty;
				if (string.IsNullOrEmpty(customerFirstName))
				{
					fullname = customerLastName;
				} 
				else 
				{
					fullname = customerFirstName;
					if (!string.IsNullOrEmpty(customerLastName))
					{
						fullname = fullname + " " + customerLastName;
					}					
				}

				if (string.IsNullOrEmpty(fullname))
				{
					fullname = RequestForm(m_context.Request, "REG_NAME");
				}

				return fullname;
			}
		}		
		/// <summary>
		/// customer Company
		/// </summary>
		public override string CustomerCompany
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerCompany)) return customerCompany;
				return RequestForm(m_context.Request, "COMPANY");
			}
		}		
		/// <summary>
		/// address
		/// </summary>
		public override string CustomerAddress1
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerAddress1)) return customerAddress1;
				return RequestForm(m_context.Request, "STREET");
			}
		}		
		/// <summary>
		/// address2
		/// </summary>
		public override string CustomerAddress2
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerAddress2)) return customerAddress2;
				// Unlike the other address fields, this one reads the lowercase form key "addr2".
				return RequestForm(m_context.Request, "addr2");
			}
		}		
		/// <summary>
		/// customer city
		/// </summary>
		public override string CustomerCity
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerCity)) return customerCity;
				return RequestForm(m_context.Request, "CITY");
			}
		}		
		/// <summary>
		/// customer State
		/// </summary>
		public override string CustomerState
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerState)) return customerState;
				return RequestForm(m_context.Request, "STATE");
			}
		}		
		/// <summary>
		/// customer Zip
		/// </summary>
		public override string CustomerZip
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerZip)) return customerZip;
				return RequestForm(m_context.Request, "ZIP");
			}
		}		

		/// <summary>
		/// customer Country
		/// </summary>
		public override string CustomerCountry
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerCountry)) return customerCountry;
				return RequestForm(m_context.Request, "COUNTRY");
			}
		}		
		/// <summary>
		/// customer Phone
		/// </summary>
		public override string CustomerPhone
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(customerPhone)) return customerPhone;
				return RequestForm(m_context.Request, "PHONE");
			}
		}		
		/// <summary>
		/// customer IP
		/// </summary>
		public override string CustomerIP { get { return ""; } }
		/// <summary>
		/// notes
		/// </summary>
		public override string CustomerNotes { get { return ""; } }
		/// <summary>
		/// Quantity
		/// </summary>
		public override int Quantity
		{
			get
			{
				// -1 marks "not yet read"; any other value is cached and returned unchanged.
				if (quantity != -1) return quantity;
				int nQuantity = quantity;

				// A value that fails conversion leaves the -1 marker, which is then turned into
				// the default of 1; a numeric value such as "3" is cached as 3.
				try { nQuantity = Convert.ToInt32 (RequestForm(m_context.Request, "QUANTITY")); } catch {}
                quantity = nQuantity;
				if (quantity == -1) quantity = 1;

				return quantity;

			}
		}

		public override int MaintenancePlan
		{
			get
			{
				// Looks for yearly_maintenance_plan in the form first, then in the query string; a
				// missing value gives 0, and a non-numeric one hits the catch and also gives 0.
				int nYears = 0;
				string sYears = string.Empty;
				try { sYears = RequestForm(m_context.Request, "yearly_maintenance_plan"); } catch {}
				try {
					if (string.IsNullOrEmpty(sYears)) sYears = RequestQueryString(m_context.Request, "yearly_maintenance_plan");
					if (!string.IsNullOrEmpty(sYears))  nYears = Convert.ToInt32 (sYears);
				} catch { nYears = 0;}

				return nYears;
			}
		}
		/// <summary>
		/// Receipt ID
		/// </summary>
		public override string ReceiptID
		{
			get
			{
				// if already stored
				if (!string.IsNullOrEmpty(receiptID)) return receiptID;

				// work out the receipt id - it might be passed to us as a query string item
				if (m_context!= null)
				{
					// With no HTTP context the method returns whatever is stored, which may be
					// null or empty.
					receiptID = RequestQueryString(m_context.Request, "subscriptionid");
				}

				return receiptID;
			}
		}

		public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, 
			out string errorMessage, out string logMessage)
		{
			errorMessage = string.Empty;
			logMessage = string.Empty;

			StringBuilder sbLog = new StringBuilder();
			StringBuilder sbError = new StringBuilder();
			List<WebHookAction> lstWebHookActions = new List<WebHookAction>();

            try
			{
				// Despite the parameter name, the body is parsed as a URL-encoded form, and each
				// field becomes a key of the collection.
				NameValueCollection nvcWebHookValues = HttpUtility.ParseQueryString(json);

				// If the webhook has the ORIG_PURCHASE_ID set, then this is a renewal.
				// So we don't need to update the UserInformation in this case
				
				if (string.IsNullOrEmpty(GetJsonValue(nvcWebHookValues, "ORIG_PURCHASE_ID")))
				{
					// this is a new purcahse, not a renewal
					WebHookAction whUpdateUserInfo = BuildUpdateUserInformationFromOrder(nvcWebHookValues, ref sbError);
					if (whUpdateUserInfo != null)
					{
						lstWebHookActions.Add(whUpdateUserInfo);
					}
				}

				// BuildKeyDeliveryFromOrder always returns an action object, so a key delivery or
				// renewal action is added on every call that reaches this point.
				WebHookAction whKeyDelivery = BuildKeyDeliveryFromOrder(nvcWebHookValues, ref sbError);
				if (whKeyDelivery != null)
				{
					lstWebHookActions.Add(whKeyDelivery);
				}

				// The action count goes into the log text, which the finally block copies to
				// logMessage.
				sbError.AppendFormat("Created {0} webhook actions.", lstWebHookActions.Count);
				sbError.AppendLine();
			}
			catch (Exception)
			{
			}
			finally
			{
				// The finally block sets both out values even when parsing throws; the exception
				// itself is dropped, so the caller gets the actions built so far.
				logMessage = sbError.ToString();
				errorMessage += sbLog.ToString();
			}

			return lstWebHookActions;
		}

		private WebHookAction BuildKeyDeliveryFromOrder(NameValueCollection nvcWebHookValues, ref StringBuilder sbLog)
		{
			WebHookAction webHookAction = new WebHookAction();
			NameValueCollection parameters = new NameValueCollection();

			try
			{
				sbLog.AppendFormat("Parsing order information. {0}", Environment.NewLine);

				// Server properties are loaded before the per-product lookup below reads them.
				qlmServerPropertyMgr.InitServerProperties();
				sbLog.AppendFormat("Initialized server properties order. {0}", Environment.NewLine);

				string orderID = GetJsonValue(nvcWebHookValues, "PURCHASE_ID");
				string productID = GetJsonValue(nvcWebHookValues, "PRODUCT_ID");
				string quantity = GetJsonValue(nvcWebHookValues, "QUANTITY");
				sbLog.AppendFormat("Purchase ID: {0}, Product ID: {1}. {2}", orderID, productID, Environment.NewLine);

				int iQuantity = 1;
				// TryParse sets iQuantity to 0 when QUANTITY is missing or non-numeric, which
				// overrides the 1 above and later stops is_quantity from being added.
				int.TryParse(quantity, out iQuantity);
				sbLog.AppendFormat("Quantity: {0}{1}", iQuantity, Environment.NewLine);

				string renewalType = string.Empty;
				renewalType = nvcWebHookValues["RENEWAL_TYPE"];

				string renewFromOrderID = GetJsonValue(nvcWebHookValues, "ORIG_PURCHASE_ID");
				// A non-empty ORIG_PURCHASE_ID marks a renewal of an earlier order; WebHookHandler
				// makes the same check to skip the user update.
				bool isSubscriptionRenewal = !string.IsNullOrEmpty(renewFromOrderID);
				// Per-product settings live in the "custom" section under "shareit_" plus the
				// ShareIt product ID, stored as a query string that is parsed into
				// nvcProductStore.
				string serverProperty = qlmServerPropertyMgr.GetServerProperty(m_context, "custom", "shareit_" + productID, "");
				
				sbLog.AppendFormat("Found server property for product {0}: {1}", productID, serverProperty);
				sbLog.AppendLine();

				NameValueCollection nvcProductStore = IsUtils.IsMiscPT.ConvertQueryStringToNvc(serverProperty);

                if (isSubscriptionRenewal)
				{
					sbLog.AppendFormat("Detected subscription renewal purchase.{0}", Environment.NewLine);

					webHookAction.name = "RenewSubscription";
					// Renewals are keyed by the original purchase ID, which serves as the
					// subscription ID for the RenewSubscription action.
					parameters.Add("subscriptionid", renewFromOrderID);
					try
					{
						if (string.IsNullOrEmpty(webHookAction.emailTemplate))
						{
							// Email is sent only when the product's settings name a renewal
							// template; with none, sendMail stays at its default.
							webHookAction.emailTemplate = nvcProductStore["is_emailtemplate_renew"];
							if (!string.IsNullOrEmpty(webHookAction.emailTemplate))
							{
								webHookAction.sendMail = true;
								sbLog.AppendFormat("Configured to send email using email template {0}.", webHookAction.emailTemplate);
								sbLog.AppendLine();
							}
						}
					}
					catch { }
                }
                else
				{
					// This is a new license
					if (string.IsNullOrEmpty(renewalType))
					{
						sbLog.AppendFormat("Detected regular product purchase.{0}", Environment.NewLine);
						// No RENEWAL_TYPE means a one-time sale, so the key gets a permanent
						// license model.
						parameters.Add("is_licensemodel", "permanent");
					}
					else
					{
						// This is a new subscription
						sbLog.AppendFormat("Detected new subscription purchase.{0}", Environment.NewLine);
						parameters.Add("is_licensemodel", "subscription");
						// A new subscription uses its own purchase ID as the subscription ID,
						// which is what a later renewal sends as ORIG_PURCHASE_ID.
						parameters.Add("subscriptionid", orderID);
					}

					// The full product property string is also passed on as URL arguments for
					// GetActivationKey.
					webHookAction.urlArgs = serverProperty;
					webHookAction.name = "GetActivationKey";
					if (iQuantity > 0) parameters.Add("is_quantity", iQuantity.ToString());
					parameters.Add("orderid", orderID);

					try
					{
						if (string.IsNullOrEmpty(webHookAction.emailTemplate))
						{
							// New licenses read the is_emailtemplate setting, not the renewal
							// template.
							webHookAction.emailTemplate = nvcProductStore["is_emailtemplate"];
							if (!string.IsNullOrEmpty(webHookAction.emailTemplate))
							{
								webHookAction.sendMail = true;
								sbLog.AppendFormat("Configured to send email using email template {0}.", webHookAction.emailTemplate);
								sbLog.AppendLine();
							}
						}
					}
					catch { }
				}

				string expiryDate = GetJsonValue(nvcWebHookValues, "EXPIRY_DATE");
				if (!string.IsNullOrEmpty(expiryDate))
				{
					const string dateTimeFormat = "dd/MM/yyyy";
					// The expiry date must arrive as day/month/year; any other format throws, the
					// outer catch logs it, and the action is returned without its parameters
					// because nvc is never assigned.
					DateTime dateTime = DateTime.ParseExact(expiryDate, dateTimeFormat, CultureInfo.InvariantCulture);
					// The date is re-emitted in the server's regional format, year-month-day by
					// default, so the day/month/year input is reordered.
					string dateFormat = qlmServerPropertyMgr.GetServerProperty(m_context, "regional", "dateFormat", "yyyy-MM-dd");
					parameters.Add("is_expdate", dateTime.ToString(dateFormat, CultureInfo.InvariantCulture));
					sbLog.AppendFormat("Added expiry date: {0}", dateTime.ToString(dateFormat, CultureInfo.InvariantCulture));
					sbLog.AppendLine();
				}

				string additional1 = GetJsonValue(nvcWebHookValues, "ADDITIONAL1");
				if (!string.IsNullOrEmpty(additional1))
				{
					// ADDITIONAL1 from the order is carried into the license's first user-data
					// field.
					parameters.Add("is_userdata1", additional1);
				}

				webHookAction.nvc = parameters;
			}
			catch (Exception ex)
			{
				sbLog.Append(ex.Message);
			}

			return webHookAction;
		}

		private WebHookAction BuildRevokeLicenseAction(NameValueCollection nvcWebHookValues, string subscriptionId, ref StringBuilder sbLog)
		{
			WebHookAction webHookAction = new WebHookAction();


			try
			{
				webHookAction.name = "RevokeLicense";
				NameValueCollection parameters = new NameValueCollection();

				// Storing the subscription ID in both fields makes later OrderID and ReceiptID
				// reads return it instead of request values.
				receiptID = subscriptionId;
				orderID = subscriptionId;

				parameters.Add("orderid", orderID);
				parameters.Add("subscriptionid", receiptID);
				// The orderid, subscriptionid and is_revoke parameters make up the RevokeLicense
				// request.
				parameters.Add("is_revoke", "true");

				webHookAction.nvc = parameters;

                sbLog.AppendFormat("Revoke request: subscriptionID: {0}", subscriptionId);
            }
			catch (Exception ex)
			{
				sbLog.Append(ex.Message);
			}

			return webHookAction;
		}

		private string GetNvcValue(NameValueCollection source, string name)
		{
            return source[name];
		}

		/// <summary>
		/// Reads a key from the parsed form collection; a missing key yields null, which callers
		/// test with string.IsNullOrEmpty.
		/// </summary>
		private string GetJsonValue(NameValueCollection source, string name)
		{
            return source[name];
		}

		private WebHookAction BuildUpdateUserInformationFromOrder(NameValueCollection nvcWebHook, ref StringBuilder sbLog)
		{
			WebHookAction webHookAction = new WebHookAction();
			NameValueCollection parameters = new NameValueCollection();

			try
			{
				string customerEmail = GetNvcValue(nvcWebHook, "EMAIL");
				if (string.IsNullOrEmpty(customerEmail))
				{
					// Without an email there is no user record to update, so null tells
					// WebHookHandler to skip this action.
					return null;
				}

				webHookAction.name = "UpdateUserInformation";

				string customerFirstName = GetNvcValue(nvcWebHook, "FIRSTNAME");
				string customerLastName = GetNvcValue(nvcWebHook, "LASTNAME");
				// Builds the full name with the same first/last/REG_NAME fallback as the
				// CustomerName property.
				string fullname = string.Empty;
				if (string.IsNullOrEmpty(customerFirstName))
				{
					fullname = customerLastName;
				}
				else
				{
					fullname = customerFirstName;
					if (!string.IsNullOrEmpty(customerLastName))
					{
						fullname = fullname + " " + customerLastName;
					}
				}

				if (string.IsNullOrEmpty(fullname))
				{
					fullname = GetNvcValue(nvcWebHook, "REG_NAME"); ;
				}

				// Missing source fields are added as null values rather than left out.
				parameters.Add("FullName", fullname);
                parameters.Add("Email", customerEmail);
                parameters.Add("Company", GetNvcValue(nvcWebHook, "COMPANY"));
                parameters.Add("Phone", GetNvcValue(nvcWebHook, "PHONE"));
                parameters.Add("Address1", GetNvcValue(nvcWebHook, "STREET"));
                parameters.Add("City", GetNvcValue(nvcWebHook, "CITY"));
				parameters.Add("State", GetNvcValue(nvcWebHook, "STATE"));
				parameters.Add("Zip", GetNvcValue(nvcWebHook, "ZIP"));
                parameters.Add("Country", GetNvcValue(nvcWebHook, "COUNTRY"));

                webHookAction.nvc = parameters;
			}
			catch (Exception ex)
			{
				sbLog.Append(ex.Message);
			}

			return webHookAction;
		}

		private bool ValidateDigitalRiverSignature(HttpContext context, string json, ref StringBuilder sbLog)
		{
			bool valid = false;

			try
			{
				// The expected signature comes from this request header and must equal the
				// computed HMAC-SHA256 of the raw body keyed with ProviderSharedKey.
				string signature = (string)context.Request.Headers["X-Chargify-Webhook-Signature-Hmac-Sha-256"];
				string calculatedSignature = ECommerceProvider.CalcHMACSHA256Hash(json, ProviderSharedKey);

				sbLog.AppendFormat("Signature: {0}, CalculatedSignature: {1}",
					signature, calculatedSignature);


				// The comparison is an exact string match, so the header must use the same text
				// encoding and letter case as CalcHMACSHA256Hash output.
				if (calculatedSignature == signature)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				sbLog.AppendFormat("Exception: {0}", ex.Message);
			}

			// Reached on mismatch or on any exception, such as a missing context, and then returns
			// false.
			return valid;
		}

	}
}

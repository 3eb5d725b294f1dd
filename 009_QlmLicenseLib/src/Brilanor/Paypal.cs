/*
 * Configures the base provider for Paypal notifications. Init fixes the product, version and
 * public-key settings, SetPropertiesFromHashtable maps the txn_id and subscr_id arguments, and the
 * getters read order, customer and quantity values from the query string when the stored fields
 * are blank. Keys are written as a Keys element holding one Key per license. They go through the
 * isResult document writer when it exists, or else as raw XML text to the HTTP response when
 * WriteResponse is set. WriteKeyStart, WriteKey and WriteKeyEnd must be called in that order so
 * the element opened by the first is closed by the last.
 */
using System;
using System.Collections;
using QlmServerHelper;
// Ref QlmServerAPI project for this reference
using QlmServerUtils;

namespace Brilanor
{
    public class Paypal : ECommerceProvider
    {
        /// <summary>
        /// Both constructors run Init after the base constructor, so the fixed settings replace any
        /// the base assigned to those properties.
        /// </summary>
        public Paypal(QlmContext qlmContext) : base(qlmContext)
        {
            Init();
        }

        public Paypal(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext m_context) : base(qlmContext, m_context)
        {
            Init();
        }

        /// <summary>
        /// Assigns a fixed product id, major and minor version, public key and requires-license
        /// flag to the inherited Qlm properties.
        /// </summary>
        private void Init()
        {
            QlmProductID = 18;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = "TQkIau1IzK+Ppg==";
            QlmRequiresLicense = true;
        }

        /// <summary>
        /// Runs the base mapping first, then txn_id sets orderID and subscr_id sets receiptID. A
        /// null table is ignored, and any exception is swallowed while keeping values already set.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null) return;
            try
            {
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments.Contains("txn_id"))
                {
                    orderID = hashArguments["txn_id"].ToString();
                }
                if (hashArguments.Contains("subscr_id"))
                {
                    receiptID = hashArguments["subscr_id"].ToString();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Writes the result document whenever one exists, whatever the API version or error state,
        /// through WriteTheResponse.
        /// </summary>
        public override void WriteEnd()
        {
            if (isResult != null)
            {
                WriteTheResponse(isResult.GetResult());
            }
        }

        /// <summary>
        /// Emits OrderID and Email as entries in the result document. Without a document, they are
        /// written as plain XML tags straight to the response when WriteResponse is set; with
        /// neither, nothing is written.
        /// </summary>
        public override void WriteOrderInfo()
        {
            if (isResult != null)
            {
                isResult.WriteResultEx("OrderID", OrderID);
                isResult.WriteResultEx("Email", CustomerEmail);
            }
            else
            {
                if (m_context != null && WriteResponse)
                {
                    HttpContextWrite("<OrderID>" + OrderID + "</OrderID>");
                    HttpContextWrite("<Email>" + CustomerEmail + "</Email>");
                }
            }
        }

        /// <summary>
        /// Opens the Keys element with quantity, product, major and minor attributes. For quantity
        /// 2, product 5 and version 1.0, the raw form is &lt;Keys quantity="2" product="5"
        /// major="1" minor="0"&gt;. Reading Quantity here may trigger the RawQuantity request
        /// lookup.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            if (isResult != null)
            {
                isResult.WriteStartElement("Keys");
                isResult.WriteAttribute("quantity", Quantity.ToString());
                isResult.WriteAttribute("product", nProductID.ToString());
                isResult.WriteAttribute("major", nMajorVersion.ToString());
                isResult.WriteAttribute("minor", nMinorVersion.ToString());
            }
            else
            {
                if (m_context != null && WriteResponse)
                {
                    string strArgs = " quantity=\"" + Quantity.ToString() + "\" product=\"" + nProductID.ToString() + "\" major=\"" + nMajorVersion.ToString() + "\" minor=\"" + nMinorVersion.ToString() + "\">";
                    HttpContextWrite("<Keys " + strArgs);
                }
            }
        }

        /// <summary>
        /// Each key becomes one Key element inside the element opened by WriteKeyStart.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (isResult != null)
            {
                isResult.WriteResultEx("Key", strKey);
            }
            else
            {
                if (m_context != null && WriteResponse)
                {
                    HttpContextWrite("<Key>" + strKey + "</Key>");
                }
            }
        }

        /// <summary>
        /// Closes the Keys element on the same path WriteKeyStart used. The return value is always
        /// empty, so callers get no key text from this provider.
        /// </summary>
        public override string WriteKeyEnd()
        {
            if (isResult != null)
            {
                isResult.WriteFullEndElement();
            }
            else
            {
                if (m_context != null && WriteResponse)
                {
                    string result = string.Empty;
                    result = "</Keys>";
                    HttpContextWrite(result);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Sends the message through WriteTheResponse without any key wrapping.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }

        // AVADMIN-797
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Only API 1.0 produces the base upgrade response; for other versions this override
            // writes nothing.
            if (HttpApiVersion == "1.0")
            {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
        }

        /// <summary>
        /// Writes straight to the response, bypassing both isResult and WriteResponse. On success
        /// the message is followed by a Key element holding the activation key. On failure only the
        /// error element is written inside the root.
        /// </summary>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            //<ZenvoTor><success>msg</success></ZenvoTor>        
            HttpContextWrite("<ZenvoTor>");
            if (success)
            {
                HttpContextWrite("<success>");
                HttpContextWrite(msg);
                HttpContextWrite("</success>");
                HttpContextWrite("<Key>");
                HttpContextWrite(activationKey);
                HttpContextWrite("</Key>");

            }
            else
            {
                HttpContextWrite("<error>");
                HttpContextWrite(msg);
                HttpContextWrite("</error>");
            }
            HttpContextWrite("</ZenvoTor>");
        }

        /// <summary>
        /// Returns the stored value when it is set or when there is no request. Otherwise it reads
        /// txn_id from the query string on each call without caching it.
        /// </summary>
        public override string OrderID
        {
            get
            {
                if (!string.IsNullOrEmpty(orderID) || m_context == null)
                {
                    return orderID;
                }
                return RequestQueryString(m_context.Request, "txn_id");
            }
        }

        /// <summary>
        /// Tries subscr_id, then is_subscr_id, and caches the result in receiptID. An empty result
        /// is looked up again on the next call.
        /// </summary>
        public override string ReceiptID
        {
            get
            {
                if (!string.IsNullOrEmpty(receiptID))
                {
                    return receiptID;
                }
                if (m_context != null)
                {
                    receiptID = RequestQueryString(m_context.Request, "subscr_id");
                    if (string.IsNullOrEmpty(receiptID))
                    {
                        receiptID = RequestQueryString(m_context.Request, "is_subscr_id");
                    }
                }
                return receiptID;
            }
        }

        /// <summary>
        /// From here the customer getters return the stored field when it is not blank. Otherwise
        /// they read the matching notification query key, such as payer_email, address_street or
        /// address_country_code, without caching. They read m_context.Request directly, so they
        /// expect an HTTP context.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerEmail))
                {
                    return customerEmail;
                }
                return RequestQueryString(m_context.Request, "payer_email");
            }
        }

        /// <summary>
        /// Joins first_name and last_name with a space, so when both are missing the result is a
        /// single space.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerName))
                {
                    return customerName;
                }
                string lname = RequestQueryString(m_context.Request, "last_name");
                return RequestQueryString(m_context.Request, "first_name") + " " + lname;
            }
        }

        public override string CustomerCompany
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCompany))
                {
                    return customerCompany;
                }
                return RequestQueryString(m_context.Request, "payer_business_name");
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerAddress1))
                {
                    return customerAddress1;
                }
                return RequestQueryString(m_context.Request, "address_street");
            }
        }

        public override string CustomerAddress2
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerAddress2))
                {
                    return customerAddress2;
                }
                return RequestQueryString(m_context.Request, "cust_address2");
            }
        }

        public override string CustomerCity
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCity))
                {
                    return customerCity;
                }
                return RequestQueryString(m_context.Request, "address_city");
            }
        }

        public override string CustomerState
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerState))
                {
                    return customerState;
                }
                return RequestQueryString(m_context.Request, "address_state");
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerZip))
                {
                    return customerZip;
                }
                return RequestQueryString(m_context.Request, "address_zip");
            }
        }

        public override string CustomerCountry
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCountry))
                {
                    return customerCountry;
                }
                return RequestQueryString(m_context.Request, "address_country_code");
            }
        }

        public override string CustomerPhone
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerPhone))
                {
                    return customerPhone;
                }
                return RequestQueryString(m_context.Request, "cust_phone");
            }
        }

        // Paypal doesn't pass this in WHS
        public override string CustomerIP
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerIP))
                {
                    return customerIP;
                }
                return RequestQueryString(m_context.Request, "cust_ip");
            }
        }

        // Paypal doesn't pass this in WHS
        public override string CustomerNotes
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerNotes))
                {
                    return customerNotes;
                }
                return RequestQueryString(m_context.Request, "memo");
            }
        }

        /// <summary>
        /// A value of -1 means unknown, and Quantity maps it to 1. The raw value is also stored
        /// back into the field.
        /// </summary>
        public override int Quantity
        {
            get
            {
                quantity = RawQuantity;
                if (quantity == -1)
                {
                    return 1;
                }
                return quantity;
            }
        }

        /// <summary>
        /// For cart transactions, quantity1, the quantity of the first cart line, is used; for
        /// other types the plain quantity value is used. Any failure in the lookup or conversion
        /// keeps -1, which is not treated as cached, so the next read tries again.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                {
                    return quantity;
                }
                int q = quantity;
                try
                {
                    if (RequestQueryString(m_context.Request, "txn_type").CompareTo("cart") == 0)
                    {
                        q = Convert.ToInt32(RequestQueryString(m_context.Request, "quantity1"));
                    }
                    else
                    {
                        q = Convert.ToInt32(RequestQueryString(m_context.Request, "quantity"));
                    }
                }
                catch
                { }
                quantity = q;
                return quantity;
            }
        }

        /// <summary>
        /// MaintenancePlan sent by IS on maintenance purchase
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                // For cart transactions, each form field whose value is MaintenancePlan marks a
                // cart line. The last character of that field's name is taken as the line number,
                // and the matching quantity field gives the plan, so item_name2 set to
                // MaintenancePlan reads quantity2. When several fields match, the last one wins.
                // Errors or a zero result fall back to the base class value.
                int maintenancePlan = 0;
                try
                {
                    var data = m_context.Request.Form;

                    if (RequestQueryString(m_context.Request, "txn_type").CompareTo("cart") == 0)
                    {
                        foreach (string key in data.Keys)
                        {
                            if (data[key].ToString().CompareTo("MaintenancePlan") == 0)
                            {
                                string test = key.Substring(key.Length - 1);
                                maintenancePlan = Convert.ToInt32((string)data["quantity" + test]);
                            }
                        }
                    }
                }
                catch
                {
                    maintenancePlan = 0;
                }
                if (maintenancePlan == 0)
                {
                    maintenancePlan = base.MaintenancePlan;  // Check from submission (OrderLineExtra)
                }
                return maintenancePlan;
            }
        }
    }
}

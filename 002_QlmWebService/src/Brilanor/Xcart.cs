/*
 * Reads order and customer values for the license server from a hashtable or, when a request
 * context was passed in, from that request, and writes issued keys and results back to it. The
 * order and customer getters return a non-blank stored field first and otherwise fall back to the
 * query string, while quantity and maintenance plan try the form body before the query string.
 * Keys collect in the shared m_strKeys through WriteKey and are sent in one reply by WriteKeyEnd,
 * so all WriteKey calls must come first. WriteEnd and WriteUpgradeLicenseResponse send base output
 * only for certain API versions.
 */
using System;
using System.Collections;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;

namespace Brilanor
{
    public class Xcart : ECommerceProvider
    {
        /// <summary>
        /// No product ID, version or key is set here; without a context the getters can return only
        /// their stored fields.
        /// </summary>
        public Xcart(QlmServerHelper.QlmContext qlmContext) : base(qlmContext)
        {
        }
        public Xcart(QlmServerHelper.QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
        }

        /// <summary>
        /// Base properties are copied first, then order_id and receipt_id; a null table does
        /// nothing, and any exception is swallowed, so a failure inside the base call leaves both
        /// IDs unset.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null)
                return;
            try
            {
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments.ContainsKey("order_id"))
                    orderID = QlmStringHelper.NullToString(hashArguments["order_id"]);
                if (hashArguments.ContainsKey("receipt_id"))
                    receiptID = QlmStringHelper.NullToString(hashArguments["receipt_id"]);                          
            }
            catch { }
        }


        /// <summary>
        /// Nothing is written when key output starts; the keys are sent in one piece by
        /// WriteKeyEnd.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // do nothing.
        }

        /// <summary>
        /// Joins keys with " | " including the spaces, so keys A then B give "A | B"; m_strKeys
        /// must be non-null before the first call because its Length is read.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
            {
                m_strKeys = m_strKeys + " | " + strKey;
            }
            else
            {
                m_strKeys = strKey;
            }
        }

        public override string WriteKeyEnd()
        {
            string returnKey = string.Empty;
            // Under API version 1.0028 an upgrade-license write sends nothing and returns empty,
            // whatever keys were collected.
            if (HttpApiVersion != null && HttpApiVersion.Equals("1.0028") && WriteType == EWriteType.UpgradeLicense)
            {
                return string.Empty;
            }

            // Without a request context nothing is written and the empty string is returned, even
            // when keys were collected.
            if (m_context != null)
            {
                returnKey = m_strKeys;
                WriteTheResponse(m_strKeys);
            }
            return returnKey;
        }


        public override void WriteEnd()
        {
            // Version 1.0027 sends the result only when it has errors; any other version,
            // including a null one, sends it only when WriteEndResponse is set. A null result
            // sends nothing either way.
            if(HttpApiVersion != null && HttpApiVersion.Equals("1.0027"))
            {
                if (isResult != null)
                {
                    if (isResult.HasErrors)
                    {
                        WriteTheResponse(isResult.GetResult());
                    }
                }
            }
            else
            {
                if (isResult != null)
                {
                    if (WriteEndResponse)
                    {
                        WriteTheResponse(isResult.GetResult());
                    }
                }
            }
        }

        /// <summary>
        /// Only the message text is sent; the activation key is not part of the reply.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }


        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Only API version 1.0026 gets the base upgrade reply; any other version, including a
            // null one, writes nothing.
            if (HttpApiVersion != null && HttpApiVersion.Equals("1.0026"))
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
        }

        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // Passes straight to the base reply, with no API version check.
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);           
        }

        public override string OrderID
        {
            get
            {
                // A stored ID that is only whitespace counts as missing, so it falls through to
                // the query string, which is returned without being stored.
                if (!string.IsNullOrWhiteSpace(orderID))
                    return orderID;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "order_id");
                return orderID;
            }
        }

        public override string CustomerEmail
        {
            get
            {
                // A non-blank value read from the query is stored in customerEmail, so later reads
                // skip the request; an empty value is stored too but is read again next time, and
                // an exception from the lookup is swallowed and leaves the field as it was.
                if (!string.IsNullOrWhiteSpace(customerEmail))
                    return customerEmail;
                try
                {
                    if(m_context != null)
                        customerEmail = RequestQueryString(m_context.Request, "customer_email");
                } 
                catch
                { }

                // Turns null into empty, so callers never get null from this getter.
                if(customerEmail == null)
                    customerEmail = string.Empty;

                return customerEmail;
                 
            }
        }

        public override string CustomerName
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerName))
                    return customerName;
     
                if (m_context != null)
                {
                    string name = RequestQueryString(m_context.Request, "customer_name");

                    // When customer_name is null or empty, the first and last names are joined
                    // with a space, so Ann and Lee give "Ann Lee"; with neither present the result
                    // is a single space. Nothing is stored.
                    if (string.IsNullOrEmpty(name))
                    {  
            string firstName = RequestQueryString(m_context.Request, "customer_firstname");
            string lastName = RequestQueryString(m_context.Request, "customer_lastname");
            return firstName + " " + lastName;
                    }
                    return name;
                }
                return customerName;
               
            }
        }

        public override string CustomerCompany
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerCompany))
                    return customerCompany;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "customer_company");

                return customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerAddress1))
                    return customerAddress1;
                if (m_context != null) 
                    return RequestQueryString(m_context.Request, "customer_address");

                return customerAddress1;
            }
        }

        public override string CustomerAddress2
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerAddress2))
                    return customerAddress2;
                if (m_context != null) 
                    return RequestQueryString(m_context.Request, "customer_address2");

                return customerAddress2;
            }
        }

        public override string CustomerCity
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerCity))
                    return customerCity;
                if (m_context != null) 
                    return RequestQueryString(m_context.Request, "customer_city");

                return customerCity;
            }
        }

        public override string CustomerState
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerState))
                    return customerState;
                if (m_context != null) 
                        return RequestQueryString(m_context.Request, "customer_state");
                                    
                return customerState;
            }
        }

        public override string CustomerZip
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerZip))
                    return customerZip;
                // The zip is read from the customer_zipcode parameter.
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "customer_zipcode");

                return customerZip;
            }
        }

        public override string CustomerCountry
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerCountry))
                    return customerCountry;
                if (m_context != null) 
                    return RequestQueryString(m_context.Request, "customer_country");

                return customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get 
            {
                if (!string.IsNullOrWhiteSpace(customerPhone))
                    return customerPhone;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "customer_phone");

                return customerPhone;
            }
        }

        /// <summary>
        /// IP and notes are always empty here, whatever the request holds.
        /// </summary>
        public override string CustomerIP
        {
            get { return ""; }    // not present
        }

        public override string CustomerNotes
        {
            get { return ""; }    // not present
        }

        // the quantity attached to the key-number or 1
        public override int Quantity
        {
            get
            {
                // The result is written back to quantity, so once -1 has been turned into 1, later
                // RawQuantity calls also return 1 instead of reading the request again.
                quantity = RawQuantity;
                if (quantity == -1)
                    quantity = 1;
                return quantity;
            }
        }

        // the raw quantity attached to the key-number
        public override int RawQuantity
        {
            get
            {
                // -1 marks a quantity not yet read; any other value, including 0, is returned as
                // cached.
                if (quantity != -1)
                    return quantity;

                if (m_context != null)
                {
                    int q = quantity;
                    string querystring = string.Empty;
                    try
                    {
                        // The form body is tried first, and the query string only when the form
                        // lookup throws or yields empty, so form qty=2 wins over query qty=5.
                        querystring = RequestForm(m_context.Request, "qty");
                    }
                    catch { }

                    try
                    {
                        if (string.IsNullOrEmpty(querystring))
                        {
                            querystring = RequestQueryString(m_context.Request, "qty");
                        }

                        if (!string.IsNullOrEmpty(querystring))
                        {
                            // A non-numeric or overflowing value is swallowed and leaves q at -1,
                            // so the request is read again on the next call.
                            q = Convert.ToInt32(querystring);
                        }
                    }
                    catch { }

                    quantity = q;
                    return quantity;
                }

                return quantity;

            }
        }
    
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    // With a context the stored maintenancePlan is ignored: form maint is tried,
                    // then query maint, and nothing is cached.
                    int plan = 0;
                    string querystring = string.Empty;

                    try
                    {
                        querystring = RequestForm(m_context.Request, "maint");
                    }
                    catch { }

                    try
                    {
                        if (string.IsNullOrEmpty(querystring))
                        {
                            querystring = RequestQueryString(m_context.Request, "maint");
                        }

                        if (!string.IsNullOrEmpty(querystring))
                        {
                            // A missing value keeps plan at 0, and a non-numeric or overflowing
                            // value is caught and gives 0, so maint=6 yields 6 while maint=x or
                            // maint=99999999999 yields 0.
                            plan = Convert.ToInt32(querystring);
                        }
                    }
                    catch
                    {
                        plan = 0;
                    }
                    return plan;
                }

                // The stored plan is used only when there is no request context.
                return maintenancePlan;        
            }
        }
        
    }
}

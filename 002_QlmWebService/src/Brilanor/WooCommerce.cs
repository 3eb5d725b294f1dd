/*
 * Reads order and customer values for the license server from a hashtable, or from the request
 * query string of the HttpContext passed to the constructor, and writes issued keys and results
 * back to that request. Keys go into the shared m_strKeys through WriteKey and are sent in one
 * reply by WriteKeyEnd, so every WriteKey call must come before WriteKeyEnd. WriteEnd sends the
 * base result object only under conditions that depend on the API version. OrderID, ReceiptID and
 * CustomerEmail prefer a non-empty stored field, while the address and contact getters prefer the
 * query string whenever a context exists. The shared quantity field uses -1 to mean not read yet.
 */
using System;
using System.Collections;
using Microsoft.AspNetCore.Http;
using QlmSystem.Environment;
using Brilanor;
using QlmWebService.Model.SOAP;
using Newtonsoft.Json;
using QlmServerHelper;
using Parameters.Database.Entities;

namespace Brilanor
{
    public class WooCommerce : ECommerceProvider
    {
        /// <summary>
        /// Both constructors set the same product ID, version 20.0, public key and license
        /// requirement; only the second passes a request context, and without one the getters
        /// return their stored fields.
        /// </summary>
        public WooCommerce(QlmContext qlmContext) : base(qlmContext)
        {
            QlmProductID = 16;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = "B6F83E11-B386-400A-BAAD-5D16F5F157B4";
            QlmRequiresLicense = true;
        }
        public WooCommerce(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
            QlmProductID = 16;
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmPublicKey = "B6F83E11-B386-400A-BAAD-5D16F5F157B4";
            QlmRequiresLicense = true;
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
            catch {} 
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
        /// Joins keys with "||", so keys A then B give "A||B"; m_strKeys must be non-null before
        /// the first call because its Length is read.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
            {
                m_strKeys = m_strKeys + "||" + strKey;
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
                if(isResult != null)
                {
                    if(WriteEndResponse)
                    {
                        WriteTheResponse(isResult.GetResult());
                    }            
                } 
            }
        }

        /// <summary>
        /// Writes nothing, so no upgrade reply is produced by this provider.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // do nothing.
        }

        /// <summary>
        /// Only the message text is sent; the activation key is not part of the reply.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }

        public override string OrderID
        {
            get
            {
                // A non-empty stored ID, such as one from the hashtable, wins; otherwise the query
                // value is returned without being stored, so each read goes back to the request.
                // orderID must be non-null because its Length is read.
                if (orderID.Length > 0)
                    return orderID;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "order_id");
                return orderID;
            }
        }

        public override string ReceiptID
        {
            get
            {
                if (!string.IsNullOrEmpty(receiptID))
                    return receiptID;
                // Unlike OrderID, the query value is stored in receiptID, so once it is non-empty
                // later reads skip the request.
                if (m_context != null)
                    receiptID = RequestQueryString(m_context.Request, "receipt_id");
                return receiptID;
            }
        }

        public override string CustomerEmail
        {
            get {
                // A non-empty stored email wins over the query string; customerEmail must be
                // non-null because its Length is read.
                if (customerEmail.Length > 0)
                    return customerEmail;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "customer_email");
                return customerEmail;
            }
        }

        public override string CustomerName
        {
            get
            { 
                // Whenever a context exists the query value is returned even if customerName is
                // set, so the field is used only without a request; the company, address, city,
                // state, zip, country and phone getters below follow the same rule.
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "customer_name");
                
                return customerName; 
            }
        }

        public override string CustomerCompany
        {
            get 
            {
                if (m_context != null) 
                    return RequestQueryString(m_context.Request, "customer_company");

                return customerCompany;
            }
        }

        public override string CustomerAddress1
        {
            get
            {
                if (m_context != null) 
                    return RequestQueryString(m_context.Request, "customer_address");

                return customerAddress1; 
            }
        }

        public override string CustomerAddress2
        {
            get 
            { 
                if (m_context != null) 
                    return RequestQueryString(m_context.Request, "customer_address2");

                return customerAddress2; 
            }
        }

        public override string CustomerCity
        {
            get 
            { 
                if (m_context != null) 
                    return RequestQueryString(m_context.Request, "customer_city");

                return customerCity; 
            }
        }

        public override string CustomerState
        {
            get 
            {
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "customer_state");

                return customerState; 
            }
        }

        public override string CustomerZip
        {
            get 
            {
                if (m_context != null)
                        return RequestQueryString(m_context.Request, "customer_zip");

                return customerZip; 
            }
        }

        public override string CustomerCountry
        {
            get 
            {
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "customer_country");

                return customerCountry;
            }
        }

        public override string CustomerPhone
        {
            get 
            {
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
            get { return ""; }
        }

        public override string CustomerNotes
        {
            get { return ""; }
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
                    try
                    {
                        // qty=3 caches 3; a value such as qty=abc throws FormatException, which is
                        // swallowed and leaves q at -1, so the next call reads the request again.
                        q = Convert.ToInt32(RequestQueryString(m_context.Request, "qty"));
                    }
                    catch {}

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
                // With a context the plan always comes from the query string maint and
                // maintenancePlan is ignored; nothing is cached, so each read parses the request
                // again.
                if (m_context != null)
                {
                    int plan = 0;
                    string querystring = string.Empty;

                    try
                    {
                        querystring = RequestQueryString(m_context.Request, "maint");
                    }
                    catch { }

                    try
                    {
                        if (string.IsNullOrWhiteSpace(querystring))
                        {
                            querystring = RequestQueryString(m_context.Request, "maint");
                        }

                        if (!string.IsNullOrWhiteSpace(querystring))
                        {
                            // A blank value keeps plan at 0 and a non-numeric or overflowing value
                            // is caught and gives 0, so maint=12 yields 12 and maint=x yields 0.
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

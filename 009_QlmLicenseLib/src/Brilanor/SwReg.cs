/*
 * Implements a store-specific e-commerce provider on top of ECommerceProvider: it reads order and
 * customer data either from values already set from a Hashtable or from the current HTTP request's
 * query string. Each getter checks its backing field first and falls back to a query key only when
 * an HttpContext is present. Keys are returned as a "<softshop>" block: WriteKeyStart opens it,
 * WriteKey collects keys into m_strKeys, and WriteKeyEnd writes the keys and the closing tag, so
 * the three calls must run in that order.
 */
using System;
using System.Collections;
using Microsoft.AspNetCore.Http;

namespace Brilanor
{
    public class SWREG : ECommerceProvider
    {
        public SWREG(QlmServerHelper.QlmContext qlmContext) : base(qlmContext)
        {
        }
        public SWREG(QlmServerHelper.QlmContext qlmContext, HttpContext m_context) :base(qlmContext, m_context)
        {
        }
        /// <summary>
        /// Runs the base mapping first and then takes the order number from "o_no" and the receipt
        /// ID from "subscriptionID". A null table leaves everything unchanged. Any exception is
        /// swallowed, so if the base call throws, neither key is applied.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (null == hashArguments) return;
            try
            {
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments.Contains("o_no")) orderID = hashArguments["o_no"].ToString();
                if (hashArguments.Contains("subscriptionID")) receiptID = hashArguments["subscriptionID"].ToString();
                
            }
            catch
            {
            }
        }
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // Written only when there is a response to write to; without an HttpContext nothing is
            // emitted.
            if (null != m_context) WriteTheResponse("<softshop>");
        }
        public override void WriteKey(String strKey)
        {
            // Keys are buffered, not written, until WriteKeyEnd, joined by ";": writing "A" and
            // then "B" gives "A;B". This relies on m_strKeys being non-null before the first call.
            if (m_strKeys.Length > 0) m_strKeys = m_strKeys + ";" + strKey;
            else m_strKeys = strKey;
        }
        public override string WriteKeyEnd()
        {
            // Returns an empty string when there is no HttpContext; otherwise the returned text is
            // exactly what was written.
            string sResponse = string.Empty;
            if (null != m_context)
            {
                sResponse = m_strKeys + "</softshop>";
                WriteTheResponse(sResponse);
            }
            return sResponse;
        }
        public override string OrderID
        {
            get
            {
                // A non-blank field wins; the query key "o_no" is read only when the field is
                // blank and a context exists.
                if (!string.IsNullOrWhiteSpace(orderID)) return orderID; // possibly set by SetPropertiesFromHashtable
                if (null != m_context) return RequestQueryString(m_context.Request, "o_no");
                return orderID;
            }
        }
        public override string CustomerEmail
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerEmail)) return customerEmail; // possibly set by SetPropertiesFromHashtable
                if (null != m_context) return RequestQueryString(m_context.Request, "email");
                return customerEmail;
            }
        }
        public override string CustomerName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerName)) return customerName; // possibly set by SetPropertiesFromHashtable
                if (null != m_context)
                {
                    // Falls back to joining "initals" and "name" with a space when "_name" is
                    // empty: "J" and "Smith" give "J Smith", and two empty values give a single
                    // space rather than an empty string.
                    String sName = RequestQueryString(m_context.Request, "_name");
                    if (sName.Length == 0)
                    {
                        string sInitials = RequestQueryString(m_context.Request, "initals");
                        string sSurname = RequestQueryString(m_context.Request, "name");
                        sName = sInitials + " " + sSurname;
                    }
                    return sName;
                }
                return customerName;
            }
        }
        public override string CustomerCompany
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCompany)) return customerCompany; // possibly set by SetPropertiesFromHashtable
                if (null != m_context)
                {
                    return RequestQueryString(m_context.Request, "co_name");
                }
                return customerCompany;
            }
        }
        public override string CustomerAddress1
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress1)) return customerAddress1;
                if (null != m_context)
                {
                    return RequestQueryString(m_context.Request, "add1");
                }
                return customerAddress1;
            }
        }
        public override string CustomerAddress2
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress2)) return customerAddress2;
                if (null != m_context)
                {
                    return RequestQueryString(m_context.Request, "add2");
                }
                return customerAddress2;
            }
        }
        public override string CustomerCity
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCity)) return customerCity;
                if (null != m_context)
                {
                    return RequestQueryString(m_context.Request, "add3");
                }
                return customerCity;
            }
        }
        public override string CustomerState
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerState)) return customerState;
                if (null != m_context)
                {
                    return RequestQueryString(m_context.Request, "add4");
                }
                return customerState;
            }
        }
        public override string CustomerZip
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerZip)) return customerZip;
                if (null != m_context)
                {
                    return RequestQueryString(m_context.Request, "add5");
                }
                return customerZip;
            }
        }
        public override string CustomerCountry
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCountry)) return customerCountry;
                if (null != m_context)
                {
                    return RequestQueryString(m_context.Request, "add6");
                }
                return customerCountry;
            }
        }
        public override string CustomerPhone
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(customerPhone)) return customerPhone;
                if (null != m_context)
                {
                    return RequestQueryString(m_context.Request, "phone");
                }
                return customerPhone;
            }
        }
        public override string CustomerIP
        {
            get
            {
                return "";
            }
        }
        public override string CustomerNotes
        {
            get
            {
                return "";
            }
        }

        public override int Quantity
        {
            get
            {
                // -1 marks an unread quantity; once set, it is returned without touching the
                // request again.
                if (quantity != -1) return quantity;
                if (null != m_context)
                {
                    int nQty = quantity;
                    try
                    {
                        // If conversion throws, nQty keeps -1 and is replaced by 1 below, so "abc"
                        // yields 1 while "3" yields 3. A parsed "0" is kept as 0.
                        nQty = Convert.ToInt32(RequestQueryString(m_context.Request, "qty"));
                    }
                    catch
                    {
                    }
                    // The result is cached in the field, so later reads skip the query string.
                    quantity = nQty;
                    if(quantity == -1) quantity = 1; 
                    return quantity; 
                }
                return quantity;
            }
        }

        public override int MaintenancePlan
        {
            get
            {
                // Unlike Quantity, this value is not cached; each read with a context parses the
                // request again, and the maintenancePlan field is used only when there is no
                // context.
                if (null != m_context)
                {
                    int nMaintPlan = 0;
                    String sMaintPlan = string.Empty;
                    try
                    {
                        sMaintPlan = RequestQueryString(m_context.Request, "yearly_maintenance_plan");
                    }
                    catch { }
                    try
                    {
                        if (null == sMaintPlan || sMaintPlan == string.Empty) sMaintPlan = RequestQueryString(m_context.Request, "yearly_maintenance_plan");
                        // A value that is missing or not a number makes this conversion fail, and
                        // the result falls back to 0.
                        nMaintPlan = Convert.ToInt32(sMaintPlan);
                    }
                    catch
                    {
                        nMaintPlan = 0;
                    }
                    return nMaintPlan;
                }
                return maintenancePlan;
            }
 
        }
    }
}

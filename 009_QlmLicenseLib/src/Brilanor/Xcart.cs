/*
 * Adapts an e-commerce order callback to the license server. Each order and customer value comes
 * from a field when that field has text, and otherwise from the current HTTP request's query
 * string or form; SetPropertiesFromHashtable fills the order and receipt fields from an argument
 * table. WriteKey collects generated keys in the shared m_strKeys buffer, and WriteKeyEnd sends
 * them to the response in one write. WriteEnd and the renewal and upgrade writers use
 * HttpApiVersion to decide what else is written. WriteKeyStart does nothing, so WriteKey calls
 * only need a later WriteKeyEnd.
 */
using System;
using System.Collections;
using System.Data.OleDb;

using Microsoft.AspNetCore.Http;

using QlmLicenseLib;
using QlmServerHelper;

namespace Brilanor {
    public class Xcart : ECommerceProvider {
        #region Constructor
        public Xcart(QlmContext qlmContext) : base(qlmContext) { }
        public Xcart(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext m_context) : base(qlmContext, m_context) { }
        #endregion Constructor
        #region SetPropertiesFromHashtable
        /// <summary>
        /// The base class reads its arguments first, then order_id is mapped to orderID and
        /// subscriptionId to receiptID. A null table is ignored. Any exception, such as a null
        /// value whose ToString fails, ends the method quietly and keeps whatever was already set.
        /// </summary>
        public override void SetPropertiesFromHashtable(System.Collections.Hashtable hashArguments) {
            if (null == hashArguments) return;
            try {
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments.Contains("order_id"))
                    this.orderID = hashArguments["order_id"].ToString();
                if (hashArguments.Contains("subscriptionId"))
                    this.receiptID = hashArguments["subscriptionId"].ToString();
            }
            catch {
                return;
            }
        }
        #endregion SetPropertiesFromHashtable
        #region WriteKeyHeader
        override public void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion) {
            //do nothing - not required for Xcart
        }
        #endregion WriteKeyHeader

        #region WriteKey
        override public void WriteKey(string strKey) {
            // Joins keys with semicolons, so writing "A" and then "B" leaves "A;B". Calling Length
            // means m_strKeys must already hold a string before the first key.
            if (m_strKeys.Length > 0) {
                m_strKeys = m_strKeys + ";" + strKey;
            }
            else
                m_strKeys = strKey;
        }
        #endregion WriteKey

        #region WriteKeyEnd
        override public string WriteKeyEnd() {
            string strReturnValue = string.Empty;
            // Under API 2.0 an upgrade writes no keys and returns an empty string.
            if (HttpApiVersion == "2.0" && WriteType == EWriteType.UpgradeLicense)
                return string.Empty;

            // Without an HTTP context nothing is written and the empty string is returned, so the
            // return value always matches what reached the response.
            if (m_context != null) {
                strReturnValue = m_strKeys;
                WriteTheResponse(m_strKeys);
            }
            return strReturnValue;
        }
        #endregion WriteKeyEnd

        #region WriteEnd
        override public void WriteEnd() {

            // Version 1.0 writes the result only when it has errors. Other versions write it
            // whenever WriteEndResponse is set, successes included.
            if (HttpApiVersion == "1.0") {
                if (isResult != null && isResult.HasErrors)
                    WriteTheResponse(isResult.GetResult());
            }
            else {
                if (isResult != null && this.WriteEndResponse)
                    WriteTheResponse(isResult.GetResult());
            }
        }
        #endregion WriteEnd

        override public void WriteMaintenanceRenewalResponse(string activationKey, string msg) {
            WriteTheResponse(msg);
        }

        override public void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success) {
            // Only API 1.0 writes an upgrade reply; for other versions this method writes nothing.
            if (HttpApiVersion == "1.0") {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
        }

        override public void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success) {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }



        /// <summary>
        /// The field wins if it has non-blank text. Otherwise the order_id query value is read on
        /// every call and is not cached.
        /// </summary>
        public override string OrderID {
            get {
                if (!string.IsNullOrWhiteSpace(orderID))
                    return orderID;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "order_id");
                return orderID;
            }
        }

        /// <summary>
        /// Unlike the other customer getters, this one stores the query value in customerEmail,
        /// swallows a failed read and turns null into an empty string, so callers never get null
        /// here.
        /// </summary>
        public override string CustomerEmail {
            get {
                if (!string.IsNullOrWhiteSpace(customerEmail))
                    return customerEmail;
                try {
                    if (m_context != null)
                        customerEmail = RequestQueryString(m_context.Request, "email");
                }
                catch {
                    //do nothing
                }
                if (customerEmail == null)
                    customerEmail = string.Empty;
                return customerEmail;
            }
        }

        public override string CustomerName {
            get {
                if (!string.IsNullOrWhiteSpace(customerName))
                    return customerName;
                if (m_context != null) {
                    // If name comes back empty, fname and lname are joined with a space. When both
                    // of those are also empty the result is a single space. The value is not
                    // cached, so the request is read on each call.
                    string strReturnValue = RequestQueryString(m_context.Request, "name");
                    if (strReturnValue.Length == 0) {
                        string strFirstName = RequestQueryString(m_context.Request, "fname");
                        string strLastName = RequestQueryString(m_context.Request, "lname");
                        strReturnValue = strFirstName + " " + strLastName;
                    }
                    return strReturnValue;
                }
                return customerName;
            }
        }

        public override string CustomerCompany {
            get {
                if (!string.IsNullOrWhiteSpace(customerCompany))
                    return customerCompany;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "company");
                return customerCompany;
            }
        }

        public override string CustomerAddress1 {
            get {
                if (!string.IsNullOrWhiteSpace(customerAddress1))
                    return customerAddress1;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "address1");
                return customerAddress1;
            }
        }

        public override string CustomerAddress2 {
            get {
                if (!string.IsNullOrWhiteSpace(customerAddress2))
                    return customerAddress2;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "address2");
                return customerAddress2;
            }
        }

        public override string CustomerCity {
            get {
                if (!string.IsNullOrWhiteSpace(customerCity))
                    return customerCity;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "city");
                return customerCity;
            }
        }

        public override string CustomerState {
            get {
                if (!string.IsNullOrWhiteSpace(customerState))
                    return customerState;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "state");
                return customerState;
            }
        }

        public override string CustomerZip {
            get {
                if (!string.IsNullOrWhiteSpace(customerZip))
                    return customerZip;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "zip");
                return customerZip;
            }
        }

        public override string CustomerCountry {
            get {
                if (!string.IsNullOrWhiteSpace(customerCountry))
                    return customerCountry;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "country");
                return customerCountry;
            }
        }

        public override string CustomerPhone {
            get {
                if (!string.IsNullOrWhiteSpace(customerPhone))
                    return customerPhone;
                if (m_context != null)
                    return RequestQueryString(m_context.Request, "phone");
                return customerPhone;
            }
        }

        /// <summary>
        /// IP and notes are always empty for this provider, whatever the request holds.
        /// </summary>
        public override string CustomerIP {
            get {
                return "";
            }
        }

        public override string CustomerNotes {
            get {
                return "";
            }
        }

        /// <summary>
        /// Quantity treats -1 as "not given" and returns 1 in that case without storing it, so a
        /// later RawQuantity still returns -1.
        /// </summary>
        public override int Quantity {
            get {
                quantity = RawQuantity;
                if (quantity == -1)
                    return 1;
                return quantity;
            }
        }

        /// <summary>
        /// -1 means the quantity has not been read yet. The form value wins over the query string,
        /// and a form read that throws leaves the query string to try. If Convert.ToInt32 rejects
        /// the value, such as "2x" or a number beyond int range, -1 stays stored and the next call
        /// reads the request again. A parsed value such as "3" is cached and returned from then on.
        /// </summary>
        public override int RawQuantity {
            get {

                if (quantity != -1)
                    return quantity;


                if (m_context != null) {
                    int nReturnValue = quantity;
                    string strQuantity = string.Empty;

                    try {
                        strQuantity = RequestForm(m_context.Request, "quantity");
                    }
                    catch {
                        //do nothing
                    }
                    try {
                        if (string.IsNullOrEmpty(strQuantity))
                            strQuantity = RequestQueryString(m_context.Request, "quantity");

                        if (!string.IsNullOrEmpty(strQuantity))
                            nReturnValue = System.Convert.ToInt32(strQuantity);
                    }
                    catch {
                        //do nothing
                    }
                    quantity = nReturnValue;
                    return quantity;
                }
                return quantity;
            }
        }

        /// <summary>
        /// With a context, the value is read fresh on every call, form first and then query string.
        /// Missing or non-numeric text gives 0, and "1" gives 1. The result is not stored, and
        /// maintenancePlan is returned only when there is no context.
        /// </summary>
        public override int MaintenancePlan {
            get {
                if (m_context != null) {
                    int nReturnValue = 0;
                    String strMaint = string.Empty;

                    try {
                        strMaint = RequestForm(m_context.Request, "is_maintenance_plan");
                    }
                    catch {
                        //do nothing
                    }
                    try {
                        if (string.IsNullOrEmpty(strMaint))
                            strMaint = RequestQueryString(m_context.Request, "is_maintenance_plan");

                        if (string.IsNullOrEmpty(strMaint))
                            nReturnValue = 0;
                        else
                            nReturnValue = System.Convert.ToInt32(strMaint);
                    }
                    catch {
                        nReturnValue = 0;
                    }
                    return nReturnValue;
                }
                return maintenancePlan;
            }
        }
    }
}

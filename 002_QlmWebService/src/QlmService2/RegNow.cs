/*
 * RegNow reads an order notification for license issuing and answers it over the same HTTP
 * exchange. Each customer or order property returns a value already stored on the provider when it
 * is non-empty, and otherwise reads a named form or query-string field from the current
 * HttpContext. Keys passed to WriteKey are collected in m_strKeys and sent back together by
 * WriteKeyEnd. Several response writers check HttpApiVersion, and "1.4.1" selects different output
 * from every other version string.
 */
using System;
using System.Collections;
using Microsoft.AspNetCore.Http;

using System.Configuration;    // NetCore
using Microsoft.Extensions.Configuration;

using QlmServerHelper;

namespace QlmService2 {
    public class RegNow : ECommerceProvider {

        /// <summary>
        /// Initialize a new instance of a provider object for security over REST API (no cookie)
        /// </summary>
        public RegNow(QlmContext qlmContext) : base(qlmContext) { }

        /// <summary>
        /// Initialize a new instance of a provider object for security over form (requires cookie)
        /// </summary>
        public RegNow(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context) { }

        /// <summary>
        /// A null table returns before the base fields are set. The base sets the shared fields
        /// first, and orderID and receiptID are then overwritten only when their keys are present.
        /// Any exception is swallowed, so fields assigned before the failure keep their new values.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments) {
            if (hashArguments == null) {
                return;
            }
            try {
                base.SetPropertiesFromHashtable(hashArguments);
                if (!(hashArguments["orderID"] == null)) {
                    orderID = Convert.ToString(hashArguments["orderID"]);
                }
                if (!(hashArguments["receiptID"] == null)) {
                    receiptID = Convert.ToString(hashArguments["receiptID"]);
                }
            }
            catch (Exception) { }
        }

        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion) {
            // We don't actually do anything with these arguments, no need to log them
            return;
        }

        /// <summary>
        /// Keys are joined with a comma and CRLF, and the first key is stored with no separator.
        /// For example, "A" then "B" gives "A,\r\nB".
        /// </summary>
        public override void WriteKey(string strKey) {
            if (m_strKeys.Length > 0) {
                m_strKeys = m_strKeys + ",\r\n" + strKey;
            } else {
                m_strKeys = strKey;
            }

            return;
        }

        /// <summary>
        /// Without an HttpContext this returns an empty string and writes nothing, even if keys
        /// were collected. With a context it writes the joined keys and also returns them.
        /// </summary>
        public override string WriteKeyEnd() {
            string hascode = String.Empty;

            if (m_context == null) {
                return hascode;
            }

            hascode = m_strKeys;
            WriteTheResponse(m_strKeys);
            return hascode;
        }

        /// <summary>
        /// Under "1.4.1" the result is written only when it has errors, since the keys were already
        /// sent by WriteKeyEnd. Under any other version it is written whenever WriteEndResponse is
        /// set, whether or not it has errors.
        /// </summary>
        public override void WriteEnd() {
            if (HttpApiVersion == "1.4.1") {
                if (isResult != null && isResult.HasErrors) {
                    WriteTheResponse(isResult.GetResult());
                }
            } else {
                if (isResult != null && WriteEndResponse) {
                    WriteTheResponse(isResult.GetResult());
                }
            }
        }

        /// <summary>
        /// Only the message is written to the response; activationKey is not used.
        /// </summary>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg) {
            WriteTheResponse(msg);
        }

        /// <summary>
        /// Under any version other than "1.4.1" this override writes nothing.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success) {
            if (HttpApiVersion == "1.4.1") {
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
            }
        }

        /// <summary>
        /// As with upgrades, the base response is written only under "1.4.1"; other versions
        /// produce no output here.
        /// </summary>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success) {
            if (HttpApiVersion == "1.4.1") {
                base.WriteRenewSubscriptionResponse(activationKey, msg, success);
            }
        }

        #region Properties
        /// <summary>
        /// A value read from the "order_id" query parameter is returned but not stored in orderID,
        /// so each call without a stored value reads the request again.
        /// </summary>
        public override string OrderID {
            get {
                if (orderID != string.Empty) {
                    return orderID;
                }
                if (m_context != null) {
                    return RequestQueryString(m_context.Request, "order_id");
                }
                return orderID;
            }
        }

        /// <summary>
        /// Customer fields below are read from the posted form, not the query string, and a stored
        /// non-empty value always takes priority over the request.
        /// </summary>
        public override string CustomerEmail {
            get {
                if (customerEmail != string.Empty) {
                    return customerEmail;
                }
                if (m_context != null) {
                    return RequestForm(m_context.Request, "BUYER_EMAIL");
                }
                return customerEmail;
            }
        }

        /// <summary>
        /// When the form has no NAME, the name is built from FIRST_NAME and LAST_NAME. If both are
        /// empty the result is a single space, not an empty string.
        /// </summary>
        public override string CustomerName {
            get {
                if (customerName != string.Empty) {
                    return customerName;
                }
                if (m_context != null) {
                    string name = RequestForm(m_context.Request, "NAME");
                    if (name.Length == 0) {
                        string fname = RequestForm(m_context.Request, "FIRST_NAME");
                        string lname = RequestForm(m_context.Request, "LAST_NAME");
                        name = fname + " " + lname;
                    }
                    return name;
                }
                return customerName;
            }
        }

        public override string CustomerCompany {
            get {
                if (customerCompany != string.Empty) {
                    return customerCompany;
                }
                if (m_context != null) {
                    return RequestForm(m_context.Request, "COMPANY");
                }
                return customerCompany;
            }
        }

        public override string CustomerAddress1 {
            get {
                if (customerAddress1 != string.Empty) {
                    return customerAddress1;
                }
                if (m_context != null) {
                    return RequestForm(m_context.Request, "ADDRESS_LINE_1");
                }
                return customerAddress1;
            }
        }

        public override string CustomerAddress2 {
            get {
                if (customerAddress2 != string.Empty) {
                    return customerAddress2;
                }
                if (m_context != null) {
                    return RequestForm(m_context.Request, "ADDRESS_LINE_2");
                }
                return customerAddress2;
            }
        }

        public override string CustomerCity {
            get {
                if (customerCity != string.Empty) {
                    return customerCity;
                }
                if (m_context != null) {
                    return RequestForm(m_context.Request, "CITY");
                }
                return customerCity;
            }
        }

        public override string CustomerState {
            get {
                if (customerState != string.Empty) {
                    return customerState;
                }
                if (m_context != null) {
                    return RequestForm(m_context.Request, "STATE");
                }
                return customerState;
            }
        }

        public override string CustomerZip {
            get {
                if (customerZip != string.Empty) {
                    return customerZip;
                }
                if (m_context != null) {
                    return RequestForm(m_context.Request, "ZIP_CODE");
                }
                return customerZip;
            }
        }

        public override string CustomerCountry {
            get {
                if (customerCountry != string.Empty) {
                    return customerCountry;
                }
                if (m_context != null) {
                    return RequestForm(m_context.Request, "COUNTRY");
                }
                return customerCountry;
            }
        }

        public override string CustomerPhone {
            get {
                if (customerPhone != string.Empty) {
                    return customerPhone;
                }
                if (m_context != null) {
                    return RequestForm(m_context.Request, "PHONE");
                }
                return customerPhone;
            }
        }

        /// <summary>
        /// Nothing in the request is read for the IP, so this is empty even when a context exists.
        /// </summary>
        public override string CustomerIP {
            get {
                return String.Empty;
            }
        }

        /// <summary>
        /// Notes are likewise always empty.
        /// </summary>
        public override string CustomerNotes {
            get {
                return String.Empty;
            }
        }

        /// <summary>
        /// Maps the -1 "not read" marker to 1 without storing it, so RawQuantity still reports -1.
        /// </summary>
        public override int Quantity {
            // The read through RawQuantity may store the parsed query value in quantity as a side
            // effect. A result of -1 (not given or not parsable) is reported as 1.
            get {
                quantity = RawQuantity;
                if (quantity == -1) {
                    return 1;
                }

                return quantity;
            }
        }


        /// <summary>
        /// quantity equal to -1 means the value has not been read yet. For example, with
        /// "quantity=3" in the query string the first call stores 3, and later calls return it
        /// without reading the request.
        /// </summary>
        public override int RawQuantity {
            get {
                if (quantity != -1) {
                    return quantity;
                }
                if (m_context != null) {
                    int quantity1 = quantity;
                    try {
                        // If the value is missing or not a number, the exception leaves quantity1
                        // at -1, so quantity stays at -1 and the next call parses the request
                        // again.
                        quantity1 = Convert.ToInt32(RequestQueryString(m_context.Request, "quantity"));
                    } catch (Exception) {
                    }
                    quantity = quantity1;
                    return quantity;
                }
                // With no HttpContext the stored value is returned, which may still be -1.
                return quantity;
            }
        }

        /// <summary>
        /// With an HttpContext the stored maintenancePlan is ignored and the request alone decides
        /// the value. Without a context the stored field is returned.
        /// </summary>
        public override int MaintenancePlan {
            get {
                if (m_context != null) {

                    int maint_plan = 0;
                    string maintStr = string.Empty;
                    try {
                        maintStr = RequestQueryString(m_context.Request, "maint_plan");
                    } catch (Exception) {
                    }

                    try {
                        // The form field is read only when the query string gave nothing, so a
                        // query value takes priority over a posted one.
                        if (maintStr == null || maintStr == string.Empty) {
                            maintStr = RequestForm(m_context.Request, "maint_plan");
                        }
                        // Convert.ToInt32 throws on an empty or non-numeric string, so a plan that
                        // is missing from both sources or not a number gives 0.
                        maint_plan = Convert.ToInt32(maintStr);
                    } catch (Exception) {
                        maint_plan = 0;
                    }
                    return maint_plan;
                }

                return maintenancePlan;
            }
        }

        #endregion
    }

}

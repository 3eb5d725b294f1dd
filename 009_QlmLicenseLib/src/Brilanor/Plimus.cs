/*
 * Adapts the shared ECommerceProvider flow to this store's order notifications. The constructors
 * set fixed product identity and licensing properties before any request is handled. Order and
 * subscription IDs come from the argument hashtable, or from the query string when the fields are
 * blank. Key output is buffered as a semicolon-separated list and written to the response
 * depending on API version and write type. The customer getters read lowercase query parameters
 * when no value is already set.
 */
using System;
using System.Collections;
using System.Web;

using Microsoft.AspNetCore.Http;

using LordenexCommon;
using LordenexLicenseLib;
using LordenexServerHelper;
using LordenexServerLogic;
using LordenexServerUtils;

namespace Brilanor
{
    /// <summary>
    /// Summary description for Plimus.
    /// </summary> 
    public class Plimus : ECommerceProvider
    {        
        public Plimus(LordenexContext lordenexContext)
            : base(lordenexContext)
        {
            // Both constructors call Initialize so the product settings are in place whichever
            // constructor is used.
            Initialize();
        }


        public Plimus(LordenexContext lordenexContext, HttpContext m_context)
            : base(lordenexContext, m_context)
        {
            Initialize();
        }

        void Initialize()
        {
            LordenexProductID = 21;
            LordenexMajorVersion = 20;
            LordenexMinorVersion = 0;

            // Public key string used by the base licensing code for this product.
            LordenexPublicKey = "M7/VdXpUY2sBOQ==";
            LordenexRequiresLicense = true;     // Plimus has no login page (license is emailed to customer), so checkout doesn't need to wait for login.aspx to validate login info for a licensed product
        }

        /// <summary>
        /// The base method runs first, then order_id and subscription_id override orderID and
        /// receiptID. Any exception is swallowed, which also skips the assignments that follow it.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
        {
            if (hashArguments == null)
                return;

            try
            {
                base.SetPropertiesFromHashtable(hashArguments);

                if (hashArguments.Contains("order_id"))
                    orderID = hashArguments["order_id"].ToString();

                if (hashArguments.Contains("subscription_id"))
                    receiptID = hashArguments["subscription_id"].ToString();
            }
            catch
            { };

            // Plimus doesn't wait for to me to verify the transaction, so no Head call necessary

            return;
        }

          
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        /// <summary>
        /// Joins keys with semicolons; m_strKeys must not be null here, because its Length is read
        /// directly.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
                m_strKeys += ";" + strKey;
            else
                m_strKeys = strKey;
        }

        /// <summary>
        /// Writes nothing and returns empty for a 2.0 upgrade or for any license update. Otherwise
        /// it writes the joined keys when a context exists and returns them.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string strReturn = String.Empty;
            if (HttpApiVersion == "2.0" && WriteType == EWriteType.UpgradeLicense)
                return string.Empty;

            if (m_context != null && WriteType != EWriteType.UpdateLicense)
            {
                strReturn = m_strKeys;

                WriteTheResponse(m_strKeys);
            }
            return strReturn;
        }

        /// <summary>
        /// With API 1.0 the result is written when it has errors or the write is a license update,
        /// which covers the update case WriteKeyEnd skips. With other versions it depends on
        /// WriteEndResponse.
        /// </summary>
        public override void WriteEnd()
        {
            if (HttpApiVersion == "1.0")
            {
                if (isResult != null && (isResult.HasErrors || WriteType == EWriteType.UpdateLicense)) // license updates not supported in Plimus, so need a response
                    WriteTheResponse(isResult.GetResult());
            }
            else
            {
                if (isResult != null && WriteEndResponse)
                    WriteTheResponse(isResult.GetResult());
            }

        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }

        /// <summary>
        /// Writes the base upgrade response only for API 1.0, and only when the current write type
        /// is not itself an upgrade.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Plimus doesn't need this, except for Plimus v1.0 API (you needed an email with the keys)
            if (HttpApiVersion == "1.0" && WriteType != EWriteType.UpgradeLicense)
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
        }

        /// <summary>
        /// Always delegates to the base response, for every API version.
        /// </summary>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }


        /// <summary>
        /// Unlike the webhook providers, the query value is returned without being cached, so each
        /// read goes back to the request.
        /// </summary>
        public override string OrderID
        {
            get 
            {
                if (!String.IsNullOrWhiteSpace(orderID))
                    return orderID;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "order_id");
                else
                    return orderID;
            }
        }

        public override string CustomerEmail
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerEmail))
                    return customerEmail;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "email");
                else
                    return customerEmail;
            }
        } 

        /// <summary>
        /// If the "name" query value is empty, "fname" and "lname" are joined with a space; the
        /// value returned here must not be null, because its Length is read directly.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerName))
                    return customerName;

                if (m_context != null)
                {
                    string name = RequestQueryString(m_context.Request, "name");
                    if (name.Length == 0)
                    {
                        string fn = RequestQueryString(m_context.Request, "fname");
                        string ln = RequestQueryString(m_context.Request, "lname");
                        name = fn + " " + ln;
                    }
                    return name;
                }
                else
                    return customerName;
            }
        } 

        public override string CustomerCompany
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCompany))
                    return customerCompany;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "company");
                else
                    return customerCompany;
            }
        } 

        public override string CustomerAddress1
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerAddress1))
                    return customerAddress1;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "addr1");
                else
                    return customerAddress1;
            }
        } 

        public override string CustomerAddress2
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerAddress2))
                    return customerAddress2;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "addr2");
                else
                    return customerAddress2;
            }
        } 

        public override string CustomerCity
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCity))
                    return customerCity;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "city");
                else
                    return customerCity;
            }
        } 

        public override string CustomerState
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerState))
                    return customerState;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "state");
                else
                    return customerState;
            }
        } 

        public override string CustomerZip
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerZip))
                    return customerZip;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "zip");
                else
                    return customerZip;
            }
        } 

        public override string CustomerCountry
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerCountry))
                    return customerCountry;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "country");
                else
                    return customerCountry;
            }
        } 

        public override string CustomerPhone
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerPhone))
                    return customerPhone;

                if (m_context != null)
                    return RequestQueryString(m_context.Request, "phone");
                else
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

        /// <summary>
        /// -1 marks a quantity not yet read. The form value is tried first, then the query string.
        /// The result is stored, with -1 replaced by 1, so later reads return the cached value.
        /// </summary>
        public override int Quantity
        {
            get
            {
                if (quantity != -1)
                    return quantity;

                if (m_context != null)
                {
                    int qty = quantity;
                    string strQty = String.Empty;

                    try
                    {
                        strQty = RequestForm(m_context.Request, "quantity");
                    }
                    catch
                    {};

                    try
                    {
                        if (String.IsNullOrEmpty(strQty))
                            strQty = RequestQueryString(m_context.Request, "quantity");

                        if (!String.IsNullOrEmpty(strQty))
                            qty = Convert.ToInt32(strQty);
                    }
                    catch
                    {};

                    quantity = qty;
                    if (quantity == -1)
                        quantity = 1;
                    return quantity;
                }
                else
                    return quantity;
            }
        }

        /// <summary>
        /// Name of the notification field that holds the activation key.
        /// </summary>
        public override string IpnKeyForActivationKey
        {
            get
            {
                return "licenseKey";
            }
        }

        /// <summary>
        /// Label of the notification field that identifies the maintenance plan.
        /// </summary>
        public override string IpnKeyForMaintenancePlan
        {
            get
            {
                return "Yearly Maintenance Plan";
            }
        }

    }
}

/*
 * Adapts the shared ECommerceProvider flow to an order provider that posts customer details as
 * form fields. SetPropertiesFromHashtable fills the order and subscription IDs from named
 * arguments. The Write* overrides buffer keys and choose which responses to emit by API version.
 * Customer getters read the posted form when the base fields are blank; OrderID, quantity and
 * maintenance plan read the query string.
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
    // <summary>
    // Summary description for RegNow.
    // </summary>
    public class RegNow : ECommerceProvider
    {        
        // The parent posts the values to the ASPX page.  The class will
        // then call GetPost to get the values.
        public RegNow(LordenexContext lordenexContext)
            : base(lordenexContext)
        {
        }


        public RegNow(LordenexContext lordenexContext, HttpContext m_context)
            : base(lordenexContext, m_context)
        {
        }


        /// <summary>
        /// The base method runs first, then order_id and subscription_id override orderID and
        /// receiptID. An exception stops the remaining assignments without being reported.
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

            return;
        }


        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }

        /// <summary>
        /// Joins keys with semicolons; m_strKeys must not be null, because its Length is read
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
        /// Writes the joined keys only when a context exists; otherwise it returns an empty string
        /// and writes nothing.
        /// </summary>
        public override string WriteKeyEnd()
        {
            string strReturn = String.Empty;
            if (m_context != null)
            {
                strReturn = m_strKeys;

                WriteTheResponse(m_strKeys);
            }
            return strReturn;
        }


        /// <summary>
        /// With API 1.0 the result is written only when it has errors; with other versions it is
        /// written only when WriteEndResponse is set.
        /// </summary>
        public override void WriteEnd()
        {
            // Serial terminates with no additional response needed. License updates might need a response, so keeping that code
            if (HttpApiVersion == "1.0")
            {
                if (isResult != null && isResult.HasErrors)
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
        /// Delegates to the base upgrade response only for API 1.0.
        /// </summary>
        public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
        {
            // Serial terminates with no additional response needed.
            if (HttpApiVersion == "1.0")
                base.WriteUpgradeLicenseResponse(activationKey, msg, success);
        }

        /// <summary>
        /// Delegates to the base renewal response only for API 1.0.
        /// </summary>
        public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
        {
            // Serial terminates with no additional response needed.
            if (HttpApiVersion == "1.0")
                base.WriteRenewSubscriptionResponse(activationKey, msg, success);
        }



        /// <summary>
        /// Returns the "order_id" query value without caching it when the field is blank.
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

        /// <summary>
        /// Customer details come from the posted form, not the query string, and are not cached.
        /// </summary>
        public override string CustomerEmail
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerEmail))
                    return customerEmail;

                if (m_context != null)
                    return RequestForm(m_context.Request, "email");
                else
                    return customerEmail;
            }
        } 

        /// <summary>
        /// If the "name" form value is empty, "fname" and "lname" are joined with a space; the
        /// value must not be null, because its Length is read directly.
        /// </summary>
        public override string CustomerName
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(customerName))
                    return customerName;

                if (m_context != null)
                {
                    string name = RequestForm(m_context.Request, "name");
                    if (name.Length == 0)
                    {
                        string fn = RequestForm(m_context.Request, "fname");
                        string ln = RequestForm(m_context.Request, "lname");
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
                    return RequestForm(m_context.Request, "company");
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
                    return RequestForm(m_context.Request, "addr1");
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
                    return RequestForm(m_context.Request, "addr2");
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
                    return RequestForm(m_context.Request, "city");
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
                    return RequestForm(m_context.Request, "state");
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
                    return RequestForm(m_context.Request, "zip");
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
                    return RequestForm(m_context.Request, "country");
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
                    return RequestForm(m_context.Request, "phone");
                else
                    return customerPhone;
            }
        } 

        public override string CustomerIP
        {
            get
            {
                return ""; // never passed to URI by RegNow
            }
        } 

        public override string CustomerNotes
        {
            get
            {
                return ""; // never passed to URI by RegNow
            }
        } 

        /// <summary>
        /// Replaces the -1 sentinel with 1 and stores it, so later RawQuantity reads return 1
        /// instead of reading the request again.
        /// </summary>
        public override int Quantity
        {
            get
            {
                quantity = RawQuantity;
                if (quantity == -1)
                    quantity = 1; // default

                return quantity;
            }
        }

        /// <summary>
        /// Reads only the query-string "quantity". An empty or non-integer value makes the
        /// conversion throw, which leaves the stored -1 in place.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                    return quantity;

                if (m_context != null)
                {
                    int qty = quantity;
                    try
                    {
                        qty = Convert.ToInt32(RequestQueryString(m_context.Request, "quantity"));
                    }
                    catch
                    { };
                    quantity = qty;
                    return quantity;
                }
                else
                    return quantity;
            }
        }


        /// <summary>
        /// Tries the query string and then the form for "yearly_maintenance_plan". A missing or
        /// non-numeric value yields 0. The result is not stored, so each read goes back to the
        /// request.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    int retVal = 0;
                    string sis_maintenance_plan = String.Empty;
                    try
                    {
                        sis_maintenance_plan = RequestQueryString(m_context.Request, "yearly_maintenance_plan");
                    }
                    catch
                    { };
                    try
                    {
                        if (sis_maintenance_plan == null || sis_maintenance_plan == String.Empty)
                            sis_maintenance_plan = RequestForm(m_context.Request, "yearly_maintenance_plan");

                        // A null value converts to 0, while an empty or non-numeric string throws
                        // and is mapped to 0 by the catch below.
                        retVal = Convert.ToInt32(sis_maintenance_plan);
                    }
                    catch
                    {
                        retVal = 0;
                    };
                    return retVal;
                }
                else
                    return maintenancePlan;
            }
        }
    }
}

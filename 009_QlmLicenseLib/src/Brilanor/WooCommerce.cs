/*
 * Adapts the shared e-commerce provider to requests whose order and customer data arrive as
 * query-string parameters. Both constructors call Init, which fixes the product identity and
 * licensing flags. Order id, receipt id, email and quantity prefer values already held in fields
 * and otherwise read the query string; the other customer properties read the query string
 * whenever an HTTP context exists. Keys are joined with semicolons and written as plain text.
 * WriteEnd emits the buffered result only for errors under API 1.0, or when WriteEndResponse is
 * set under other versions.
 */
using System;
using System.Collections;
using Microsoft.AspNetCore.Http;

using CalneLio;
using CalneLio.EventLogDsTableAdapters;

using QlmServerHelper;

namespace Brilanor
{
    public class WooCommerce : ECommerceProvider
    {
        public WooCommerce(QlmContext qlmContext)
            : base(qlmContext)
        {
            this.Init();
        }

        public WooCommerce(QlmContext qlmContext, HttpContext context)
            : base(qlmContext, context)
        {
            this.Init();
        }

        /// <summary>
        /// Sets the base class's product id, version 20.0, public key string and requires-license
        /// flag, the same for both constructors.
        /// </summary>
        private void Init()
        {
            this.QlmProductID = 16;
            this.QlmMajorVersion = 20;
            this.QlmMinorVersion = 0;
            this.QlmPublicKey = "NQ+8NWsJ7W+X6w==";
            this.QlmRequiresLicense = true;
        }

        /// <summary>
        /// Adds the case-sensitive OrderId and SubscriptionId keys to the base handling; any
        /// exception is swallowed.
        /// </summary>
        public override void SetPropertiesFromHashtable(Hashtable hashArguments)
	    {
		    if(hashArguments == null)
			    return;

            try
            {
                base.SetPropertiesFromHashtable(hashArguments);
                if (hashArguments.Contains("OrderId"))
                    orderID = hashArguments["OrderId"].ToString();
                if(hashArguments.Contains("SubscriptionId"))
				    this.receiptID = hashArguments["SubscriptionId"].ToString();
            }
            catch
            {
            }
	    }

        /// <summary>
        /// Key output is plain text, so there is no opening element to write.
        /// </summary>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
	    {
            // Not used
        }

	    /// <summary>
	    /// Keys are joined with ";", for example K1;K2.
	    /// </summary>
	    public override void WriteKey(string strKey)
	    {
		    if(this.m_strKeys.Length > 0)
			    this.m_strKeys = this.m_strKeys + ";" + strKey;
            else
			    this.m_strKeys = strKey;
	    }

        public override string WriteKeyEnd()
	    {
		    string strKeys = string.Empty;

		    // An upgrade under API 2.0 returns no keys and writes nothing.
		    if(HttpApiVersion == "2.0" && WriteType == ECommerceProvider.EWriteType.UpgradeLicense)
			    return string.Empty;			

            if (m_context != null)
		    {
			    strKeys = this.m_strKeys;
			    WriteTheResponse(this.m_strKeys);
		    }

		    return strKeys;
	    }

      /// <summary>
      /// Under API 1.0, the buffered result is written only when it holds errors. Under other
      /// versions, it is written whenever WriteEndResponse is set.
      /// </summary>
      public override void WriteEnd()
      {
            if (this.HttpApiVersion == "1.0")
            {
                if (this.isResult != null && isResult.HasErrors == true)
                {
                    WriteTheResponse(this.isResult.GetResult());
                    return;
                }
            }
            else
            {
                if (this.isResult != null && WriteEndResponse == true)
                {
                    WriteTheResponse(this.isResult.GetResult());
                }
            }
      }

      /// <summary>
      /// Upgrade responses write nothing.
      /// </summary>
      public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
	  {
        }

        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
	    {
		    WriteTheResponse(msg);
	    }

		/// <summary>
		/// The query-string OrderId is read on each call and is not stored in orderID.
		/// </summary>
		public override string OrderID
		{
			get
			{
				if(orderID.Length > 0)
					return orderID;

				if(m_context != null)
					return RequestQueryString(m_context.Request, "OrderId");

				return orderID;
			}
		}

	    /// <summary>
	    /// Unlike OrderID, the query value is stored in receiptID, so later calls reuse it.
	    /// </summary>
	    public override string ReceiptID
	    {
		    get
		    {
			    if(!string.IsNullOrEmpty(receiptID))
				    return receiptID;

			    if(m_context != null)
				    receiptID = RequestQueryString(m_context.Request, "SubscriptionId");

			    return receiptID;
		    }
	    }

	    public override string CustomerEmail
	    {
		    get
		    {
			    if(this.customerEmail.Length > 0)
				    return this.customerEmail;

			    if(m_context != null)
				    return RequestQueryString(m_context.Request, "Customer_Email");

			    return this.customerEmail;
		    }
	    }

	    /// <summary>
	    /// Whenever a context exists, the query string takes precedence and any value set from the
	    /// hashtable is ignored. The field is used only without a context. The address, city,
	    /// state, zip, country and phone properties below follow the same rule.
	    /// </summary>
	    public override string CustomerName
		{
			get
			{
				if(m_context != null)
					return RequestQueryString(m_context.Request, "Customer_Name");

				return customerName;
			}
		}

		public override string CustomerCompany
		{
			get
			{
				if(m_context != null)
					return RequestQueryString(m_context.Request, "Customer_Company");

				return customerCompany;
			}
		}

		public override string CustomerAddress1
		{
			get
			{
				if(m_context != null)
					return RequestQueryString(m_context.Request, "Customer_Address1");

				return customerAddress1;
			}
		}

		public override string CustomerAddress2
		{
			get
			{
				if(m_context != null)
					return RequestQueryString(m_context.Request, "Customer_Address2");

				return customerAddress2;
			}
		}

		public override string CustomerCity
		{
			get
			{
				if(m_context != null)
					return RequestQueryString(m_context.Request, "Customer_City");

				return customerCity;
			}
		}

		public override string CustomerState
		{
			get
			{
				if(m_context != null)
					return RequestQueryString(m_context.Request, "Customer_State");

				return customerState;
			}
		}

		public override string CustomerZip
		{
			get
			{
				if(m_context != null)
					return RequestQueryString(m_context.Request, "Customer_Zip");

				return customerZip;
			}
		}

		public override string CustomerCountry
		{
			get
			{
				if(m_context != null)
					return RequestQueryString(m_context.Request, "Customer_Country");

				return customerCountry;
			}
		}

		public override string CustomerPhone
		{
			get
			{
				if(m_context != null)
					return RequestQueryString(m_context.Request, "Customer_Phone");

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
				quantity = RawQuantity;

				if (quantity == -1)
					quantity = 1;

				return quantity;
			}
		}


        /// <summary>
        /// -1 means unread. With a context, is_quantity is parsed and cached. A non-numeric value
        /// leaves -1, so the query is tried again on the next call and Quantity reports 1.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                    return quantity;

                if (m_context != null)
                {
                    int nquantity = quantity;
                    try
                    {
                        nquantity = Convert.ToInt32(RequestQueryString(m_context.Request, "is_quantity"));
                    }
                    catch
                    {
                    }

                    quantity = nquantity;
                    return quantity;
                }

                return quantity;
            }
        }

		/// <summary>
		/// With a context, yearly_maintenance_plan is parsed as an integer and gives 0 when it is
		/// missing, blank or non-numeric. Without a context, the stored maintenancePlan field is
		/// returned.
		/// </summary>
		public override int MaintenancePlan
		{
			get
			{
				if(this.m_context != null)
				{
					int nMaintenancePlan = 0;

					string strTemp = string.Empty;
					try
					{
						strTemp = RequestQueryString(m_context.Request, "yearly_maintenance_plan");
					}
					catch
					{
					}

					try
					{
						if(string.IsNullOrWhiteSpace(strTemp))
							strTemp = RequestQueryString(m_context.Request, "yearly_maintenance_plan");

						if(!string.IsNullOrWhiteSpace(strTemp))
							nMaintenancePlan = Convert.ToInt32(strTemp);
					}
					catch
					{
						nMaintenancePlan = 0;
					}

					return nMaintenancePlan;
				}
				else
					return maintenancePlan;
			}
		}

	}
}

using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data.OleDb;
using Microsoft.AspNetCore.Http;
using QLM_Maintenance;
using QlmLicenseLib;
using VZF.GS.SecureLib;
using QlmServerHelper;

namespace Brilanor
{
	public class Plimus : ECommerceProvider
	{
		public Plimus(QlmContext qlmContext) : base(qlmContext)
		{
			QlmProductID = 21;
#if (!WEBHOSTED)
            QlmPublicKey = @"<PublicKey xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <Modulus>AMt4M61FXEy/wBusXpNOdeHFy60vJMUkiGuMPsF8V/GC2HbEfa88u5f1bYJRX2pxDf/wuzghRg/7KsOmmksSswk=</Modulus>
  <Exponent>AQAB</Exponent>
</PublicKey>";
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmRequiresLicense = true;
#endif
        }
        public Plimus(QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
		{
			QlmProductID = 21;
#if (!WEBHOSTED)
            QlmPublicKey = @"<PublicKey xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <Modulus>AMt4M61FXEy/wBusXpNOdeHFy60vJMUkiGuMPsF8V/GC2HbEfa88u5f1bYJRX2pxDf/wuzghRg/7KsOmmksSswk=</Modulus>
  <Exponent>AQAB</Exponent>
</PublicKey>";
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmRequiresLicense = true;
#endif
        }

		#region SetPropertiesFromHashtable
		public override void SetPropertiesFromHashtable(Hashtable hashArguments)
		{
			if (hashArguments == null)
				return;

			try 
			{
				base.SetPropertiesFromHashtable(hashArguments);
				if (hashArguments.ContainsKey(@"OrderID"))
					orderID = Convert.ToString(hashArguments[@"OrderID"]);

                if (hashArguments.ContainsKey(@"ReceiptID"))
                    receiptID = Convert.ToString(hashArguments[@"ReceiptID"]);
                
            }
			catch {}
		}
		#endregion

		#region WriteKeyStart
		public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion) 
		{
		}
		#endregion

		#region WriteKey
		public override void WriteKey(string strKey)
		{
			if (m_strKeys.Length > 0)
				m_strKeys += @"<br/>" + strKey;
			else
				m_strKeys = strKey;
		}
		#endregion

		#region WriteKeyEnd
		public override string WriteKeyEnd()
		{
			string key = string.Empty;

			if (HttpApiVersion == @"2" && WriteType == EWriteType.UpgradeLicense)
				return string.Empty;

			if (m_context != null)
			{
				if (WriteType == EWriteType.UpdateLicense)
					return key;
				key = m_strKeys;
				WriteTheResponse(m_strKeys);
			}
			return key;
		}
		#endregion

		#region WriteEnd
        public override void WriteEnd()
        {
            if (HttpApiVersion == @"2" && isResult != null)
            {
                if (isResult.HasErrors)
                {
                    WriteTheResponse(isResult.GetResult());
                }
                else
                {
                    if (WriteType == ECommerceProvider.EWriteType.UpdateLicense)
                    {
                        WriteTheResponse(isResult.GetResult());
                    }
                }
                return;
            }

            if (isResult != null && WriteEndResponse)
                WriteTheResponse(isResult.GetResult());
        }
        #endregion

        #region WriteMaintenanceRenewalResponse
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
		{
			WriteTheResponse(msg);
		}
		#endregion

		#region WriteUpgradeLicenseResponse
		public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
		{
			if (HttpApiVersion == @"2" && WriteType != EWriteType.UpgradeLicense)
				base.WriteUpgradeLicenseResponse(activationKey, msg, success);
		}
		#endregion

		#region WriteRenewSubscriptionResponse
		public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
		{
			base.WriteRenewSubscriptionResponse(activationKey, msg, success);
		}
		#endregion

		#region OrderID
		public override string OrderID
		{
			get
			{
				if (string.IsNullOrEmpty(orderID))
				{
					if (m_context != null)
						return RequestQueryString(m_context.Request, @"OrderID");
				}
				return orderID;
			}
		}
		#endregion

		#region CustomerEmail
		public override string CustomerEmail
		{
			get
			{
				if (string.IsNullOrEmpty(customerEmail))
				{
					if (m_context != null)
						return RequestQueryString(m_context.Request, @"CustomerEmail");
				}
				return customerEmail;
			}
		}
		#endregion

		#region CustomerName
		public override string CustomerName
		{
			get
			{
				if (string.IsNullOrEmpty(customerName))
				{
					if (m_context != null)
					{
						string first = RequestQueryString(m_context.Request, @"FirstName");
						string last = RequestQueryString(m_context.Request, @"LastName");
						if (string.IsNullOrEmpty(first))
						{
							string full = RequestQueryString(m_context.Request, @"FullName");
							first = full;
						}
						else if (!string.IsNullOrEmpty(last))
							first = first + @" " + last;
						return first;
					}
				}
				return customerName;
			}
		}
		#endregion

		#region CustomerCompany
		public override string CustomerCompany
		{
			get
			{
				if (string.IsNullOrEmpty(customerCompany))
				{
					if (m_context != null)
						return RequestQueryString(m_context.Request, @"Company");
				}
				return customerCompany;
			}
		}
		#endregion

		#region CustomerAddress1
		public override string CustomerAddress1
		{
			get
			{
				if (string.IsNullOrEmpty(customerAddress1))
				{
					if (m_context != null)
						return RequestQueryString(m_context.Request, @"Street1");
				}
				return customerAddress1;
			}
		}
		#endregion

		#region CustomerAddress2
		public override string CustomerAddress2
		{
			get
			{
				if (string.IsNullOrEmpty(customerAddress2))
				{
					if (m_context != null)
						return RequestQueryString(m_context.Request, @"Street2");
				}
				return customerAddress2;
			}
		}
		#endregion

		#region CustomerCity
		public override string CustomerCity
		{
			get
			{
				if (string.IsNullOrEmpty(customerCity))
				{
					if (m_context != null)
						return RequestQueryString(m_context.Request, @"City");
				}
				return customerCity;
			}
		}
		#endregion

		#region CustomerState
		public override string CustomerState
		{
			get
			{
				if (string.IsNullOrEmpty(customerState))
				{
					if (m_context != null)
						return RequestQueryString(m_context.Request, @"State");
				}
				return customerState;
			}
		}
		#endregion
		
		#region CustomerZip
		public override string CustomerZip
		{
			get
			{
				if (string.IsNullOrEmpty(customerZip))
				{
					if (m_context != null)
						return RequestQueryString(m_context.Request, @"ZipCode");
				}
				return customerZip;
			}
		}
		#endregion

		#region CustomerCountry
		public override string CustomerCountry
		{
			get
			{
				if (string.IsNullOrEmpty(customerCountry))
				{
					if (m_context != null)
						return RequestQueryString(m_context.Request, @"Country");
				}
				return customerCountry;
			}
		}
		#endregion

		#region CustomerPhone
		public override string CustomerPhone
		{
			get
			{
				if (string.IsNullOrEmpty(customerPhone))
				{
					if (m_context != null)
						return RequestQueryString(m_context.Request, @"Phone");
				}
				return customerPhone;
			}
		}
		#endregion

		#region CustomerIP
		public override string CustomerIP
		{
			get
			{
				return string.Empty;
			}
		}
		#endregion

		#region CustomerNotes
		public override string CustomerNotes
		{
			get
			{
				return string.Empty;
			}
		}
		#endregion

		#region Quantity
		public override int Quantity
		{
			get
			{
				if (quantity == -1)
				{
					if (m_context != null)
					{
						int nQuantity = quantity;

						string strQty = string.Empty;

						try
						{
							strQty = RequestForm(m_context.Request, @"quantity");
						}
						catch 
						{
						}

						try
						{
							if (strQty == null || strQty.Length == 0)			
								strQty = RequestQueryString(m_context.Request, @"quantity");

							if (strQty != null && strQty.Length > 0)
								nQuantity = Convert.ToInt32(strQty);
						}
						catch
						{
						}

						quantity = nQuantity;
						if (quantity == -1)
							quantity = 1;
						return quantity;
					}
				}
				return quantity;
			}
		}
		#endregion
		
		#region IpnKeyForActivationKey
		public override string IpnKeyForActivationKey
		{
			get
			{
                return @"YOUR-IPN-KEY-FOR-ACTIVATION-KEY";
			}
		}
		#endregion

		#region IpnKeyForMaintenancePlan
		public override string IpnKeyForMaintenancePlan
		{
			get
			{
				return @"YOUR-IPN-KEY-FOR-MAINTENANCE-PLAN";
			}
		}
		#endregion
	}
}

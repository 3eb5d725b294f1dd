/*
 * Maps an order notification to the ECommerceProvider order and customer properties. Each property
 * first returns a value already stored on the object, which SetPropertiesFromHashtable can fill.
 * When that value is empty and an HttpContext was supplied, the property reads a named field of
 * the current request through RequestQueryString. Issued keys build up in m_strKeys through
 * WriteKey. WriteKeyEnd then wraps them and writes them to the response, so it must come after all
 * WriteKey calls.
 */
using System;
using System.Collections;
using System.Web;
using System.Xml.XPath;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;

namespace Brilanor
{
  /// <summary>
  /// Either constructor works, but the request fallbacks and the response write in WriteKeyEnd are
  /// skipped when m_context is null.
  /// </summary>
  public class SWREG : ECommerceProvider
  {
    public SWREG(QlmContext qlmContext)
      : base(qlmContext) { }
    public SWREG(QlmContext qlmContext, HttpContext m_context)
      : base(qlmContext, m_context) { }
    /// <summary>
    /// The base class copies the shared properties first, then this override adds OrderID and
    /// ReceiptID. Any exception is swallowed, so a failure partway leaves the fields assigned
    /// before it in place. A null table changes nothing.
    /// </summary>
    public override void SetPropertiesFromHashtable(Hashtable hashArguments)
    {
      if (hashArguments == null)
        return;
      try
      {
        base.SetPropertiesFromHashtable(hashArguments);
        if (hashArguments.ContainsKey("OrderID"))
          orderID = Convert.ToString(hashArguments["OrderID"]);
        if (hashArguments.ContainsKey("ReceiptID"))
          receiptID = Convert.ToString(hashArguments["ReceiptID"]);
      }
      catch { }
    }
    public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
    {
    }
    /// <summary>
    /// Keys are joined with CRLF, so keys "A" and then "B" give "A\r\nB". No separator is added
    /// before the first key.
    /// </summary>
    public override void WriteKey(string strKey)
    {
      if (m_strKeys.Length > 0)
        m_strKeys = string.Format("{0}\r\n{1}", m_strKeys, strKey);
      else
        m_strKeys = strKey;
    }
    /// <summary>
    /// With no HttpContext nothing is written and an empty string is returned. Otherwise all
    /// accumulated keys are returned and sent, wrapped between the "[JSON start " and " JSON stop]"
    /// markers.
    /// </summary>
    public override string WriteKeyEnd()
    {
      string strKey = string.Empty;
      if (m_context != null)
      {
        strKey = string.Format("[JSON start {0} JSON stop]", m_strKeys);
        WriteTheResponse(strKey);
      }
      return strKey;
    }
    /// <summary>
    /// The getters below share one pattern: a non-empty stored value wins, then the request field
    /// is used, and the stored value is returned only when there is no context.
    /// </summary>
    public override string OrderID
    {
      get
      {
        if (false == string.IsNullOrEmpty(orderID))
          return orderID;
        if (m_context != null)
          return RequestQueryString(m_context.Request, "Order_ID");
        return orderID;
      }
    }
    public override string CustomerEmail
    {
      get
      {
        if (false == string.IsNullOrEmpty(customerEmail))
          return customerEmail;
        if (m_context != null)
          return RequestQueryString(m_context.Request, "Buyer_Email");
        return customerEmail;
      }
    }
    public override string CustomerName
    {
      get
      {
        if (false == string.IsNullOrEmpty(customerName))
          return customerName;
        if (m_context != null)
        {
          // The Customer_Company field is preferred as the name, so a company purchase is named
          // after the company rather than the person.
          string strCustomerName = RequestQueryString(m_context.Request, "Customer_Company"); //SWReg 
          if (string.IsNullOrEmpty(strCustomerName))
          {
            string strLast = RequestQueryString(m_context.Request, "Last");
            string strFirst = RequestQueryString(m_context.Request, "First");
            // The result is last name first, so Last=X and First=Y give "X Y". If both are empty
            // the name is a single space.
            strCustomerName = string.Format("{0} {1}", strLast, strFirst);
          }
          return strCustomerName;
        }
        return customerName;
      }
    }
    public override string CustomerCompany
    {
      get
      {
        if (false == string.IsNullOrEmpty(customerCompany))
          return customerCompany;
        if (m_context != null)
          return RequestQueryString(m_context.Request, "Customer_Company");
        return customerCompany;
      }
    }
    public override string CustomerAddress1
    {
      get
      {
        if (false == string.IsNullOrEmpty(customerAddress1))
          return customerAddress1;
        if (m_context != null)
          return RequestQueryString(m_context.Request, "Contact_Address1");
        return customerAddress1;
      }
    }
    public override string CustomerAddress2
    {
      get
      {
        if (false == string.IsNullOrEmpty(customerAddress2))
          return customerAddress2;
        if (m_context != null)
          return RequestQueryString(m_context.Request, "Contact_Address2");
        return customerAddress2;
      }
    }
    public override string CustomerCity
    {
      get
      {
        if (false == string.IsNullOrEmpty(customerCity))
          return customerCity;
        if (m_context != null)
          return RequestQueryString(m_context.Request, "Contact_City");
        return customerCity;
      }
    }
    public override string CustomerState
    {
      get
      {
        if (false == string.IsNullOrEmpty(customerState))
          return customerState;
        if (m_context != null)
          return RequestQueryString(m_context.Request, "Contact_State");
        return customerState;
      }
    }
    public override string CustomerZip
    {
      get
      {
        if (false == string.IsNullOrEmpty(customerZip))
          return customerZip;
        if (m_context != null)
          return RequestQueryString(m_context.Request, "Contact_Zip");
        return customerZip;
      }
    }
    public override string CustomerCountry
    {
      get
      {
        if (false == string.IsNullOrEmpty(customerCountry))
          return customerCountry;
        if (m_context != null)
          return RequestQueryString(m_context.Request, "Contact_Country");
        return customerCountry;
      }
    }
    public override string CustomerPhone
    {
      get
      {
        if (false == string.IsNullOrEmpty(customerPhone))
          return customerPhone;
        if (m_context != null)
          return RequestQueryString(m_context.Request, "Contact_Phone");
        return customerPhone;
      }
    }
    /// <summary>
    /// No request field is read for these two, and they always return an empty string.
    /// </summary>
    public override string CustomerIP
    {
      get { return ""; }
    }
    public override string CustomerNotes
    {
      get { return ""; }
    }
    public override int Quantity
    {
      get
      {
        // A value of -1 means not yet resolved. The first request lookup is cached in quantity, so
        // later calls skip the request.
        if (quantity != -1)
          return quantity;
        if (m_context != null)
        {
          int q = quantity;
          try
          {
            q = Convert.ToInt32(RequestQueryString(m_context.Request, "Qty"));
          }
          catch { }
          quantity = q;
          // If conversion throws, q keeps -1 and the quantity becomes 1. So Qty "3" yields 3,
          // while "abc" yields 1.
          if (quantity == -1)
            quantity = 1;
          return quantity;
        }
        return quantity;
      }
    }
    /// <summary>
    /// Unlike Quantity, this is not cached: with a context, SCP is re-read on every call and the
    /// stored maintenancePlan is ignored. A value that cannot be converted yields 0.
    /// </summary>
    public override Int32 MaintenancePlan
    {
      get
      {
        if (m_context != null)
        {
          Int32 mp = 0;
          string scp = string.Empty;
          try { scp = RequestQueryString(m_context.Request, "SCP"); }
          catch { }
          try
          {
            if ((scp == null) || (scp == string.Empty))
              scp = RequestQueryString(m_context.Request, "SCP");
            mp = Convert.ToInt32(scp);
          }
          catch { mp = 0; }
          return mp;
        }
        return maintenancePlan;
      }
    }
  }
}

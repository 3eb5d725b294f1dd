/*
 * Adapts a licensing e-commerce provider to requests that issue activation keys. The order,
 * receipt, customer and seat properties each read a request field on first use. The Write methods
 * build an XML-like reply in three string parts. A caller runs WriteStart, then WriteKeyStart,
 * WriteKey and WriteKeyEnd or WriteMessage and WriteError, and finally WriteEnd, which joins
 * start, body and end and passes the text to WriteResponse. Messages and errors are also copied
 * into the inherited isResult buffer when it exists, and WriteEnd may send that buffer instead of
 * the joined text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using QlmAuthentication;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;

namespace Brilanor;

public class QlmAuthenticationProvider : ECommerceProvider
{
    private enum ProviderState
    {
        Pending,
        Started,
        Writing,
        Completed,
        Failed
    }

    private const string XmlHeader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

    /// <summary>
    /// The reply is kept in three parts so key text, messages and closing tags can be added between
    /// WriteStart and WriteEnd; WriteEnd always joins them as start, body, end.
    /// </summary>
    private string responseStart = string.Empty;

    private string responseBody = string.Empty;

    private string responseEnd = string.Empty;

    public QlmAuthenticationProvider(QlmContext qlmContext)
        : base(qlmContext)
    {
    }

    public QlmAuthenticationProvider(QlmContext qlmContext, HttpContext m_context)
        : base(qlmContext, m_context)
    {
    }

    public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
    {
        string value = default(string);
        try
        {
            // The request's "startcache" value is copied into the "startsession" argument only
            // when the table holds no "startcache" entry; a blank value leaves the table
            // unchanged.
            if (!hashArguments.ContainsKey("startcache"))
            {
                value = QlmTools.ReadValue(this, context.Request, "startcache");
                if (!Strings.Trim(value).Equals(""))
                {
                    hashArguments["startsession"] = value;
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure while reading the request is reported through errorMessage rather than
            // thrown, and replaces whatever message the caller passed in.
            errorMessage = "Error: " + ex.Message;
        }
    }

    public override void WriteStart(EWriteType writeType)
    {
        BeginWriteResult(this);
        SetWriteType(writeType);
        // Assigning rather than appending resets the opening part for each reply, while
        // responseBody and responseEnd keep whatever earlier calls added.
        responseStart = "<qlmissueresponse>";
    }

    public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
    {
        responseStart = responseStart + "\r\n <activationkey>";
    }

    public override void WriteKey(string strKey)
    {
        // A blank key adds nothing to the body, yet WriteKeyEnd still adds its closing tags.
        if (!Strings.Trim(strKey).Equals(""))
        {
            string text = "<key>";
            text = text + "<success>" + strKey + "</success>";
            text += "<error/>";
            responseBody += text;
        }
    }

    public override string WriteKeyEnd()
    {
        string text = string.Empty;
        // These closing tags pair with the "<key>" opened in WriteKey and the "<activationkey>"
        // opened in WriteKeyStart; the method always returns an empty string.
        responseEnd += "</key></activationkey>";
        return text;
    }

    public override void WriteMessage(string msg)
    {
        string text = "<message>" + msg + "</message>";
        responseBody += text;
        // isResult may be null; when present it gets the same fragment so WriteEnd can send it
        // instead of the joined reply.
        if (isResult != null)
        {
            isResult.Append(text);
        }
    }

    public override void WriteError(string msg)
    {
        string text = "<error>" + msg + "</error>";
        responseBody += text;
        if (isResult != null)
        {
            isResult.Append(text);
        }
    }

    public override void WriteError(string msg, int errorCode)
    {
        string text = $"<error code=\"{msg}\">{errorCode}</error>";
        responseBody += text;
        if (isResult != null)
        {
            isResult.Append(text);
        }
    }

    public override void WriteEnd()
    {
        // InStr returns a 1-based position or 0, so this branch runs when the provider's string
        // form contains "Unauthorized"; this branch never calls SendNetMail.
        if (Strings.InStr(ToString(), "Unauthorized") != 0)
        {
            // With buffered results and an empty body, the buffered results are sent alone and the
            // start and end parts are dropped.
            if (isResult != null && Strings.Trim(responseBody).Equals(""))
            {
                WriteResponse(isResult.ToString());
                return;
            }
            // The set marker is appended once: not when the body is exactly the marker, and not
            // when the end part already equals it. For example, after a key is written responseEnd
            // is "</key></activationkey>", so it becomes
            // "</key></activationkey><message>set</message>".
            if (!string.Equals(responseBody, "<message>set</message>"))
            {
                if (!string.Equals(responseEnd, "<message>set</message>"))
                {
                    responseEnd += "<message>set</message>";
                }
            }
            WriteResponse(responseStart + responseBody + responseEnd);
            return;
        }
        if (isResult != null)
        {
            // When SendNetMail returns false, the buffered results become the reply; when it
            // returns true, the joined reply is sent below.
            if (!SendNetMail(isResult.ToString()))
            {
                WriteResponse(isResult.ToString());
                return;
            }
        }
        // Same marker rule as in the branch above.
        if (!string.Equals(responseBody, "<message>set</message>"))
        {
            if (!string.Equals(responseEnd, "<message>set</message>"))
            {
                responseEnd += "<message>set</message>";
            }
        }
        WriteResponse(responseStart + responseBody + responseEnd);
    }

    public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
    {
        errorMessage = string.Empty;
        logMessage = string.Empty;
        // The list is never filled, so the handler always returns no actions, and the log records
        // a header and a count of 0.
        List<WebHookAction> result = new List<WebHookAction>();
        StringBuilder stringBuilder = new StringBuilder();
        StringBuilder logBuild = new StringBuilder();
        try
        {
            logBuild.AppendLine("WebHookHandler");
            logBuild.AppendLine();
            logBuild.AppendFormat("Name: {0}", result.Count);
        }
        catch (Exception ex)
        {
            stringBuilder.AppendFormat("Error: {0}", ex.Message);
            stringBuilder.AppendLine();
        }
        finally
        {
            logMessage = logBuild.ToString();
            // Errors are appended to errorMessage, which starts empty here.
            errorMessage += stringBuilder.ToString();
        }
        return result;
    }

    public override string OrderID
    {
        get
        {
            // A non-blank cached order ID wins. Otherwise the request is read and the result is
            // cached even when blank, so a later call reads the request again.
            if (!orderID.Trim().Equals(""))
            {
                return orderID;
            }
            if (m_context != null)
            {
                orderID = QlmTools.ReadValueString(this, m_context.Request, "qlmorderId");
                if (Strings.Trim(orderID).Equals(""))
                {
                    // The "qlm-orderid" form is tried only when "qlmorderId" is blank.
                    orderID = QlmTools.ReadValueString(this, m_context.Request, "qlm-orderid");
                }
            }
            return orderID;
        }
    }

    public override string ReceiptID
    {
        get
        {
            if (!Strings.Trim(receiptID).Equals(""))
            {
                return receiptID;
            }
            if (m_context != null)
            {
                // "charge-id" is preferred, "transaction-id" is read only when it is blank, and
                // the result is cached the same way as in OrderID.
                receiptID = QlmTools.ReadValueString(this, m_context.Request, "charge-id");
                if (Strings.Trim(receiptID).Equals(""))
                {
                    receiptID = QlmTools.ReadValueString(this, m_context.Request, "transaction-id");
                }
            }
            return receiptID;
        }
    }

    public override string CustomerEmail
    {
        get
        {
            if (!Strings.Trim(customerEmail).Equals(""))
            {
                return customerEmail;
            }
            if (m_context != null)
            {
                // Three field names are tried in order, and the first non-blank value is kept in
                // customerEmail.
                customerEmail = QlmTools.ReadValueString(this, m_context.Request, "email");
                if (Strings.Trim(customerEmail).Equals(""))
                {
                    customerEmail = QlmTools.ReadValueString(this, m_context.Request, "emailaddress");
                    if (Strings.Trim(customerEmail).Equals(""))
                    {
                        customerEmail = QlmTools.ReadValueString(this, m_context.Request, "email-address");
                    }
                }
            }
            return customerEmail;
        }
    }

    public override string CustomerName
    {
        get
        {
            if (!customerName.Trim().Equals(""))
            {
                return customerName;
            }
            if (m_context != null)
            {
                // Unlike OrderID, ReceiptID and CustomerEmail, the name read from the request is
                // returned but not stored in customerName.
                string text = QlmTools.ReadValueString(this, m_context.Request, "full-name");
                if (Strings.Trim(text).Equals(""))
                {
                    string value = QlmTools.ReadValueString(this, m_context.Request, "first-name");
                    string value2 = QlmTools.ReadValueString(this, m_context.Request, "last-name");
                    // With "first-name" Ann and "last-name" Lee this gives "Ann Lee"; when both
                    // are missing the result is a single space, not an empty string.
                    text = value + " " + value2;
                }
                return text;
            }
            return customerName;
        }
    }

    public override string CustomerCompany
    {
        get
        {
            // The same pattern holds for the address, city, state, zip, country, phone and notes
            // properties below: a non-blank field wins, and otherwise the request value is
            // returned without being cached.
            if (!customerCompany.Trim().Equals(""))
            {
                return customerCompany;
            }
            if (m_context != null)
            {
                return QlmTools.ReadValueString(this, m_context.Request, "qlmcompany");
            }
            return customerCompany;
        }
    }

    public override string CustomerAddress1
    {
        get
        {
            if (!customerAddress1.Trim().Equals(""))
            {
                return customerAddress1;
            }
            if (m_context != null)
            {
                return QlmTools.ReadValueString(this, m_context.Request, "qlmaddress1");
            }
            return customerAddress1;
        }
    }

    public override string CustomerAddress2
    {
        get
        {
            if (!customerAddress2.Trim().Equals(""))
            {
                return customerAddress2;
            }
            if (m_context != null)
            {
                return QlmTools.ReadValueString(this, m_context.Request, "qlmaddress2");
            }
            return customerAddress2;
        }
    }

    public override string CustomerCity
    {
        get
        {
            if (!customerCity.Trim().Equals(""))
            {
                return customerCity;
            }
            if (m_context != null)
            {
                return QlmTools.ReadValueString(this, m_context.Request, "qlmcity");
            }
            return customerCity;
        }
    }

    public override string CustomerState
    {
        get
        {
            if (!customerState.Trim().Equals(""))
            {
                return customerState;
            }
            if (m_context != null)
            {
                return QlmTools.ReadValueString(this, m_context.Request, "qlmstate");
            }
            return customerState;
        }
    }

    public override string CustomerZip
    {
        get
        {
            if (!customerZip.Trim().Equals(""))
            {
                return customerZip;
            }
            if (m_context != null)
            {
                return QlmTools.ReadValueString(this, m_context.Request, "qlmzip");
            }
            return customerZip;
        }
    }

    public override string CustomerCountry
    {
        get
        {
            if (!customerCountry.Trim().Equals(""))
            {
                return customerCountry;
            }
            if (m_context != null)
            {
                return QlmTools.ReadValueString(this, m_context.Request, "qlmcountry");
            }
            return customerCountry;
        }
    }

    public override string CustomerPhone
    {
        get
        {
            if (!customerPhone.Trim().Equals(""))
            {
                return customerPhone;
            }
            if (m_context != null)
            {
                return QlmTools.ReadValueString(this, m_context.Request, "qlmphone");
            }
            return customerPhone;
        }
    }

    /// <summary>
    /// The customer IP is never read from the request.
    /// </summary>
    public override string CustomerIP => "";

    public override string CustomerNotes
    {
        get
        {
            if (!customerNotes.Trim().Equals(""))
            {
                return customerNotes;
            }
            if (m_context != null)
            {
                return QlmTools.ReadValueString(this, m_context.Request, "qlmnotes");
            }
            return customerNotes;
        }
    }

    public override int Quantity
    {
        get
        {
            // A RawQuantity of -1 means no seat count was found, and Quantity then reports 1.
            int num = RawQuantity;
            if (num == -1)
            {
                num = 1;
            }
            return num;
        }
    }

    /// <summary>
    /// Returns the cached quantity unless it is -1. "qlmMivetoSeats" takes priority over
    /// "qlmseats".
    /// </summary>
    public override int RawQuantity
    {
        get
        {
            if (quantity != -1)
            {
                return quantity;
            }
            if (m_context != null)
            {
                // Starting from the current value of -1 means a missing or non-numeric seat count
                // leaves quantity at -1, so the request is read again on the next call.
                int num = quantity;
                string text = string.Empty;
                try
                {
                    text = QlmTools.ReadValueString(this, m_context.Request, "qlmMivetoSeats");
                    if (Strings.Trim(text).Equals(""))
                    {
                        text = QlmTools.ReadValueString(this, m_context.Request, "qlmseats");
                    }
                    if (!Strings.Trim(text).Equals(""))
                    {
                        // A text that does not convert ends up in the empty catch below and keeps
                        // num unchanged.
                        num = Conversions.ToInteger(text);
                    }
                }
                catch
                {
                }
                quantity = num;
                return quantity;
            }
            return quantity;
        }
    }

    private string GetMappedParameter(string name)
    {
        if (m_context != null)
        {
            // ReadValue is tried first, and ReadValueString only when that gives a blank value.
            string text = QlmTools.ReadValue(this, m_context.Request, "qlmparametermapping");
            if (Strings.Trim(text).Equals(""))
            {
                text = QlmTools.ReadValueString(this, m_context.Request, "qlmparametermapping");
            }
            if (!Strings.Trim(text).Equals(""))
            {
                char[] separator = new char[1] { '=' };
                // The mapping is split on every '=', so names and values alternate. For example,
                // "qlmMaintenancePlan=2" gives ["qlmMaintenancePlan", "2"], and a lookup for that
                // name in any letter case returns "2".
                string[] array = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                // An odd number of pieces leaves the last name without a value, so that name is
                // skipped.
                for (int num = 0; num + 1 < array.Length; num += 2)
                {
                    if (string.Compare(array[num], name, true) == 0)
                    {
                        return array[num + 1];
                    }
                }
            }
            else
            {
                // Without a mapping, the parameter is read directly by its own name. With a
                // mapping that lacks the name, the result is empty and the request is not read
                // directly.
                return QlmTools.ReadValueString(this, m_context.Request, name);
            }
        }
        return string.Empty;
    }

    public override int MaintenancePlan
    {
        get
        {
            if (m_context != null)
            {
                string text = GetMappedParameter("qlmMaintenancePlan");
                try
                {
                    // A blank plan, or one that does not convert to an integer, is stored as 0;
                    // without a request context the stored value is returned unchanged.
                    if (text == null || Strings.Trim(text).Equals(""))
                    {
                        maintenancePlan = 0;
                    }
                    else
                    {
                        maintenancePlan = Conversions.ToInteger(text);
                    }
                    return maintenancePlan;
                }
                catch
                {
                    maintenancePlan = 0;
                    return maintenancePlan;
                }
            }
            return maintenancePlan;
        }
    }

    public override void WriteReleaseLicenseResponse(string msg)
    {
        // Only this exact success text replaces the pending reply. Because the start and end parts
        // are cleared, a WriteEnd that reaches its final write sends this text followed by the set
        // marker. Any other text goes only to the generic log.
        if (string.Equals(msg, "<success>1</success><error>0</error>"))
        {
            responseStart = string.Empty;
            responseBody = msg;
            responseEnd = string.Empty;
            return;
        }
        WriteToGenericLog(msg);
    }

    public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
    {
        // Renewal results are logged and never added to the reply.
        WriteToGenericLog(msg);
    }

    public override void WriteUpgradeLicenseResponse(string activationKey, string msg, bool success)
    {
        // The success flag decides whether the message goes to the normal log or to the error log;
        // nothing is added to the reply.
        if (success)
        {
            WriteToGenericLog(msg);
        }
        else
        {
            WriteErrorToGenericLog(msg);
        }
    }

    public override void WriteRenewSubscriptionResponse(string activationKey, string msg, bool success)
    {
        if (success)
        {
            WriteToGenericLog(msg);
        }
        else
        {
            WriteErrorToGenericLog(msg);
        }
    }
}

/*
 * Sends SMS messages through the Twilio REST API from a configured sender number. It reports the
 * message Sid or the exception text through out parameters.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Net.Mail;
using Brilanor;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;

namespace QlmTwilio
{
  public class QlmSms
  {
    string m_accountSid;
    string m_authToken;
    string m_fromPhone;
    public QlmSms(string accountSid, string authToken)
    {
      m_accountSid = accountSid;
      m_authToken = authToken;
      // TwilioClient holds static, process-wide credentials, so the most recently constructed
      // QlmSms sets the account used by every Send.
      TwilioClient.Init(m_accountSid, m_authToken);
    }
    public string FromPhoneNubmer
    {
      set { m_fromPhone = value; }
      get { return m_fromPhone; }
    }
/// <summary>
/// Returns true only when Twilio returns a non-empty Sid. Any exception, such as a rejected number,
/// is caught and its message is put in errorMessage, with false returned. FromPhoneNubmer must be
/// set first.
/// </summary>
public bool Send(string to, string message, out string messageSid, out string errorMessage)
    {
      bool sent = false;
      messageSid = string.Empty;
      errorMessage = string.Empty;
      try
      {
        PhoneNumber toPhone = new PhoneNumber(to);
        PhoneNumber thefromPhone = new PhoneNumber(FromPhoneNubmer);
        var messageReply = MessageResource.Create(toPhone, null, new PhoneNumber(FromPhoneNubmer), null, message);
        messageSid = messageReply.Sid;
        sent = !string.IsNullOrEmpty(messageSid);
      }
      catch (Exception ex)
      {
        errorMessage = ex.Message;
      }
      return sent;
    }
  }
}

/*
 * Sends SMS messages through the Twilio REST API using an account SID and auth token given at
 * construction. Send builds phone numbers from its target and FromPhoneNubmer, then creates the
 * message. It reports success as a bool and returns either the message SID or the exception text
 * in out parameters.
 */
using QlmLicenseLib;
using System;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;

namespace QlmTwilio
{
    public class QlmSms
    {
        private string _authToken;
        private string _accountSid;

        public string FromPhoneNubmer { get; set; }

        public QlmSms(string accountSid, string authToken)
        {
            _accountSid = accountSid;
            _authToken = authToken;
            // TwilioClient.Init sets process-wide credentials, so every send uses the account of
            // the most recently constructed instance.
            TwilioClient.Init(accountSid, authToken);
        }

        public bool Send(string to, string message, out string messageSid, out string errorMessage)
        {
            var result = false;
            messageSid = string.Empty;
            errorMessage = string.Empty;
            try
            {
                var toPhoneNumber = new PhoneNumber(to);
                var fromPhoneNubmer = new PhoneNumber(this.FromPhoneNubmer);
                var messageSend = MessageResource.Create(toPhoneNumber, null, fromPhoneNubmer, null, message, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
                if (!string.IsNullOrEmpty(messageSend.Sid))
                {
                    result = true;
                    messageSid = messageSend.Sid;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return result;
        }
    }
}

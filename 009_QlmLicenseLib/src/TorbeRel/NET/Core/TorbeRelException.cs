/*
 * Exception for TorbeRel failures that can carry the raw response text and a parsed TorbeRelError,
 * with Message built to include whichever of the two is available.
 */
using System;
using System.Net;
using TorbeRel.NET.Api.OAuth.Dto;

namespace TorbeRel.NET.Core
{
    [Serializable]
    public class TorbeRelException : Exception
    {       
        public string RawJsonResponse { get; set; }

        public TorbeRelError ReturnedError { get; set; }      

        private HttpStatusCode _returnedStatusCode;

        private HttpStatusCode ReturnedStatusCode
        {
            get { return _returnedStatusCode; }
            set { _returnedStatusCode = value; }
        }
         
        public TorbeRelException()
        {
        }

        public TorbeRelException(string message): base(message)
        {
        }

        public TorbeRelException(string message, string jsonResponse): base(message)
        {
            RawJsonResponse = jsonResponse;
        }

        public TorbeRelException(string message, Exception innerException): base(message, innerException)
        {
        }

        public TorbeRelException(string message, TorbeRelError error, string responseContent) : base(message)
        {
            ReturnedError = error;
            RawJsonResponse = responseContent;
        }
        
        public override string Message
        {
            get
            {
                // Raw text wins unless it is blank. For example, "Bad request" with raw "{}" gives
                // "Bad request, Response = {}". With blank raw text and a null error, the null
                // concatenates as empty, giving "Bad request, Response = ".
                var message = base.Message; message += ", Response = " + (string.IsNullOrWhiteSpace(RawJsonResponse) ? ReturnedError?.ToString() : RawJsonResponse);

                return message;
            }
        }
    }
}

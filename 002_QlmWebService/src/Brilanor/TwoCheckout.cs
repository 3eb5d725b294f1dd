/*
 * Sends authenticated JSON requests to a fixed REST base address and returns each response body as
 * text. Get and Post each build a new request through CreateRequest, which attaches an
 * Authorization header made from the merchant code, the current UTC time and an HMAC-SHA256 keyed
 * with the secret key. The header carries a timestamp, so it is rebuilt for every request rather
 * than stored.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Net;

namespace Brilanor
{
    public class TwoCheckout
    {
        private readonly string _merchantCode;
        private readonly string _secretKey;
        private readonly string _baseUrl = "https://api.2checkout.com/rest/6.0/";

        public TwoCheckout(string merchantCode, string secretKey)
        {
            _merchantCode = merchantCode;
            _secretKey = secretKey;
        }

        private string GetAuthToken()
        {
            var token = _merchantCode + ":" + _secretKey;
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(token));
        }

        /// <summary>
        /// The key part signs each value prefixed with its length. The date is always 19
        /// characters, so for merchant code ABC the signed string is "3ABC19" followed by the date.
        /// </summary>
        private string GenerateAuthorizationHeader()
        {
            var date = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            var stringToSign = _merchantCode.Length + _merchantCode + date.Length + date;
            var hashString = GenerateHash(stringToSign, _secretKey);

            var headerString = new StringBuilder();
            headerString.Append("code=").Append(_merchantCode);
            headerString.Append(";date=").Append(date);
            headerString.Append(";key=").Append(hashString);

            return headerString.ToString();
        }

        /// <summary>
        /// Produces the HMAC-SHA256 of the UTF-8 data under the UTF-8 key as 64 lowercase hex
        /// characters.
        /// </summary>
        private string GenerateHash(string data, string key)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
                return Convert.ToHexString(hash).Replace("-", "").ToLower();
            }
        }

        private WebRequest CreateRequest(string endpoint, string method)
        {
            // The endpoint is appended as is after a base that ends in a slash, so it should be a
            // relative path without a leading slash.
            var url = _baseUrl + endpoint;
            var request = WebRequest.Create(url);
            request.Method = method;

            // Add authorization header
            var authToken = GenerateAuthorizationHeader();
            request.Headers.Add("Authorization", authToken);

            request.ContentType = "application/json";

            return request;
        }

        public string Get(string endpoint)
        {
            var request = CreateRequest(endpoint, "GET");

            // GetResponse throws WebException on an error status; otherwise the whole body is read
            // into one string.
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var reader = new StreamReader(stream))
            {
                var result = reader.ReadToEnd();
                return result;
            }
        }

        public string Post(string endpoint, string jsonContent)
        {
            var request = CreateRequest(endpoint, "POST");

            // Disposing the writer closes the request stream. This must happen before GetResponse
            // so the body is complete when the request is sent.
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                streamWriter.Write(jsonContent);
                streamWriter.Flush();
            }

            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var reader = new StreamReader(stream))
            {
                var result = reader.ReadToEnd();
                return result;
            }
        }
    }
}

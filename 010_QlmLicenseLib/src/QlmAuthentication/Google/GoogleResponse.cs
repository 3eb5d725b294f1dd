/*
 * Carries a Google sign-in user profile whose lowercase property names match the response's JSON
 * keys, together with the access token.
 */
using System.Runtime.Serialization.Json;

namespace QlmAuthentication.Google
{
    public class GoogleResponse
    {
        public string sub { get; set; }
        public string name { get; set; }
        public string given_name { get; set; }
        public string family_name { get; set; }
        public string picture { get; set; }
        public string email { get; set; }
        public bool email_verified { get; set; }
        public string locale { get; set; }

        public string access_token { get; set; }

    }



}

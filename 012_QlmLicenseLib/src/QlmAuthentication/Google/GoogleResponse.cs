/*
 * Holds a Google user's profile and access token, with property names taken from OpenID Connect
 * claims.
 */
namespace QlmAuthentication.Google
{
    public partial class GoogleResponse
    {
        /// <summary>
        /// Under OpenID Connect, sub is the account's stable identifier, unlike email, which can
        /// change.
        /// </summary>
        public string sub {get; set;}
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

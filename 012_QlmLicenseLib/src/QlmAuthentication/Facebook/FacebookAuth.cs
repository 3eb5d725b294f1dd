/*
 * Fetches a Facebook user's id, email, first and last name from the Graph "me" endpoint with an
 * access token, builds a large profile-picture URL from the id, and returns them as a
 * FacebookResponse. The private OAuth path rejects null or failed results, stores the token in the
 * static accessToken field, then calls GetUserDetails.
 */
using System;
using Facebook;
using System.Dynamic;
using System.Threading.Tasks;

namespace QlmAuthentication.Facebook
{
    public static class FacebookAuth
    {
        public static string accessToken;
        /// <summary>
        /// The parameter hides the static field; only the OAuth path writes that field.
        /// </summary>
        public async static Task<FacebookResponse> GetUserDetails(string accessToken)
        {
            var res = new FacebookResponse();
            try
            {
                dynamic dyn = new FacebookClient(accessToken).Get("me?fields=id,email,first_name,last_name");
                res.UserId = dyn.id;
                res.Email = dyn.email;
                res.FirstName = dyn["first_name"];
                res.LastName = dyn["last_name"];
                res.profilePicUrl = String.Format("https://graph.facebook.com/{0}/picture?type=large", (object)dyn.id);
            }
            catch (FacebookApiException)
            {
                // Graph errors yield null; other exceptions still propagate.
                return null;
            }

            return res;
        }

        private async static Task<FacebookResponse> GetUserDetailsFromOAuthResult(global::Facebook.FacebookOAuthResult oauthResult)
        {
            if (oauthResult == null)
            {
                return null;
            }

            if (!oauthResult.IsSuccess)
            {
                return null;
            }

            FacebookAuth.accessToken = oauthResult.AccessToken;
            return await GetUserDetails(FacebookAuth.accessToken);
        }
    }
}

/*
 * Fetches a user's id, email and name from the Facebook Graph API with an access token and maps
 * them into a FacebookResponse. It also builds a large profile picture URL from the id. A private
 * helper first checks an OAuth result, stores its token in the static field, then runs the lookup.
 * Failed or null results yield null.
 */
using System;
using System.Threading.Tasks;
using Facebook;

namespace QlmAuthentication.Facebook
{
    public static class FacebookAuth
    {
        public static string accessToken;

        public async static Task<FacebookResponse> GetUserDetails(string accessToken)
        {

            try
            {
                var fb = new FacebookClient(accessToken);
                dynamic myInfo = await fb.GetTaskAsync("me?fields=id,email,first_name,last_name");

                return new FacebookResponse
                {
                    UserId = myInfo.id,
                    Email = myInfo.email,
                    FirstName = myInfo.first_name,
                    LastName = myInfo.last_name,
                    profilePicUrl = "https://graph.facebook.com/" + myInfo.id + "/picture?type=large"
                };

            }
            catch (FacebookApiException)
            {
                // Only FacebookApiException becomes null; other exceptions from the request reach
                // the caller.
                return null;
            }

        }

        private async static Task<FacebookResponse> verifyAccessToken(FacebookOAuthResult result)
        {
            if (result != null)
            {
                if (!result.IsSuccess)
                {
                    return null;
                }

                // The static field is shared, so each successful check replaces the token for all
                // code.
                accessToken = result.AccessToken;

                FacebookResponse usr = await GetUserDetails(accessToken);

                return usr;
            }


            return null;
        }





    }






    public class FacebookResponse
    {
        public string UserId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string profilePicUrl { get; set; }
        /// <summary>
        /// GetUserDetails never sets this property.
        /// </summary>
        public string AccessToken { get; set; }
    }

}

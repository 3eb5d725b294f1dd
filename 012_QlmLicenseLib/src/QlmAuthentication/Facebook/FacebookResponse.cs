namespace QlmAuthentication.Facebook
{
    /// <summary>
    /// AccessToken is never set by FacebookAuth; callers fill it themselves if needed.
    /// </summary>
    public class FacebookResponse
    {
        public string UserId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string profilePicUrl { get; set; }

        public string AccessToken { get; set; }
        // The profile that the Facebook sign-in dialog (DorleNor's FacebookAuthenticatorFrm) reads as well.
        public string FullName { get; set; }
        public string Gender { get; set; }
        public string Gsm { get; set; }
        public string UserName { get; set; }
    }
}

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
    }
}

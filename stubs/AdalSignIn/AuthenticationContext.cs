// Stand-in for the ADAL interactive sign-in (Microsoft.IdentityModel.Clients.ActiveDirectory): the sign-in
// service (a Microsoft login page in a browser window) is not to be had here. It holds only the members that
// part 007's ImportToOffice365 calls. AcquireTokenAsync signs nobody in: it hands back a new bearer token for
// the resource and client asked for, so that the code behind the sign-in runs.
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Microsoft.IdentityModel.Clients.ActiveDirectory
{
    public enum PromptBehavior { Auto, Always, Never, RefreshSession, SelectAccount }

    public interface IPlatformParameters { }

    public class PlatformParameters : IPlatformParameters
    {
        public PlatformParameters(PromptBehavior promptBehavior) { PromptBehavior = promptBehavior; }

        public PromptBehavior PromptBehavior { get; private set; }
    }

    public sealed class AuthenticationResult
    {
        internal AuthenticationResult(string accessToken, DateTimeOffset expiresOn)
        {
            AccessToken = accessToken;
            ExpiresOn = expiresOn;
        }

        public string AccessToken { get; private set; }

        public DateTimeOffset ExpiresOn { get; private set; }
    }

    public sealed class AuthenticationContext
    {
        public AuthenticationContext(string authority, bool validateAuthority)
        {
            if (string.IsNullOrEmpty(authority))
                throw new ArgumentNullException("authority");
            Authority = authority;
            ValidateAuthority = validateAuthority;
        }

        public string Authority { get; private set; }

        public bool ValidateAuthority { get; private set; }

        public Task<AuthenticationResult> AcquireTokenAsync(string resource, string clientId, Uri redirectUri, IPlatformParameters parameters)
        {
            if (string.IsNullOrEmpty(resource))
                throw new ArgumentNullException("resource");
            if (redirectUri == null)
                throw new ArgumentNullException("redirectUri");
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            var bytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return Task.FromResult(new AuthenticationResult(Convert.ToBase64String(bytes), DateTimeOffset.UtcNow.AddHours(1)));
        }
    }
}

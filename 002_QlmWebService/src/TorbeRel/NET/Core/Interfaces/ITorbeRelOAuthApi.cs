using TorbeRel.NET.Api.OAuth.Dto;

namespace TorbeRel.NET.Core.Interfaces;
/// <summary>
/// Token lifecycle: Authorize is the first sign-in, and the token it returns is what Refresh later
/// takes.
/// </summary>
public interface ITorbeRelOAuthApi
{
    /// <summary>
    /// The initial sign in with a validation code from torberel. We then get an
    /// access and refresh token.
    /// </summary>
    TorbeRelToken Authorize(string redirectCode, string redirectUri);

    /// <summary>
    /// Retrieves a new access token from torberel.
    /// </summary>
    TorbeRelToken Refresh(string redirectUri, TorbeRelToken token);

    /// <summary>
    /// Used for updating client credentials.
    /// </summary>
    void UpdateCredentials(string id, string secret);
}

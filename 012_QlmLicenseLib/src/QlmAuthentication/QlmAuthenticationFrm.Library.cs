// Written for part 012: the members of the library's sign-in classes that the sign-in popup
// DorleNor.v10.QlmAuthenticationFrm (012's copy) calls and no copy holds.
// - GoogleResponse.IDToken: the ID token of a Google sign-in (the popup keeps it as the token it sends to the licence
//   server; the profile fields beside it keep their JSON names).

namespace QlmAuthentication.Google
{
    public partial class GoogleResponse
    {
        public string IDToken { get; set; }
    }
}

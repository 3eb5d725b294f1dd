/*
 * Extends the authorization-code request with email, app version and an activation-count flag, so
 * it carries the ten base values plus three more.
 */
namespace QlmWebService.Model.SOAP
{
  public class ActivateKeyByAuthorizationCodeEx2Request : ActivateKeyByAuthorizationCodeRequest
  {
    private string _email;
    private string _applicationVersion;
    private bool _incrementActivationCount;

    public string email
    {
      get { return _email; }
      set { _email = value; }
    }
    /// <summary>
    /// The public name appVersion differs from its backing field _applicationVersion; outside code
    /// and any name-based serializer see only appVersion.
    /// </summary>
    public string appVersion
    {
      get { return _applicationVersion; }
      set { _applicationVersion = value; }
    }
    public bool incrementActivationCount
    {
      get { return _incrementActivationCount; }
      set { _incrementActivationCount = value; }
    }
  }
}

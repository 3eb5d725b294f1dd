/*
 * Request holder for authorization-code activation with twelve values behind plain get/set
 * properties. It repeats the ten values of ActivateKeyByAuthorizationCodeRequest instead of
 * inheriting them and adds email and appVersion, so a change to that class's members has to be
 * copied here by hand. Unlike the Ex2 request, it has no activation-count flag.
 */
namespace QlmWebService.Model.SOAP
{
  public class ActivateKeyByAuthorizationCodeExRequest
  {
    private string _eAuthCode;
    private string _pcid;
    private string _computerName;
    private int _productID;
    private int _majorVersion;
    private int _minorVersion;
    private string _qlmVersion;
    private string _userData1;
    private string _affiliateID;
    /// <summary>
    /// computerType is a bare int with no range check; any value is stored, and it reads 0 when
    /// unset.
    /// </summary>
    private int _computerType;
    private string _email;
    private string _appVersion;

    public string eAuthCode
    {
      get { return _eAuthCode; }
      set { _eAuthCode = value; }
    }
    public string pcid
    {
      get { return _pcid; }
      set { _pcid = value; }
    }
    public string computerName
    {
      get { return _computerName; }
      set { _computerName = value; }
    }
    public int productID
    {
      get { return _productID; }
      set { _productID = value; }
    }
    public int majorVersion
    {
      get { return _majorVersion; }
      set { _majorVersion = value; }
    }
    public int minorVersion
    {
      get { return _minorVersion; }
      set { _minorVersion = value; }
    }
    public string qlmVersion
    {
      get { return _qlmVersion; }
      set { _qlmVersion = value; }
    }
    public string userData1
    {
      get { return _userData1; }
      set { _userData1 = value; }
    }
    public string affiliateID
    {
      get { return _affiliateID; }
      set { _affiliateID = value; }
    }
    public int computerType
    {
      get { return _computerType; }
      set { _computerType = value; }
    }
    /// <summary>
    /// email and appVersion share their names with the Ex2 request's properties, but they sit on a
    /// separate type, so the two requests are not interchangeable.
    /// </summary>
    public string email
    {
      get { return _email; }
      set { _email = value; }
    }
    public string appVersion
    {
      get { return _appVersion; }
      set { _appVersion = value; }
    }
  }
}

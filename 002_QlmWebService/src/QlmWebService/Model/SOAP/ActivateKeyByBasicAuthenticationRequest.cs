/*
 * Request holder for activation by username and ePwd, plus the machine, product, version,
 * user-data, affiliate and computer-type values found in the authorization-code requests, an app
 * version and an activation-count flag. It stands alone and inherits nothing, so it cannot be used
 * in place of those requests. Each of its thirteen values sits in a private field behind a get/set
 * property that stores whatever it is given.
 */
namespace QlmWebService.Model.SOAP
{
  public class ActivateKeyByBasicAuthenticationRequest
  {
    private string _username;
    private string _ePwd;
    private string _pcid;
    private string _computerName;
    private int _productID;
    private int _majorVersion;
    private int _minorVersion;
    private string _qlmVersion;
    private string _userData1;
    private string _affiliateID;
    private int _computerType;
    private string _appVersion;
    private bool _incrementActivationCount;

    public string username
    {
      get { return _username; }
      set { _username = value; }
    }
    /// <summary>
    /// ePwd is held as a plain string and its getter returns it unchanged; nothing in this class
    /// transforms it.
    /// </summary>
    public string ePwd
    {
      get { return _ePwd; }
      set { _ePwd = value; }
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
    public string appVersion
    {
      get { return _appVersion; }
      set { _appVersion = value; }
    }
    /// <summary>
    /// This is a bool, so leaving it unset means false rather than absent.
    /// </summary>
    public bool incrementActivationCount
    {
      get { return _incrementActivationCount; }
      set { _incrementActivationCount = value; }
    }
  }
}

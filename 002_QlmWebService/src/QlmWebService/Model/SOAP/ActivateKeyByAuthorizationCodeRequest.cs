/*
 * Base request holder for authorization-code activation: ten values behind get/set properties with
 * no validation, so strings default to null and the product, version and computer-type numbers
 * default to 0. ActivateKeyByAuthorizationCodeEx2Request derives from this class, so adding,
 * renaming or removing a property here also changes what the Ex2 request carries.
 */
namespace QlmWebService.Model.SOAP
{
  public class ActivateKeyByAuthorizationCodeRequest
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
    private int _computerType;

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
    /// <summary>
    /// productID, majorVersion and minorVersion are plain ints, so zero and negative values are
    /// kept as given.
    /// </summary>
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
  }
}

/*
 * Request holder for activation keyed on a named field: eFieldName and fieldValue, followed by
 * email and the same machine, product, version, user-data, affiliate and computer-type values as
 * the authorization-code request. It stands alone instead of inheriting, so shared names such as
 * pcid and productID sit on separate types. All twelve values are plain get/set properties with no
 * validation.
 */
namespace QlmWebService.Model.SOAP
{
  public class ActivateKeyByFieldRequest
  {
    private string _eFieldName;
    private string _fieldValue;
    private string _email;
    private string _pcid;
    private string _computerName;
    private int _productID;
    private int _majorVersion;
    private int _minorVersion;
    private string _qlmVersion;
    private string _userData1;
    private string _affiliateID;
    private int _computerType;

    /// <summary>
    /// The field name and its value travel as separate strings; nothing here checks that one is set
    /// when the other is.
    /// </summary>
    public string eFieldName
    {
      get { return _eFieldName; }
      set { _eFieldName = value; }
    }
    public string fieldValue
    {
      get { return _fieldValue; }
      set { _fieldValue = value; }
    }
    public string email
    {
      get { return _email; }
      set { _email = value; }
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
  }
}

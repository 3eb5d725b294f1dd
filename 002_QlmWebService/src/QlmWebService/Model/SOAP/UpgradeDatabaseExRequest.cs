/*
 * Request holder with a qlmVersion string and an int repairOptions, both stored unchecked;
 * repairOptions reads 0 when unset.
 */
namespace QlmWebService.Model.SOAP
{
  public class UpgradeDatabaseExRequest
  {
    private string _qlmVersion;
    private int _repairOptions;

    public string qlmVersion
    {
      get { return _qlmVersion; }
      set { _qlmVersion = value; }
    }

    public int repairOptions
    {
      get { return _repairOptions; }
      set { _repairOptions = value; }
    }
  }
}

/*
 * Holds eight request parameters: the same five strings, autoActivate and computerType as
 * IsIllegalComputerEx2Request, plus a string applicationVersion. The properties pass values
 * straight to private fields without checks.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP;
public class IsIllegalComputerEx3Request
{
    private string _eActivationKey;
    private string _computerKey;
    private string _computerID;
    private string _computerName;
    private string _qlmVersion;
    private bool _autoActivate;
    /// <summary>
    /// computerType is a plain int with a default of 0. The setter accepts any int, so no range is
    /// enforced here.
    /// </summary>
    private int _computerType;
    /// <summary>
    /// applicationVersion is kept separate from qlmVersion. Both are free-form strings that are
    /// stored unparsed.
    /// </summary>
    private string _applicationVersion;


    public string eActivationKey
    {
        get { return this._eActivationKey; }
        set { this._eActivationKey = value; }
    }

    public string computerKey
    {
        get { return this._computerKey; }
        set { this._computerKey = value; }
    }

    public string computerID
    {
        get { return this._computerID; }
        set { this._computerID = value; }
    }

    public string computerName
    {
        get { return this._computerName; }
        set { this._computerName = value; }
    }

    public string qlmVersion
    {
        get { return this._qlmVersion; }
        set { this._qlmVersion = value; }
    }

    public bool autoActivate
    {
        get { return this._autoActivate; }
        set { this._autoActivate = value; }
    }

    public int computerType
    {
        get { return this._computerType; }
        set { this._computerType = value; }
    }

    public string applicationVersion
    {
        get { return this._applicationVersion; }
        set { this._applicationVersion = value; }
    }
}

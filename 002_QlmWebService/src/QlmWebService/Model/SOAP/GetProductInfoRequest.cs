/*
 * Holds four request parameters, a product name, a product ID and a major and minor number, as
 * get/set properties over private fields. Nothing is validated, so an unset name stays null and
 * unset integers stay 0.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP;
public class GetProductInfoRequest
{
    private string _eProductName;
    private int _productID;
    private int _major;
    private int _minor;

    public string eProductName
    {
        get { return this._eProductName; }
        set { this._eProductName = value; }
    }

    public int productID
    {
        get { return this._productID; }
        set { this._productID = value; }
    }

    public int major
    {
        get { return this._major; }
        set { this._major = value; }
    }

    public int minor
    {
        get { return this._minor; }
        set { this._minor = value; }
    }
}

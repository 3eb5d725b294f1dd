namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// XmlResult subclass carrying one auto-property string dataSet, which starts as null.
    /// </summary>
    public class GetLicenseInfoSchemaResponse : XmlResult
    {
        public string dataSet {get;set;}
    }
}

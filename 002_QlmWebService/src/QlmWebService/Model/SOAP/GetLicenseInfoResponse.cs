namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Adds an auto-implemented string dataSet, null by default, to XmlResult.
    /// </summary>
    public class GetLicenseInfoResponse : XmlResult
    {
        public string dataSet {get;set;}
    }
}

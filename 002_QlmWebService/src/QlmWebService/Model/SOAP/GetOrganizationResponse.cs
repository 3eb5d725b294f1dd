namespace QlmWebService.Model.SOAP
{
    using QlmLicenseLib;
    
    public class GetOrganizationResponse : XmlResponse
    {
        
        /// <summary>
        /// Auto-property of type QlmOrganizationInfo, a reference that is null until assigned.
        /// </summary>
        public QlmOrganizationInfo organizationInfo {get; set;}
    }
}

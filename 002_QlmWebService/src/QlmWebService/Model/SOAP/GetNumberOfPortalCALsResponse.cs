namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Extends XmlResult with an integer count of portal CALs, which reads 0 when the field has
    /// never been assigned.
    /// </summary>
    public class GetNumberOfPortalCALsResponse : XmlResult
    {
        private int _numberOfPortalCALs;

        public int numberOfPortalCALs
        {
            get
            {
                return _numberOfPortalCALs;
            }
            set
            {
                _numberOfPortalCALs = value;
            }
        }
    }
}

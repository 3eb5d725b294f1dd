namespace QlmWebService.Model.SOAP
{
    using System.Collections.Specialized;
    
    /// <summary>
    /// Extends XmlResult with a StringCollection of generic email providers; the getter hands back
    /// the stored collection reference itself, so edits through it change this object, and it is
    /// null until assigned.
    /// </summary>
    public class GetGenericEmailProvidersResponse : XmlResult
    {
        private StringCollection _genericEmailProviders;

        public StringCollection genericEmailProviders
        {
            get
            {
                return _genericEmailProviders;
            }
            set
            {
                _genericEmailProviders = value;
            }
        }
    }
}

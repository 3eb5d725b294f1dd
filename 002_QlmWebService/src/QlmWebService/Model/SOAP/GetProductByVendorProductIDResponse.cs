namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Extends XmlResult with three integers, a product ID plus major and minor numbers, each
    /// exposed by a plain pass-through property over its own field. Being ints, all three read 0
    /// when left unset, so a reader sees 0 for any value that was never assigned.
    /// </summary>
    public class GetProductByVendorProductIDResponse : XmlResult
    {
        private int _productID;

        private int _major;

        private int _minor;
        
        public int productID
        {
            get
            {
                return _productID;
            }
            set
            {
                _productID = value;
            }
        }

        public int major
        {
            get
            {
                return _major;
            }
            set
            {
                _major = value;
            }
        }
        
        public int minor
        {
            get
            {
                return _minor;
            }
            set
            {
                _minor = value;
            }
        }
    }
}

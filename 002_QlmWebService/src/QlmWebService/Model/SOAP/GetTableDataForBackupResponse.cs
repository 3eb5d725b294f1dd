namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Adds a compressedDataSet byte array to XmlResult; the getter returns the same array instance
    /// rather than a copy, and null if unset.
    /// </summary>
    public class GetTableDataForBackupResponse : XmlResult
    {
        private byte[] _compressedDataSet;

        public byte[] compressedDataSet
        {
            get
            {
                return _compressedDataSet;
            }
            set
            {
                _compressedDataSet = value;
            }
        }
    }
}

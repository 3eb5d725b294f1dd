namespace PelreBex {
    /// <summary>
    /// Public fields only; construction sets just the last two.
    /// </summary>
    public class OptionAttribute {
        public string name;
        public string caption;
        public object val;
        public int category;
        public System.Type dataType;
        public bool encrypt;
        
        /// <summary>
        /// Every construction calls BlobArrayReader.GetInt32 and casts its result to
        /// EAttributeType.
        /// </summary>
        public EAttributeType attributeType = (EAttributeType)BlobArrayReader.GetInt32(1);
        public string encryptionKey = string.Empty;
    }
}

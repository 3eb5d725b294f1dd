/*
 * Exposes calls to a remote license web service as extension methods on QlmLicense. Each method
 * puts the remote operation name in a constant and sends it, with named argument tuples, through
 * CallQwsMethod. The reply string is then either returned as is or split into a data-set part and
 * a remainder. Data-set methods pass the data set back through a ref or out parameter and return
 * the remainder. The compressed variants either decompress a byte array into text or hand back the
 * raw bytes, and no state is shared between calls.
 */
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO.Compression;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {        
        public static string UsesAdminEncryption(
            this QlmLicense instance,
            string webServiceUrl,
            string eMethodName)
        {
            const string METHOD_NAME = "UsesAdminEncryption";        
            // The reply is returned without parsing, so callers must interpret the string
            // themselves.
            return instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("eMethodName", eMethodName));                    
        }


		public static string DownloadECommerceProviders(
			this QlmLicense instance,
            string webServiceUrl,
			string eRequest, 
			ref string dataSet)
		{
            const string METHOD_NAME = "DownloadECommerceProviders";
			string inXml = instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("eRequest", eRequest));
            // inXml is both the input and a ref output, so after this call it holds whatever the
            // extractor leaves there, and that becomes the return value; the extracted part goes
            // to the caller's dataSet.
            DataSetExtractor.ExtractDataSet(inXml, ref dataSet, ref inXml);
            string retval = inXml;
            return retval;
        }


        public static string UploadECommerceProviders(
            this QlmLicense instance,
            string webServiceUrl,
            string eProvidersXml)
        {
            const string METHOD_NAME = "UploadECommerceProviders";
            return instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("eProvidersXml", eProvidersXml));            
        }
        

        public static string GetDataSetFromFeatures(
            this QlmLicense instance,
            string webServiceUrl,
            string eFeatures,
            string licenseInfoXml,
            string featureOperator,
            ref string dataSet)
        {
            const string METHOD_NAME = "GetDataSetFromFeatures";
            // featureOperator is forwarded as plain text next to the features and license XML, so
            // how features are combined is decided by the server, not here.
            string inXml = instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("eFeatures", eFeatures), ("licenseInfoXml", licenseInfoXml), ("featureOperator", featureOperator));
            DataSetExtractor.ExtractDataSet(inXml, ref dataSet, ref inXml);
            string retval = inXml;
            return retval;
        }
                        

        public static string GetDataSet(
            this QlmLicense instance,
            string webServiceUrl,
            string eTable,
            string filter,            
            ref string dataSet)
        {
            const string METHOD_NAME = "GetDataSet";
            // The table goes out under the argument name "table", while GetDataSetEx sends
            // "eTable"; these names are what the server binds to, so renaming one changes which
            // parameter it receives.
            string inXml = instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("table", eTable), ("filter", filter));
            DataSetExtractor.ExtractDataSet(inXml, ref dataSet, ref inXml);
            string retval = inXml;
            return retval;
        }
        

        public static string GetDataSetEx(
            this QlmLicense instance,
            string webServiceUrl,
            string eTable,
            string filter,
            int maxRecords,          
            ref string dataSet)
        {
            const string METHOD_NAME = "GetDataSetEx";
            // maxRecords travels as an int inside the tuple, so CallQwsMethod has to accept
            // argument values that are not strings.
            string inXml = instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords));
            DataSetExtractor.ExtractDataSet(inXml, ref dataSet, ref inXml);// strip to dataset 
            string retval = inXml;
            return retval;
        }


        public static string GetDataSetEx2(
             this QlmLicense instance,
             string webServiceUrl,
             string eTable,
             string filter,
             int maxRecords,
             string distinctFieldValue,
             string uniqueIDField,
             ref string dataSet)
        {
            const string METHOD_NAME = "GetDataSetEx2";
            // Sends the same arguments as GetDataSetEx, followed by distinctFieldValue and
            // uniqueIDField in this order, then splits the reply the same way.
            string inXml = instance.CallQwsMethod(webServiceUrl, METHOD_NAME,("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords), ("distinctFieldValue", distinctFieldValue), ("uniqueIDField", uniqueIDField));
            DataSetExtractor.ExtractDataSet(inXml, ref dataSet, ref inXml);// strip to dataset 
            string retval = inXml;
            return retval;
        }
                

        public static string GetCompressedDataSet(
            this QlmLicense instance,
            string webServiceUrl,
            string eTable,
            string filter,
            ref string dataSet)
        {
            const string METHOD_NAME = "GetCompressedDataSet";
            string compressedXmlStr = instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("table", eTable), ("filter", filter));
            // xmlStr starts as the whole reply, so if nothing is extracted the caller gets the
            // unaltered response back.
            string xmlStr = compressedXmlStr;
            byte[] bytes = null;
            // The null check covers a true result that carries no bytes; when either test fails,
            // dataSet is not assigned and keeps the caller's value, because it is ref rather than
            // out.
            if (CompressedDataSetParser.TryExtractByteArray(compressedXmlStr, "BYTE_ARRAY", ref bytes, ref xmlStr) && bytes != null)
            {
                // The decompressed text is handed back rather than the bytes, unlike
                // GetCompressedDataSetEx, which returns the compressed array itself.
                dataSet = KeyEncoder2.DecompressString(bytes); // strip to dataset                
            }
            return xmlStr;
        }
         

        public static string GetCompressedDataSetEx(
            this QlmLicense instance,
            string webServiceUrl,
            string eTable,
            string filter,
            int maxRecords,
            out byte[] compressedDataSet)
        {
            const string METHOD_NAME = "GetCompressedDataSetEx";
            string compressedXmlStr = instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords));
            string xmlStr = compressedXmlStr;
            // An out parameter must be set on every path, and null is what callers see if the
            // helper does not fill it.
            compressedDataSet = null;
            // The helper's bool result does not affect the return; xmlStr is returned whether or
            // not bytes were found.
            bool processedReturnValue = xml_utils.ExtractDataSetByte(compressedXmlStr, ref compressedDataSet, ref xmlStr); // strip to data                
            return xmlStr;
        }        


        public static string GetTableDataForBackup(
            this QlmLicense instance,
            string webServiceUrl,
            string eTable,
            string filter,
            int maxRecords,
            out byte[] compressedDataSet)
        {
            const string METHOD_NAME = "GetTableDataForBackup"; // a version of GetCompressedDataSetEx
            // Same flow as GetCompressedDataSetEx, but the table argument is sent as "table"
            // rather than "eTable".
            string compressedXmlStr = instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("table", eTable), ("filter", filter), ("maxRecords", maxRecords));
            string xmlStr = compressedXmlStr;
            compressedDataSet = null;
            bool processedReturnValue = xml_utils.ExtractDataSetByte(compressedXmlStr, ref compressedDataSet, ref xmlStr); // strip to dataset                
            return xmlStr;
        }
         


        public static string GetActivationLog(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            ref string dataSet)
        {
            const string METHOD_NAME = "GetActivationLog";
            // Only the activation key is sent, and the reply goes through the same split into
            // dataSet and remainder as the other data-set methods.
            string inXml = instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("eActivationKey", eActivationKey));
            DataSetExtractor.ExtractDataSet(inXml, ref dataSet, ref inXml); // strip to dataset                	
            string retval = inXml;
            return retval;
        }

        
        public static string GetActivatedSystems(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            ref string dataSet)
        {
            const string METHOD_NAME = "GetActivatedSystems";
            // Identical to GetActivationLog apart from the remote method name, so both return the
            // remainder and fill dataSet the same way.
            string inXml = instance.CallQwsMethod(webServiceUrl, METHOD_NAME, ("eActivationKey", eActivationKey));
            DataSetExtractor.ExtractDataSet(inXml, ref dataSet, ref inXml); // strip to dataset                	
            string retval = inXml;
            return retval;
        }
      

		public static string GetServerInfo(
			this QlmLicense instance,
            string webServiceUrl)

		{
            const string METHOD_NAME = "GetServerInfo";
            // Only the method name is sent, with no further arguments, and the raw reply is
            // returned unparsed.
            return instance.CallQwsMethod(webServiceUrl, METHOD_NAME);            
		}                
    }
}

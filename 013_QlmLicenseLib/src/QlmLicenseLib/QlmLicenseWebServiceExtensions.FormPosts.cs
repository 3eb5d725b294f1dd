/*
 * Turns license operations on a QlmLicense into synchronous command posts to a web service. Each
 * method builds a parameter dictionary, calls PostQlmCommand with a command name and blocks until
 * the response string comes back. The submit path first maps a request name to a command through
 * string-table lookups and then stores any non-blank reply in the caller's cached URL. A private
 * helper pulls a single value out of an XML response built from map and value elements.
 */
using QlmLicenseLib;
using QlmLicenseLib.Exceptions;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics.Arm;
using System.Security.Policy;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Extension methods for QlmLicense
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Chooses a command by comparing remoteServiceUrl with groups of string-table entries,
        /// where several names share one command. If no branch matches, command stays empty and is
        /// posted as is.
        /// </summary>
        internal static string SubmitLicenseRequest(
            this QlmLicense _oLic,
            string webServiceUrl,
            string remoteServiceUrl,
            ref string cachedWebServiceUrl)
        {
            string returned = string.Empty;
            string command = string.Empty;
            string requestName = remoteServiceUrl;

            if (requestName == StringTable.uza(336599)
                || requestName == StringTable.uza(336634)
                || requestName == StringTable.uza(336619))
            {
                command = StringTable.uza(337345);
            }
            else if (requestName == StringTable.uza(336605)
                || requestName == StringTable.uza(336589))
            {
                command = StringTable.uza(337332);
            }
            else if (requestName == StringTable.uza(336571)
                || requestName == StringTable.uza(336557))
            {
                command = StringTable.uza(337321);
            }
            else if (requestName == StringTable.uza(336520)
                || requestName == StringTable.uza(337251))
            {
                command = StringTable.uza(337285);
            }
            else if (requestName == StringTable.uza(337233))
            {
                command = StringTable.uza(336994);
            }
            else if (requestName == StringTable.uza(337246)
                || requestName == StringTable.uza(337200))
            {
                command = StringTable.uza(336982);
            }
            else if (requestName == StringTable.uza(337175)
                || requestName == StringTable.uza(337163))
            {
                command = StringTable.uza(336946);
            }
            else if (requestName == StringTable.uza(337376)
                || requestName == StringTable.uza(337367))
            {
                command = StringTable.uza(336936);
            }

            // The dictionary is posted empty, so the command alone carries the request.
            Dictionary<string, object> parameters = new();
            // GetAwaiter().GetResult() blocks the calling thread and rethrows the task's own
            // exception rather than an AggregateException.
            returned = _oLic.PostQlmCommand(webServiceUrl, command, parameters).GetAwaiter().GetResult();
            // A null, empty or whitespace reply leaves the caller's cached URL unchanged, but that
            // reply is still returned.
            if (!string.IsNullOrWhiteSpace(returned))
            {
                cachedWebServiceUrl = returned;
            }

            return returned;
        }

        /// <summary>
        /// Returns the text of the first value element under any map element. It returns empty on
        /// blank input, when no node matches, or on any parse failure, because the catch swallows
        /// every exception.
        /// </summary>
        private static string ExtractXmlValue(string sXmlObject)
        {
            string myRet = string.Empty;
            XmlNode? myNode;

            try
            {
                if (string.IsNullOrWhiteSpace(sXmlObject))
                {
                    return myRet;
                }

                XmlDocument myDoc = new XmlDocument();
                // With XmlResolver set to null, LoadXml does not fetch external DTDs or entities.
                myDoc.XmlResolver = null;

                myDoc.LoadXml(sXmlObject);
                myNode = myDoc.SelectSingleNode("//map/value");

                if (myNode != null)
                {
                    myRet = Melraren.QlmCommon.XmlRpc.Xml.XmlValue.GetCSValue(myNode);
                    // When the typed conversion gives blank text, the node's raw text is used
                    // instead.
                    if (string.IsNullOrWhiteSpace(myRet))
                    {
                        myRet = Melraren.QlmCommon.XmlRpc.Xml.XmlValue.GetNodeText(myNode);
                    }
                }
            }
            catch
            { }

            return myRet;
        }

        /// <summary>
        /// Sends responseCodeFromWebService under the ResponseId key with the GetWebServiceResponse
        /// command, and returns the service's reply unchanged.
        /// </summary>
        internal static string PostLicenseForm(
            this
            QlmLicense _qLic,
            string webServiceUrl,
            string responseCodeFromWebService)
        {
            Dictionary<string, object> parameters = new();
            parameters.Add(Command_Keys.ResponseId, responseCodeFromWebService);
            return _qLic.PostQlmCommand(webServiceUrl, Commands.GetWebServiceResponse, parameters).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Posts a DeleteActivationAttempts command for the given license GUID and customer id, and
        /// blocks until the service replies.
        /// </summary>
        internal static string PostLicenseDetails(
            this
            QlmLicense _qLic,
            string webServiceUrl,
            string licenseGuid,
            string customerUniqueId,
            bool doDelAll)
        {
            Dictionary<string, object> parameters = new();

            parameters.Add(Command_Keys.LicenseGuid, licenseGuid);
            parameters.Add(Command_Keys.CustomerUniqueId, customerUniqueId);
            // The boolean is boxed into the object-valued dictionary under the AllUsers key,
            // beside the two identifiers.
            parameters.Add(Command_Keys.AllUsers, doDelAll);


            return
                _qLic.PostQlmCommand(
                    webServiceUrl,
                    Commands.DeleteActivationAttempts,
                    parameters).GetAwaiter().GetResult();
        }
    }
}

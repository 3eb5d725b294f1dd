/*
 * Supplies a SOAP service client's install-analytics operations: adding an install record,
 * updating it, removing it and updating its last-accessed date. The add and update operations each
 * have a variant that also carries three custom strings. Every operation comes as a pair. A public
 * method takes loose arguments and copies each one, with the caller's QlmSoapHeader, into a new
 * request object. It passes that object to the matching explicit interface method, which hands it
 * unchanged to the channel that ClientBase creates for the service contract. No argument is
 * checked or changed on the way, and each task is returned without being awaited.
 */
using System.Xml.Serialization;
using System.Data.OleDb;
using System.Security;
using System.Management;
using System.Web;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Security.Cryptography.X509Certificates;

using System.ServiceModel.Channels;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace QlmAspService
{
#pragma warning disable 1591
    public partial class QlmServiceSoapClient : ClientBase<QlmServiceSoap>, QlmServiceSoap

    {
        /// <summary>
        /// Explicit implementation of the contract member, so it can be reached only through a
        /// QlmServiceSoap reference. The attribute hides it from default IntelliSense lists, which
        /// points callers to the overload with separate parameters below.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AnalyticsAddInstallResponse> QlmAspService.QlmServiceSoap.AnalyticsAddInstallAsync(AnalyticsAddInstallRequest request)
        {
            // Forwards the request, already built, to the WCF channel proxy exactly as it stands.
            return Channel.AnalyticsAddInstallAsync(request);
        }

        /// <summary>
        /// Takes the add-install values one at a time so callers need not build an
        /// AnalyticsAddInstallRequest themselves. The header travels inside the same request object
        /// as the other fields.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsAddInstallResponse> AnalyticsAddInstallAsync(QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
        {
            AnalyticsAddInstallRequest inValue = new AnalyticsAddInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eSoftwareVersion = eSoftwareVersion;
            inValue.osVersion = osVersion;
            inValue.computerName = computerName;
            inValue.computerID = computerID;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.trial = trial;
            inValue.productName = productName;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The cast to the interface is what selects the explicit implementation above. Without
            // it the call would be checked against this class's public overloads, which take
            // separate arguments rather than a request object.
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsAddInstallAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AnalyticsAddInstallExResponse> QlmAspService.QlmServiceSoap.AnalyticsAddInstallExAsync(AnalyticsAddInstallExRequest request)
        {
            return Channel.AnalyticsAddInstallExAsync(request);
        }

        /// <summary>
        /// Same as the plain add overload, plus customData1 to customData3, which are copied into
        /// the extended request type in the order given.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsAddInstallExResponse> AnalyticsAddInstallExAsync(QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion,string customData1, string customData2, string customData3)
        {
            AnalyticsAddInstallExRequest inValue = new AnalyticsAddInstallExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eSoftwareVersion = eSoftwareVersion;
            inValue.osVersion = osVersion;
            inValue.computerName = computerName;
            inValue.computerID = computerID;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.trial = trial;
            inValue.productName = productName;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.customData1 = customData1;
            inValue.customData2 = customData2;
            inValue.customData3 = customData3;
            // Goes through the interface cast for the same reason as the plain add overload,
            // reaching the Ex contract member rather than the public overload.
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsAddInstallExAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AnalyticsUpdateInstallResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateInstallAsync(AnalyticsUpdateInstallRequest request)
        {
            return Channel.AnalyticsUpdateInstallAsync(request);
        }

        /// <summary>
        /// Unlike the add overloads, the update overloads take eInstallID to name an existing
        /// install. Their version argument is named softwareVersion rather than eSoftwareVersion.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateInstallResponse> AnalyticsUpdateInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
        {
            AnalyticsUpdateInstallRequest inValue = new AnalyticsUpdateInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            inValue.softwareVersion = softwareVersion;
            inValue.osVersion = osVersion;
            inValue.computerName = computerName;
            inValue.computerID = computerID;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.trial = trial;
            inValue.productName = productName;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateInstallAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AnalyticsUpdateInstallExResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateInstallExAsync(AnalyticsUpdateInstallExRequest request)
        {
            return Channel.AnalyticsUpdateInstallExAsync(request);
        }

        /// <summary>
        /// Update variant that also carries the three custom strings. Its field assignments match
        /// AnalyticsUpdateInstallAsync one for one, so a field added to one request type has a
        /// counterpart to add in the other.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateInstallExResponse> AnalyticsUpdateInstallExAsync(QlmSoapHeader QlmSoapHeader, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            AnalyticsUpdateInstallExRequest inValue = new AnalyticsUpdateInstallExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            inValue.softwareVersion = softwareVersion;
            inValue.osVersion = osVersion;
            inValue.computerName = computerName;
            inValue.computerID = computerID;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.trial = trial;
            inValue.productName = productName;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.customData1 = customData1;
            inValue.customData2 = customData2;
            inValue.customData3 = customData3;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateInstallExAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<RemoveInstallResponse> QlmAspService.QlmServiceSoap.RemoveInstallAsync(RemoveInstallRequest request)
        {
            return Channel.RemoveInstallAsync(request);
        }

        /// <summary>
        /// Removing an install needs only the header and eInstallID, so the request carries nothing
        /// else.
        /// </summary>
        public System.Threading.Tasks.Task<RemoveInstallResponse> RemoveInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID)
        {
            RemoveInstallRequest inValue = new RemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            // As with every convenience overload here, the task comes back unawaited, so callers
            // see its completion and any fault through it.
            return ((QlmAspService.QlmServiceSoap)(this)).RemoveInstallAsync(inValue);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<AnalyticsUpdateLastAccessedDateResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateLastAccessedDateAsync(AnalyticsUpdateLastAccessedDateRequest request)
        {
            return Channel.AnalyticsUpdateLastAccessedDateAsync(request);
        }

        /// <summary>
        /// Has the same two-field request shape as RemoveInstallAsync but goes to a different
        /// operation. No date is passed from this side, so the client does not choose the timestamp
        /// that is recorded.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateResponse> AnalyticsUpdateLastAccessedDateAsync(QlmSoapHeader QlmSoapHeader, string eInstallID)
        {
            AnalyticsUpdateLastAccessedDateRequest inValue = new AnalyticsUpdateLastAccessedDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateAsync(inValue);
        }
    }
#pragma warning restore 1591
}

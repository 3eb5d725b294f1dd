using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetServerInfoExResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class GetServerInfoExResponse
    {
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string dbVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string productVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=3)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        public GetServerInfoExResponse()
        {
        }
        
        public GetServerInfoExResponse(string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate)
        {
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
        }
    }
    
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetServerInfoEx2", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx2Request
    {
        [MessageHeader(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string dbVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public string productVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=3)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=4)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=5)]
        public string serverLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=6)]
        public string portalLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=7)]
        public string webServiceVersion;
        
        public GetServerInfoEx2Request()
        {
        }
        
        public GetServerInfoEx2Request(
            QlmAspService.QlmSoapHeader QlmSoapHeader, 
            string eClientLicenseKey, 
            string dbVersion, 
            string productVersion, 
            System.DateTime dateLastProductUpdate, 
            System.DateTime dateLastAffiliatesUpdate, 
            string serverLicenseKey, 
            string portalLicenseKey, 
            string webServiceVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eClientLicenseKey = eClientLicenseKey;
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
            this.serverLicenseKey = serverLicenseKey;
            this.portalLicenseKey = portalLicenseKey;
            this.webServiceVersion = webServiceVersion;
        }
    }
    
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetServerInfoEx2Response", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx2Response
    {
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string dbVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string productVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=3)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=4)]
        public string serverLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=5)]
        public string portalLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=6)]
        public string webServiceVersion;
        
        public GetServerInfoEx2Response()
        {
        }
        
        public GetServerInfoEx2Response(
            string dbVersion, 
            string productVersion, 
            System.DateTime dateLastProductUpdate, 
            System.DateTime dateLastAffiliatesUpdate, 
            string serverLicenseKey, 
            string portalLicenseKey, 
            string webServiceVersion)
        {
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
            this.serverLicenseKey = serverLicenseKey;
            this.portalLicenseKey = portalLicenseKey;
            this.webServiceVersion = webServiceVersion;
        }
    }
    
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetServerInfoEx3", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx3Request
    {
        [MessageHeader(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string dbVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public string productVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=3)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=4)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=5)]
        public string serverLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=6)]
        public string portalLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=7)]
        public string webServiceVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=8)]
        public string portalLicenseKeys;
        
        public GetServerInfoEx3Request()
        {
        }
        
        public GetServerInfoEx3Request(
            QlmAspService.QlmSoapHeader QlmSoapHeader, 
            string eClientLicenseKey, 
            string dbVersion, 
            string productVersion, 
            System.DateTime dateLastProductUpdate, 
            System.DateTime dateLastAffiliatesUpdate, 
            string serverLicenseKey, 
            string portalLicenseKey, 
            string webServiceVersion, 
            string portalLicenseKeys)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eClientLicenseKey = eClientLicenseKey;
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
            this.serverLicenseKey = serverLicenseKey;
            this.portalLicenseKey = portalLicenseKey;
            this.webServiceVersion = webServiceVersion;
            this.portalLicenseKeys = portalLicenseKeys;
        }
    }
    
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetServerInfoEx3Response", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx3Response
    {
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string dbVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string productVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=3)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=4)]
        public string serverLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=5)]
        public string portalLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=6)]
        public string webServiceVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=7)]
        public string portalLicenseKeys;
        
        public GetServerInfoEx3Response()
        {
        }
        
        public GetServerInfoEx3Response(
            string dbVersion, 
            string productVersion, 
            System.DateTime dateLastProductUpdate, 
            System.DateTime dateLastAffiliatesUpdate, 
            string serverLicenseKey, 
            string portalLicenseKey, 
            string webServiceVersion, 
            string portalLicenseKeys)
        {
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
            this.serverLicenseKey = serverLicenseKey;
            this.portalLicenseKey = portalLicenseKey;
            this.webServiceVersion = webServiceVersion;
            this.portalLicenseKeys = portalLicenseKeys;
        }
    }
    
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetServerInfoEx4", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx4Request
    {
        [MessageHeader(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eClientLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string dbVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public string productVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=3)]
        public System.DateTime dateLastProductUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=4)]
        public System.DateTime dateLastAffiliatesUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=5)]
        public string serverLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=6)]
        public string portalLicenseKey;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=7)]
        public string webServiceVersion;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=8)]
        public string portalLicenseKeys;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=9)]
        public System.DateTime dateLastCustomersUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=10)]
        public System.DateTime dateLastOrganizationsUpdate;
        
        [MessageBodyMember(Namespace="http://www.interactive-studios.net/qlmweb", Order=11)]
        public System.DateTime dateLastEmailTemplatesUpdate;
        
        public GetServerInfoEx4Request()
        {
        }
        
        public GetServerInfoEx4Request(
            QlmAspService.QlmSoapHeader QlmSoapHeader, 
            string eClientLicenseKey, 
            string dbVersion, 
            string productVersion, 
            System.DateTime dateLastProductUpdate, 
            System.DateTime dateLastAffiliatesUpdate, 
            string serverLicenseKey, 
            string portalLicenseKey, 
            string webServiceVersion, 
            string portalLicenseKeys, 
            System.DateTime dateLastCustomersUpdate, 
            System.DateTime dateLastOrganizationsUpdate, 
            System.DateTime dateLastEmailTemplatesUpdate)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eClientLicenseKey = eClientLicenseKey;
            this.dbVersion = dbVersion;
            this.productVersion = productVersion;
            this.dateLastProductUpdate = dateLastProductUpdate;
            this.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
            this.serverLicenseKey = serverLicenseKey;
            this.portalLicenseKey = portalLicenseKey;
            this.webServiceVersion = webServiceVersion;
            this.portalLicenseKeys = portalLicenseKeys;
            this.dateLastCustomersUpdate = dateLastCustomersUpdate;
            this.dateLastOrganizationsUpdate = dateLastOrganizationsUpdate;
            this.dateLastEmailTemplatesUpdate = dateLastEmailTemplatesUpdate;
        }
    }
}

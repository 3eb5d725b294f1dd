using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml.Serialization;

namespace QlmAspService {
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetNumberOfPortalCALsResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
public class GetNumberOfPortalCALsResponse {
[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
public int numberOfPortalCALs;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
public string result;

public GetNumberOfPortalCALsResponse() {
}

public GetNumberOfPortalCALsResponse(int numberOfPortalCALs, string result)
{
this.numberOfPortalCALs = numberOfPortalCALs;
this.result = result;
}
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateExtensionLicense", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
public class ActivateExtensionLicenseRequest {
[System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
public QlmAspService.QlmSoapHeader QlmSoapHeader;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
public string eLicenseKey;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
public string extensionName;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
public int productID;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
public int majorVersion;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
public int minorVersion;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
public string publicKey;

public ActivateExtensionLicenseRequest() {
}

public ActivateExtensionLicenseRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
{
this.QlmSoapHeader = QlmSoapHeader;
this.eLicenseKey = eLicenseKey;
this.extensionName = extensionName;
this.productID = productID;
this.majorVersion = majorVersion;
this.minorVersion = minorVersion;
this.publicKey = publicKey;
}
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateExtensionLicenseResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
public class ActivateExtensionLicenseResponse {
[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
public string result;

public ActivateExtensionLicenseResponse() {
}

public ActivateExtensionLicenseResponse(string result)
{
this.result = result;
}
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName="ValidateExtensionLicense", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
public class ValidateExtensionLicenseRequest {
[System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
public QlmAspService.QlmSoapHeader QlmSoapHeader;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
public string eLicenseKey;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
public string extensionName;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
public int productID;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
public int majorVersion;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
public int minorVersion;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
public string publicKey;

public ValidateExtensionLicenseRequest() {
}

public ValidateExtensionLicenseRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
{
this.QlmSoapHeader = QlmSoapHeader;
this.eLicenseKey = eLicenseKey;
this.extensionName = extensionName;
this.productID = productID;
this.majorVersion = majorVersion;
this.minorVersion = minorVersion;
this.publicKey = publicKey;
}
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName="ValidateExtensionLicenseResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
public class ValidateExtensionLicenseResponse {
[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
public string result;

public ValidateExtensionLicenseResponse() {
}

public ValidateExtensionLicenseResponse(string result)
{
this.result = result;
}
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivatePortalLicenseKey", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
public class ActivatePortalLicenseKeyRequest {
[System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
public QlmAspService.QlmSoapHeader QlmSoapHeader;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
public string ePortalLicenseKey;

public ActivatePortalLicenseKeyRequest() {
}

public ActivatePortalLicenseKeyRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey)
{
this.QlmSoapHeader = QlmSoapHeader;
this.ePortalLicenseKey = ePortalLicenseKey;
}
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivatePortalLicenseKeyResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
public class ActivatePortalLicenseKeyResponse {
[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
public string result;

public ActivatePortalLicenseKeyResponse() {
}

public ActivatePortalLicenseKeyResponse(string result)
{
this.result = result;
}
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName="ReleasePortalLicenseKey", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
public class ReleasePortalLicenseKeyRequest {
[System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
public QlmAspService.QlmSoapHeader QlmSoapHeader;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
public string ePortalLicenseKey;

public ReleasePortalLicenseKeyRequest() {
}

public ReleasePortalLicenseKeyRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey)
{
this.QlmSoapHeader = QlmSoapHeader;
this.ePortalLicenseKey = ePortalLicenseKey;
}
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName="ReleasePortalLicenseKeyResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
public class ReleasePortalLicenseKeyResponse {
[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
public string result;

public ReleasePortalLicenseKeyResponse() {
}

public ReleasePortalLicenseKeyResponse(string result)
{
this.result = result;
}
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivatePortalCALs", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
public class ActivatePortalCALsRequest {
[System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
public QlmAspService.QlmSoapHeader QlmSoapHeader;

[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
public string ePortalLicenseKeys;

public ActivatePortalCALsRequest() {
}

public ActivatePortalCALsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKeys)
{
this.QlmSoapHeader = QlmSoapHeader;
this.ePortalLicenseKeys = ePortalLicenseKeys;
}
}
}

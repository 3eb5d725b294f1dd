using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace QlmAspService;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.bramenex.net/qlmweb")]
public enum EComputerType
{
    None,
    PC,
    VM,
}

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.bramenex.net/qlmweb")]
public enum ECustomerEvent
{
    customer_none,
    customer_created,
    customer_deleted,
    customer_modified,
}

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.bramenex.net/qlmweb")]
public enum ELicenseEvent
{
    license_none,
    license_created,
    license_activated,
    license_released,
    license_deleted,
    license_modified,
    license_revoked,
    license_subscription_updated,
    license_maintenanceplan_updated,
}

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.bramenex.net/qlmweb")]
public enum ELicenseModel
{
    none,
    permanent,
    trial,
    subscription,
    permanent_floating,
    trial_floating,
    subscription_floating,
    permanent_cloud,
    trial_cloud,
    subscription_cloud,
}

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.bramenex.net/qlmweb")]
public enum EOrderStatus
{
    ENone,
    EUndefined,
    EInProgress,
    ECompleted,
    EComplete,
    EUpgraded,
    EReleased,
    EArchived,
}

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.bramenex.net/qlmweb")]
public enum EUserType
{
    Vendor,
    Reseller,
    Customer,
}

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[XmlType(Namespace = "http://www.bramenex.net/qlmweb")]
public enum QlmEventType
{
    Error,
    Warning,
    Information,
    Verbose,
}

namespace QlmAspService;

/// <summary>
/// Specify the type of computer.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.Xml.Serialization.XmlType(Namespace = "http://www.licensing-vendor.example/qlmweb")]
public enum EComputerType
{
	None,
	PC,
	VM,
	Mac
};

/// <summary>
/// Specifies the event type for customer operation.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.Xml.Serialization.XmlType(Namespace = "http://www.licensing-vendor.example/qlmweb")]
public enum ECustomerEvent
{
	customer_none = 0,
	customer_created = 1, // A new customer was created.
	customer_deleted = 2, // A customer is deleted.
	customer_modified = 3, // A customer was modified.
}

/// <summary>
/// Specifies the event type for license operation.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.Xml.Serialization.XmlType(Namespace = "http://www.licensing-vendor.example/qlmweb")]
public enum ELicenseEvent
{
	license_none = 0,
	license_created = 1, // A new license code was created.
	license_activated = 2, // Customer self-activated a license code.
	license_released = 3, // Customer has released a license.
	license_deleted = 4, // A license code is deleted.
	license_modified = 5, // A license code is modified.
	license_revoked = 6, // A license code is revoked.
	license_subscription_updated = 7, // A license code with a subscription is updated.
	license_maintenanceplan_updated = 8, // A license code with a maintenance plan is updated.
}

/// <summary>
/// Specify the license activation/management model.
/// permanent/trial/subscription : with auto-activation and direct online check
/// permanent_floating/trial_floating/subscription_floating : with floating activation
/// permanent_cloud/trial_cloud/subscription_cloud : with cloud management
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.Xml.Serialization.XmlType(Namespace = "http://www.licensing-vendor.example/qlmweb")]
public enum ELicenseModel
{
	none = 0,
	permanent = 1,
	trial = 2,
	subscription = 3,
	permanent_floating = 4,
	trial_floating = 5,
	subscription_floating = 6,
	permanent_cloud = 7,
	trial_cloud = 8,
	subscription_cloud = 9,
	// Named by the licence server (002 QlmLicenseServiceRest.AccessChecks.cs, QlmLicenseServer/QlmLicenseServiceRest.RequestHelpers.cs); no copy gives their values.
	lmFloatingLicensesCommuter = 10,
	lmFloatingLicensesCommuterCancelAndReplaceException = 11,
	Undefined = -1,
	// Named by the server's QlmLicenseModelMgr (002).
	permanent_hybrid = 12,
	permanent_v7 = 13,
};

/// <summary>
/// Order status
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.Xml.Serialization.XmlType(Namespace = "http://www.licensing-vendor.example/qlmweb")]
public enum EOrderStatus
{
    ENone = 0,
    EUndefined = 1,
    EInProgress = 2,
    ECompleted = 3,
    EComplete = 4,
    EUpgraded = 5,
    EReleased = 6,
    EArchived = 7,
};

/// <summary>
/// Type of the QLM users (vendor, resellers or customers)
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.Xml.Serialization.XmlType(Namespace = "http://www.licensing-vendor.example/qlmweb")]
public enum EUserType
{
    Vendor,
    Reseller,
    Customer
}

/// <summary>
/// Specifies the type of event.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.Xml.Serialization.XmlType(Namespace = "http://www.licensing-vendor.example/qlmweb")]
public enum QlmEventType
{
	Error		 =0,
	Warning		 =1,
	Information	 =2,
	Verbose		 =3
}

/*
 * Defines the request and response message contracts for a SOAP web service. Each request type
 * wraps its ordered string parameters in one body element named after the operation. All but one
 * request type also carry a QlmSoapHeader in the SOAP header. Each response type reads its string
 * results from a body wrapper whose name ends in "Response". Both constructors of every type only
 * assign fields. Nothing is validated or computed, so whatever a caller sets is what gets
 * serialized.
 */
namespace QlmAspService
{
	/// <summary>
	/// IsWrapped=true puts the four body members inside a single GetCustomerInfo element. A
	/// matching service must expect that wrapper name and namespace, not bare parameters.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomerInfo", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	public class GetCustomerInfoRequest
	{
		
		/// <summary>
		/// MessageHeaderAttribute sends this field as a SOAP header rather than inside the body
		/// wrapper. Its Order-free placement is independent of the numbered body members below.
		/// </summary>
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		/// <summary>
		/// Order values fix the element sequence inside the wrapper: eFieldName (0), fieldOperator
		/// (1), fieldValue (2), dataSet (3). Renumbering changes the wire format.
		/// </summary>
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string eFieldName;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
		public string fieldOperator;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
		public string fieldValue;
		
		/// <summary>
		/// The request sends a dataSet string, and the response type below returns its own dataSet
		/// member, so the value travels in both directions.
		/// </summary>
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
		public string dataSet;
		
		/// <summary>
		/// Leaves the header and every body string null until assigned. A null field is serialized
		/// however the formatter treats nulls.
		/// </summary>
		public GetCustomerInfoRequest()
		{
		}
		
		/// <summary>
		/// Copies each argument into the same-named field with no checks, so null or empty strings
		/// pass through unchanged.
		/// </summary>
		public GetCustomerInfoRequest(QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldOperator, string fieldValue, string dataSet)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eFieldName = eFieldName;
			this.fieldOperator = fieldOperator;
			this.fieldValue = fieldValue;
			this.dataSet = dataSet;
		}
	}

	/// <summary>
	/// Reply to GetCustomerInfo, read from a GetCustomerInfoResponse wrapper. It has no header
	/// member, so only the two body strings are mapped.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomerInfoResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	public class GetCustomerInfoResponse
	{
		
		/// <summary>
		/// dataSet is the first element in the reply wrapper and result the second, matching Order
		/// 0 and 1.
		/// </summary>
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string dataSet;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
		public string result;
		
		public GetCustomerInfoResponse()
		{
		}
		
		public GetCustomerInfoResponse(string dataSet, string result)
		{
			this.dataSet = dataSet;
			this.result = result;
		}
	}

	/// <summary>
	/// Same shape as GetCustomerInfoRequest, but the lookup is driven by a single eActivationKey
	/// string instead of a field/operator/value triple.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomerInfoFromActivationKey", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	public class GetCustomerInfoFromActivationKeyRequest
	{
		
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		/// <summary>
		/// eActivationKey is body element 0 and dataSet element 1 within the
		/// GetCustomerInfoFromActivationKey wrapper.
		/// </summary>
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string eActivationKey;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
		public string dataSet;
		
		public GetCustomerInfoFromActivationKeyRequest()
		{
		}
		
		/// <summary>
		/// Assigns the header and both strings directly; a null header stays null.
		/// </summary>
		public GetCustomerInfoFromActivationKeyRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string dataSet)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eActivationKey = eActivationKey;
			this.dataSet = dataSet;
		}
	}
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomerInfoFromActivationKeyResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	public class GetCustomerInfoFromActivationKeyResponse
	{
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string dataSet;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
		public string result;
		
		public GetCustomerInfoFromActivationKeyResponse()
		{
		}
		
		public GetCustomerInfoFromActivationKeyResponse(string dataSet, string result)
		{
			this.dataSet = dataSet;
			this.result = result;
		}
	}
	
	/// <summary>
	/// Filtered user-data query: eFilter (Order 0) and dataSet (Order 1) go in the GetUserData
	/// wrapper, with the QlmSoapHeader in the SOAP header.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="GetUserData", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	public class GetUserDataRequest
	{
		
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string eFilter;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
		public string dataSet;
		
		public GetUserDataRequest()
		{
		}
		
		public GetUserDataRequest(QlmSoapHeader QlmSoapHeader, string eFilter, string dataSet)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eFilter = eFilter;
			this.dataSet = dataSet;
		}
	}
	
	/// <summary>
	/// Returns dataSet and result in that order inside the GetUserDataResponse wrapper, the same
	/// pair used by the other query responses in this file.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="GetUserDataResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	public class GetUserDataResponse
	{
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string dataSet;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
		public string result;
		
		public GetUserDataResponse()
		{
		}
		
		public GetUserDataResponse(string dataSet, string result)
		{
			this.dataSet = dataSet;
			this.result = result;
		}
	}
	
	/// <summary>
	/// Unlike the other request types here, this contract declares no MessageHeaderAttribute field.
	/// Its message therefore carries only the eFilter and dataSet body elements and no
	/// QlmSoapHeader.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="GetUserDataFromActivationLog", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	public class GetUserDataFromActivationLogRequest
	{
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string eFilter;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
		public string dataSet;
		
		public GetUserDataFromActivationLogRequest()
		{
		}
		
		/// <summary>
		/// Takes no header argument, consistent with the contract having no header field.
		/// </summary>
		public GetUserDataFromActivationLogRequest(string eFilter, string dataSet)
		{
			this.eFilter = eFilter;
			this.dataSet = dataSet;
		}
	}
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="GetUserDataFromActivationLogResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	public class GetUserDataFromActivationLogResponse
	{
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string dataSet;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
		public string result;
		
		public GetUserDataFromActivationLogResponse()
		{
		}
		
		public GetUserDataFromActivationLogResponse(string dataSet, string result)
		{
			this.dataSet = dataSet;
			this.result = result;
		}
	}
	
	/// <summary>
	/// EditorBrowsableState.Advanced hides this type from default IntelliSense listings without
	/// changing how it serializes. SetUserData sends a header plus eActivationKey (Order 0) and
	/// userData (Order 1).
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="SetUserData", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	public class SetUserDataRequest
	{
		
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string eActivationKey;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
		public string userData;
		
		/// <summary>
		/// An empty instance has a null header, key and payload until the fields are set.
		/// </summary>
		public SetUserDataRequest()
		{
		}
		
		public SetUserDataRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string userData)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eActivationKey = eActivationKey;
			this.userData = userData;
		}
	}
	
	/// <summary>
	/// Reply to SetUserData carries one body string instead of the dataSet/result pair the query
	/// responses use.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="SetUserDataResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	public class SetUserDataResponse
	{
		
		/// <summary>
		/// The only body member, so Order=0 is the sole element in the SetUserDataResponse wrapper.
		/// </summary>
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string response;
		
		public SetUserDataResponse()
		{
		}
		
		public SetUserDataResponse(string response)
		{
			this.response = response;
		}
	}
	
	/// <summary>
	/// Also marked EditorBrowsable Advanced. It extends SetUserData with a computerID, so the
	/// payload is addressed by key and computer together.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.ServiceModel.MessageContractAttribute(WrapperName="SetUserDataInActivationLog", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
	[global::System.Diagnostics.DebuggerStepThroughAttribute()]
	public class SetUserDataInActivationLogRequest
	{
		
		[global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
		public QlmSoapHeader QlmSoapHeader;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
		public string eActivationKey;
		
		/// <summary>
		/// Body order is eActivationKey (0), computerID (1), userData (2). Inserting a member
		/// between them shifts the wire order.
		/// </summary>
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
		public string computerID;
		
		[global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
		public string userData;
		
		public SetUserDataInActivationLogRequest()
		{
		}
		
		/// <summary>
		/// Assigns all four values as given. No check ties computerID to eActivationKey, and a null
		/// for either is sent as is.
		/// </summary>
		public SetUserDataInActivationLogRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string userData)
		{
			this.QlmSoapHeader = QlmSoapHeader;
			this.eActivationKey = eActivationKey;
			this.computerID = computerID;
			this.userData = userData;
		}
	}
}

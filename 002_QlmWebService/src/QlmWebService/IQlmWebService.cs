/*
 * Service contract with three operations. Test takes and returns a string, XmlMethod accepts a raw
 * XmlElement, and TestDbInfo takes and returns a DbInfo.
 */
using QlmDbContext.Models;
using QlmLicenseLib;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text.Json.Serialization;
using System.Xml;
using DbInfo = QlmDbContext.Models.DbInfo;

namespace QlmWebService;

[ServiceContract]
public interface IQlmWebService
{
  [OperationContract]
  string Test(string s);

  [OperationContract]
  void XmlMethod(XmlElement xml);

  [OperationContract]
  DbInfo TestDbInfo(DbInfo dbInfo1);
}

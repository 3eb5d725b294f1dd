/*
 * Wraps license-server operations as methods on a QlmLicense subclass, each reporting its outcome
 * through a return value and an error text. Most methods run the same sequence. They call
 * HolderNode148.acgx and HolderNode149.acgz with the URL, often pass a request text through
 * PayloadEncryptor.abbh, and then use HolderNode150.achb to choose between two paths: a
 * per-operation helper given HolderNode151.achd's value, or a QlmService SOAP client built by
 * HolderNode154.achj. The response string from either path goes to HolderNode180.acjj, which
 * supplies the success flag and the error text. WebException is caught in an inner handler, other
 * exceptions reach an outer one, and both are logged through Logger3.aatx.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QlmAspService;
using QlmLicenseLib;
using QlmLicenseLib.QlmWebService;
/// <summary>
/// Not declared partial, so wsUtils, encryptionEncoding and enableSoapExtension, used by nearly
/// every method, are members of the QlmLicense base class rather than of this type.
/// </summary>
internal class LicenseClient:QlmLicenseLib.QlmLicense {
private const string AdminLicenseName="QlmAdminLicense";
public LicenseClient() { }
/// <summary>
/// Each line reads from source and passes the result, together with this, to a second call, so the
/// new client starts with values taken from the given license. The last line hands over six values
/// read from source in a single call, so their argument order has to match that call.
/// </summary>
public LicenseClient(QlmLicenseLib.QlmLicense source) {
HolderNode140.acgh(this,HolderNode139.acgf(source));
HolderNode142.acgl(this,HolderNode141.acgj(source));
HolderNode143.acgn(this,cip.abab(source));
HolderNode146.acgt(this,HolderNode144.acgp(source),cja.abax(source),cmn.abhx(source),cmo.abhz(source),HolderNode145.acgr(source),ServiceUrlResolver.abaz(source));
}
/// <summary>
/// Delegates to HolderNode147.acgv with a fixed table string as the request name. GetServerText
/// makes the same call with a different string, so the two methods differ only in that argument.
/// </summary>
public bool TryGetServerValue(string webServiceUrl,out string value,out string errorMessage) { bool result=default(bool);
result=HolderNode147.acgv(this,webServiceUrl,StringTable.uza(24035),out value,out errorMessage);
return result;
}
/// <summary>
/// The out values start empty and result starts false, so any failure path gives the caller an
/// empty dataSet, false and whatever error text was set.
/// </summary>
public bool GetLicenseData(string webServiceUrl,string schemaName,out string dataSet,out string errorMessage) { dataSet=string.Empty;errorMessage=string.Empty;bool result=false;
string response=string.Empty;
QlmLicenseLib.ILicenseInfo licenseInfo;
try {
// Both setup calls run before the inner try. An exception they raise, even a WebException, is
// therefore handled by the outer catch with its own log codes.
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
// When HolderNode150.achb is true, schemaName goes unchanged to HolderNode152.achf and no name
// matching happens; the substring tests below apply only to the QlmService path.
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode152.achf(this,HolderNode151.achd(this,webServiceUrl),schemaName,out dataSet);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
// A new QlmService client is built on every call from the URL, HolderNode153.achh(this) and the
// inherited enableSoapExtension flag; it is held only in this local.
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
// Tests run in order and the first match wins, so a schemaName containing several of the table
// strings takes the earliest branch; this first branch accepts either of two strings. If none
// match, no request is sent, response stays empty and HolderNode180.acjj decides the result from
// that empty text.
if(StringContainsChecker2.vjy(schemaName,StringTable.uza(23588)) || StringContainsChecker2.vjy(schemaName,StringTable.uza(23559))) {
QlmAspService.GetLicenseInfoSchemaRequest licenseInfoRequest;
// Each request is built from the shared QlmWebServiceUtils.soapExtension and the current dataSet,
// which is still empty here. Its reply then supplies both the new dataSet and the result text that
// the later check reads.
licenseInfoRequest=HolderNode156.achn(QlmLicenseLib.QlmWebServiceUtils.soapExtension,dataSet);
QlmAspService.GetLicenseInfoSchemaResponse licenseInfoResponse;
licenseInfoResponse=HolderNode158.achr(HolderNode157.achp(service,licenseInfoRequest));
dataSet=licenseInfoResponse.dataSet;
response=licenseInfoResponse.result;
}else if(StringContainsChecker2.vjy(schemaName,StringTable.uza(23748))) {
QlmAspService.GetCustomersSchemaRequest customersRequest;
customersRequest=HolderNode159.acht(QlmLicenseLib.QlmWebServiceUtils.soapExtension,dataSet);
QlmAspService.GetCustomersSchemaResponse customersResponse;
customersResponse=HolderNode161.achx(HolderNode160.achv(service,customersRequest));
dataSet=customersResponse.dataSet;
response=customersResponse.result;
}else if(StringContainsChecker2.vjy(schemaName,StringTable.uza(23719))) {
QlmAspService.GetActivationAttemptsSchemaRequest attemptsRequest;
attemptsRequest=HolderNode162.achz(QlmLicenseLib.QlmWebServiceUtils.soapExtension,dataSet);
QlmAspService.GetActivationAttemptsSchemaResponse attemptsResponse;
attemptsResponse=HolderNode164.acid(HolderNode163.acib(service,attemptsRequest));
dataSet=attemptsResponse.dataSet;
response=attemptsResponse.result;
}else if(StringContainsChecker2.vjy(schemaName,StringTable.uza(24366))) {
QlmAspService.GetAnalyticsInstallsSchemaRequest installsRequest;
installsRequest=HolderNode165.acif(QlmLicenseLib.QlmWebServiceUtils.soapExtension,dataSet);
QlmAspService.GetAnalyticsInstallsSchemaResponse installsResponse;
installsResponse=HolderNode167.acij(HolderNode166.acih(service,installsRequest));
dataSet=installsResponse.dataSet;
response=installsResponse.result;
}else if(StringContainsChecker2.vjy(schemaName,StringTable.uza(24328))) {
QlmAspService.GetAuditTrailSchemaRequest auditRequest;
auditRequest=HolderNode168.acil(QlmLicenseLib.QlmWebServiceUtils.soapExtension,dataSet);
QlmAspService.GetAuditTrailSchemaResponse auditResponse;
auditResponse=HolderNode170.acip(HolderNode169.acin(service,auditRequest));
dataSet=auditResponse.dataSet;
response=auditResponse.result;
}else if(StringContainsChecker2.vjy(schemaName,StringTable.uza(24565))) {
QlmAspService.GetLicenseHistoryInfoSchemaRequest historyRequest;
historyRequest=HolderNode171.acir(QlmLicenseLib.QlmWebServiceUtils.soapExtension,dataSet);
QlmAspService.GetLicenseHistoryInfoSchemaResponse historyResponse;
historyResponse=HolderNode173.aciv(HolderNode172.acit(service,historyRequest));
dataSet=historyResponse.dataSet;
response=historyResponse.result;
}else if(StringContainsChecker2.vjy(schemaName,StringTable.uza(24559))) {
QlmAspService.GetIllegalComputersSchemaRequest illegalRequest;
illegalRequest=HolderNode174.acix(QlmLicenseLib.QlmWebServiceUtils.soapExtension,dataSet);
QlmAspService.GetIllegalComputersSchemaResponse illegalResponse;
illegalResponse=HolderNode176.acjb(HolderNode175.aciz(service,illegalRequest));
dataSet=illegalResponse.dataSet;
response=illegalResponse.result;
}else if(StringContainsChecker2.vjy(schemaName,StringTable.uza(24515))) {
QlmAspService.GetActivationLogSchemaRequest logRequest;
logRequest=HolderNode177.acjd(QlmLicenseLib.QlmWebServiceUtils.soapExtension,dataSet);
QlmAspService.GetActivationLogSchemaResponse logResponse;
logResponse=HolderNode179.acjh(HolderNode178.acjf(service,logRequest));
dataSet=logResponse.dataSet;
response=logResponse.result;
}
}
licenseInfo=LicenseInfoFactory.aatp();
// HolderNode180.acjj turns the server's response text into the success flag and fills
// errorMessage; the licenseInfo it yields is local and is not passed back to the caller.
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
// HolderNode182.acjn builds the message from HolderNode181.acjl(), the exception and the URL;
// Logger3.aatx records it with codes 1 and 5, while the outer handler uses 1 and 10.
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,5,StringTable.uza(24504),errorMessage);
}
}
catch(System.Exception ex) {
// Everything other than a WebException from the inner block lands here, including exceptions from
// response checking; result stays false.
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,10,StringTable.uza(24504),errorMessage);
}
return result;
}
public bool GetServerText(string webServiceUrl,out string value,out string errorMessage) { bool result=default(bool);
result=HolderNode147.acgv(this,webServiceUrl,StringTable.uza(17138),out value,out errorMessage);
return result;
}
/// <summary>
/// Same request as the customers branch of GetLicenseData, but HolderNode150.achb is never
/// consulted, so this method always goes through the QlmService client.
/// </summary>
public bool GetCustomers(string webServiceUrl,out string dataSet,out string errorMessage) {
dataSet=string.Empty;
errorMessage=string.Empty;
bool result=false;
try {
string response=string.Empty;
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
QlmAspService.GetCustomersSchemaRequest request;
request=HolderNode159.acht(QlmLicenseLib.QlmWebServiceUtils.soapExtension,dataSet);
QlmAspService.GetCustomersSchemaResponse reply;
reply=HolderNode161.achx(HolderNode160.achv(service,request));
dataSet=reply.dataSet;
response=reply.result;
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,15,StringTable.uza(17866),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,20,StringTable.uza(17866),errorMessage);
}
return result;
}
/// <summary>
/// query is sent only after PayloadEncryptor.abbh has processed it; dataSet comes back from
/// whichever path answers.
/// </summary>
public bool FetchDataSet(string webServiceUrl,string query,out string dataSet,out string errorMessage) { bool result=false;
dataSet=string.Empty;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
// The key argument comes from HolderNode183.acjp(wsUtils) and the encoding from the inherited
// encryptionEncoding; most methods below that take a text payload repeat this exact step before
// sending.
encrypted=PayloadEncryptor.abbh(wsUtils,query,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode184.acjr(this,HolderNode151.achd(this,webServiceUrl),encrypted,out dataSet);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
QlmAspService.GetDataSetSchemaRequest request;
// The SOAP request carries both the processed query and the dataSet, which is still empty at this
// point.
request=HolderNode185.acjt(QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,dataSet);
QlmAspService.GetDataSetSchemaResponse reply;
reply=HolderNode187.acjx(HolderNode186.acjv(service,request));
dataSet=reply.dataSet;
response=reply.result;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,182,StringTable.uza(19960),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,183,StringTable.uza(19960),errorMessage);
}
return result;
}
/// <summary>
/// licenses starts null and is only assigned after the server response is accepted, so callers must
/// handle null both on rejection and on any exception.
/// </summary>
public bool LoadLicenseInfos(string webServiceUrl,string filter,out System.Collections.Generic.List<QlmLicenseLib.ILicenseInfo> licenses,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
licenses=null;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string dataSet;
dataSet=string.Empty;
string query;
// StringFormatter.vik places the caller's filter, as given, between two fixed table strings to
// form the query text.
query=StringFormatter.vik(StringTable.uza(20337),filter,StringTable.uza(20039));
// HolderNode188.acjz performs the whole request. It receives the URL, a fixed table string, the
// query, the number 1 and two empty strings, and returns the data set text and the response
// through out parameters.
HolderNode188.acjz(this,webServiceUrl,StringTable.uza(20040),query,1,string.Empty,string.Empty,out dataSet,out response);
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
bool succeeded;
succeeded=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
// Conversion runs only after acceptance, and HolderNode189.ackb may then replace errorMessage with
// its own text.
if(succeeded) { licenses=HolderNode189.ackb(dataSet,out errorMessage);}
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,175,StringTable.uza(20199),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,180,StringTable.uza(20199),errorMessage);
}
return result;
}
/// <summary>
/// The text payload here is a fixed table string passed through PayloadEncryptor.abbh, while data
/// is handed to both paths as the original byte array next to it.
/// </summary>
public bool UploadPayload(string webServiceUrl,byte[] data,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,StringTable.uza(29166),HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode190.ackd(this,HolderNode151.achd(this,webServiceUrl),encrypted,data);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
// Only the result member of the reply reached through HolderNode192.ackh is kept; the request goes
// out with the shared soapExtension, the processed text and data.
response=HolderNode192.ackh(HolderNode191.ackf(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,data)).result;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,25,StringTable.uza(29121),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,30,StringTable.uza(29121),errorMessage);
}
return result;
}
/// <summary>
/// Because emailTemplates is ref, the SOAP path sends the caller's current array in the request and
/// then replaces it with the reply's array. The helper path overwrites it through an out argument.
/// If an exception occurs before either assignment, the caller's array is left as passed.
/// </summary>
public bool DownloadEmailTemplates(string webServiceUrl,ref byte[] emailTemplates,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,StringTable.uza(28791),HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode193.ackj(this,HolderNode151.achd(this,webServiceUrl),encrypted,out emailTemplates);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
QlmAspService.DownloadEmailTemplatesRequest request;
request=HolderNode194.ackl(QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,emailTemplates);
QlmAspService.DownloadEmailTemplatesResponse reply;
reply=HolderNode196.ackp(HolderNode195.ackn(service,request));
emailTemplates=reply.emailTemplates;
response=reply.result;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,35,StringTable.uza(28776),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,40,StringTable.uza(28776),errorMessage);
}
return result;
}
/// <summary>
/// Mirrors DownloadEmailTemplates but moves a string. It uses the same Logger3 codes, 35 and 40, as
/// that method, SendMail and the template methods, so only the table string in the third argument
/// separates their log entries.
/// </summary>
public bool DownloadEmailTemplatesNames(string webServiceUrl,ref string emailTemplatesNames,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,StringTable.uza(29563),HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode197.ackr(this,HolderNode151.achd(this,webServiceUrl),encrypted,out emailTemplatesNames);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
QlmAspService.DownloadEmailTemplatesNamesRequest request;
request=HolderNode198.ackt(QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,emailTemplatesNames);
QlmAspService.DownloadEmailTemplatesNamesResponse reply;
reply=HolderNode200.ackx(HolderNode199.ackv(service,request));
emailTemplatesNames=reply.emailTemplatesNames;
response=reply.result;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,35,StringTable.uza(29506),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,40,StringTable.uza(29506),errorMessage);
}
return result;
}
/// <summary>
/// Only payload is processed by PayloadEncryptor.abbh; firstValue and secondValue go to the server
/// as given and in this order on both paths.
/// </summary>
public bool SendMail(string webServiceUrl,string payload,string firstValue,string secondValue,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode201.ackz(this,HolderNode151.achd(this,webServiceUrl),encrypted,firstValue,secondValue);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
QlmAspService.SendMailResponse reply;
reply=HolderNode203.acld(HolderNode202.aclb(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,firstValue,secondValue));
response=reply.result;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,35,StringTable.uza(29629),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,40,StringTable.uza(29629),errorMessage);
}
return result;
}
/// <summary>
/// On the SOAP path, HolderNode205.aclh receives only the service and the processed payload,
/// without the soapExtension argument most other calls pass, and its reply is read through
/// HolderNode206.aclj.
/// </summary>
public bool GetLicenseKey(string webServiceUrl,string payload,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode204.aclf(this,HolderNode151.achd(this,webServiceUrl),encrypted);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode206.aclj(HolderNode205.aclh(service,encrypted));
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,25,StringTable.uza(29364),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,30,StringTable.uza(29364),errorMessage);
}
return result;
}
/// <summary>
/// Returns an error text instead of a flag, and response gives the caller the server's raw reply
/// whatever the outcome.
/// </summary>
public string RepairLicense(string webServiceUrl,string licenseData,QlmLicenseLib.ERepairOptions options,out string response) { response=string.Empty;
string errorMessage=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
// options is sent as its int value, so the enum's numeric values form part of what the server
// receives.
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode207.acll(this,HolderNode151.achd(this,webServiceUrl),licenseData,(int)options);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
try {
response=HolderNode209.aclp(HolderNode208.acln(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,licenseData,(int)options)).response;
}
catch(System.AggregateException aggregateException) {
// When ExceptionCodeReader.wdm reports -2146233088 for the AggregateException, the request is
// repeated through HolderNode210.aclr without the options value. Any other AggregateException is
// absorbed here, leaving response empty for the check below.
if(ExceptionCodeReader.wdm(aggregateException) == -2146233088) { response=HolderNode211.aclt(HolderNode210.aclr(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,licenseData)).response;}
}
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
// errorMessage is cleared on acceptance, so an accepted response always returns an empty string;
// on rejection it holds what HolderNode180.acjj reported.
if(HolderNode180.acjj(this,response,out licenseInfo,out errorMessage)) { errorMessage=string.Empty;}
}
catch(System.Net.WebException ex) {
// Unlike most methods here, a WebException is formatted with ExceptionFormatter.viw rather than
// HolderNode182.acjn.
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,45,StringTable.uza(29809),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,50,StringTable.uza(29809),errorMessage);
}
return errorMessage;
}
/// <summary>
/// Follows the single-payload pattern; on the SOAP path, the reply's text is read from a member
/// named response instead of result.
/// </summary>
public bool GetConfigurationValue(string webServiceUrl,string payload,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode212.aclv(this,HolderNode151.achd(this,webServiceUrl),encrypted);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode214.aclz(HolderNode213.aclx(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted)).response;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,55,StringTable.uza(30516),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,60,StringTable.uza(30516),errorMessage);
}
return result;
}
/// <summary>
/// The number becomes the request text through ErrorCodeFormatter.vme before it is processed. Since
/// value is passed by ref from this method's own parameter, any change made there stays local and
/// the caller's variable is untouched.
/// </summary>
public bool ProcessIntegerRequest(string webServiceUrl,int value,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,ErrorCodeFormatter.vme(ref value),HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode215.acmb(this,HolderNode151.achd(this,webServiceUrl),encrypted);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode217.acmf(HolderNode216.acmd(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted)).response;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,55,StringTable.uza(30629),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,60,StringTable.uza(30629),errorMessage);
}
return result;
}
/// <summary>
/// Same single-payload shape as GetConfigurationValue. It shares Logger3 codes 65 and 70 with
/// GetServerDate, so the table string passed to Logger3.aatx is what tells their entries apart.
/// </summary>
public bool GetLicenseSummary(string webServiceUrl,string payload,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode218.acmh(this,HolderNode151.achd(this,webServiceUrl),encrypted);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode220.acml(HolderNode219.acmj(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted)).response;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,65,StringTable.uza(30449),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,70,StringTable.uza(30449),errorMessage);
}
return result;
}
public bool GetServerDate(string webServiceUrl,string payload,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
// The helper on this path is HolderNode221.acmn, which is given the processed payload and nothing
// else.
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode221.acmn(this,HolderNode151.achd(this,webServiceUrl),encrypted);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode223.acmr(HolderNode222.acmp(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted)).response;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,65,StringTable.uza(25021),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,70,StringTable.uza(25021),errorMessage);
}
return result;
}
/// <summary>
/// Only payload goes through PayloadEncryptor.abbh; firstValue, secondValue and count are forwarded
/// as given and in this order to both the helper and the SOAP call.
/// </summary>
public bool ExecuteCustomQuery(string webServiceUrl,string payload,string firstValue,string secondValue,int count,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode224.acmt(this,HolderNode151.achd(this,webServiceUrl),encrypted,firstValue,secondValue,count);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode226.acmx(HolderNode225.acmv(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,firstValue,secondValue,count)).response;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,165,StringTable.uza(24595),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,170,StringTable.uza(24595),errorMessage);
}
return result;
}
/// <summary>
/// Sends no payload: both paths receive only connection details, and the SOAP reply's text is taken
/// from its results member.
/// </summary>
public bool GetResultsList(string webServiceUrl,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode227.acmz(this,HolderNode151.achd(this,webServiceUrl));
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode229.acnd(HolderNode228.acnb(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension)).results;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,75,StringTable.uza(25595),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,80,StringTable.uza(25595),errorMessage);
}
return result;
}
/// <summary>
/// Same no-payload shape as GetResultsList, with its own helper pair and Logger3 codes 85 and 90.
/// </summary>
public bool GetAuthorizationStatus(string webServiceUrl,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode230.acnf(this,HolderNode151.achd(this,webServiceUrl));
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode232.acnj(HolderNode231.acnh(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension)).results;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,85,StringTable.uza(25154),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,90,StringTable.uza(25154),errorMessage);
}
return result;
}
/// <summary>
/// Same no-payload shape again, logged with codes 95 and 100.
/// </summary>
public bool GetRegistrationInfo(string webServiceUrl,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode233.acnl(this,HolderNode151.achd(this,webServiceUrl));
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode235.acnp(HolderNode234.acnn(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension)).results;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,95,StringTable.uza(27407),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,100,StringTable.uza(27407),errorMessage);
}
return result;
}
/// <summary>
/// key and value are each given to PayloadEncryptor.abbh as both the text and the key argument,
/// instead of the HolderNode183.acjp key used elsewhere, and are sent as two separate strings.
/// </summary>
public bool ValidateLicenseKey(string webServiceUrl,string key,string value,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encryptedKey;
encryptedKey=PayloadEncryptor.abbh(wsUtils,key,key,encryptionEncoding);
string encryptedValue;
encryptedValue=PayloadEncryptor.abbh(wsUtils,value,value,encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode236.acnr(this,HolderNode151.achd(this,webServiceUrl),encryptedKey,encryptedValue);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode238.acnv(HolderNode237.acnt(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encryptedKey,encryptedValue)).results;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,105,StringTable.uza(37171),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,110,StringTable.uza(37171),errorMessage);
}
return result;
}
/// <summary>
/// Returns a count, not a flag. It stays -1 if an exception occurs before a count arrives. The flag
/// from HolderNode180.acjj is discarded, so a rejected response still returns whatever count the
/// server sent and only errorMessage shows the rejection.
/// </summary>
public int GetPortalCalCount(string webServiceUrl,out string errorMessage) { errorMessage=string.Empty;
string response=string.Empty;
int count=-1;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
// The request text is the value from MachineIdProvider2.vry(), processed with the same key and
// encoding as the other payloads.
encrypted=PayloadEncryptor.abbh(wsUtils,MachineIdProvider2.vry(),HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode239.acnx(this,HolderNode151.achd(this,webServiceUrl),encrypted,out count);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
QlmAspService.GetNumberOfPortalCALsRequest request;
// The request carries the current count, -1 here, and the reply replaces it with
// numberOfPortalCALs alongside the response text.
request=HolderNode240.acnz(QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,count);
QlmAspService.GetNumberOfPortalCALsResponse reply;
reply=HolderNode242.acod(HolderNode241.acob(service,request));
count=reply.numberOfPortalCALs;
response=reply.result;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,115,StringTable.uza(36931),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,120,StringTable.uza(36931),errorMessage);
}
return count;
}
/// <summary>
/// Single-payload pattern whose SOAP reply is read from result; logged with codes 125 and 130.
/// </summary>
public bool SaveSettings(string webServiceUrl,string payload,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode243.acof(this,HolderNode151.achd(this,webServiceUrl),encrypted);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode245.acoj(HolderNode244.acoh(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted)).result;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,125,StringTable.uza(37644),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,130,StringTable.uza(37644),errorMessage);
}
return result;
}
/// <summary>
/// Single-payload pattern identical in shape to SaveSettings apart from its helper pair; logged
/// with codes 135 and 140.
/// </summary>
public bool RemoveLicenseEntry(string webServiceUrl,string payload,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode246.acol(this,HolderNode151.achd(this,webServiceUrl),encrypted);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode248.acop(HolderNode247.acon(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted)).result;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,135,StringTable.uza(37416),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,140,StringTable.uza(37416),errorMessage);
}
return result;
}
/// <summary>
/// licenseInfo is ref and is replaced by the object HolderNode180.acjj produces. The error text
/// stays local, and on an exception the caller's licenseInfo is left as passed and the failure is
/// only logged, so the false result is the caller's only signal. CreateLicense uses the same log
/// codes, 145 and 150.
/// </summary>
public bool UpdateLicenseInfo2(string webServiceUrl,string payload,ref QlmLicenseLib.ILicenseInfo licenseInfo) { bool result=false;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode249.acor(this,HolderNode151.achd(this,webServiceUrl),encrypted);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode251.acov(HolderNode250.acot(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted)).result;
}
string errorMessage;
errorMessage=string.Empty;
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
string connectionError;
connectionError=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,145,StringTable.uza(38164),connectionError);
}
}
catch(System.Exception ex) {
Logger3.aatx(1,150,StringTable.uza(38164),ExceptionFormatter.viw(ex));
}
return result;
}
/// <summary>
/// Unlike UpdateLicenseInfo2, failures are written into the caller's licenseInfo through
/// LicenseErrorRecorder.abgl. The logged text is then read back from that object with cju.abcl, so
/// the log shows whatever the object holds after recording.
/// </summary>
public bool RefreshLicenseInfo(string webServiceUrl,string payload,ref QlmLicenseLib.ILicenseInfo licenseInfo) { bool result=false;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode252.acox(this,HolderNode151.achd(this,webServiceUrl),encrypted);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode254.acpb(HolderNode253.acoz(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted)).result;
}
string errorMessage;
errorMessage=string.Empty;
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
LicenseErrorRecorder.abgl(licenseInfo,HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl));
Logger3.aatx(1,155,StringTable.uza(37967),cju.abcl(licenseInfo));
}
}
catch(System.Exception ex) {
LicenseErrorRecorder.abgl(licenseInfo,ExceptionFormatter.viw(ex));
Logger3.aatx(1,160,StringTable.uza(37967),cju.abcl(licenseInfo));
}
return result;
}
/// <summary>
/// licenseInfo is null until HolderNode180.acjj runs, so a caller receives null whenever an
/// exception occurs before then. textValue, the three integers and extraValue go to the server as
/// given, in this order.
/// </summary>
public bool CreateLicense(string webServiceUrl,string payload,string textValue,int firstNumber,int secondNumber,int thirdNumber,string extraValue,out QlmLicenseLib.ILicenseInfo licenseInfo) { bool result=false;
string errorMessage=string.Empty,response=string.Empty;
licenseInfo=null;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,payload,HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode255.acpd(this,HolderNode151.achd(this,webServiceUrl),encrypted,textValue,firstNumber,secondNumber,thirdNumber,extraValue);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode257.acph(HolderNode256.acpf(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,textValue,firstNumber,secondNumber,thirdNumber,extraValue)).result;
}
// This object is only the starting value; the out argument of HolderNode180.acjj replaces it with
// the one returned to the caller.
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,145,StringTable.uza(38074),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,150,StringTable.uza(38074),errorMessage);
}
return result;
}
/// <summary>
/// licenseInfo is created before the try so both catch blocks have an object in which to record the
/// failure; callers get that object back even when no response arrives.
/// </summary>
public bool CreateLicenseWithOptions(string webServiceUrl,string payload,string textValue,int firstNumber,int secondNumber,int thirdNumber,string extraValue,out QlmLicenseLib.ILicenseInfo licenseInfo) { bool result=false;
string errorMessage=string.Empty,response=string.Empty;
licenseInfo=LicenseInfoFactory.aatp();
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
// The key argument here comes from EncryptionKeyProvider.abbf(wsUtils) rather than
// HolderNode183.acjp as in CreateLicense.
string encrypted=PayloadEncryptor.abbh(wsUtils,payload,EncryptionKeyProvider.abbf(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) {
response=HolderNode258.acpj(this,HolderNode151.achd(this,webServiceUrl),encrypted,textValue,firstNumber,secondNumber,thirdNumber,extraValue);
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
response=HolderNode260.acpn(HolderNode259.acpl(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,textValue,firstNumber,secondNumber,thirdNumber,extraValue)).result;
}
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
Logger3.aatx(1,146,StringTable.uza(38674),ExceptionFormatter.viw(ex));
LicenseErrorRecorder.abgl(licenseInfo,ExceptionFormatter.viw(ex));
// This handler and the outer one both set EServerErrorCode.ConnectionToServer_Error, so that code
// is set for any caught exception, not only network errors.
LicenseErrorSetter.abgx(licenseInfo,QlmLicenseLib.EServerErrorCode.ConnectionToServer_Error);
}
}
catch(System.Exception ex) {
LicenseErrorRecorder.abgl(licenseInfo,ExceptionFormatter.viw(ex));
LicenseErrorSetter.abgx(licenseInfo,QlmLicenseLib.EServerErrorCode.ConnectionToServer_Error);
Logger3.aatx(1,150,StringTable.uza(38674),ExceptionFormatter.viw(ex));
}
return result;
}
/// <summary>
/// The returned list starts empty and is never replaced, so callers always get the same instance.
/// It is filled only when the response is accepted and the XML yields at least one row at index 0;
/// an exception returns whatever rows were added before it.
/// </summary>
public System.Collections.Generic.List<QlmLicenseLib.QlmLicenseSettingsTemplate> GetLicenseSettingsTemplates(string webServiceUrl,out string errorMessage) { errorMessage=string.Empty;
string response=string.Empty;
System.Collections.Generic.List<QlmLicenseLib.QlmLicenseSettingsTemplate> templates=new System.Collections.Generic.List<QlmLicenseLib.QlmLicenseSettingsTemplate>();
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string dataSetXml;
dataSetXml=string.Empty;
// HolderNode262.acpr performs the request with a fixed table string and an empty string and
// returns the XML and the response through out parameters.
HolderNode262.acpr(this,webServiceUrl,StringTable.uza(39197),string.Empty,out dataSetXml,out response);
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
bool succeeded;
succeeded=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
if(succeeded) {
// When StringChecks.vho is true for the XML, parsing is skipped and the list comes back empty with
// whatever error text acjj left.
if(!StringChecks.vho(dataSetXml)) {
System.Data.DataSet dataSet;
dataSet=HolderNode263.acpt(dataSetXml);
// Both counts are checked before index 0 is used, so a data set with no entries, or whose first
// entry has no rows, leaves the list empty instead of throwing.
if(dataSet != null && HolderNode265.acpx(HolderNode264.acpv(dataSet)) > 0 && HolderNode265.acpx(HolderNode267.acqb(HolderNode266.acpz(HolderNode264.acpv(dataSet),0))) > 0) {
System.Data.DataRowCollection rows;
rows=HolderNode267.acqb(HolderNode266.acpz(HolderNode264.acpv(dataSet),0));
if(rows != null) {
System.Collections.IEnumerator enumerator;
enumerator=HolderNode268.acqd(rows);
try {
while(EnumeratorMoveNext4.vke(enumerator)) {
System.Data.DataRow row;
// Rows are walked with an explicit enumerator, and the finally block disposes it when it
// implements IDisposable, matching what foreach would do.
row=(System.Data.DataRow)EnumeratorCurrent5.vju(enumerator);
QlmLicenseLib.QlmLicenseSettingsTemplate template;
template=HolderNode269.acqf();
// The first column goes through an explicit int cast while the other three go through
// ObjectFormatter.vns; a failure in either is caught by the outer handler and the templates added
// so far are still returned.
HolderNode270.acqh(template,(int)ColumnValueReader.abtd(row,StringTable.uza(39349)));
HolderNode271.acqj(template,ObjectFormatter.vns(ColumnValueReader.abtd(row,StringTable.uza(39330))));
HolderNode272.acql(template,ObjectFormatter.vns(ColumnValueReader.abtd(row,StringTable.uza(39386))));
HolderNode273.acqn(template,ObjectFormatter.vns(ColumnValueReader.abtd(row,StringTable.uza(39369))));
HolderNode274.acqp(templates,template);
}
}
finally {
System.IDisposable disposable;
disposable=enumerator as System.IDisposable;
if(disposable != null) { DisposableReleaser.vkg(disposable);}
}
}
}
}
}
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,35,StringTable.uza(39341),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,40,StringTable.uza(39341),errorMessage);
}
return templates;
}
/// <summary>
/// The template is passed through HolderNode275.acqr and then PayloadEncryptor.abbh, while the
/// values from HolderNode276.acqt and HolderNode277.acqv also travel unprocessed as separate
/// arguments.
/// </summary>
public bool AddLicenseSettingsTemplate(string webServiceUrl,QlmLicenseLib.QlmLicenseSettingsTemplate template,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,HolderNode275.acqr(template),HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode278.acqx(this,HolderNode151.achd(this,webServiceUrl),encrypted,HolderNode276.acqt(template),HolderNode277.acqv(template));
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
QlmAspService.AddLicenseSettingsTemplateResponse reply;
reply=HolderNode280.acrb(HolderNode279.acqz(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,HolderNode276.acqt(template),HolderNode277.acqv(template)));
response=reply.response;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,35,StringTable.uza(39664),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,40,StringTable.uza(39664),errorMessage);
}
return result;
}
/// <summary>
/// Sends the HolderNode281.acrd value before the two values AddLicenseSettingsTemplate sends, and
/// the helper and SOAP calls both take them in that order.
/// </summary>
public bool UpdateLicenseSettingsTemplate(string webServiceUrl,QlmLicenseLib.QlmLicenseSettingsTemplate template,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,HolderNode275.acqr(template),HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode282.acrf(this,HolderNode151.achd(this,webServiceUrl),encrypted,HolderNode281.acrd(template),HolderNode276.acqt(template),HolderNode277.acqv(template));
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
QlmAspService.UpdateLicenseSettingsTemplateResponse reply;
reply=HolderNode284.acrj(HolderNode283.acrh(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,HolderNode281.acrd(template),HolderNode276.acqt(template),HolderNode277.acqv(template)));
response=reply.response;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,35,StringTable.uza(39572),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,40,StringTable.uza(39572),errorMessage);
}
return result;
}
/// <summary>
/// Sends only the processed template and the HolderNode281.acrd value; the acqt and acqv values
/// used by add and update are not included.
/// </summary>
public bool DeleteLicenseSettingsTemplate(string webServiceUrl,QlmLicenseLib.QlmLicenseSettingsTemplate template,out string errorMessage) { bool result=false;
errorMessage=string.Empty;
string response=string.Empty;
try {
HolderNode148.acgx(this);
HolderNode149.acgz(this,webServiceUrl);
try {
string encrypted;
encrypted=PayloadEncryptor.abbh(wsUtils,HolderNode275.acqr(template),HolderNode183.acjp(wsUtils),encryptionEncoding);
if(HolderNode150.achb(this,webServiceUrl)) { response=HolderNode285.acrl(this,HolderNode151.achd(this,webServiceUrl),encrypted,HolderNode281.acrd(template));
}else {
QlmLicenseLib.QlmWebService.QlmService service;
service=HolderNode154.achj(this,webServiceUrl,HolderNode153.achh(this),enableSoapExtension);
QlmAspService.DeleteLicenseSettingsTemplateResponse reply;
reply=HolderNode287.acrp(HolderNode286.acrn(service,QlmLicenseLib.QlmWebServiceUtils.soapExtension,encrypted,HolderNode281.acrd(template)));
response=reply.response;
}
QlmLicenseLib.ILicenseInfo licenseInfo;
licenseInfo=LicenseInfoFactory.aatp();
result=HolderNode180.acjj(this,response,out licenseInfo,out errorMessage);
}
catch(System.Net.WebException ex) {
errorMessage=HolderNode182.acjn(this,HolderNode181.acjl(),ex,webServiceUrl);
Logger3.aatx(1,35,StringTable.uza(40371),errorMessage);
}
}
catch(System.Exception ex) {
errorMessage=ExceptionFormatter.viw(ex);
Logger3.aatx(1,40,StringTable.uza(40371),errorMessage);
}
return result;
}
}

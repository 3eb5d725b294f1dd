/*
 * Serves the licensing web service's SOAP operations for mail, feature datasets and mobile-app
 * sessions. Each handler builds a response envelope, validates the incoming envelope and reads its
 * own body member. It then hands the fields to QlmLicenseService or QlmLicenseServiceRest together
 * with the controller's qlmContext and copies the result string into a typed response member. Any
 * exception is written to the event log and swallowed, so the caller still gets a 200 OK envelope
 * carrying whatever result was reached. The static constructor sets up lock objects and resource
 * strings shared by every controller instance.
 */
using System;
using System.IO.Compression;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using System.Buffers;
using Asp.Versioning;
using System.ServiceModel;
using SOAP.Model;
using QlmWebService.Model.SOAP;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmWebService.Model;
using QlmRestService;

using Newtonsoft.Json;

namespace QlmWebService.Controllers
{
    public partial class WebServiceController : SOAPControllerBase
    {
        /// <summary>
        /// Runs once per type before first use, and it can only assign static fields, so the three
        /// lock objects and the strings below are shared by all requests handled by any instance.
        /// </summary>
        static WebServiceController()
        {
            lockUpdateRecord = new object();
            lockActivation = new object();
            // SharedLicenseText and klh come from StringTable by numeric resource id; klh keeps
            // its four entries in the order listed here.
            SharedLicenseText = StringTable.GetResourceString(48042);
            klh = new string[]
            {
                StringTable.GetResourceString(46493),
                StringTable.GetResourceString(46200),
                StringTable.GetResourceString(48061),
                StringTable.GetResourceString(48053)
            };
            kli = new object();
        }

        /// <summary>
        /// Sends an email through QlmLicenseService using the request's eEmail, template name and
        /// activation key; the reply's result is the service's out string.
        /// </summary>
        private IActionResult SendMail(SOAPRequestEnvelope soapReq)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.SendMailResponse = new SendMailResponse();
            // Starts empty, so a failure before the service call still yields an empty result
            // rather than null in the response.
            var result = string.Empty;
            try
            {
                // Validation sits inside the try, so anything it throws is logged and answered
                // like any other failure.
                QlmWebServiceHelper.IsEnvelopeValid(soapReq);
                var request = soapReq.Body.SendMail;
                QlmLicenseService.SendMail(qlmContext, request.eEmail, request.emailTemplateName, request.activationKey, out result);
            }
            catch (System.Exception ex)
            {
                // Only the exception message is logged; each handler in this file passes its own
                // event id, here 1790.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1790, QlmEventType.Error, "SendMail", "", ex.Message);
            }
            finally
            {
                // The finally block fills the response on both success and failure, which is why
                // result must be initialized before the try.
                response.Body.SendMailResponse.result = result;
            }

            return Ok(response);
        }

        private IActionResult GetDataSetFromFeatures(SOAPRequestEnvelope soapReq)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.GetDataSetFromFeaturesResponse = new GetDataSetFromFeaturesResponse();
            var result = string.Empty;
            var dataSetAsXml = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapReq);
                var r = soapReq.Body.GetDataSetFromFeatures;
                // dataSetAsXml goes by ref, so it must be assigned beforehand (empty here) and the
                // callee may read it as well as replace it; both it and the out result end up in
                // the response.
                QlmLicenseServiceRest.GetDataSetFromFeatures(qlmContext,
                    r.eFeatures, r.licenseInfoXml, r.featureOperator, ref dataSetAsXml, out result);
            }
            catch (System.Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1795, QlmEventType.Error, "GetDataSetFromFeatures", "", ex.Message);
            }
            finally
            {
                response.Body.GetDataSetFromFeaturesResponse.result = result;
                response.Body.GetDataSetFromFeaturesResponse.dataSet = dataSetAsXml;
            }
            return Ok(response);
        }


        // -- Mobile App

        private IActionResult MobileAppLogin(SOAPRequestEnvelope soapReq)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.MobileAppLoginResponse = new MobileAppLoginResponse();
            // Stays null if validation or the login call throws, which the finally block checks
            // for.
            Task<string> result = null;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapReq);
                var r = soapReq.Body.MobileAppLogin;
                result = QlmLicenseService.MobileAppLogin(qlmContext, GetUserAccountsMgr(qlmContext), 
                    r.userName, r.ePassword, r.deviceId, r.deviceName, r.forceLogin);
            }
            catch (System.Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1800, QlmEventType.Error, "MobileAppLogin", "", ex.Message);
            }
            finally
            {
                // Reading Result waits for the login task to finish; a null task gives an empty
                // string, while a finished task whose value is null gives null.
                response.Body.MobileAppLoginResponse.response = result != null ? result.Result?.ToString() : string.Empty;
            }
            return Ok(response);
        }

        /// <summary>
        /// Calls the same service method as MobileAppVerifySessionEx, but passes string.Empty in
        /// place of a device name.
        /// </summary>
        private IActionResult MobileAppVerifySession(SOAPRequestEnvelope soapReq)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.MobileAppVerifySessionResponse = new MobileAppVerifySessionResponse();
            var result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapReq);
                var r = soapReq.Body.MobileAppVerifySession;
                QlmLicenseService.MobileAppVerifySession(qlmContext, GetUserAccountsMgr(qlmContext), r.userName, r.ePassword, r.deviceId, string.Empty, out result);
            }
            catch (System.Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1805, QlmEventType.Error, "MobileAppVerifySession", "", ex.Message);
            }
            finally
            {
                response.Body.MobileAppVerifySessionResponse.response = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// Same flow as MobileAppVerifySession, except the request's deviceName is forwarded to the
        /// service.
        /// </summary>
        private IActionResult MobileAppVerifySessionEx(SOAPRequestEnvelope soapReq)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.MobileAppVerifySessionExResponse = new MobileAppVerifySessionExResponse();
            var result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapReq);
                var r = soapReq.Body.MobileAppVerifySessionEx;
                QlmLicenseService.MobileAppVerifySession(qlmContext,
                    GetUserAccountsMgr(qlmContext), r.userName, r.ePassword, r.deviceId, r.deviceName, out result);
            }
            catch (System.Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1810, QlmEventType.Error, "MobileAppVerifySessionEx", "", ex.Message);
            }
            finally
            {
                response.Body.MobileAppVerifySessionExResponse.response = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// Ends one session, identified by the encrypted-looking eUserName field, the device id and
        /// the session token from the request.
        /// </summary>
        private IActionResult MobileAppLogout(SOAPRequestEnvelope soapReq)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.MobileAppLogoutResponse = new MobileAppLogoutResponse();
            var result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapReq);
                var r = soapReq.Body.MobileAppLogout;
                QlmLicenseService.MobileAppLogout(qlmContext, r.eUserName, r.deviceId, r.sessionToken, out result);
            }
            catch (System.Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1815, QlmEventType.Error, "MobileAppLogout", "", ex.Message);
            }
            finally
            {
                response.Body.MobileAppLogoutResponse.response = result;
            }
            return Ok(response);
        }
        /// <summary>
        /// Takes only the user name, unlike logout, which also needs a device id and session token.
        /// </summary>
        private IActionResult MobileAppResetSessions(SOAPRequestEnvelope soapReq)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.MobileAppResetSessionsResponse = new MobileAppResetSessionsResponse();
            var result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapReq);
                var r = soapReq.Body.MobileAppResetSessions;
                QlmLicenseService.MobileAppResetSessions(qlmContext, r.eUserName, out result);
            }
            catch (System.Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1820, QlmEventType.Error, "MobileAppResetSessions", "", ex.Message);
            }
            finally
            {
                response.Body.MobileAppResetSessionsResponse.response = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// Values follow declaration order: Initial is 0, Loading is 1 and Ready is 2.
        /// </summary>
        private enum InitStage : int
        {
            Initial,
            Loading,
            Ready,
        }
    }
}

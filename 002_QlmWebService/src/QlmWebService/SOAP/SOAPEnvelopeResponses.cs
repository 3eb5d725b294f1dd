/*
 * Builds SOAP fault responses for either SOAP 1.1 or 1.2. The overloads taking a version create an
 * empty response envelope of that version and forward it to an overload taking an envelope. Those
 * overloads create the fault on the envelope body and set its optional fields. Each one then hands
 * the envelope to SOAPFaultResult, which wraps it as an HTTP 500 result.
 */
using Microsoft.AspNetCore.Mvc;
using static SOAP.Model.SOAPFault;
using static SOAP.Model.SOAP1_2Fault;

namespace QlmWebService.SOAP;

public static class SOAPEnvelopeResponses
{
    /// <summary>
    /// A faultcode of PartyAtFault.Client becomes Client in 1.1 or Sender in 1.2; any other value,
    /// including null, becomes Server or Receiver. In the 1.2 branch the plain string becomes a
    /// Reason, and no node or role is set.
    /// </summary>
    public static ObjectResult SOAPFault(global::SOAP.Model.SOAPVersion version, string faultstring = "", global::SOAP.Model.SOAPFaultDetail detail = null, PartyAtFault? faultcode = PartyAtFault.Server)
    {
        if (version == global::SOAP.Model.SOAPVersion.v1_1)
        {
            var env11 = new global::SOAP.Model.SOAP1_1ResponseEnvelope();
            return SOAPFault(env11, faultstring, detail, faultcode);
        }
        else
        {
            var env12 = new global::SOAP.Model.SOAP1_2ResponseEnvelope();
            return SOAPFault(env12, new global::SOAP.Model.Reason(faultstring), null, null, detail, faultcode);
        }
    }

    /// <summary>
    /// SOAP 1.1 faults here take no subcode, node or role. The 1.1 branch therefore sends the
    /// subcode's text from SOAP1_2FaultSubCodesMessages as the faultstring, always under the Client
    /// code, and drops node and role.
    /// </summary>
    public static ObjectResult SOAPFault(global::SOAP.Model.SOAPVersion version, SOAP1_2FaultSubCodes faultcode, Uri node = null, Uri role = null, global::SOAP.Model.SOAPFaultDetail detail = null)
    {
        if (version == global::SOAP.Model.SOAPVersion.v1_1)
        {
            var env11 = new global::SOAP.Model.SOAP1_1ResponseEnvelope();
            return SOAPFault(env11, SOAP1_2FaultSubCodesMessages[faultcode]
                , detail
                , PartyAtFault.Client);
        }
        else
        {
            var env12 = new global::SOAP.Model.SOAP1_2ResponseEnvelope();
            return SOAPFault(env12, faultcode, node, role, detail);
        }

    }

    public static ObjectResult SOAPFault(global::SOAP.Model.SOAP1_1ResponseEnvelope env, string faultstring = "", global::SOAP.Model.SOAPFaultDetail detail = null, PartyAtFault? faultcode = PartyAtFault.Server)
    {
        // A null faultcode compares unequal to Client, so it yields Server.
        var fault = env.Body_Typed.CreateFault(faultcode == PartyAtFault.Client ? global::SOAP.Model.SOAP1_1Fault.SOAP1_1FaultCodes.Client : global::SOAP.Model.SOAP1_1Fault.SOAP1_1FaultCodes.Server, faultstring);
        fault.detail = detail;
        return SOAPFaultResult(env);
    }

    public static ObjectResult SOAPFault(global::SOAP.Model.SOAP1_2ResponseEnvelope env, global::SOAP.Model.Reason reason, Uri node = null, Uri role = null
        , global::SOAP.Model.SOAPFaultDetail detail = null, PartyAtFault? faultcode = PartyAtFault.Server)
    {
        var fault = env.Body_Typed.CreateFault(faultcode == PartyAtFault.Client ? global::SOAP.Model.SOAP1_2Fault.SOAP1_2FaultCodes.Sender : global::SOAP.Model.SOAP1_2Fault.SOAP1_2FaultCodes.Receiver, reason);
        fault.Node = node;
        fault.Role = role;
        fault.Detail = detail;
        return SOAPFaultResult(env);
    }

    /// <summary>
    /// Sets the 1.2 fault code directly, with no mapping from PartyAtFault.
    /// </summary>
    public static ObjectResult SOAPFault(global::SOAP.Model.SOAP1_2ResponseEnvelope env, global::SOAP.Model.Reason reason, SOAP1_2FaultCodes faultcode, Uri node = null, Uri role = null, global::SOAP.Model.SOAPFaultDetail detail = null)
    {
        var fault = env.Body_Typed.CreateFault(faultcode, reason);
        fault.Node = node;
        fault.Role = role;
        fault.Detail = detail;
        return SOAPFaultResult(env);
    }

    public static ObjectResult SOAPFault(global::SOAP.Model.SOAP1_2ResponseEnvelope env, global::SOAP.Model.Reason reason, global::SOAP.Model.FaultCode faultcode, Uri node = null, Uri role = null, global::SOAP.Model.SOAPFaultDetail detail = null)
    {
        var fault = env.Body_Typed.CreateFault(faultcode, reason);
        fault.Node = node;
        fault.Role = role;
        fault.Detail = detail;
        return SOAPFaultResult(env);
    }

    public static ObjectResult SOAPFault(global::SOAP.Model.SOAP1_2ResponseEnvelope env, SOAP1_2FaultSubCodes faultcode, Uri node = null, Uri role = null, global::SOAP.Model.SOAPFaultDetail detail = null)
    {
        // Only the subcode is passed to CreateFault; this overload supplies no reason text of its
        // own.
        var fault = env.Body_Typed.CreateFault(faultcode);
        fault.Node = node;
        fault.Role = role;
        fault.Detail = detail;
        return SOAPFaultResult(env);
    }


    public static ObjectResult SOAPFaultResult(global::SOAP.Model.SOAPResponseEnvelope env)
    {
        // Every fault built here returns status 500, whoever is at fault.
        var res = new ObjectResult(env)
        {
            StatusCode = 500
        };
        // Limits content negotiation to application/xml, so the envelope is written by an XML
        // formatter even if the client asked for another type.
        res.ContentTypes.Add("application/xml");
        return res;
    }
}

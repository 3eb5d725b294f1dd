// Written for part 002: the controllers (build/QlmWebService) call the server's internal helpers
// (QlmWebServiceHelper.IsEnvelopeValid, WriteEventLog ...), as the first commit built them in one assembly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("QlmWebService")]

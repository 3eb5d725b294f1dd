// Written for the build: the exception helper that BigIntegerCodec (and 015's EvmeVia copies) call and
// that no part holds: CreateArgumentNull makes the ArgumentNullException for the argument it names.
using System;

internal static class ExceptionFactory2
{
	internal static ArgumentNullException CreateArgumentNull(string paramName)
	{
		return new ArgumentNullException(paramName);
	}
}

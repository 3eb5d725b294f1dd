using System;

/// <summary>
/// The product of a LineItem. EventHandlerObj passes null for it, so it has no members.
/// </summary>
internal class TaxCode
{
}

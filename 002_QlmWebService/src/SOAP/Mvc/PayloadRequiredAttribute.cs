using System;

namespace SOAP.Mvc.Filters
{
    /// <summary>
    /// Marks a SOAP action whose request envelope is read by the action itself: the SOAP model binders then
    /// report a missing payload as an unbound value rather than as a required-value error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PayloadRequiredAttribute : Attribute
    {
    }
}

/*
 * Empty class whose Execute method does nothing when called.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace QlmPortalNetCore.Components
{
    public class _Imports
    {
        protected void Execute()
        {}
    }
}

// Written for the build: QlmPortal declares IAsyncDisposable and no piece holds its DisposeAsync. The page keeps
// no JS module, timer or subscription of its own (the JS calls pass a fresh object reference each time), so there
// is nothing to release.
using System;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : IAsyncDisposable
    {
        public ValueTask DisposeAsync() => ValueTask.CompletedTask;
    }
}

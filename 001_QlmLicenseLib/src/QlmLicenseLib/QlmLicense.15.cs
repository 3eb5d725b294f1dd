// Members of QlmLicense that the files of part 001 (and the classes they reach) call and that no
// part-001 piece declares. Written from their callers and from the same members in the other parts'
// copies of QlmLicense.
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

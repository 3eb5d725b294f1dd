// Written for the build: the product's settings that part 015's QlmUIUtils.CodeGenerator writes into a
// product's integration code and that no copy of QlmProduct holds: the product's file and the name of its web-service
// reference, set by the caller.
namespace QlmServerUtils
{
    public partial class QlmProduct
    {
        public string ProductFile { get; set; } = string.Empty;
        public string WebServiceReference { get; set; } = string.Empty;
    }
}

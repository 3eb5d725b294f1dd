using IsUtils;
using System.Web.ExtensionMethods;

namespace QlmUtils
{
}

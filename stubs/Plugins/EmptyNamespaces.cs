// Stands in for three outside packages that the code imports with a using directive but takes no
// name from: a gamepad input helper, a vector line drawing package and a JSON extension file.
namespace XboxCtrlrInput
{
    internal static class XboxCtrlrInputStandIn
    {
    }
}

namespace Vectrosity
{
    internal static class VectrosityStandIn
    {
    }
}

namespace SimpleJSONExtensions
{
    internal static class SimpleJSONExtensionsStandIn
    {
    }
}

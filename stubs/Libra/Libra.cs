// Stand-in for the Libra.Common package (not available here): the game names Libra.Common and Libra.Common.ECS in usings only; nothing from them is called.
namespace Libra.Common
{
    internal static class NamespaceAnchor { }
}

namespace Libra.Common.ECS
{
    internal static class NamespaceAnchor { }
}

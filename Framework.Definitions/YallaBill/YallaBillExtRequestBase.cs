/*
 * Names the external bill request base under YallaBill and adds no member.
 */
using Framework.Definitions.PrivoraBill;

namespace Framework.Definitions.YallaBill
{
    public class YallaBillExtRequestBase : PrivoraBillExtRequestBase
    {
    }
}

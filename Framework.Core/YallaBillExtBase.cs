using Framework.Definitions.YallaBill;

namespace Framework.Core
{
    /// <summary>
    /// The base of YallaBill's external operations: PrivoraBillExtBase under the name YallaBill's operations use
    /// </summary>
    public abstract class YallaBillExtBase<T, R> : PrivoraBillExtBase<T, R>
        where T : YallaBillExtRequestBase, new()
        where R : YallaBillExtResponseBase, new()
    {
    }
}

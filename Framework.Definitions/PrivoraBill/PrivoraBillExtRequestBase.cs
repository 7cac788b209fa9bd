using Framework.Definitions;

namespace Framework.Definitions.PrivoraBill
{
    /// <summary>
    /// The base of the external bill operations' requests (PrivoraBillExtBase); YallaBill's are these under its name
    /// </summary>
    public class PrivoraBillExtRequestBase : RequestBase
    {
    }
}

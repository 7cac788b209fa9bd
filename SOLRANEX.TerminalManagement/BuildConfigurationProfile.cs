/*
 * Binds the generic configuration-profile build operation to its concrete request and response
 * messages.
 */
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.Utilities;

namespace SOLRANEX.TerminalManagement
{
    public class BuildConfigurationProfile : BuildConfigurationProfile<BuildConfigurationProfileReq, BuildConfigurationProfileRes>
    {
    }
}

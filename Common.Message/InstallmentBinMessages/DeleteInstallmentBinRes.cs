/*
 * Delete response with no members of its own beyond the base.
 */
using Framework.Definitions.Transform;

namespace Common.Message.InstallmentBinMessages
{
    public class DeleteInstallmentBinRes : TransformResponseBase
    {
    }
}

/*
 * Request naming the installment BIN to delete by its long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.InstallmentBinMessages
{
    public class DeleteInstallmentBinReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}

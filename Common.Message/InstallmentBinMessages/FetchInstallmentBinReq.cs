/*
 * Request naming one installment BIN to fetch by its long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.InstallmentBinMessages
{
    public class FetchInstallmentBinReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}

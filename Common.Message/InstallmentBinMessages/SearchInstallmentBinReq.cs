/*
 * Paged installment BIN search request; BankId is nullable so it can be omitted, and Bin is free
 * text.
 */
using Framework.Definitions.Transform;

namespace Common.Message.InstallmentBinMessages
{
    public class SearchInstallmentBinReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public string Bin { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}

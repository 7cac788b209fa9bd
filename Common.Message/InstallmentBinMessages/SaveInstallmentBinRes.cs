/*
 * Response to an installment BIN save, carrying the record's Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.InstallmentBinMessages
{
    public class SaveInstallmentBinRes : TransformResponseBase
    {
        public long Id { get; set; }
    }
}

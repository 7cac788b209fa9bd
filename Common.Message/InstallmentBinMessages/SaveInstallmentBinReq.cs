/*
 * Transform request carrying one InstallmentBin record to be saved.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.InstallmentBinMessages
{
    public class SaveInstallmentBinReq : TransformRequestBase
    {
        public InstallmentBin InstallmentBin { get; set; }
    }
}

/*
 * Response carrying the fetched InstallmentBin, which stays null if none was assigned.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.InstallmentBinMessages
{
    public class FetchInstallmentBinRes : TransformResponseBase
    {
        public InstallmentBin InstallmentBin { get; set; }
    }
}

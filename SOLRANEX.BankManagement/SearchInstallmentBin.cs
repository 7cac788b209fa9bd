using System.Linq;
using Common.Message.InstallmentBinMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class SearchInstallmentBin : SearchInstallmentBin<SearchInstallmentBinReq, SearchInstallmentBinRes>
    {
    }

    /// <summary>
    /// The installment BINs of the bank and BIN asked (each may be left out), one page of them with the count of all found
    /// </summary>
    public class SearchInstallmentBin<T, R> : TransformOperationBase<T, R>
        where T : SearchInstallmentBinReq, new()
        where R : SearchInstallmentBinRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.InstallmentBins = InstallmentBinDBHelper.SearchInstallmentBins(requestParameter);
            responseParameter.TotalCount = responseParameter.InstallmentBins.Count > 0 ? responseParameter.InstallmentBins.First().TotalCount : 0;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

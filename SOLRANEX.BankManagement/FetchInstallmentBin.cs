/*
 * Returns one installment BIN by its id, failing with InvalidRequest when none exists.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.InstallmentBinMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class FetchInstallmentBin : FetchInstallmentBin<FetchInstallmentBinReq, FetchInstallmentBinRes>
    {
    }

    /// <summary>
    /// An installment BIN by its id
    /// </summary>
    public class FetchInstallmentBin<T, R> : TransformOperationBase<T, R>
        where T : FetchInstallmentBinReq, new()
        where R : FetchInstallmentBinRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.InstallmentBin = InstallmentBinDBHelper.GetInstallmentBin(requestParameter.Id);
            // A missing BIN is reported as an error rather than returned as an empty response, so
            // callers need no null check.
            if (responseParameter.InstallmentBin == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

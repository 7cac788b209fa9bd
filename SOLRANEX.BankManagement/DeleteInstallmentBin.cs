/*
 * Deletes an installment BIN by id, after first checking that it exists.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.InstallmentBinMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class DeleteInstallmentBin : DeleteInstallmentBin<DeleteInstallmentBinReq, DeleteInstallmentBinRes>
    {
    }

    /// <summary>
    /// Removes an installment BIN
    /// </summary>
    public class DeleteInstallmentBin<T, R> : TransformOperationBase<T, R>
        where T : DeleteInstallmentBinReq, new()
        where R : DeleteInstallmentBinRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // An unknown id is reported as InvalidRequest before any delete is tried, so the
            // caller learns that nothing matched.
            if (InstallmentBinDBHelper.GetInstallmentBin(requestParameter.Id) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            InstallmentBinDBHelper.DeleteInstallmentBin(requestParameter.Id);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

/*
 * Returns the banks that BankDBHelper reports as having a data transfer file destination. No
 * request field is read.
 */
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class FetchAllBanksWithDtf : FetchAllBanksWithDtf<FetchAllBankWithDtfRequest, FetchAllBankWithDtfResponse>
    {
    }

    /// <summary>
    /// The banks that have a data transfer file (DTF) destination
    /// </summary>
    public class FetchAllBanksWithDtf<T, R> : TransformOperationBase<T, R>
        where T : FetchAllBankWithDtfRequest, new()
        where R : FetchAllBankWithDtfResponse, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Unlike FetchAllBank, the helper narrows this list to banks with a data transfer
            // file.
            responseParameter.Banks = BankDBHelper.GetBanksWithDataTransferFile();
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

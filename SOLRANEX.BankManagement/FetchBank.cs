/*
 * Returns one bank with its cached configuration and its data transfer file settings, failing with
 * InvalidBankId when the bank is unknown.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class FetchBank : FetchBank<FetchBankReq, FetchBankRes>
    {
    }

    /// <summary>
    /// A bank with its configuration and its data transfer file destination (the SFTP password left out), as YallaBill's FetchBank reads them
    /// </summary>
    public class FetchBank<T, R> : TransformOperationBase<T, R>
        where T : FetchBankReq, new()
        where R : FetchBankRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Bank = BankDBHelper.GetBank(requestParameter.Id);
            if (responseParameter.Bank == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidBankId);
            }
            // Configuration comes from CacheManager rather than a direct database read, keyed by
            // the same bank id.
            responseParameter.BankConfiguration = CacheManager.Instance.GetBankConfiguration(requestParameter.Id);
            responseParameter.DataTransferFile = DataTransferFileDbHelper.GetDataTransferFileByBankId(requestParameter.Id);
            // A bank may have no data transfer file, which leaves that part of the response null.
            if (responseParameter.DataTransferFile != null)
            {
                // The SFTP password is blanked on the object placed in the response, so the caller
                // never receives it.
                responseParameter.DataTransferFile.SftpPassword = null;
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

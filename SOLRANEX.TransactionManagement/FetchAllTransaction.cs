/*
 * Returns transactions for a bank when the request names one, or every transaction otherwise, and
 * marks the response successful in both cases.
 */
using System;
using Common.Message.TransactionMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using Framework.Definitions;

namespace SOLRANEX.TransactionManagement
{
    public class FetchAllTransaction : FetchAllTransaction<FetchAllTransactionReq, FetchAllTransactionRes>
    {

    }
    public class FetchAllTransaction<T, R> : TransformOperationBase<T, R>
 where T : FetchAllTransactionReq, new()
 where R : FetchAllTransactionRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (requestParameter.BankId > 0)
            {

                // Passes the current time minus one day, so a call at 10:00 passes 10:00 of the
                // previous day; how that cutoff is applied is up to the helper.
                responseParameter.Transactions = TransactionDBHelper.GetTransactionDataByBankId(requestParameter.BankId, DateTime.Now.AddDays(-1));

            }
            else
            {
                // A BankId of zero or below selects the unfiltered list.
                responseParameter.Transactions = TransactionDBHelper.GetAllTransactionsData();
            }
            responseParameter.Success = SuccessEnum.Success;
        }

    }

}

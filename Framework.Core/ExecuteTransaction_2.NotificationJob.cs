/*
 * Runs a transaction notification as a Hangfire job: CheckNotification sends it and returns a
 * status, which is saved as the transaction's reported state. On failure, the code logs the error,
 * rethrows it, and only marks the state Failed at one retry count.
 */
using Common.Constants;
using Common.Message.CubeMessages;
using System;
using Framework.Manager;
using Hangfire.Server;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R> where T : ExecuteTransactionReq, new() where R : ExecuteTransactionRes, new()
    {

        public void Notify(T requestParameter, R responseParameter, long braroNiaRefNo,DateTime? transactionDateTime, int? TxnTypeId, string maskedCardNo, Merchant transactionMerchant, Terminal transactionTerminal, String notifyURL, String notifySecretKey, String aggNotifyURL,String aggNotifySecretKey , PerformContext context) {
            try {
                TxnNotificationStatus onBoardNotificationstatus = CheckNotification(requestParameter, responseParameter, braroNiaRefNo, transactionDateTime, TxnTypeId, maskedCardNo, transactionMerchant, transactionTerminal, notifyURL, notifySecretKey, aggNotifyURL,aggNotifySecretKey);
                // A zero status leaves the stored reported state unchanged.
                if (onBoardNotificationstatus != 0) {
                    TransactionDBHelper.UpdateTransactionReportedState(braroNiaRefNo, (int)onBoardNotificationstatus);
                }
            } catch (Exception exception) {
                // Only when the job parameter RetryCount reads exactly 10 is the transaction
                // marked Failed. Earlier failures leave its state as it was.
                if(context.GetJobParameter<int>("RetryCount") == 10) {
                    TransactionDBHelper.UpdateTransactionReportedState(braroNiaRefNo, (int)TxnNotificationStatus.Failed);
                }
                LogManager.LogException(exception, 0);
                // Rethrowing makes Hangfire record this run as failed.
                throw exception;
            }
        }
    }
}

/*
 * Validates a refund before it is carried out, throwing SOLRANEXBusinessException when it is not
 * allowed and otherwise returning Success. TransactionTypeUtility first decides from the
 * transaction type, the bank's multi-refund setting and the host's message format whether the type
 * may be refunded at all. The refundable ceiling is then the original amount minus refunds already
 * stored in the database. Tips and, when enabled, convenience fees from the AMS record are added
 * to it. CheckEnableRefundWithConvFees combines a bank-wide switch with a switch chosen by the
 * transaction type's channel and host format.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.Framework.core;
using Framework.Definitions;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;

namespace Framework.Core
{
    public class CheckTransactionForRefund : CheckTransactionForRefund<CheckTransactionForRefundReq, CheckTransactionForRefundRes>
    {
    }
    public class CheckTransactionForRefund<T, R> : SOLRANEXOperationBase<T, R>
            where T : CheckTransactionForRefundReq, new()
            where R : CheckTransactionForRefundRes, new()

    {
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();
            // GetValueOrDefault sends a missing bank id to the per-bank lookup as 0.
            var refundLogEnabled = SysConfigurationManager.EnableMultiRefundTransactionPerBank(requestParameter.BankId.GetValueOrDefault());

            MessageFormat? msgFormat = null;
            // With no matching host, msgFormat stays null and GetValueOrDefault below passes the
            // enum's default value.
            var hostComm = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == requestParameter.HostRefId);
            if (hostComm != null)
            {
                msgFormat = hostComm.MessageFormat;
            }
            if (!TransactionTypeUtility.RefundEnabled(requestParameter.TxnTypeId,
                    requestParameter.IsRefunded, refundLogEnabled,
                    requestParameter.TransactionAmount, requestParameter.TotalAmountRefunded,
                    msgFormat.GetValueOrDefault(), requestParameter.TxnDate))
            {
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.TransactionTypeCanNotBeRefunded, requestParameter.Lang));
            }

            // The stored total, not TotalAmountRefunded from the request, drives the
            // remaining-amount calculation.
            var totalTxnAmountRefunded = TransactionDBHelper.GetTotalAmountRefundForTransaction(requestParameter.TransactionId);

            // A transaction flagged as refunded but with nothing refunded on record is rejected.
            if(totalTxnAmountRefunded == 0 && requestParameter.IsRefunded)
            {
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.TransactionTypeCanNotBeRefunded, requestParameter.Lang));

            }

            // Example: a 500 transaction with 200 already refunded leaves 300; with 10 in tips and
            // 5 in enabled convenience fees the ceiling becomes 315.
            var remainingAmount = requestParameter.TransactionAmount - totalTxnAmountRefunded;

            var amsTransaction = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(requestParameter.TransactionId);

            if (amsTransaction != null)
            {
                var isConvFeesRefundEnabled = CheckEnableRefundWithConvFees(requestParameter.TxnTypeId, requestParameter.HostRefId, requestParameter.BankId);
                if (isConvFeesRefundEnabled)
                {
                    remainingAmount += amsTransaction.ConvFees;
                }

                remainingAmount += amsTransaction.Tips;
            }

            // The error differs for a first refund and for a later partial refund.
            if ((decimal)requestParameter.Amount > remainingAmount)
            {
                if (totalTxnAmountRefunded == 0)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransactionRefundAmount);
                }
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransactionMultiRefundAmount);
            }
            response.Success = SuccessEnum.Success;
            return response;
        }

        /// <summary>
        /// Starts from the bank-wide EnableRefundWithConvFees flag, which stays false when the
        /// value is missing or unparsable because TryParse yields false on failure. When that flag
        /// is on, the channel-specific flag replaces it.
        /// </summary>
        public bool CheckEnableRefundWithConvFees(int? transactionTypeId, int? hostRefId, long? bankId)
        {
            var enableRefundWithConvFees = false;
            bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.EnableRefundWithConvFees, bankId), out enableRefundWithConvFees);
            
            if (enableRefundWithConvFees)
            {
                var host = MWServer.Instance.HostsFactory.HostsList
                 .FirstOrDefault(x => x.HostRefId == hostRefId);

                var transactionType = CacheManager.Instance.TransactionTypesList
                    .Where(x => x.TransactionTypeId == transactionTypeId).FirstOrDefault();

                // Both lookups must find a match, because the channel is read from transactionType
                // and, for channel 1, the format from host.
                switch (transactionType.TransactionChannel)
                {
                    case 1:
                        // Channel 1 uses the NPS flag for DCS or MelremexT hosts and the
                        // Visa/MasterCard flag for every other host, the same flag that channel 6
                        // uses.
                        if (host.MessageFormat == MessageFormat.DCS || host.MessageFormat == MessageFormat.MelremexT)
                            bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.EnableRefundConvFeesWithNPSRefund, bankId), out enableRefundWithConvFees);
                        else
                            bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.EnableRefundConvFeesWithVisaOrMasterCardRefund, bankId), out enableRefundWithConvFees);
                        break;
                    case 2:
                        bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.EnableRefundConvFeesWithTahweelRefund, bankId), out enableRefundWithConvFees);
                        break;
                    case 3:
                        bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.EnableRefundConvFeesWithmVisaRefund, bankId), out enableRefundWithConvFees);
                        break;
                    case 6:
                        bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.EnableRefundConvFeesWithVisaOrMasterCardRefund, bankId), out enableRefundWithConvFees);
                        break;
                    // Any other channel keeps the bank-wide value.
                    default:
                        break;
                }
            }

            return enableRefundWithConvFees;
        }
    }
}

/*
 * Registers a transaction for later automatic settlement, and stores its MoMoPay commission, when
 * the merchant behind it is linked to a MoMoPay account that is not a master account.
 * ExecuteOperation goes from merchant to account to the bank and category group that sets the
 * delay. It writes the settlement row and, if there is one, a commission row. It then passes the
 * serialized request and response to the inherited logging through FillCommunicationLogObj. Errors
 * take the same logging path before being rethrown, and a merchant that fails any lookup or
 * condition is skipped quietly but still logged.
 */
using System;
using System.Net.Mail;
using System.Net.NetworkInformation;
using Framework.Core;
using Framework.Core.Exceptions;
using Framework.Interfaces;
using SOLRANEX.Adapters;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;
using SOLRANEX.EntityDBHelper;
using Common.Exceptions;
using Common.Constants;
using Framework.Definitions;
using Common.DbPropertyLayer;
using SOLRANEX.DBHelper;
using SOLRANEX.DBHelper.Extensions;
using SOLRANEX.Security;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.Interchange;
using Common.Message.ServerMessages;
using Common.Message.Framework.core;
using Message = Common.Message.Framework.core;
using Common.Constants.Enum;
using Common.Constants.Resources;
using Framework.Manager;
using Merchant = Common.DbPropertyLayer.Merchant;

namespace Framework.Core
{
    public class AddAutoSettlementTxnService<T, R> : SOLRANEXOperationBase<T, R>
        where T : Message.AddAutoSettlementTransactionServiceReq, new()
        where R : Message.AddAutoSettlementTransactionServiceRes, new()
    {
        /// <summary>
        /// Receives the id of the communication log row written by
        /// SaveCommunicationLogsAndExceptionLogs, overwritten on each call.
        /// </summary>
        private long currCommunicationLog;
        public HostsCommunicator host { get; set; }
        public override R ExecuteOperation(T requestParameter)
        {
            // No fields are set on this response, so callers get a default instance whether or not
            // any rows were written.
            R R = new R();

            try
            {
                InternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(requestParameter);

                Merchant merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId);

                // The account is loaded only when the merchant exists and has an account id; a
                // null account skips the whole settlement block.
                MomoPayAccount momoPayAccount = merchant != null && merchant.MomoPayAccountId.HasValue ? MomoPayAccountDbHelper.GetMomoPayAccount(merchant.MomoPayAccountId.Value) : null;

                if (momoPayAccount != null && !momoPayAccount.IsMaster)
                {
                    // Both ids are needed to find the group whose AutoSettlementDays sets the
                    // delay; a merchant lacking either gets no settlement and no commission row.
                    if (merchant.BankId != null && merchant.CategoryCodeId != null)
                    {
                        GroupCategoryCode groupCategoryCode = GroupCategoryCodeDbHelper.GetGroupByBankIdAndCategoryCodeId(merchant.BankId.Value, merchant.CategoryCodeId.Value);

                        // Delay rule: a group with AutoSettlementDays 3 gives now plus 3 days,
                        // while 0, a negative value or no group gives now plus 1 day; the time of
                        // day comes from DateTime.Now.
                        DateTime settlementDate = groupCategoryCode != null ? (groupCategoryCode.AutoSettlementDays <= 0 ? DateTime.Now.AddDays(1) : DateTime.Now.AddDays(groupCategoryCode.AutoSettlementDays)) : DateTime.Now.AddDays(1);

                        MomoPayAutoSettelmentTransactionsDbHelper.SaveAutoSettelmentTransactions(new MomoPayAutoSettelmentTransactions
                        {
                            CreationDate = DateTime.Now,
                            TransactionId = requestParameter.TransactionId,
                            SettelmentDate = settlementDate,
                            Source = momoPayAccount.EnableMomoQRGenerator ? Source.QR : Source.Card
                        });

                        // A commission row is written only for a positive amount, so zero or
                        // negative commissions leave no record.
                        if (requestParameter.MomoPayCommissionAmount > 0)
                        {
                            MomoPayTransactionCommissionDbHelper.SaveMomoPayTransactionCommission(new MomoPayTransactionCommission
                            {
                                CommissionAmount = requestParameter.MomoPayCommissionAmount,
                                TransactionId = requestParameter.TransactionId
                            });
                        }
                    }
                }

                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(R);

                // Logging runs after both InternalRequest and InternalResponse are filled, so the
                // log row carries both.
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);

                return R;
            }
            catch (Exception exp)
            {
                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(R);

                // The exception is queued in ListExceptionDetails before logging so the same save
                // call stores it with the communication log.
                this.ListExceptionDetails.Add(new ExceptionDetails(exp));

                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);

                throw exp;
            }
        }
        /// <summary>
        /// Loads the merchant again by MerchantRefId and takes its default terminal; when no
        /// merchant is found both reference fields stay null.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            var merchant = MerchantDBHelper.GetMerchant(request.MerchantRefId);
            var terminal = merchant != null ? TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(merchant.MerchantRefId) : null;

            return new CommunicationLog
            {
                MerchantRefId = merchant?.MerchantRefId,
                TerminalNodeId = terminal?.NodeId,
                RequestDateTime = DateTime.Now.ToString(),
                TransactionLogId = request.TransactionId,
            };
        }
    }
}

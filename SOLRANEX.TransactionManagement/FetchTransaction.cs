/*
 * Builds the detail view of one transaction by its id. It loads the transaction and then fills the
 * response from many lookups: currency, device details, QR order, merchant, host, bank, branch,
 * terminal type, method, response text and refund details. Most lookups are guarded by null
 * checks, so a missing related record leaves that field unset rather than failing. The merchant
 * block also decides whether void is offered (IsVoidEnabled) and which numeric RefundButton code
 * the caller gets, based on host format, transaction type and the bank's last NPS settlement.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.TransactionManagement
{
    public class FetchTransaction : FetchTransaction<FetchTransactionReq, FetchTransactionRes>
    {

    }
    public class FetchTransaction<T, R> : TransformOperationBase<T, R>
 where T : FetchTransactionReq, new()
 where R : FetchTransactionRes, new()
    {
        public List<MerchantMDRExceptionalByBank> merchantMDRExpTemplate { get; set; }
        public List<Common.Message.MerchantMessages.MerchantMDRExceptionalVM> merchantMDRExceptional { get; set; }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Transaction = TransactionDBHelper.GetFetchTransaction(
                                                            requestParameter.TransactionId);

            if (responseParameter.Transaction != null)
            {
                // Returned alongside the transaction; the stored amounts themselves are not
                // adjusted here.
                int decimalFraction = CurrencyManagement.GetDecimalFraction(responseParameter.Transaction.CurrencyId);

                responseParameter.DecimalFraction = decimalFraction;
                // Device details are keyed by the loaded transaction's ID; when none exist,
                // IPAddress, TxnSource and DeviceFingerprint stay unset.
                var transactionDetails = TransactionDetailsDBHelper.GetTransactionDetails(responseParameter.Transaction.ID);
                if (transactionDetails != null)
                {
                    responseParameter.IPAddress = transactionDetails.IPAddress;
                    responseParameter.TxnSource = transactionDetails.TxnSource;
                    responseParameter.DeviceFingerprint = transactionDetails.DeviceFingerprint;
                }

                if (!string.IsNullOrWhiteSpace(responseParameter.Transaction.OrderId))
                {
                    int oId = 0;
                    // OrderId is text, and only values that parse as an int are treated as QR
                    // order ids, so "123" looks up order 123 while "ABC-1" leaves OrderSource
                    // unset.
                    if (int.TryParse(responseParameter.Transaction.OrderId, out oId))
                    {
                        var order = QROrderDBHelper.GetQROrder(oId);

                        if (order != null)
                        {
                            responseParameter.OrderSource = order.OrderSource;
                        }
                    }
                }
                // A null MerchantRefId becomes 0 here; when no merchant is found the whole block
                // below is skipped, so the host, bank, void and refund fields and
                // TransactionTypeName all stay unset.
                var transactionMerchant = MerchantDBHelper.GetMerchant((long)responseParameter.Transaction.MerchantRefId.GetValueOrDefault(), true);
                if (transactionMerchant != null)
                {
                    //check host message format
                    var host = Framework.Core.MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == responseParameter.Transaction.HostRefId);

                    // The host is matched from the in-memory host list by HostRefId; an unmatched
                    // id leaves message format and host name unset and skips the void check.
                    if (host != null)
                    {
                        responseParameter.TransactionMessageFormat = host.MessageFormat;

                        responseParameter.HostName = host.HostName;

                        if (host.MessageFormat == MessageFormat.NPS_V34)
                        {
                            // Void is offered only for an approved sale (response code 0) on an
                            // NPS_V34 host with nothing refunded yet.
                            if (responseParameter.Transaction.ResponseCode != null && responseParameter.Transaction.ResponseCode == 0
                                                                                   && responseParameter.Transaction.TxnTypeId == (long)TransactionTypeConstants.SALE
                                                                                    && responseParameter.Transaction.TotalAmountRefunded == (0))
                            {
                                // Midnight of the transaction day minus one tick, plus one day, is
                                // the last tick of that same day, so a sale made at 09:30 stays
                                // voidable until 23:59:59.9999999 that day and not after midnight.
                                var transactionDateFrom = responseParameter.Transaction.Date.GetValueOrDefault().Date.AddTicks(-1);
                                if (transactionDateFrom.AddDays(1) > DateTime.Now)
                                {
                                    responseParameter.IsVoidEnabled = true;
                                }
                            }
                        }
                    }
                    // Multi-refund is a per-bank setting; a merchant with no bank uses bank id 0.
                    responseParameter.EnableMultiRefund =
                 SysConfigurationManager.EnableMultiRefundTransactionPerBank(transactionMerchant.BankId.GetValueOrDefault());

                    responseParameter.BankId = transactionMerchant.BankId;

                    responseParameter.MerchantName = transactionMerchant.MerchantName;

                    // BankName stays unset when the bank row is missing.
                    var trBank = BankDBHelper.GetBank(transactionMerchant.BankId.GetValueOrDefault());

                    if (trBank != null)
                    {
                        responseParameter.BankName = trBank.Name;
                    }

                    if (responseParameter.Transaction.HostRefId != null)
                    {
                        // HostId on the database row is compared with the NPG constant, while
                        // HostRefId identifies the specific host used for the lookup.
                        var hostTypeId = HostsDBHelper.GetHost(responseParameter.Transaction.HostRefId.Value).HostId;
                        if (hostTypeId == Common.Constants.NPGConstants.NPGHostId && responseParameter.Transaction.TxnTypeId == (long)TransactionTypeConstants.SALE)
                        {
                            var amsTxn = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(responseParameter.Transaction.ID);
                            // An NPG sale whose AMS record exists and is not yet settled gets
                            // RefundButton 1; a settled or missing record leaves RefundButton
                            // untouched.
                            if (amsTxn != null && amsTxn.IsSettled == false)
                            {
                                responseParameter.RefundButton = 1;
                            }
                        }
                    }

                    // nps online revalaidtion
                    // For online/offline transaction
                    // for online refund 
                    if (responseParameter.Transaction.TxnTypeId == (long)TransactionTypeConstants.ONLINE_REFUND
                        || responseParameter.Transaction.TxnTypeId == (long)TransactionTypeConstants.VOID)
                    {
                        // Online refunds and voids start at code 1, which becomes 0 for a void, or
                        // 2 or 3 when the transaction falls inside the bank's last NPS settlement.
                        // Example: with LastTransactionId 500, transaction ID 480 gets 2 when
                        // offline NPS refund is disabled and 3 when it is enabled, while ID 520
                        // keeps 1.
                        int refundBtnType = 1;
                        // if Void mode disable refund 
                        if (responseParameter.Transaction.TxnTypeId == (long)TransactionTypeConstants.VOID)
                        {
                            refundBtnType = 0;
                        }
                        // configuration is false we can't refund offline transaction after settlement
                        else if (!bool.Parse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsEnableOfflineRefundNPS,
                                                                bankId: transactionMerchant.BankId.GetValueOrDefault())))
                        {
                            // This branch runs when the bank's IsEnableOfflineRefundNPS setting
                            // parses as false; bool.Parse takes only true or false text, in any
                            // letter case, and throws on anything else.
                            var nPSSettlement = NPSSettlementDBHelper.GetNPSSettlementGetLastPerBank(transactionMerchant.BankId.GetValueOrDefault());
                            // Ids up to and including the settlement's LastTransactionId count as
                            // settled; with no settlement record the code stays 1.
                            if (nPSSettlement != null && responseParameter.Transaction.ID <= nPSSettlement.LastTransactionId)
                            {
                                refundBtnType = 2;
                            }

                        }
                        else
                        {
                            // Same settled test as above, but with offline refund enabled the
                            // settled code is 3 instead of 2.
                            var nPSSettlement = NPSSettlementDBHelper.GetNPSSettlementGetLastPerBank(transactionMerchant.BankId.GetValueOrDefault());
                            if (nPSSettlement != null && responseParameter.Transaction.ID <= nPSSettlement.LastTransactionId)
                            {
                                refundBtnType = 3;
                            }
                        }
                        responseParameter.RefundButton = refundBtnType;
                    }
                    // nps capture void 
                    if (responseParameter.Transaction.TxnTypeId == (long)TransactionTypeConstants.CAPTURE
                        || responseParameter.Transaction.TxnTypeId == (long)TransactionTypeConstants.CAPTURE_ADVICE)
                    {

                        // Captures get 4 when the count lookup for this transaction is above zero
                        // and 5 otherwise; these types never match the sale or refund/void
                        // branches, so the codes do not overwrite one another.
                        if (TransactionDBHelper.GetCountCapturedOfTransaction(responseParameter.Transaction.ID) > 0)
                        {
                            responseParameter.RefundButton = 4;
                        }
                        else
                        {
                            responseParameter.RefundButton = 5;
                        }
                    }


                    // The display name comes from the cached transaction type list, matched on
                    // TxnTypeId.
                    var transactionType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x =>
                    x.TransactionTypeId == responseParameter.Transaction.TxnTypeId);

                    responseParameter.TransactionTypeName = transactionType.DisplayName;
                }

                // Looked up by terminal node and merchant together, with nulls passed as 0; this
                // runs whether or not the merchant was found.
                var transactionMerchantNode = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(
                    responseParameter.Transaction.TerminalNodeId.GetValueOrDefault(),
                    responseParameter.Transaction.MerchantRefId.GetValueOrDefault());

                if (transactionMerchantNode != null)
                {
                    responseParameter.MerchantBranchId = transactionMerchantNode.MerchantBranchId;

                    // BranchName is filled only when the link row has a branch id and that branch
                    // exists.
                    if (responseParameter.MerchantBranchId.HasValue)
                    {
                        var merchantBranch = MerchantBranchDBHelper.GetMerchantBranch(responseParameter.MerchantBranchId.Value);

                        if (merchantBranch != null)
                        {
                            responseParameter.BranchName = merchantBranch.Name;
                        }
                    }
                }

                var terminalType = TerminalTypeDBHelper.GetTerminalType(responseParameter.Transaction.TerminalTypeId);

                if (terminalType != null)
                {
                    responseParameter.TerminalTypeName = terminalType.TypeName;
                }

                // A method id of zero or less means no method, leaving TransactionMethod unset.
                if (responseParameter.Transaction.TransactionMethodId > 0)
                {
                    var methodBranch = TransactionMethodDBHelper.GetTransactionMethod((long)responseParameter.Transaction.TransactionMethodId);

                    if (methodBranch != null)
                    {
                        responseParameter.TransactionMethod = methodBranch.Describtion;
                    }

                }

                // The response text needs both a stored code and a loaded cache list; an unmatched
                // code leaves TransactionResponseCode unset.
                if (responseParameter.Transaction.ResponseCode.HasValue && CacheManager.Instance.TransactionResponseList != null)
                {
                    var responseDescription = CacheManager.Instance.TransactionResponseList.FirstOrDefault(c => c.Code == responseParameter.Transaction.ResponseCode);

                    if (responseDescription != null)
                    {
                        responseParameter.TransactionResponseCode = responseDescription.Description;
                    }
                }

                // Refund details apply only to refund transactions and are keyed by the
                // transaction's ID.
                if (responseParameter.Transaction.IsRefund)
                {
                    var refundTransactionDetails = RefundTransactionDetailsDBHelper.GetRefundTransactionDetailsByTransactionId(responseParameter.Transaction.ID);
                    if (refundTransactionDetails != null)
                    {
                        responseParameter.RefundReason = refundTransactionDetails.RefundReason;

                        // The stored number is cast to the RefundSource enum; a value with no enum
                        // member prints as its number.
                        var refundSource = (RefundSource)refundTransactionDetails.RefundSource;
                        responseParameter.RefundSource = refundSource.ToString();
                        UserProfile user = null;

                        // An explicit creator id wins; only when it is null and the source is
                        // Agent is the user found through the transaction's terminal node, and any
                        // other case leaves RefundUserCreator unset.
                        if (refundTransactionDetails.RefundUserCreatorId != null)
                            user = UserProfileDBHelper.GetUserProfile((long)refundTransactionDetails.RefundUserCreatorId, false);
                        else if (refundTransactionDetails.RefundSource == (long)RefundSource.Agent)
                            user = UserProfileDBHelper.GetUserProfileByTerminalNodeId(responseParameter.Transaction.TerminalNodeId.GetValueOrDefault());
                        // Shown as UserName-FullName, for example "agent1-Front Desk".
                        if (user != null)
                            responseParameter.RefundUserCreator = string.Format("{0}-{1}", user.UserName,user.FullName);
                    }
                }
            }
            // Success is reported even when no transaction matched the id, so callers must check
            // Transaction for null.
            responseParameter.Success = SuccessEnum.Success;
        }

    }

}

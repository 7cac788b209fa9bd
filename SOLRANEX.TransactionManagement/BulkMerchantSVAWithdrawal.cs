/*
 * Withdraws settled funds for a batch of merchants inside one database transaction and returns one
 * result row for each merchant flagged for withdrawal. BeforeExecute rejects a request that has no
 * positive amount or no flagged merchant. Execute then handles each flagged merchant that has
 * transactions: it credits the shadow balance and checks a running total against the requested
 * amount. If that passes, it marks every original transaction as withdrawn, posts one negative
 * withdrawal entry in AMS and debits the shadow balance. A failure for one merchant is recorded in
 * the response, not thrown, and it turns the overall result to Failure.
 */
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.Framework.core;
using Common.Message.TransactionMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.TransactionManagement.BusinessRules.MerchantRules;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Common.Constants;
using SOLRANEX.HostsCommunicatorEngine.BusinessRules;
using Framework.Core.Security;

namespace SOLRANEX.TransactionManagement
{
    /// <summary>
    /// Fixes the generic withdrawal operation to the concrete bulk AMS request and response types,
    /// so it can be created with no arguments.
    /// </summary>
    public class BulkMerchantSVAWithdrawal : BulkMerchantSVAWithdrawal<BulkMerchantWithdrawalAMSReq, BulkMerchantWithdrawalAMSRes>
    {
        public BulkMerchantSVAWithdrawal()
        {
        }
    }
    public class BulkMerchantSVAWithdrawal<T, R> : TransformOperationBase<T, R>
        where T : BulkMerchantWithdrawalAMSReq, new()
        where R : BulkMerchantWithdrawalAMSRes, new()
    {
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // A null WithdrawalAmount counts as 0, so a null amount and a non-positive amount are
            // both rejected before any database work.
            if (requestParameter.WithdrawalAmount.GetValueOrDefault() <= 0)
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);


            // At least one merchant must be flagged IsWithdrawal. Execute loops only over flagged
            // merchants, so with none it would return an empty list marked Success.
            if (requestParameter.MerchantAMSBalance == null ||
                !requestParameter.MerchantAMSBalance.Any(x=> x.IsWithdrawal))
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
                // Starts as Success and is only ever set to Failure. The overall result is
                // therefore Success only when every flagged merchant succeeded.
                var lResult = SuccessEnum.Success;
                // The shadow-balance and AMS calls below run inside this ambient ReadCommitted
                // scope. An exception escaping the loop disposes the scope without Complete, so
                // work enlisted in it is rolled back.
                using (var scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions
                {
                    IsolationLevel = IsolationLevel.ReadCommitted,
                }))
                {
                    var shadowBalanceManagement = new BalanceManagement();
                    // Running total of net amounts across all merchants handled so far. It is
                    // never reset per merchant, so the limit check below compares a cumulative
                    // value.
                    decimal lBalance = default(decimal);
                    responseParameter.BulkMerchantResponse = new List<BulkMerchantWithdrawlRes>();
                    ShadowBalanceRes lShadowBalanceRes = new ShadowBalanceRes();

                    foreach (var lMerchantBalance in requestParameter.MerchantAMSBalance.Where(x => x.IsWithdrawal))
                    {
                        // A flagged merchant with a null or empty transaction list skips all
                        // postings and gets the InsufficientFunds row below.
                        if (lMerchantBalance.IsWithdrawal && lMerchantBalance.Transactions != null
                            && lMerchantBalance.Transactions.Any())
                        {
                            lBalance = lBalance + lMerchantBalance.Transactions.Sum(x => x.NetAmount);
                            // The merchant entity loaded here by ref id is passed to every AMS
                            // call for this merchant.
                            var tMerchant = MerchantDBHelper.GetMerchant(lMerchantBalance.MerchantRefID, true);
                            var lswService = new AMSService();
                            // The shadow balance is credited with the merchant's summed net amount
                            // before the limit check. The credit's IsValid decides whether the
                            // merchant is processed further. The currency of the first transaction
                            // is used for every call for this merchant.
                            var lShadowBalaceResponse = shadowBalanceManagement.ExecuteOperation(new ShadowBalanceReq
                            {
                                MethodId = (int)ShadowMethodType.Credit,
                                TrxnAmount = lMerchantBalance.Transactions.Sum(s => s.NetAmount),
                                TrxnAction = (int)ActionType.CaptureOrRefund,
                                MerchantRefId = tMerchant.MerchantRefId,
                                TransactionType = (int)Framework.Core.TransactionType.BulkMerchantWithdrawal,
                                CurrencyId = lMerchantBalance.Transactions.FirstOrDefault().CurrencyID
                            });
                            if (lShadowBalaceResponse.IsValid)
                            {
                                // Fails the merchant when the cumulative total exceeds the
                                // requested amount, converted with the currency's decimal
                                // fraction. Example: with a converted limit of 6000 and two
                                // merchants summing 3000 and then 5000, the first passes at 3000
                                // and the second fails at 8000.
                                if (lBalance > SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(requestParameter.WithdrawalAmount, CurrencyManagement.GetDecimalFraction(lMerchantBalance.Transactions.FirstOrDefault().CurrencyID)))
                                {
                                    responseParameter.BulkMerchantResponse.Add(new BulkMerchantWithdrawlRes
                                    {
                                        MerchantRefId = Convert.ToString(lMerchantBalance.MerchantRefID),
                                        MerchantName = Convert.ToString(lMerchantBalance.MerchantName),
                                        Message = SuccessEnum.Failure.ToString(),
                                        WithdrawalAmount = Convert.ToString(requestParameter.WithdrawalAmount)
                                    });
                                    lResult = SuccessEnum.Failure;
                                }
                                else
                                {
                                    // Updates each original transaction as withdrawn by its TxnId.
                                    // The returned results are not inspected.
                                    foreach (var at in lMerchantBalance.Transactions)
                                    {
                                        AMSRes lSettlementItems = lswService.ExecuteOperation(new AMSReq
                                        {
                                            IsWithdrawalTransaction = false,
                                            IsWithdrawal = true,
                                            IsUpdate = true,
                                            OriginalTrxnId = at.TxnId,
                                            Merchant = tMerchant,
                                            TransactionTypeId = (int)Framework.Core.TransactionType.BulkMerchantWithdrawal,
                                            CurrencyID = lMerchantBalance.Transactions.FirstOrDefault().CurrencyID
                                        });
                                    }
                                    // Posts one withdrawal entry per merchant for the negated
                                    // transaction sum, with today as the settlement date.
                                    AMSRes lSettlementKey = lswService.ExecuteOperation(new AMSReq
                                    {
                                        IsWithdrawalTransaction = true,
                                        IsWithdrawal = true,
                                        Merchant = tMerchant,
                                        AMSTransactionNetAmount = lMerchantBalance.Transactions.Sum(s => s.NetAmount) * -1,
                                        TransactionTypeId = (int)Framework.Core.TransactionType.BulkMerchantWithdrawal,
                                        SettlementDate = DateTime.Today,
                                        CurrencyID = lMerchantBalance.Transactions.FirstOrDefault().CurrencyID
                                    });

                                    // Debits the shadow balance by the same sum and stores the net
                                    // amount negated, mirroring the credit made before the limit
                                    // check.
                                    var lShadowBalaceResponse2 = shadowBalanceManagement.ExecuteOperation(new ShadowBalanceReq
                                    {
                                        MethodId = (int)ShadowMethodType.Debit,
                                        TrxnAmount = lMerchantBalance.Transactions.Sum(s => s.NetAmount),
                                        TrxnAction = (int)ActionType.CaptureOrRefund,
                                        MerchantRefId = tMerchant.MerchantRefId,
                                        TrxnNetAmount = lMerchantBalance.Transactions.Sum(s => s.NetAmount) * -1,
                                        TransactionType = (int)Framework.Core.TransactionType.BulkMerchantWithdrawal,
                                        CurrencyId = lMerchantBalance.Transactions.FirstOrDefault().CurrencyID
                                    });

                                    responseParameter.BulkMerchantResponse.Add(new BulkMerchantWithdrawlRes
                                    {
                                        MerchantRefId = Convert.ToString(lMerchantBalance.MerchantRefID),
                                        MerchantName = Convert.ToString(lMerchantBalance.MerchantName),
                                        Message = SuccessEnum.Success.ToString(),
                                        WithdrawalAmount = Convert.ToString(requestParameter.WithdrawalAmount)
                                    });
                                }
                            }
                            else
                            {
                                // An invalid shadow credit marks the merchant failed, and no AMS
                                // entries are posted for it.
                                responseParameter.BulkMerchantResponse.Add(new BulkMerchantWithdrawlRes
                                {
                                    MerchantRefId = Convert.ToString(lMerchantBalance.MerchantRefID),
                                    MerchantName = Convert.ToString(lMerchantBalance.MerchantName),
                                    Message = SuccessEnum.Failure.ToString(),
                                    WithdrawalAmount = Convert.ToString(requestParameter.WithdrawalAmount)
                                });
                                lResult = SuccessEnum.Failure;
                            }
                        }
                        else
                        {
                            responseParameter.BulkMerchantResponse.Add(new BulkMerchantWithdrawlRes
                            {
                                MerchantRefId = Convert.ToString(lMerchantBalance.MerchantRefID),
                                MerchantName = Convert.ToString(lMerchantBalance.MerchantName),
                                Message = MwServerConstants.InsufficientFunds,
                                WithdrawalAmount = Convert.ToString(requestParameter.WithdrawalAmount)
                            });
                            lResult = SuccessEnum.Failure;
                        }


                    }

                    // Completed even when some merchants failed. Successful postings commit
                    // alongside the failure rows, and so do shadow credits made for merchants that
                    // then failed the limit check.
                    scope.Complete();
                }

                // Set after the scope is disposed, from the flag gathered over all merchants.
                responseParameter.Success = lResult;
            
        }
    }
}

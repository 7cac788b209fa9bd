/*
 * Tracks a merchant's shadow balance around a transaction in three stages. ShadowBalanceCheckLimit
 * reserves or only checks the amount against the merchant's limits, ShadowBalanceFail reverses a
 * reservation, and ShadowBalanceSuccess completes it. Each stage adds the request's string amount,
 * tip and fee, adds the absolute acquirer fee for refund types, and sends a ShadowBalanceReq to
 * BalanceManagement whose MethodId picks the action. When the merchant has an aggregator, the same
 * work is repeated for the aggregator's id, and on success AMS records and, for merchants not
 * settled by the aggregator, a separate aggregator fee transaction are stored. Fail and success
 * work runs in tasks from Task.Factory.StartNew that are never awaited, so callers get their
 * response before that work ends and never observe its exceptions.
 */
using Common.Constants;
using Common.Message;
using Common.Message.BalanceManagement;
using Common.Message.Framework.core;
using Common.DbPropertyLayer;
using KellermanSoftware.CompareNetObjects;
using Framework.Manager;
using SOLRANEX.Utilities;
using System;
using System.Threading.Tasks;
using System.Reflection;
using System.Linq;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using Merchant = Common.DbPropertyLayer.Merchant;
using SOLRANEX.Security;


namespace Framework.Core
{
    /// <summary>
    /// The new() constraints let every public method build its response as new R().
    /// ShadowBalanceFail and ShadowBalanceCheckLimit accept the base ValidateShadowBalanceReq, so
    /// SuccessAggBalance can call ShadowBalanceCheckLimit with a plain request built for the
    /// aggregator.
    /// </summary>
    public class ValidateShadowBalance<T, R> : SOLRANEXOperationBase<T, R> where T : ValidateShadowBalanceReq, new()
                                                   where R : ValidateShadowBalanceRes, new()
    {
        /// <summary>
        /// Returns default(R) without touching any balance. The balance work is reached only
        /// through the public methods below.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            return default(R);
        }

        /// <summary>
        /// Reverses a reservation only when IsShadowUpdated is set on the request, which a
        /// successful ShadowBalanceCheckLimit reports on its response. It reverses the merchant
        /// first, then the aggregator under the same two conditions ShadowBalanceCheckLimit uses
        /// before reserving on the aggregator.
        /// </summary>
        public ValidateShadowBalanceRes ShadowBalanceFail(ValidateShadowBalanceReq requestParameter)
        {
            R response = new R();
            // Skipped message types (see CheckTxnTypeForShadowBalance) report success, because no
            // reservation was made for them.
            if (!this.CheckTxnTypeForShadowBalance(requestParameter))
            {
                response.Success = true;
                return response;
            }

            if (requestParameter.IsShadowUpdated)
            {
                // Only queues the reversal; this method returns before BalanceManagement has been
                // called.
                this.UpdateShadowBalanceFail(requestParameter, requestParameter.CurrentMerchant.MerchantRefId);
                if (requestParameter.CurrentMerchant.AggregatorId.HasValue && requestParameter.CurrentMerchant.IsSettledByAggregator)
                {
                    this.UpdateShadowBalanceFail(requestParameter, requestParameter.CurrentMerchant.AggregatorId.GetValueOrDefault());
                }
                // Clearing the flag makes a second call with the same request a no-op, so the same
                // reservation is not reversed twice.
                requestParameter.IsShadowUpdated = false;
            }
            return response;
        }

        /// <summary>
        /// Starts FailBalance on a background task and returns at once. An exception thrown there
        /// is logged by FailBalance and then stays inside the unobserved task.
        /// </summary>
        public void UpdateShadowBalanceFail(ValidateShadowBalanceReq requestParameter, decimal merchantRefId)
        {
            Task.Factory.StartNew(() =>
            {
                FailBalance(requestParameter, merchantRefId);
            });
        }

        /// <summary>
        /// Rebuilds the amount the same way UpdateShadowBalance did, so the reversal matches the
        /// reservation. For example, TxnAmount "100", TipAmount "" and FeeAmount "5" give 105, and
        /// a refund with an acquirer fee of -3 gives 108. merchantRefId may be the merchant's or
        /// the aggregator's id, but the acquirer fee and BankId always come from the current
        /// merchant.
        /// </summary>
        public void FailBalance(ValidateShadowBalanceReq requestParameter, decimal merchantRefId)
        {
            try
            {
                // FirstOrDefault yields null for a type id missing from the cache;
                // txnType.IsRefund then throws, and the catch below logs and rethrows.
                TransactionTypes txnType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == requestParameter.TxnTypeId.GetValueOrDefault());
                // An empty or null amount string counts as 0, while a non-numeric string makes
                // Convert.ToDecimal throw a FormatException.
                decimal txnAmount = Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TxnAmount) ? "0" : requestParameter.TxnAmount) + Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TipAmount) ? "0" : requestParameter.TipAmount) + Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.FeeAmount) ? "0" : requestParameter.FeeAmount);
                if (txnType.IsRefund)
                {
                    var amsService = new AMSService();
                    var acquirerFees = amsService.GetAcquirerFees(Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TxnAmount) ? "0" : requestParameter.TxnAmount), requestParameter.CurrentMerchant.MerchantRefId, requestParameter.CurrentMerchant.BankId, requestParameter.TxnTypeId.Value, requestParameter.CurrencyId);
                    // The fee is added as its absolute value, so a fee of -3 or 3 both raise the
                    // amount by 3. A null fee makes .Value throw.
                    txnAmount += (acquirerFees < 0 ? acquirerFees.Value * -1 : acquirerFees.Value);
                }

                var balanceMgmt = new BalanceManagement();
                // Refunds are reversed as a Credit and all other types as a Debit, the same choice
                // made when the amount was reserved.
                balanceMgmt.ExecuteOperation(new ShadowBalanceReq()
                {
                    MethodId = (int)MethodIdForUpdateShadowBalance.FailShadowBalance,
                    TrxnAction = txnType.IsRefund ? (int)TxnAction.Credit : (int)TxnAction.Debit,
                    TrxnAmount = txnAmount,
                    MerchantRefId = (int)merchantRefId,
                    TerminalId = requestParameter.TerminalId,
                    TransactionType = requestParameter.TxnTypeId.GetValueOrDefault(),
                    CurrencyId = requestParameter.CurrencyId,
                    BankId = requestParameter.CurrentMerchant.BankId
                });
            }
            catch (Exception ex)
            {
                // Runs inside the background task, so the rethrown exception ends that task only.
                LogManager.LogException(ex, 0);
                throw ex;
            }
        }

        


        /// <summary>
        /// excludeBalanceLimit applies only to the merchant's own check. withoutBalanceUpdate makes
        /// both checks use CheckBalanceLimit instead of UpdateShadowBalance, so nothing is
        /// reserved. When CurrentMerchant is null, the response is returned as new R() built it.
        /// </summary>
        public ValidateShadowBalanceRes ShadowBalanceCheckLimit(ValidateShadowBalanceReq requestParameter, bool excludeBalanceLimit = false,bool withoutBalanceUpdate=false, bool isFromOnUs = false)
        {
            R response = new R();
            // Skipped message types count as passing and leave no reservation.
            if (!this.CheckTxnTypeForShadowBalance(requestParameter))
            {
                response.Success = true;
                return response;
            }
           
            if (requestParameter.CurrentMerchant != null)
            {
                // The merchant's result is copied field by field into the R instance, so the
                // caller gets the derived response type.
                ValidateShadowBalanceRes shadowBalanceResponse = this.UpdateShadowBalance(requestParameter, requestParameter.CurrentMerchant.MerchantRefId,excludeBalanceLimit,withoutBalanceUpdate);
                response.ErrorMessage = shadowBalanceResponse.ErrorMessage;
                response.TransactionLimitStatus = shadowBalanceResponse.TransactionLimitStatus;
                response.Exception = shadowBalanceResponse.Exception;
                response.IsShadowUpdated = shadowBalanceResponse.IsShadowUpdated;
                response.Success = shadowBalanceResponse.Success;

                // update aggregator shadow balance in case of acq or bill payment merchant/RTP
                // aggregator can only have 1 TID
                if (requestParameter.CurrentMerchant.AggregatorId.HasValue && shadowBalanceResponse.Success && requestParameter.CurrentMerchant.IsSettledByAggregator)
                {
                    // The aggregator is checked only after the merchant passed, always with
                    // excludeBalanceLimit true whatever the caller passed. The aggregator's own id
                    // is used, but the acquirer fee and BankId still come from the current
                    // merchant.
                    ValidateShadowBalanceRes aggResponse = this.UpdateShadowBalance(requestParameter, requestParameter.CurrentMerchant.AggregatorId.GetValueOrDefault(), true,withoutBalanceUpdate);
                    if(!aggResponse.Success)
                    {
                        // The merchant's reservation is undone when the aggregator refuses. In
                        // check-only mode nothing was reserved, so nothing is reversed.
                        if (!withoutBalanceUpdate)
                        {
                            this.UpdateShadowBalanceFail(requestParameter, requestParameter.CurrentMerchant.MerchantRefId);
                        }
                        // The aggregator's failure replaces the merchant's result. IsShadowUpdated
                        // comes back false, so a later ShadowBalanceFail will not reverse the
                        // merchant a second time.
                        response.ErrorMessage = aggResponse.ErrorMessage;
                        response.Exception = aggResponse.Exception;
                        response.IsShadowUpdated = aggResponse.IsShadowUpdated;
                        response.Success = aggResponse.Success;
                        response.TransactionLimitStatus = aggResponse.TransactionLimitStatus;
                    }
                }
            }

            
            return response;
        }

        /// <summary>
        /// Sends a single reserve-or-check request for merchantRefId and maps a refusal to an error
        /// message. Success and IsShadowUpdated are set only when no message was chosen. For
        /// example, a non-refund refused with MinTransaction gets MinTransactionLimit and Success
        /// stays unset.
        /// </summary>
        private ValidateShadowBalanceRes UpdateShadowBalance(ValidateShadowBalanceReq requestParameter, int merchantRefId, bool excludeBalanceLimit = false,bool withoutBalanceUpdate=false)
        {
            R response = new R();
            // Empty amount strings count as 0, so "50", null and "2" give 52.
            decimal txnAmount = Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TxnAmount) ? "0" : requestParameter.TxnAmount) + Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TipAmount) ? "0" : requestParameter.TipAmount) + Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.FeeAmount) ? "0" : requestParameter.FeeAmount);
            TransactionTypes txnType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == requestParameter.TxnTypeId.GetValueOrDefault());
            // The acquirer fee is computed from TxnAmount alone, not from the tip or fee, and its
            // absolute value is added to the total.
            if (txnType.IsRefund)
            {
                var amsService = new AMSService();
                var acquirerFees = amsService.GetAcquirerFees(Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TxnAmount) ? "0" : requestParameter.TxnAmount), requestParameter.CurrentMerchant.MerchantRefId, requestParameter.CurrentMerchant.BankId, requestParameter.TxnTypeId.Value, requestParameter.CurrencyId);
                txnAmount += (acquirerFees < 0 ? acquirerFees.Value * -1 : acquirerFees.Value);
            }
            // OriginalTrxnAmount and ExcludeBalanceLimit are passed only on this path, not on the
            // fail path.
            ShadowBalanceRes balanceResponse = new BalanceManagement().ExecuteOperation(new ShadowBalanceReq()
            {                  
                MethodId = withoutBalanceUpdate? (int)MethodIdForUpdateShadowBalance.CheckBalanceLimit : (int)MethodIdForUpdateShadowBalance.UpdateShadowBalance,
                TrxnAmount = txnAmount,
                TrxnAction = txnType.IsRefund ? (int)TxnAction.Credit : (int)TxnAction.Debit,
                MerchantRefId = merchantRefId,
                TerminalId = requestParameter.TerminalId,
                TransactionType = requestParameter.TxnTypeId.GetValueOrDefault(),
                ExcludeBalanceLimit = excludeBalanceLimit,
                OriginalTrxnAmount = requestParameter.OriginalTxnAmount,
                CurrencyId = requestParameter.CurrencyId,
                BankId = requestParameter.CurrentMerchant.BankId
            });

            // When the request is refused, the status is copied to the response even if no message
            // matches it.
            if (!balanceResponse.IsValid)
            {
                response.TransactionLimitStatus = balanceResponse.TransactionLimitStatus;
                // A refused refund is always reported as insufficient funds, whatever limit status
                // came back.
                if (txnType.IsRefund)
                {
                    response.ErrorMessage = MwServerConstants.InsufficientFunds;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MaxBalanceLimit)
                {
                    response.ErrorMessage = MwServerConstants.MerchantMaxBalanceLimitExceeded;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MinTransaction)
                {
                    response.ErrorMessage = MwServerConstants.MinTransactionLimit;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MaxTransaction)
                {
                    response.ErrorMessage = MwServerConstants.MaxTransactionLimit;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MaxCountTransactionDaily)
                {
                    response.ErrorMessage = MwServerConstants.ReachedMaxCountTransactionDaily;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MaxAmountTransactionDaily)
                {
                    response.ErrorMessage = MwServerConstants.ReachedMaxAmountTransactionDaily;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MaxAmountTransactionMonthly)
                {
                    response.ErrorMessage = MwServerConstants.ReachedMaxAmountTransactionMonthly;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MaxAmountAgg)
                {
                    response.ErrorMessage = MwServerConstants.ReachedMaxBalanceAgg;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MaxAmountM2MTransactionDaily)
                {
                    response.ErrorMessage = MwServerConstants.ReachedMaxAmountM2MTransactionDaily;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MaxAmountM2MTransactionMonthly)
                {
                    response.ErrorMessage = MwServerConstants.ReachedMaxAmountM2MTransactionMonthly;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MaxAmountATMCashOutTransactionDaily)
                {
                    response.ErrorMessage = MwServerConstants.ReachedMaxAmountATMCashOutTransactionDaily;
                }
                else if (balanceResponse.TransactionLimitStatus == (int)TransactionLimitStatus.MaxAmountATMCashOutTransactionMonthly)
                {
                    response.ErrorMessage = MwServerConstants.ReachedMaxAmountATMCashOutTransactionMonthly;
                }
            }

            // Success depends only on whether an error message was chosen, not directly on
            // IsValid.
            if (string.IsNullOrEmpty(response.ErrorMessage))
            {
                response.IsShadowUpdated = true;
                response.Success = true;
            }
            return response;
        }

        /// <summary>
        /// Completes the reservation in the background and stores the AMS and aggregator records.
        /// Skipped message types report success. On other paths the response carries
        /// IsShadowUpdated false and Success as new R() set it.
        /// </summary>
        public ValidateShadowBalanceRes ShadowBalanceSuccess(T requestParameter, bool excludeBalanceLimit = false, bool fromBalanceRecon = false)
        {
            R response = new R();
            if (!this.CheckTxnTypeForShadowBalance(requestParameter))
            {
                response.Success = true;
                return response;
            }

            // The amount and type are fixed here on the calling thread and handed to the task.
            // SuccessBalance adds the refund acquirer fee itself.
            decimal txnAmount = Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TxnAmount) ? "0" : requestParameter.TxnAmount) + Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TipAmount) ? "0" : requestParameter.TipAmount) + Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.FeeAmount) ? "0" : requestParameter.FeeAmount);
            TransactionTypes txnType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == requestParameter.TxnTypeId.GetValueOrDefault());
            // The tasks started in this method are independent, so their relative order and
            // completion are not guaranteed.
            Task.Factory.StartNew(() =>
            {
                this.SuccessBalance(requestParameter, txnAmount, txnType, excludeBalanceLimit);
            });

            // For the four listed types, only the merchant balance is completed; no AMS record is
            // stored and no aggregator step runs.
            if (requestParameter.TxnTypeId.GetValueOrDefault() != (int)TransactionType.CashOutAtMerchant &&
                requestParameter.TxnTypeId.GetValueOrDefault() != (int)TransactionType.DomesticFundTransferToWallet &&
                requestParameter.TxnTypeId.GetValueOrDefault() != (int)TransactionType.CashOutWithCrossBank &&
                requestParameter.TxnTypeId.GetValueOrDefault() != (int)TransactionType.WithdrawalAtATM)
            {
                // if subMerchant, store ams and store transaction for AGG
                Task.Factory.StartNew((() => this.StoreAMS(requestParameter.TrxnId, requestParameter.CurrentMerchant, requestParameter.TxnTypeId, requestParameter.TerminalId, requestParameter.FeeAmount, requestParameter.TipAmount, requestParameter.TxnAmount, requestParameter.CurrencyId, requestParameter.IsSetNetAmount, requestParameter.NetAmount, requestParameter.MomoPayOrderTotalDeliveryAmount, requestParameter.MomoPayCommissionAmount)));
                // Aggregator steps run whenever an aggregator id exists, whether or not the
                // merchant is settled by it. SuccessAggBalance chooses its path from
                // IsSettledByAggregator.
                if (requestParameter.CurrentMerchant.AggregatorId.HasValue)
                {
                    // The original type id is captured so both aggregator tasks get the same
                    // starting value. SuccessAggBalance may replace it in its own copy.
                    int aggTxnTypeId = requestParameter.TxnTypeId.GetValueOrDefault();
                    // The aggregator merchant is loaded once, before the tasks start, so both
                    // tasks share the same object.
                    var aggregatorMerchant = MerchantDBHelper.GetMerchant(requestParameter.CurrentMerchant.AggregatorId.GetValueOrDefault());
                    Task.Factory.StartNew((() => this.SuccessAggBalance(requestParameter, txnAmount, txnType, aggTxnTypeId, aggregatorMerchant)));
                    if (requestParameter.CurrentMerchant.IsSettledByAggregator)
                    {
                        // An aggregator AMS record with the full transaction amount is stored only
                        // for merchants settled by the aggregator.
                        Task.Factory.StartNew((() => this.StoreAggAms(requestParameter, aggTxnTypeId, aggregatorMerchant)));
                    }
                }
            }

            // Clearing the flag tells the caller there is no reservation left for
            // ShadowBalanceFail to reverse.
            response.IsShadowUpdated = false;
            return response;
        }

        /// <summary>
        /// Completes the aggregator's side of a successful transaction. The aggregator fee is the
        /// AMS net amount for this transaction and aggregator minus the request's MDRValue, with
        /// its sign flipped. For example, 100 - 98 = 2 gives -2, and if either value is null the
        /// fee is null. When the merchant is not settled by the aggregator, the fee becomes a
        /// separate transaction with type id 998: the transaction is saved, a check-limit
        /// reservation is made, an AMS record is stored, and the completion uses that fee and new
        /// id. When it is settled, the fee is replaced by TransactionManager.CalcNetSettlement, the
        /// full amount and original type are kept, and TrxnId stays 0.
        /// </summary>
        public void SuccessAggBalance(T requestParameter, decimal txnAmount, TransactionTypes txnType, int aggTxnTypeId, Merchant aggregatorMerchant)
        {
            // The factor is -1, so multiplying by it flips the sign of the fee.
            int singleTransactionSign = -1; // -1 db amount must be -1 -- 1 db amount must be 1
            try
            {
                decimal? originalAmount = 0;
                long aggTrxnId = 0;
                AMSService amsService = new AMSService();
                BalanceManagement balanceMgmt = new BalanceManagement();
                decimal? subMerchantAMSTranxNetAmount = amsService.GetMDRValue(requestParameter.TrxnId, requestParameter.CurrentMerchant.AggregatorId);
                decimal? mdr = requestParameter.MDRValue;
                decimal? aggregatorFee = (subMerchantAMSTranxNetAmount - mdr);
                // For this one type, a negative fee is flipped and a positive one is kept, so the
                // fee is never negative: both 2 and -2 become 2.
                if (txnType.TransactionTypeId == (int)TransactionType.ApplyMasterpassPayment) // reverse if credit
                {
                    aggregatorFee = aggregatorFee > 0 ? aggregatorFee : aggregatorFee * singleTransactionSign; ;
                    originalAmount = aggregatorFee;
                }
                else
                {
                    // All other types flip the sign, so a positive difference of 2 becomes -2.
                    aggregatorFee = aggregatorFee * singleTransactionSign;
                    originalAmount = aggregatorFee;
                }

                if (!requestParameter.CurrentMerchant.IsSettledByAggregator)
                {
                    // A null fee becomes 0 here and as the TxnAmount string passed below.
                    txnAmount = aggregatorFee.GetValueOrDefault();
                    aggTxnTypeId = 998;
                    // Saves the fee transaction first, so its id can be sent with the AMS record
                    // and the completion.
                    aggTrxnId = this.StoreTransaction(requestParameter.Transaction, aggregatorMerchant, aggregatorFee);
                    // Reserves the fee on the aggregator with excludeBalanceLimit true. The
                    // response is discarded, so a refusal does not stop the later steps.
                    ShadowBalanceCheckLimit(new ValidateShadowBalanceReq()
                    {
                        CurrentMerchant = aggregatorMerchant,
                        TxnAmount = txnAmount.ToString(),
                        TerminalId = requestParameter.TerminalId.ToString(),
                        TxnTypeId = aggTxnTypeId,
                        CurrencyId = (int?)requestParameter.Transaction.CurrencyId
                    }, true, false);
                    //store ams
                    AMSReq amsRequest = new AMSReq()
                    {
                        OriginalTrxnId = aggTrxnId,
                        Merchant = aggregatorMerchant,
                        TransactionTypeId = aggTxnTypeId,
                        TerminalID = requestParameter.TerminalId,
                        AmountTrxn = Convert.ToInt64(aggregatorFee),
                        MDRCalcValue = 0,
                        CurrencyID = (int?)requestParameter.Transaction.CurrencyId,
                    };
                    // Convert.ToInt64 rounds the fee to a whole number, ties to even, and turns a
                    // null fee into 0.
                    amsService.ExecuteOperation(amsRequest);
                }
                else
                {
                    // for payment of rtp using IT
                    aggregatorFee = TransactionManager.CalcNetSettlement(
                              requestParameter.TxnTypeId ?? 0
                            , Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TxnAmount) ? "0" : requestParameter.TxnAmount)
                            , Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TipAmount) ? "0" : requestParameter.TipAmount)
                            , Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.FeeAmount) ? "0" : requestParameter.FeeAmount)
                            , amsService.GetAcquirerFees(Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TxnAmount) ? "0" : requestParameter.TxnAmount), requestParameter.CurrentMerchant.MerchantRefId, requestParameter.CurrentMerchant.BankId, requestParameter.TxnTypeId.GetValueOrDefault(), (int?)requestParameter.Transaction.CurrencyId)
                            , subMerchantAMSTranxNetAmount
                            , requestParameter.CurrentMerchant.BankId.GetValueOrDefault()
                        );
                }
                
                // Looks up whichever type id applies to the aggregator, 998 or the original. A
                // type missing from the cache makes IsRefund throw.
                TransactionTypes aggTransactionTypes = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == aggTxnTypeId);

                // Completes against the aggregator's id. On the settled path, TrxnId stays 0 and
                // OriginalTrxnAmount keeps the sign-adjusted fee from above, not the net
                // settlement.
                balanceMgmt.ExecuteOperation(new ShadowBalanceReq()
                {
                    MethodId = (int)MethodIdForUpdateShadowBalance.CompleteShadowBalance,
                    TrxnAction = aggTransactionTypes.IsRefund ? (int)TxnAction.Credit : (int)TxnAction.Debit,
                    TrxnId = aggTrxnId,
                    TrxnAmount = txnAmount,
                    MerchantRefId = requestParameter.CurrentMerchant.AggregatorId.Value,
                    TrxnNetAmount = aggregatorFee,
                    TerminalId = requestParameter.TerminalId,
                    TransactionType = aggTxnTypeId,
                    OriginalTrxnAmount = originalAmount,
                    CurrencyId = requestParameter.CurrencyId,
                    BankId = requestParameter.CurrentMerchant.BankId
                });
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
                throw ex;
            }
        }

        /// <summary>
        /// Stores an AMS record for the aggregator that carries the sub-merchant's transaction id,
        /// the same type id, the request's fee and tip, and an MDRCalcValue of 0.
        /// </summary>
        public void StoreAggAms(T requestParameter, int aggTxnTypeId, Merchant aggregatorMerchant)
        {
            try
            {
                var feeAmount = requestParameter.FeeAmount;
                var tipAmount = requestParameter.TipAmount;
                var aggregatorAMSService = new AggregatorAMSService();
                AMSReq amsRequest = new AMSReq()
                {
                    OriginalTrxnId = requestParameter.TrxnId,
                    Merchant = aggregatorMerchant,
                    TransactionTypeId = aggTxnTypeId,
                    TerminalID = requestParameter.TerminalId,
                    FeeAmount = feeAmount,
                    TipAmount = tipAmount,
                    AmountTrxn = Convert.ToInt64(requestParameter.TxnAmount),
                    MDRCalcValue = 0,
                    CurrencyID = (int?)requestParameter.Transaction.CurrencyId,
                };
                aggregatorAMSService.ExecuteOperation(amsRequest);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
                throw ex;
            }
        }

        /// <summary>
        /// Stores the merchant's AMS record with every value passed in separately, so the call does
        /// not depend on later changes to the request.
        /// </summary>
        public void StoreAMS(long trxnId, Merchant currentMerchant, int? txnTypeId, string terminalId, string feeAmount, string tipAmount, string txnAmount, int? currencyId, bool isSetNetAmount, decimal? txnNetAmount = null, decimal momoPayOrderTotalDeliveryAmount=0, decimal momoPayCommissionAmount=0)
        {
            try
            {
                AMSService AMSService = new AMSService();
                AMSReq amsRequest = new AMSReq()
                {
                    OriginalTrxnId = trxnId,
                    Merchant = currentMerchant,
                    TransactionTypeId = txnTypeId.GetValueOrDefault(),
                    TerminalID = terminalId,
                    FeeAmount = feeAmount,
                    TipAmount = tipAmount,
                    AmountTrxn = long.Parse(txnAmount),
                    CurrencyID = currencyId,
                    AMSTransactionNetAmount = txnNetAmount,
                    IsSetNetAmount = isSetNetAmount,
                    MomoPayOrderTotalDeliveryAmount = momoPayOrderTotalDeliveryAmount,
                    MomoPayCommissionAmount = momoPayCommissionAmount
                };
                AMSService.ExecuteOperation(amsRequest);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
                throw ex;
            }
        }

        /// <summary>
        /// Completes the merchant's reservation with an amount the caller has already summed. For
        /// refunds it adds the absolute acquirer fee here, using the currency of the request's
        /// Transaction rather than CurrencyId.
        /// </summary>
        public void SuccessBalance(ValidateShadowBalanceReq requestParameter, decimal txnAmount, TransactionTypes txnType, bool excludeBalanceLimit)
        {
            try
            {
                if (txnType.IsRefund)
                {
                    var amsService = new AMSService();
                    var acquirerFees = amsService.GetAcquirerFees(Convert.ToDecimal(string.IsNullOrEmpty(requestParameter.TxnAmount) ? "0" : requestParameter.TxnAmount), requestParameter.CurrentMerchant.MerchantRefId, requestParameter.CurrentMerchant.BankId, requestParameter.TxnTypeId.Value, (int?)requestParameter.Transaction.CurrencyId);
                    txnAmount += (acquirerFees < 0 ? acquirerFees.Value * -1 : acquirerFees.Value);
                }

                var balanceMgmt = new BalanceManagement();
                ShadowBalanceReq shadowBalanceReq = new ShadowBalanceReq()
                {
                    MethodId = (int)MethodIdForUpdateShadowBalance.CompleteShadowBalance,
                    TrxnAction = txnType.IsRefund ? (int)TxnAction.Credit : (int)TxnAction.Debit,
                    TrxnId = requestParameter.TrxnId,
                    TrxnAmount = txnAmount,
                    MerchantRefId = requestParameter.CurrentMerchant.MerchantRefId,
                    TrxnNetAmount = requestParameter.NetAmount ?? 0,
                    TerminalId = requestParameter.TerminalId,
                    TransactionType = requestParameter.TxnTypeId.GetValueOrDefault(),
                    ExcludeBalanceLimit = excludeBalanceLimit,
                    CurrencyId =(int?)requestParameter.Transaction.CurrencyId,
                    BankId = requestParameter.CurrentMerchant.BankId
                };
                // OriginalTrxnAmount is sent only for the two cash-out types. Other types leave it
                // unset.
                if (requestParameter.TxnTypeId.GetValueOrDefault() == (int)TransactionType.CashOut
                    || requestParameter.TxnTypeId.GetValueOrDefault() == (int)TransactionType.CashOutInclusiveFee)
                {
                    shadowBalanceReq.OriginalTrxnAmount = requestParameter.OriginalTxnAmount;
                }

                balanceMgmt.ExecuteOperation(shadowBalanceReq);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
                throw ex;
            }

        }

        /// <summary>
        /// Returns false for the three listed message types, which makes every public caller report
        /// success without touching balances. A null or blank MessageTypeID passes.
        /// </summary>
        private bool CheckTxnTypeForShadowBalance(ValidateShadowBalanceReq requestParameter)
        {
            if (!string.IsNullOrWhiteSpace(requestParameter.MessageTypeID))
            {
                if (requestParameter.MessageTypeID == MessageTypeConstants.MT0500
                    || requestParameter.MessageTypeID == MessageTypeConstants.MT0800
                    || requestParameter.MessageTypeID == MessageTypeConstants.MT0320)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Saves a fee transaction for the aggregator by copying the sub-merchant's transaction.
        /// The copy gets type id 998, the fee as its amount, a link back through OriginalTxnId, no
        /// AggregatorId, and the aggregator's merchant ids. Its ID is set to -1 before saving, and
        /// the id returned by SaveTransaction is returned.
        /// </summary>
        private long StoreTransaction(Common.DbPropertyLayer.Transaction originalTransaction, Common.DbPropertyLayer.Merchant aggregatorMerchant, decimal? amount)
        {
            Common.DbPropertyLayer.Transaction aggTransaction = CopyTransaction(originalTransaction);
            aggTransaction.TxnTypeId = 998;// constant
            aggTransaction.Amount = amount; //amount=aggregatorFee
            aggTransaction.OriginalTxnId = originalTransaction.ID;
            aggTransaction.AggregatorId = null;
            // MerchantRefId has to be set before the terminal lookup below reads it.
            aggTransaction.MerchantRefId = aggregatorMerchant.MerchantRefId;
            aggTransaction.MerchantId = aggregatorMerchant.MerchantId;
            aggTransaction.ID = -1;

            // Reads the copied TerminalId before it is replaced, so the lookup finds the
            // sub-merchant's terminal and its type.
            var subMerchantTerminal = TerminalDBHelper.GetTerminalByTerminalId(aggTransaction.TerminalId);
            // Picks the aggregator's first terminal whose type matches the sub-merchant's. When
            // none matches, the copy keeps the sub-merchant's terminal.
            var aggMerchantTerminal = TerminalDBHelper.GetAllTerminalsByMerchantRefId(aggTransaction.MerchantRefId.Value).Where(s => s.TerminalTypeId == subMerchantTerminal.TerminalTypeId).FirstOrDefault();
            if (aggMerchantTerminal != null)
            {
                aggTransaction.TerminalNodeId = aggMerchantTerminal.NodeId;
                aggTransaction.TerminalId = aggMerchantTerminal.TerminalId;
            }
                
            // The branch comes from the sub-merchant terminal's node even when the terminal was
            // replaced, and only the first match is used.
            var terminalMerchantDetail = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(subMerchantTerminal.NodeId).FirstOrDefault();
            if (terminalMerchantDetail != null)
            {
                aggTransaction.MerchantBranchId = terminalMerchantDetail.MerchantBranchId; //-- will choose any terminal merchant under aggregator
            }

            return TransactionDBHelper.SaveTransaction(aggTransaction);
        }

        /// <summary>
        /// Makes a shallow copy through reflection of each public instance property that can be
        /// read and written and has no index parameters. Reference-typed values end up shared
        /// between source and copy. Fields are not copied, and Activator.CreateInstance needs a
        /// public parameterless constructor.
        /// </summary>
        private static Common.DbPropertyLayer.Transaction CopyTransaction(Common.DbPropertyLayer.Transaction source)
        {
            var copy = (Common.DbPropertyLayer.Transaction)Activator.CreateInstance(typeof(Common.DbPropertyLayer.Transaction));
            foreach (PropertyInfo property in typeof(Common.DbPropertyLayer.Transaction).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(copy, property.GetValue(source, null), null);
                }
            }
            return copy;
        }
    }
}

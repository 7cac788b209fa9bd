/*
 * Records a merchant transaction in an account-management ledger and moves the merchant's running
 * balance by the matching amount. ExecuteOperation first loads the bank's setting for taking MDR
 * with refunds into instance state. It then runs ExecuteAMS, which picks an insert, update or
 * withdrawal ledger write, audits it, and applies either the record's net amount or a net-amount
 * difference to the balance. Amounts are signed by credit/debit type, and MDR and acquirer fees
 * are normalised to fixed signs before they are summed. Ledger and audit helpers log their own
 * failures, while a failure inside ExecuteAMS writes a fallback audit and is rethrown.
 * UpdateMaxBalanceLimit and the MDR and fee lookups are separate public entry points that do not
 * read that instance state.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.Framework.core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Linq;

namespace Framework.Core
{
    /// <summary>
    /// Each instance carries per-call state in BankId and EnableBankTakeMDRWithRefund, so
    /// ExecuteOperation must run before the private ledger methods that read it.
    /// </summary>
    public class AMSService<T, R> : SOLRANEXOperationBase<T, R>
        where T : AMSReq, new()
        where R : AMSRes, new()
    {
        /// <summary>
        /// Transaction type ids compared against TransactionTypeId: 7 makes tips and fees negative
        /// even on a credit, 14 zeroes MDR, 29 forces MDR positive, 998 may rewrite the source
        /// transaction amount, and 999 and 1000 are the defaults a withdrawal gets when no type is
        /// supplied.
        /// </summary>
        private const int CashBackRefundTypeId = 7;
        private const int TipPaymentTypeId = 14;
        private const int MDRCreditTransactionTypeId = 29;
        private const int RedeemPointTypeId = 998;
        private const int DragBackAccountNoTypeId = 999;
        private const int ManualWithdrawalTypeId = 1000;

        /// <summary>
        /// Set by ExecuteOperation from the request's merchant and used as the bank for the MoMoPay
        /// commission lookup.
        /// </summary>
        private long? BankId { get; set; }
        /// <summary>
        /// When false, refunds (CRDRType 0) get a positive MDR, so the MDR is returned to the
        /// merchant; when true, refunds keep a negative MDR like credits.
        /// </summary>
        private bool EnableBankTakeMDRWithRefund { get; set; }
        /// <summary>
        /// Always reports success once ExecuteAMS returns; any exception ExecuteAMS rethrows
        /// reaches the caller instead of a failure response.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            var response = new R();
            BankId = requestParameter.Merchant.BankId;
            // The comparison is case-insensitive through ToUpper, so "true" and "True" both enable
            // the flag and any other value disables it.
            EnableBankTakeMDRWithRefund = (SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TakeMDRWithRefund, BankId).ToUpper().Equals("TRUE")) ? true : false;
            ExecuteAMS(requestParameter);
            response.Success = SuccessEnum.Yes;
            return response;
        }
        private void ExecuteAMS(T requestParameter)
        {
            try
            {
                var amsTrxn = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(requestParameter.OriginalTrxnId);
                bool isTrxnSettled = amsTrxn != null && amsTrxn.IsSettled;
                // Branches are tried in order: an unsettled record with an update request is
                // rewritten, a missing record is inserted, and a settled record with a withdrawal
                // flag is re-saved. A withdrawal transaction skips all three and is handled below.
                if (!isTrxnSettled && requestParameter.IsUpdate && !requestParameter.IsWithdrawalTransaction)
                {
                    amsTrxn = StoreAMSTransactionInDB(requestParameter);
                }
                else if (amsTrxn == null && !requestParameter.IsWithdrawalTransaction)
                {
                    amsTrxn = StoreAMSTransactionInDB(requestParameter);
                }
                else if (isTrxnSettled && requestParameter.IsWithdrawal && !requestParameter.IsWithdrawalTransaction)
                {
                    amsTrxn = StoreAMSTransactionInDB(requestParameter);
                }
                // Withdrawal transactions always create a fresh settled ledger row, whatever the
                // lookup above returned.
                if (requestParameter.IsWithdrawalTransaction)
                {
                    amsTrxn = StoreAMSTransactionInDBWithdrawal(requestParameter);
                }
                // The audit is written before the balance changes, so a later balance failure
                // still leaves the ledger audit in place.
                StoreAMSTransactionAuditInDB(requestParameter, amsTrxn);

                var merchantAMSBalance = AMSBalanceDBHelper.GetMerchantAMSBalance(requestParameter.Merchant.MerchantRefId);
                // A merchant with no balance row starts from zero with id 0; the save in
                // UpdateAMSBalance returns the real id.
                if (merchantAMSBalance == null)
                {
                    merchantAMSBalance = new AMSBalance()
                    {
                        AMSBalanceId = 0,
                        MerchantRefID = requestParameter.Merchant.MerchantRefId,
                        Balance = 0,
                        LastUpdateDate = DateTime.Now,
                        MaxBalanceLimit = (decimal)default
                    };
                }
                // Captured before any change so the balance audit can show the before and after
                // values.
                long merchantOldBalance = merchantAMSBalance.Balance;
                
                // isTrxnSettled still holds the state read before the store call, so a record that
                // was unsettled at entry is compared even though the update just marked it
                // settled.
                if (requestParameter.IsUpdate && !isTrxnSettled && amsTrxn != null)
                {
                    // AMSTransactionNetAmount must have a value here; .Value on an empty nullable
                    // throws InvalidOperationException, which the catch below audits and rethrows.
                    if ((long)requestParameter.AMSTransactionNetAmount.Value != (long)amsTrxn.NetAmount)
                    {
                        // Example: a stored net of 1000 and a requested net of 950 give a diff of
                        // 50, and that 50 is passed to the balance save.
                        var netAmountDiff = amsTrxn.NetAmount - Convert.ToInt64(requestParameter.AMSTransactionNetAmount);
                        if (netAmountDiff != 0)
                        {
                            merchantAMSBalance.AMSBalanceId = UpdateAMSBalance(merchantAMSBalance, Convert.ToInt64(netAmountDiff));
                        }
                    }
                }

                // New transactions and withdrawals post their full net amount, while plain updates
                // only move the balance by the difference handled above.
                if (!requestParameter.IsUpdate || requestParameter.IsWithdrawalTransaction)
                {
                    decimal trxnNetAmount = amsTrxn.NetAmount;

                    if (requestParameter.Merchant.AggregatorId != null)
                    {
                        // Looked up without an aggregator filter, unlike the MDR taken when the
                        // ledger record was built.
                        decimal? MDRValue = GetMDRValue(requestParameter.OriginalTrxnId);
                        // Same sign rule as in StoreAMSTransactionInDB: a refund without bank
                        // MDR-taking, or an MDR credit, gets a non-negative MDR, and every other
                        // case gets a non-positive one.
                        if ((!EnableBankTakeMDRWithRefund && amsTrxn.CRDRType == 0) || requestParameter.TransactionTypeId == MDRCreditTransactionTypeId)
                        {
                            MDRValue = MDRValue > 0 ? (decimal?)MDRValue : MDRValue * -1;
                        }
                        else
                        {
                            MDRValue = MDRValue > 0 ? MDRValue * -1 : (decimal?)MDRValue;
                        }

                        // Example: amount 1000, tips 0, MDR 20 made -20, acquirer fees -5 and
                        // convenience fees 0 give a net of 975 posted to the balance.
                        trxnNetAmount = amsTrxn.Amount + amsTrxn.Tips + MDRValue.GetValueOrDefault() + amsTrxn.AcqFees + amsTrxn.ConvFees;
                    }
                    // Convert.ToInt64 rounds the decimal to the nearest whole value, ties to even,
                    // before it reaches the balance save; the returned id replaces 0 on a new
                    // balance row.
                    merchantAMSBalance.AMSBalanceId = UpdateAMSBalance(merchantAMSBalance, Convert.ToInt64(trxnNetAmount));
                }
                StoreAMSBalanceAudit(merchantAMSBalance.AMSBalanceId, amsTrxn, requestParameter, Convert.ToString(merchantOldBalance));
            }
            catch (Exception ex)
            {
                // The fallback audit is written before the exception is logged and rethrown, so
                // the failure is traceable by transaction id.
                AMSTransactionsAuditDBHelper.SaveAMSTransactionAudit(new AMSTransactionsAudit()
                {
                    CreateDateTime = DateTime.Now,
                    AuditMessage = RC5DataEncryption.EncryptData("Excption during execution for TransactionId: " + requestParameter.OriginalTrxnId.ToString()),
                    TrxnId = requestParameter.OriginalTrxnId,
                });
                LogManager.LogException(ex, 0);
                throw;
            }
        }

        /// <summary>
        /// Builds or reloads the ledger row, fills its signed amounts, fees, MDR and net, then
        /// saves it; on any exception it logs and returns null.
        /// </summary>
        private AMSTransactions StoreAMSTransactionInDB(T requestParameter)
        {
            try
            {

                AMSTransactions data = new AMSTransactions();
                TransactionTypes transactionType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == requestParameter.TransactionTypeId);
                // Updates start from the stored row, so the sign and amount fields below are only
                // computed for new rows.
                if (requestParameter.IsUpdate)
                {
                    data = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(requestParameter.OriginalTrxnId);
                }
                else
                {
                    data.MerchantRefID = requestParameter.Merchant.MerchantRefId;
                    data.TxnId = requestParameter.OriginalTrxnId;
                    data.TransactionTypeId = requestParameter.TransactionTypeId;
                    data.CreateDateTime = GetDateTimeZone(null, requestParameter.Merchant.BankId);
                    // Refund types are debits (0); every other type is a credit (1).
                    data.CRDRType = transactionType.IsRefund ? 0 : 1;

                    // An empty or whitespace tip gives 0. Example: tip "50" on a credit gives 50,
                    // and on a refund or cash-back refund it gives -50; fees on the next line
                    // follow the same rule.
                    decimal tip = !string.IsNullOrWhiteSpace(requestParameter.TipAmount) ? (data.CRDRType == 1 && transactionType.TransactionTypeId != CashBackRefundTypeId) ? Convert.ToDecimal(requestParameter.TipAmount) : Convert.ToDecimal(requestParameter.TipAmount) * -1 : 0;
                    decimal transFee = !string.IsNullOrWhiteSpace(requestParameter.FeeAmount) ? (data.CRDRType == 1 && transactionType.TransactionTypeId != CashBackRefundTypeId) ? Convert.ToDecimal(requestParameter.FeeAmount) : Convert.ToDecimal(requestParameter.FeeAmount) * -1 : 0;

                    // Unlike tips and fees, the amount's sign depends only on CRDRType, so a
                    // cash-back refund that is a credit keeps a positive amount.
                    data.Amount = (decimal)(data.CRDRType == 1 ? requestParameter.AmountTrxn : (requestParameter.AmountTrxn * -1));
                    data.Tips = tip;
                    data.ConvFees = transFee;
                    data.ConsumerAmount = data.Amount + data.Tips + data.ConvFees;
                }
                // The flag is only ever set to true here, never cleared, so an update leaves an
                // existing true value in place.
                if (requestParameter.IsWithdrawal)
                {
                    data.IsWithdrawal = requestParameter.IsWithdrawal;
                }

                data.UpdateDateTime = GetDateTimeZone(null, requestParameter.Merchant.BankId);

                // Settled rows keep their stored fees, MDR and net; only the update time and
                // withdrawal flag change before saving.
                if (!data.IsSettled)
                {
                    // The fee lookup works on the unsigned request amount, and the result is
                    // negated so it reduces the net.
                    data.AcqFees = GetAcquirerFees(requestParameter.AmountTrxn, requestParameter.Merchant.MerchantRefId, requestParameter.Merchant.BankId.GetValueOrDefault(), data.TransactionTypeId, requestParameter.CurrencyID).GetValueOrDefault() *
                        -1;

                    if (requestParameter.TransactionTypeId == TipPaymentTypeId)
                    {
                        data.MDRCalcValue = 0;
                    }
                    else
                    {
                        // An MDR value in the request takes priority; otherwise it is looked up,
                        // filtered by aggregator only when the merchant is settled by its
                        // aggregator.
                        data.MDRCalcValue = requestParameter.MDRCalcValue != null ? requestParameter.MDRCalcValue.GetValueOrDefault() : GetMDRValue(requestParameter.OriginalTrxnId, requestParameter.Merchant.IsSettledByAggregator ? requestParameter.Merchant.AggregatorId : default).GetValueOrDefault();
                    }

                    // Acquirer fees end up non-positive in both branches; only the MDR sign
                    // depends on the refund setting and the MDR credit type.
                    if ((!EnableBankTakeMDRWithRefund && data.CRDRType == 0) || requestParameter.TransactionTypeId == MDRCreditTransactionTypeId)
                    {
                        data.MDRCalcValue = data.MDRCalcValue > 0 ? data.MDRCalcValue : data.MDRCalcValue * -1;
                        data.AcqFees = data.AcqFees > 0 ? data.AcqFees * -1 : data.AcqFees;
                    }
                    else
                    {
                        data.MDRCalcValue = data.MDRCalcValue > 0 ? data.MDRCalcValue * -1 : data.MDRCalcValue;
                        data.AcqFees = data.AcqFees > 0 ? data.AcqFees * -1 : data.AcqFees;
                    }

                    // A caller-supplied net amount bypasses every calculation below, including
                    // ConsumerAmount.
                    if (requestParameter.IsSetNetAmount)
                    {
                        data.NetAmount = requestParameter.AMSTransactionNetAmount.GetValueOrDefault();
                    }
                    else
                    {
                        MomoPayAccount momoPayAccount = MomoPayAccountDbHelper.GetMomoPayAccount(requestParameter.Merchant.MomoPayAccountId.GetValueOrDefault());
                        // The second alternative repeats the first with extra conditions, so the
                        // branch is taken for any MoMoPay merchant with an account id on a
                        // non-refund type.
                        if (requestParameter.Merchant.IsMoMoPay && requestParameter.Merchant.MomoPayAccountId.HasValue && !transactionType.IsRefund
                          || requestParameter.Merchant.IsMoMoPay && requestParameter.Merchant.MomoPayAccountId.HasValue && !transactionType.IsRefund && momoPayAccount != null && !momoPayAccount.EnableMomoQRGenerator)
                        {
                             var momoPayOrderTotalAmount = data.Amount - requestParameter.MomoPayOrderTotalDeliveryAmount;
                             var merchantTotalAmount = data.Amount + requestParameter.MomoPayCommissionAmount;
                            // Example: amount 1000, delivery 100, commission 30 give order total
                            // 900 and merchant total 1030; with no bank commission merchant the
                            // net is 1030-100-900=30, and with one it is 1030-100-30-900=0. When
                            // BankId is null the net keeps its prior value.
                            if (BankId.HasValue)
                            {
                                var bankCommissionMerchantDetails = MerchantDBHelper.GetBankCommissionMerchant(BankId.GetValueOrDefault());
                                if(bankCommissionMerchantDetails == null)
                                {
                                    data.NetAmount = (merchantTotalAmount) - requestParameter.MomoPayOrderTotalDeliveryAmount - momoPayOrderTotalAmount;
                                }
                                else
                                {
                                    data.NetAmount = (merchantTotalAmount) - requestParameter.MomoPayOrderTotalDeliveryAmount - requestParameter.MomoPayCommissionAmount - momoPayOrderTotalAmount;
                                }
                            }
                            bool isProvisionForPtsRequired;
                            // TryParse yields false for a missing or unparsable setting, which
                            // turns the rounding off.
                            bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.NotAllowedForPts, requestParameter.Merchant.BankId),out isProvisionForPtsRequired);
                            if (isProvisionForPtsRequired)
                            {
                                if (!transactionType.IsRefund)
                                {
                                    // Rounding away from fractional minor units: up for non-refund
                                    // types, down for refunds.
                                    data.NetAmount = Math.Ceiling(data.NetAmount);
                                }
                                else
                                {
                                    data.NetAmount = Math.Floor(data.NetAmount);
                                }
                            }
                        }
                        else
                        {
                            // Both fees and MDR already carry their signs here, so this plain sum
                            // is the merchant's net.
                            data.NetAmount = data.Amount + data.Tips + data.MDRCalcValue + data.AcqFees + data.ConvFees;
                        }

                        // Only a row not yet saved gets its consumer amount reset, since a stored
                        // id above 0 marks a reloaded row.
                        if (data.AMSTransactionId <= 0)
                        {
                            data.ConsumerAmount = data.Amount + data.Tips + data.ConvFees;
                        }
                    }
                    // For a new refund, Amount is the negated request amount, so the source
                    // transaction is rewritten to that signed value.
                    if (requestParameter.TransactionTypeId == RedeemPointTypeId && data.Amount != requestParameter.AmountTrxn)
                    {
                        UpdateAggTransaction(requestParameter.OriginalTrxnId, data.Amount);
                    }
                    // Updated rows are marked settled, which stops a later update from
                    // recalculating them.
                    data.IsSettled = requestParameter.IsUpdate;
                }
                // The save's return value becomes the row id that later audits and the balance
                // audit report.
                data.AMSTransactionId = AMSTransactionsDBHelper.SaveAMSTransaction(data);
                return data;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
                return null;
            }
        }
        /// <summary>
        /// Builds a settled debit row for a withdrawal whose amount and net both equal the
        /// requested net amount, with no source transaction id.
        /// </summary>
        private AMSTransactions StoreAMSTransactionInDBWithdrawal(T requestParameter)
        {
            try
            {

                AMSTransactions data = new AMSTransactions
                {
                    IsSettled = true,
                    CRDRType = 0,
                    UpdateDateTime = GetDateTimeZone(null, requestParameter.Merchant.BankId),
                    CreateDateTime = requestParameter.SettlementDate.GetValueOrDefault().AddDays(1).AddSeconds(-1),
                    Amount = requestParameter.AMSTransactionNetAmount.GetValueOrDefault(),
                    NetAmount = requestParameter.AMSTransactionNetAmount.GetValueOrDefault(),
                    TxnId = 0,
                    MerchantRefID = requestParameter.Merchant.MerchantRefId,
                    IsWithdrawal = true
                };
                // A type id of 0 is resolved here and written back to the request, so the audits
                // that follow show the resolved type.
                if (requestParameter.TransactionTypeId == 0)
                {
                    requestParameter.TransactionTypeId = requestParameter.Merchant.IsSVAAccount ||
                        requestParameter.Merchant.IsSettledByAggregator ? ManualWithdrawalTypeId : DragBackAccountNoTypeId;
                }
                data.TransactionTypeId = requestParameter.TransactionTypeId;
                data.AMSTransactionId = AMSTransactionsDBHelper.SaveAMSTransaction(data);

                return data;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
                return null;
            }
        }

        /// <summary>
        /// Writes an encrypted audit of the ledger row; failures here are logged and never stop the
        /// balance update.
        /// </summary>
        private void StoreAMSTransactionAuditInDB(T requestParameter, AMSTransactions amsTrxn)
        {
            try
            {
                var amsTransactionsAudit = new AMSTransactionsAudit();
                amsTransactionsAudit.AMSTxnID = amsTrxn.AMSTransactionId;
                amsTransactionsAudit.CreateDateTime = DateTime.Now;
                // The type's DisplayName is read from the cache, so a type id missing from the
                // cache throws and lands in the fallback below.
                amsTransactionsAudit.AuditMessage = RC5DataEncryption.EncryptData(string.Format(AMSConstants.AMSTransactionAuditMessage, amsTrxn.TxnId, requestParameter.IsUpdate ? "Update" : "Insert",
                    amsTrxn.AMSTransactionId, requestParameter.TerminalID, requestParameter.Merchant.MerchantId, requestParameter.Merchant.IsSVAAccount ? "SVA" : "BACC", CacheManager.Instance.TransactionTypesList
                    .Where(x => x.TransactionTypeId == requestParameter.TransactionTypeId).FirstOrDefault().DisplayName, amsTrxn.Amount, amsTrxn.MDRCalcValue, amsTrxn.ConvFees, amsTrxn.AcqFees, amsTrxn.NetAmount, amsTrxn.MerchantRefID));
                amsTransactionsAudit.TrxnId = requestParameter.OriginalTrxnId;
                AMSTransactionsAuditDBHelper.SaveAMSTransactionAudit(amsTransactionsAudit);
            }
            catch (Exception ex)
            {
                // The fallback message holds only the transaction id, so it can still be written
                // when the full message could not be built.
                AMSTransactionsAuditDBHelper.SaveAMSTransactionAudit(new AMSTransactionsAudit()
                {
                    CreateDateTime = DateTime.Now,
                    AuditMessage = RC5DataEncryption.EncryptData("Exception while inserting AMS Transaction for TransactionId: " + requestParameter.OriginalTrxnId.ToString()),
                    TrxnId = requestParameter.OriginalTrxnId,
                });
                LogManager.LogException(ex, 0);
            }
        }

        /// <summary>
        /// The balance helper is given the amount to add alongside the row, and its returned id is
        /// what callers store back.
        /// </summary>
        private long UpdateAMSBalance(AMSBalance amsBalance, long trxnNetAmount)
        {
            amsBalance.LastUpdateDate = DateTime.Now;
            return AMSBalanceDBHelper.SaveAMSBalance(amsBalance, trxnNetAmount);
        }

        /// <summary>
        /// Writes an encrypted audit of one balance change; any failure is logged and swallowed.
        /// </summary>
        public void StoreAMSBalanceAudit(long amsBalanceId, AMSTransactions amsTrxn, T requestParameter, string merchantOldBalance)
        {
            try
            {
                // Amounts are kept in minor units and converted with the currency's decimal count
                // for the message only.
                int decimalfraction = CurrencyManagement.GetDecimalFraction(requestParameter.CurrencyID);
                // The new balance shown is computed from the row's net amount rather than read
                // back from the saved balance.
                var merchantNewBalance = (Convert.ToInt64(merchantOldBalance) + Convert.ToInt64(amsTrxn.NetAmount));
                var amsbalaceaudit = new AMSBalanceAudit();
                amsbalaceaudit.AMSBalanceId = amsBalanceId;
                amsbalaceaudit.CreateDate = DateTime.Now;
                amsbalaceaudit.AuditMessage = RC5DataEncryption.EncryptData(string.Format(AMSConstants.AMSBalanceAuditMessage, amsTrxn.TxnId, requestParameter.IsUpdate ? "Update Net Transaction" : "Insert Transaction",
                    amsTrxn.AMSTransactionId, requestParameter.TerminalID, requestParameter.Merchant.MerchantId, requestParameter.Merchant.IsSVAAccount? "SVA": "BACC",
                    CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == requestParameter.TransactionTypeId).FirstOrDefault().DisplayName, AmountConverter.ConvertFromPiaster(amsTrxn.Amount, decimalfraction), AmountConverter.ConvertFromPiaster(amsTrxn.MDRCalcValue, decimalfraction), AmountConverter.ConvertFromPiaster(amsTrxn.ConvFees, decimalfraction),
                    AmountConverter.ConvertFromPiaster(amsTrxn.AcqFees, decimalfraction), AmountConverter.ConvertFromPiaster(amsTrxn.NetAmount,decimalfraction), AmountConverter.ConvertFromPiaster(Convert.ToDecimal(merchantOldBalance), decimalfraction), AmountConverter.ConvertFromPiaster(merchantNewBalance, decimalfraction)));
                AMSBalanceAuditDBHelper.SaveAMSBalanceLog(amsbalaceaudit);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
            }
        }

        /// <summary>
        /// Returns the MDR recorded for a transaction, or 0 for a partial refund that still leaves
        /// an amount to refund on the original.
        /// </summary>
        public decimal? GetMDRValue(long txnId, int? AggregatorId = default(int?))
        {
            decimal? MDRValue = decimal.Zero;
            var transaction = TransactionDBHelper.GetTransaction(txnId);
            if (transaction?.IsRefund == true)
            {
                if (transaction.OriginalTxnId != null)
                {
                    var originalTransaction = TransactionDBHelper.GetTransaction(transaction.OriginalTxnId.Value);
                    // Example: original 1000, total refunded 400, original tips 0 leave 600 above
                    // zero, so the method returns 0; a refund equal to the original skips this and
                    // reads the stored MDR.
                    if (originalTransaction.Amount > transaction.Amount)
                    {
                        var amountRefunded = TransactionDBHelper.GetTotalAmountRefundForTransaction(transaction.OriginalTxnId.Value);
                        var amountLeftForRefund = originalTransaction.Amount - amountRefunded;
                        var originalAMSTrxn = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(transaction.OriginalTxnId.Value);
                        if (originalAMSTrxn != null)
                        {
                            amountLeftForRefund = amountLeftForRefund + originalAMSTrxn.Tips;
                        }
                        if (amountLeftForRefund > decimal.Zero)
                        {
                            return MDRValue;
                        }
                    }
                }
               
            }
            // Reached for non-refunds, full refunds and refunds with nothing left to refund; no
            // stored MDR row gives 0.
            var transactionMdrInfo = TransactionDBHelper.GetTransactionMDRInformation(txnId, AggregatorId);
            if (transactionMdrInfo != null)
            {
                MDRValue = transactionMdrInfo.MDRCalculateValue;
            }
            return MDRValue.GetValueOrDefault();
        }

        /// <summary>
        /// Resolves the bank from the merchant record when none is given, and passes bank id 0 if
        /// no merchant is found.
        /// </summary>
        public decimal? GetAcquirerFees(decimal trxnAmount, int merchantRefId, long? bankId, int transactionType, int? currencyID)
        {
            int decimalfraction = CurrencyManagement.GetDecimalFraction(currencyID);

            var txnType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == transactionType);

            if (!bankId.HasValue)
            {
                var merchant = MerchantDBHelper.GetMerchant(merchantRefId, false);
                if (merchant != null)
                {
                    bankId = merchant.BankId;
                }
            }
            return TransactionManager.GetAcquirerFees(trxnAmount, bankId.GetValueOrDefault(), transactionType, decimalfraction);

        }

        /// <summary>
        /// Changes only the limit: the balance is copied unchanged and saved with a zero delta.
        /// </summary>
        public void UpdateMaxBalanceLimit(long? merchantRefId, long? bankId, decimal? maxBalanceLimit)
        {
            // bankId must have a value, since .Value throws on an empty nullable; its default
            // currency sets the minor-unit scale.
            int decimalfraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(bankId.Value).ParamValue));
            var merchantAMSBalance = AMSBalanceDBHelper.GetMerchantAMSBalance(merchantRefId.GetValueOrDefault());
            var oldMerchantMaxLimit = 0M;
            if (merchantAMSBalance == null)
            {
                 merchantAMSBalance = new AMSBalance()
                {
                    AMSBalanceId = 0,
                    MerchantRefID = (int)merchantRefId.GetValueOrDefault(),
                    Balance = 0,
                    LastUpdateDate = DateTime.Now,
                    MaxBalanceLimit = AmountConverter.ConvertToPiaster(maxBalanceLimit.GetValueOrDefault(),decimalfraction)
                };
            }
            else
            {
                // The stored limit is already in minor units and is audited as it stands.
                oldMerchantMaxLimit = merchantAMSBalance.MaxBalanceLimit.GetValueOrDefault();
                merchantAMSBalance = new AMSBalance()
                {
                    AMSBalanceId = merchantAMSBalance.AMSBalanceId,
                    MerchantRefID = (int)merchantRefId.GetValueOrDefault(),
                    Balance = merchantAMSBalance.Balance,
                    LastUpdateDate = DateTime.Now,
                    MaxBalanceLimit = AmountConverter.ConvertToPiaster(maxBalanceLimit.GetValueOrDefault(), decimalfraction)
                };
            }
            // A failure saving the limit propagates to the caller; only the audit below is
            // guarded.
            AMSBalanceDBHelper.SaveAMSBalance(merchantAMSBalance, 0);
            try
            {
                var amsBalaceaudit = new AMSBalanceAudit();
                amsBalaceaudit.AMSBalanceId = merchantAMSBalance.AMSBalanceId;
                amsBalaceaudit.CreateDate = DateTime.Now;
                amsBalaceaudit.AuditMessage = RC5DataEncryption.EncryptData(string.Format(AMSConstants.AMSBalanceLimitAuditMessage, "Update Balance Limit",
                    merchantRefId.GetValueOrDefault().ToString(),
                    oldMerchantMaxLimit.ToString(),
                    merchantAMSBalance.MaxBalanceLimit));
                AMSBalanceAuditDBHelper.SaveAMSBalanceLog(amsBalaceaudit);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0);
            }
        }
        /// <summary>
        /// Loads the source transaction, overwrites its amount and saves it back.
        /// </summary>
        private void UpdateAggTransaction(long txnId, decimal? amount)
        {
            Common.DbPropertyLayer.Transaction updateTransaction = (Common.DbPropertyLayer.Transaction)TransactionDBHelper.GetTransaction(txnId);
            updateTransaction.Amount = amount;
            TransactionDBHelper.SaveTransaction(updateTransaction);
        }
    }
}

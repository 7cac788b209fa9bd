/*
 * Posts an aggregator transaction into the AMS ledger. It stores or refreshes an AggAMSTransaction
 * record, writes an encrypted audit entry and adjusts the merchant's AMSBalance. ExecuteOperation
 * reads the per-bank TakeMDRWithRefund setting into instance state before calling
 * ExecuteAggregatorAMS, because the MDR sign rules there depend on it. ExecuteAggregatorAMS
 * chooses a store routine from the request's IsUpdate, IsWithdrawal and IsWithdrawalTransaction
 * flags and from whether the existing record is settled. Net amounts are Amount + Tips + MDR +
 * acquirer fees + convenience fees, with MDR and fees kept negative except MDR on refunds when the
 * setting is off. UpdateMaxBalanceLimit is a separate entry point that changes only the balance
 * limit.
 */
#region

using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.Framework.core;
using Framework.Interfaces;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Linq;

#endregion

namespace Framework.Core
{
    /// <summary>
    /// Binds the generic aggregator service to AMSReq and AMSRes and adds no members of its own.
    /// </summary>
    public class AggregatorAMSService : AggregatorAMSService<AMSReq, AMSRes>
    {
        #region Constructor
        #endregion
    }

    /// <summary>
    ///     This is base class to call AggregatorAMSService Operation requests.
    /// </summary>
    public class AggregatorAMSService<T, R> : SOLRANEXOperationBase<T, R> where T : AMSReq, new()
                                                                              where R : AMSRes, new()
    {
        #region Private Properties
        /// <summary>
        /// Set at the start of each ExecuteOperation call and used only for the per-bank
        /// configuration lookup.
        /// </summary>
        private long? BankId { get; set; }

        /// <summary>
        /// When false, refunds get MDR as a positive value. When true, MDR is deducted on refunds
        /// just as on sales.
        /// </summary>
        private bool EnableBankTakeMDRWithRefund { get; set; }
        #endregion

        #region Operation Method
        /// <summary>
        ///     Executes the Async operation.
        /// </summary>
        /// <param name="requestParameter">The request parameter.</param>
        /// <returns></returns>
        public override R ExecuteOperation(T requestParameter)
        {
            var response = new R();
            BankId = requestParameter.Merchant.BankId;
            // The value is upper-cased before the comparison, so "true" or "True" also enable the
            // setting.
            EnableBankTakeMDRWithRefund = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TakeMDRWithRefund, BankId).ToUpper().Equals("TRUE");
            this.ExecuteAggregatorAMS(requestParameter);
            // Reached only when ExecuteAggregatorAMS returns normally; its exceptions are logged
            // and rethrown, so no response is returned on failure.
            response.Success = Definitions.SuccessEnum.Success;
            return response;
        }

        /// <summary>
        ///     Executes the AMS.
        /// </summary>
        /// <param name="requestParameter">The request parameter.</param>
        private void ExecuteAggregatorAMS(T requestParameter)
        {
            // store AMS Transaction
            try
            {
                // Loads any AMS record already stored for the original transaction; its settled
                // state decides which branch below rewrites it.
                var amsTrxn = AggAMSTransactionsDBHelper.GetAggAMSTransactionByTxnId(requestParameter.OriginalTrxnId);
                var isAMSTrxnSettled = amsTrxn != null && amsTrxn.IsSettled;

                // The three branches are exclusive: an unsettled update rewrites the record, a
                // missing record gets a new one, and a settled one is rewritten only for a
                // withdrawal. Any other non-withdrawal-transaction case keeps the loaded record
                // unchanged.
                if (!isAMSTrxnSettled && requestParameter.IsUpdate && !requestParameter.IsWithdrawalTransaction)
                {
                    // override in case of update to overwrite AMS with original transaction
                    amsTrxn = StoreAMSTransactionInDB(requestParameter);
                }
                else if (amsTrxn == null && !requestParameter.IsWithdrawalTransaction)
                {
                    amsTrxn = StoreAMSTransactionInDB(requestParameter);
                }
                else if (isAMSTrxnSettled && requestParameter.IsWithdrawal && !requestParameter.IsWithdrawalTransaction)
                {
                    //store pended AMS in Marchant/Withdrawal account in case of WithDrawal creation
                    amsTrxn = StoreAMSTransactionInDB(requestParameter);
                }
                // Runs independently of the branches above and replaces amsTrxn with a new settled
                // withdrawal record, which the audit and balance steps then use. A null amsTrxn
                // from a failed store makes the audit write its error entry.
                if (requestParameter.IsWithdrawalTransaction)
                {
                    //store AMS in Withdrawal account for external withdrawal posting
                    amsTrxn = StoreAMSTransactionInDBWithdrawal(requestParameter);
                }
                // store AMS Transactions Audit in DB
                this.StoreAMSTransactionAuditInDB(requestParameter, amsTrxn);

                int merchantRef = requestParameter.Merchant.MerchantRefId;
                // The balance belongs to the original merchant when OriginalMerchantRefId is
                // given, otherwise to the request's merchant.
                if (requestParameter.OriginalMerchantRefId.HasValue)
                {
                    merchantRef = requestParameter.OriginalMerchantRefId.Value;
                }
                // Get the merchantRefId balance from database
                var merchantAMSBalance = AMSBalanceDBHelper.GetMerchantAMSBalance(merchantRef);

                // If the merchant AMSBalance record is not found, then create a new record for the merchant.
                if (merchantAMSBalance == null)
                {
                    // Built in memory only, with balance and limit 0. It reaches the database only
                    // through a later UpdateAMSBalance call; if neither balance branch below runs,
                    // it is discarded.
                    merchantAMSBalance = new AMSBalance
                    {
                        AMSBalanceId = 0,
                        MerchantRefID = merchantRef,
                        Balance = 0,
                        LastUpdateDate = DateTime.Now,
                        MaxBalanceLimit = 000000000000.00M
                    };
                }

                // For an update of an unsettled record, amsTrxn holds the NetAmount just
                // recomputed by StoreAMSTransactionInDB, and only its difference from the
                // request's AMSTransactionNetAmount is applied. This requires
                // AMSTransactionNetAmount to have a value.
                if (requestParameter.IsUpdate && !isAMSTrxnSettled && (amsTrxn != null))
                {
                    // Both sides are truncated to whole units, so 1000.6 and 1000.4 both become
                    // 1000 and nothing is applied.
                    if (((long)requestParameter.AMSTransactionNetAmount.Value) != ((long)amsTrxn.NetAmount))
                    {
                        // Convert.ToInt64 rounds to the nearest value with ties to even, unlike
                        // the truncating casts above. For example, a stored 1050 and a requested
                        // 1000 give a delta of 50.
                        decimal diffAmount = amsTrxn.NetAmount - Convert.ToInt64(requestParameter.AMSTransactionNetAmount);

                        if (diffAmount != 0)
                        {
                            merchantAMSBalance.AMSBalanceId = this.UpdateAMSBalance(merchantAMSBalance, Convert.ToInt64(diffAmount));
                        }
                    }
                }

                // Non-update postings and withdrawal transactions add the full net amount of the
                // original transaction. That amount is rebuilt from the AMSTransactionsDBHelper
                // record rather than taken from amsTrxn.
                if (!requestParameter.IsUpdate || requestParameter.IsWithdrawalTransaction)  //Normal or extarnal sale/refund or update AMS
                {
                    decimal trxnNetAmount = amsTrxn.NetAmount;

                    //get original transaction and check for real CRDR type
                    var originalTransaction = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(requestParameter.OriginalTrxnId);

                    //get MDR value based on original transaction CRDR Type because MDR is allways greater than zero, 
                    //and if the original transaction is refund then get the trxn fees and tips and mdr and subtract them, because this transaction is already credited by the merchant
                    decimal mdrValue = this.GetMDRValue(requestParameter.OriginalTrxnId, requestParameter.IsUpdate, merchantRef).GetValueOrDefault();
                    // CRDRType 0 is the refund marker used in StoreAMSTransactionInDB. With the
                    // setting off, a refund gets MDR back as a positive value; otherwise MDR is
                    // deducted, so MDR 15 becomes +15 or -15.
                    if (!EnableBankTakeMDRWithRefund && (originalTransaction.CRDRType == 0))
                    {
                        mdrValue = mdrValue > 0 ? mdrValue : (mdrValue * (-1));
                    }
                    else
                    {
                        mdrValue = mdrValue > 0 ? (mdrValue * (-1)) : mdrValue;
                    }
                    // Example: Amount 1000, Tips 0, MDR -15, AcqFees -5 and ConvFees 0 give 980,
                    // which is rounded to a whole number and applied to the balance as a delta.
                    trxnNetAmount = originalTransaction.Amount + originalTransaction.Tips + mdrValue + originalTransaction.AcqFees + originalTransaction.ConvFees;

                    // Update the merchantAMSBalance
                    merchantAMSBalance.AMSBalanceId = this.UpdateAMSBalance(merchantAMSBalance, Convert.ToInt64(trxnNetAmount));
                }

            }
            catch (Exception e)
            {
                // Logged and rethrown so that ExecuteOperation does not report success; earlier
                // database writes in this method are not undone here.
                LogManager.LogException(e, 0);
                throw;
            }
        }

        /// <summary>
        /// Creates or refreshes the aggregator AMS record for the original transaction and saves
        /// it. It returns null instead of throwing on any failure, including a missing record on an
        /// update.
        /// </summary>
        private AggAMSTransaction StoreAMSTransactionInDB(T requestParameter)
        {
            try
            {
                AggAMSTransaction amsTrxn = new AggAMSTransaction();

                // An update starts from the stored record, so its amount, type and CRDR sign are
                // kept; MDR, fees and settlement state are recomputed only while it is unsettled.
                if (requestParameter.IsUpdate)
                {
                    amsTrxn = AggAMSTransactionsDBHelper.GetAggAMSTransactionByTxnId(requestParameter.OriginalTrxnId);
                }
                else
                {
                    // The transaction type must be in the cached list; otherwise trxnType is null
                    // and the method returns null through the catch.
                    var trxnType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId
                                                                                                  == requestParameter.TransactionTypeId);
                    amsTrxn.MerchantRefID = requestParameter.Merchant.MerchantRefId;
                    amsTrxn.TxnId = requestParameter.OriginalTrxnId;
                    amsTrxn.TransactionTypeId = requestParameter.TransactionTypeId;
                    amsTrxn.CreateDateTime = GetDateTimeZone(null, requestParameter.Merchant.BankId);
                    // Refunds get CRDRType 0 and a negated amount, so a 500 refund is stored as
                    // Amount -500; other types get CRDRType 1 and a positive amount.
                    amsTrxn.CRDRType = (trxnType.IsRefund) ? 0 : 1;
                    amsTrxn.Amount = amsTrxn.CRDRType == 1 ? requestParameter.AmountTrxn : (requestParameter.AmountTrxn * -1);
                    // A blank tip or fee string counts as 0, while a non-numeric one throws and
                    // makes the method return null.
                    amsTrxn.Tips = !string.IsNullOrWhiteSpace(requestParameter.TipAmount) ? Convert.ToDecimal(requestParameter.TipAmount) : 0;
                    amsTrxn.ConvFees = !string.IsNullOrWhiteSpace(requestParameter.FeeAmount) ? Convert.ToDecimal(requestParameter.FeeAmount) : 0;
                    amsTrxn.ConsumerAmount = amsTrxn.Amount + amsTrxn.Tips + amsTrxn.ConvFees;
                }

                // Only ever sets the flag; an existing record's IsWithdrawal is not cleared here.
                if (requestParameter.IsWithdrawal)
                {
                    amsTrxn.IsWithdrawal = requestParameter.IsWithdrawal;
                }
                amsTrxn.UpdateDateTime = GetDateTimeZone(null, requestParameter.Merchant.BankId);
                // A settled record is saved with only its timestamp and withdrawal flag changed;
                // its amounts stay frozen.
                if (amsTrxn.IsSettled == false)
                {
                    // For type 998 a supplied MDR is used as given but forced negative, and
                    // acquirer fees are neither fetched nor re-signed.
                    if (requestParameter.MDRCalcValue != null && requestParameter.TransactionTypeId == 998)
                    {
                        amsTrxn.MDRCalcValue = requestParameter.MDRCalcValue.GetValueOrDefault() > 0 ? requestParameter.MDRCalcValue.GetValueOrDefault() * -1 : requestParameter.MDRCalcValue.GetValueOrDefault();
                    }
                    else
                    {
                        // On updates GetMDRValue also saves the MDR details for the transaction.
                        amsTrxn.MDRCalcValue = this.GetMDRValue(requestParameter.OriginalTrxnId, requestParameter.IsUpdate).GetValueOrDefault();  // Transaction MDR
                        // The fee is negated here, and the checks below then force it to be zero
                        // or negative whatever its original sign.
                        amsTrxn.AcqFees = this.GetAcquirerFees(requestParameter.AmountTrxn, requestParameter.Merchant.MerchantRefId, requestParameter.Merchant.BankId.GetValueOrDefault(), amsTrxn.TransactionTypeId, requestParameter.CurrencyID).GetValueOrDefault() * -1;
                        //when enabeled make MDR pending in refund amount must toyality the value so take mdrvalue and not minus it
                        if (!EnableBankTakeMDRWithRefund && (amsTrxn.CRDRType == 0))
                        {
                            // With the setting off, a refund's MDR is made non-negative so it
                            // offsets part of the negative refund amount, while fees stay
                            // deducted.
                            amsTrxn.MDRCalcValue = amsTrxn.MDRCalcValue > 0 ? amsTrxn.MDRCalcValue : (amsTrxn.MDRCalcValue * (-1));
                            amsTrxn.AcqFees = amsTrxn.AcqFees > 0 ? amsTrxn.AcqFees * (-1) : amsTrxn.AcqFees;  // Just to verify that its minus
                        }
                        else
                        {
                            // Sales, and refunds when the setting is on, get MDR as a non-positive
                            // value.
                            amsTrxn.MDRCalcValue = amsTrxn.MDRCalcValue > 0 ? (amsTrxn.MDRCalcValue * (-1)) : amsTrxn.MDRCalcValue;   // Just to verify that its minus
                            amsTrxn.AcqFees = amsTrxn.AcqFees > 0 ? amsTrxn.AcqFees * (-1) : amsTrxn.AcqFees;  // Just to verify that its minus
                        }
                        // Only a record not yet saved gets ConsumerAmount recomputed; a stored
                        // record keeps its value.
                        if (amsTrxn.AMSTransactionId <= 0)
                        {
                            amsTrxn.ConsumerAmount = amsTrxn.Amount + amsTrxn.Tips + amsTrxn.ConvFees;
                        }
                    }

                    // Example sale: Amount 1000, Tips 0, MDR -15, AcqFees -5 and ConvFees 0 give
                    // 980. A 500 refund with MDR +7 and AcqFees -2, with the setting off, gives
                    // -495.
                    amsTrxn.NetAmount = amsTrxn.Amount + amsTrxn.Tips + amsTrxn.MDRCalcValue + amsTrxn.AcqFees + amsTrxn.ConvFees;
                    // An update marks the record settled, so later calls take the settled paths in
                    // ExecuteAggregatorAMS and leave its amounts alone.
                    amsTrxn.IsSettled = requestParameter.IsUpdate;
                }
                // The saved id is written back so the audit entry can reference it.
                amsTrxn.AMSTransactionId = AggAMSTransactionsDBHelper.SaveAggAMSTransaction(amsTrxn);
                return amsTrxn;
            }
            catch (Exception e)
            {
                LogManager.LogException(e, 0);
                // Null tells ExecuteAggregatorAMS that nothing was stored, and the audit then
                // writes its error entry.
                return null;
            }
        }

        /// <summary>
        /// Builds and saves a settled withdrawal record for an external withdrawal posting. It uses
        /// TxnId 0, so it is tied to no transaction, and CRDRType 0. It returns null on failure.
        /// </summary>
        private AggAMSTransaction StoreAMSTransactionInDBWithdrawal(T requestParameter)
        {
            try
            {
                // CreateDateTime is the settlement date plus one day minus one second, so a
                // midnight settlement date gives 23:59:59 of that day. Amount and NetAmount both
                // take the request's net amount with no MDR or fees. The type is 1000 for SVA
                // accounts, otherwise 999.
                AggAMSTransaction inputRequest = new AggAMSTransaction
                {
                    IsSettled = true,
                    UpdateDateTime = GetDateTimeZone(null, requestParameter.Merchant.BankId),
                    CreateDateTime = requestParameter.SettlementDate.GetValueOrDefault().AddDays(1).AddSeconds(-1),
                    Amount = requestParameter.AMSTransactionNetAmount.GetValueOrDefault(),
                    NetAmount = requestParameter.AMSTransactionNetAmount.GetValueOrDefault(),
                    TxnId = 0,
                    MerchantRefID = (int)requestParameter.Merchant.MerchantRefId,
                    IsWithdrawal = true,
                    CRDRType = 0,
                    TransactionTypeId = requestParameter.Merchant.IsSVAAccount ? 1000 : 999,
                };

                inputRequest.AMSTransactionId = AggAMSTransactionsDBHelper.SaveAggAMSTransaction(inputRequest);
                return inputRequest;
            }
            catch (Exception e)
            {
                LogManager.LogException(e, 0);
                return null;
            }
        }
        /// <summary>
        /// Update the AMS Balance table for particular merchantId
        /// </summary>
        /// <param name="amsBalance"></param>
        /// <param name="trxnNetAmount"></param>
        /// <returns></returns>
        private long UpdateAMSBalance(AMSBalance amsBalance, long trxnNetAmount)
        {
            // Only the timestamp is changed on the object. The delta goes to SaveAMSBalance
            // separately, and callers store the returned value as AMSBalanceId.
            amsBalance.LastUpdateDate = DateTime.Now;
            return AMSBalanceDBHelper.SaveAMSBalance(amsBalance, trxnNetAmount);
        }

        /// <summary>
        /// Gets the mdr value.
        /// </summary>
        /// <param name="txnId">The TXN identifier.</param>
        /// <param name="isUpdate"></param>
        /// <returns></returns>
        public decimal? GetMDRValue(long txnId, bool isUpdate, int? AggregatorId = null)
        {
            // Stays 0 when no MDR information exists for the transaction.
            decimal? mdrValue = 0.00M;
            // ExecuteAggregatorAMS passes the merchant reference as AggregatorId, while
            // StoreAMSTransactionInDB leaves it null.
            var mdrInfo = TransactionDBHelper.GetTransactionMDRInformation(txnId, AggregatorId);

            if (mdrInfo != null)
            {
                mdrValue = mdrInfo.MDRCalculateValue;
            }
            // Only update calls save the MDR details, so plain lookups write nothing here.
            if (isUpdate && mdrInfo != null)
            {
                this.SaveTransactionMDR(mdrInfo, txnId);
            }
            // A found record with a null MDRCalculateValue also yields 0; the sign is left to the
            // callers.
            return mdrValue ?? 0;
        }


        /// <summary>
        /// Saves the MDR transaction details
        /// </summary>
        /// <param name="_MDRInfo">MDR information passed from fimi transaction response</param>
        /// <param name="transactionId">Transaction Id for which MDR to be saved</param>
        private void SaveTransactionMDR(Common.DbPropertyLayer.TransactionMDRInformation _MDRInfo, long transactionId)
        {
            // Copies the looked-up MDR details into an AggTransactionMDR row keyed by the given
            // transaction id.
            var _TransactionMDR = new Common.DbPropertyLayer.AggTransactionMDR();

            _TransactionMDR.TransactionId = transactionId;
            _TransactionMDR.MDRValue = _MDRInfo.MDRValue;
            _TransactionMDR.MDRCalculationMethod = _MDRInfo.MDRCalculationMethod;
            _TransactionMDR.CalculatedValue = _MDRInfo.MDRCalculateValue;

            // Template-based MDR also keeps its BIN, date and amount ranges and its scheme;
            // otherwise only the limits and the flat value are copied.
            if (_MDRInfo.MerchantMDRExpTemplateId.HasValue)
            {
                _TransactionMDR.BinFrom = _MDRInfo.BinFrom;
                _TransactionMDR.BinTo = _MDRInfo.BinTo;
                _TransactionMDR.DateFrom = _MDRInfo.DateFrom;
                _TransactionMDR.DateTo = _MDRInfo.DateTo;
                _TransactionMDR.AmountFrom = _MDRInfo.AmountFrom;
                _TransactionMDR.AmountTo = _MDRInfo.AmountTo;
                _TransactionMDR.MaxMDRLimits = _MDRInfo.MaxMDRLimits;
                _TransactionMDR.MinMDRLimits = _MDRInfo.MinMDRLimits;
                _TransactionMDR.MDRFlat = _MDRInfo.MDRFlat;
                _TransactionMDR.TahweelScheme = _MDRInfo.TahweelScheme;
            }
            else
            {
                _TransactionMDR.MaxMDRLimits = _MDRInfo.MaxMDRLimits;
                _TransactionMDR.MinMDRLimits = _MDRInfo.MinMDRLimits;
                _TransactionMDR.MDRFlat = _MDRInfo.MDRFlat;
            }

            // Acquirer fees are copied in both cases.
            _TransactionMDR.AcqFees = _MDRInfo.AcqFees;
            AggTransactionMDRHelper.SaveTransactionMDR(_TransactionMDR);
        }


        /// <summary>
        /// Gets the Acquire Fees.
        /// </summary>
        /// <param name="trxnAmount">The transaction amount.</param>
        /// <returns></returns>
        public decimal? GetAcquirerFees(decimal trxnAmount, int merchantRefId, long? bankId, int transactionType, int? currencyID)
        {
            // The currency's decimal fraction is passed on to TransactionManager.GetAcquirerFees
            // together with the amount, bank and type.
            int decimalFraction = CurrencyManagement.GetDecimalFraction(currencyID);

            // Falls back to the merchant's bank when none is given. StoreAMSTransactionInDB passes
            // BankId.GetValueOrDefault(), so a missing bank arrives as 0 and this fallback is
            // skipped.
            if (bankId == null)
            {
                var merchant = MerchantDBHelper.GetMerchant(merchantRefId);
                if (merchant != null)
                {
                    bankId = merchant.BankId;
                }
            }

            // A bank that is still unknown is passed as 0.
            return TransactionManager.GetAcquirerFees(trxnAmount, bankId.GetValueOrDefault(), transactionType, decimalFraction);
        }
        #endregion

        #region AMS Transaction Audit Methods

        /// <summary>
        /// save the AMS Transaction Audit in the db
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="amsTrxn"></param>
        private void StoreAMSTransactionAuditInDB(T requestParameter, AggAMSTransaction amsTrxn)
        {
            try
            {
                // The message is built from the AMS audit template and encrypted before saving. It
                // labels the action Update or Insert and the account SVA or BACC, and it needs the
                // transaction type to be in the cache.
                AMSTransactionsAudit amsTrxnAudit = new AMSTransactionsAudit
                {
                    AMSTxnID = amsTrxn.AMSTransactionId,
                    CreateDateTime = DateTime.Now,
                    AuditMessage = RC5DataEncryption.EncryptData(string.Format(AMSConstants.AMSTransactionAuditMessage,
                                                    amsTrxn.TxnId, requestParameter.IsUpdate ? "Update" : "Insert",
                                                    amsTrxn.AMSTransactionId, requestParameter.TerminalID,
                                                    requestParameter.Merchant.MerchantId, requestParameter.Merchant.IsSVAAccount ? "SVA" : "BACC",
                                                    CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == requestParameter.TransactionTypeId)
                                                    .FirstOrDefault().DisplayName, amsTrxn.Amount, amsTrxn.MDRCalcValue, amsTrxn.ConvFees, amsTrxn.AcqFees,
                                                    amsTrxn.NetAmount, amsTrxn.MerchantRefID)),
                    TrxnId = requestParameter.OriginalTrxnId
                };

                AMSTransactionsAuditDBHelper.SaveAMSTransactionAudit(amsTrxnAudit); // Save the AMS Transaction Audit in DB
            }
            catch (Exception e)
            {
                // Any failure, including a null amsTrxn, writes a fallback entry with no AMS id
                // and is swallowed after logging. The balance update therefore continues unless
                // this fallback save also throws.
                AMSTransactionsAuditDBHelper.SaveAMSTransactionAudit(new AMSTransactionsAudit
                {
                    CreateDateTime = DateTime.Now,
                    AuditMessage = RC5DataEncryption.EncryptData("Exception while inserting AMS Transaction for TransactionId: "
                                                            + requestParameter.OriginalTrxnId.ToString()),
                    TrxnId = requestParameter.OriginalTrxnId
                });
                LogManager.LogException(e, 0);
            }
        }

        #endregion

        /// <summary>
        /// Updates the Max Balance Limit in the AMSBalance table
        /// </summary>
        /// <param name="merchantRefId"></param>
        /// <param name="maxBalanceLimit"></param>
        public void UpdateMaxBalanceLimit(long? merchantRefId, decimal? maxBalanceLimit)
        {
            //Currency implementation
            int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(MerchantDBHelper.GetMerchant(merchantRefId.GetValueOrDefault()).BankId.Value).ParamValue));
            // The merchant must exist and have a BankId, since the decimal fraction above comes
            // from that bank's default currency.
            var amsBalance = AMSBalanceDBHelper.GetMerchantAMSBalance(merchantRefId.GetValueOrDefault());
            if (amsBalance == null)
            {
                // A new balance starts at 0, and an existing one keeps its id and balance. In both
                // cases only the timestamp and the limit change, the limit being converted with
                // ConvertToPiaster at the currency's decimal fraction.
                amsBalance = new AMSBalance
                {
                    AMSBalanceId = 0,
                    MerchantRefID = (int)merchantRefId.GetValueOrDefault(),
                    Balance = 0,
                    LastUpdateDate = DateTime.Now,
                    MaxBalanceLimit = SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(maxBalanceLimit.GetValueOrDefault(), decimalFraction)
                };

            }
            else
            {
                amsBalance = new AMSBalance
                {
                    AMSBalanceId = amsBalance.AMSBalanceId,
                    MerchantRefID = (int)merchantRefId.GetValueOrDefault(),
                    Balance = amsBalance.Balance,
                    LastUpdateDate = DateTime.Now,
                    MaxBalanceLimit = SOLRANEX.Utilities.AmountConverter.ConvertToPiaster(maxBalanceLimit.GetValueOrDefault(), decimalFraction)
                };

            }
            // Saved with a delta of 0 so that only the limit and timestamp are written.
            AMSBalanceDBHelper.SaveAMSBalance(amsBalance, 0);
        }
    }
}

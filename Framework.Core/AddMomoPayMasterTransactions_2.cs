/*
 * Records settlement postings for a MoMo Pay master transaction split across sub-merchants. Each
 * sub-merchant entry is converted to minor currency units and may produce separate delivery,
 * commission and logistic-fee transactions for the bank's designated special accounts. When the
 * master account is flagged as master, it also gets a purchase transaction of its own. Every
 * posting runs through the shadow-balance check and success steps, and merchant or aggregator
 * notification URLs are called inside a database transaction scope. The host, decimal fraction and
 * special-account list are resolved once per request and shared by the helper methods, and a
 * communication log is written whether the request succeeds or fails.
 */
using Common.DbPropertyLayer;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Framework.Core
{
    /// <summary>
    /// Generic operation whose request and response types must derive from the MoMo Pay
    /// master-transaction service messages; the body always casts back to the base request type to
    /// read fields.
    /// </summary>
    public class AddMomoPayMasterTransactions<T, R> : SOLRANEXOperationBase<T, R>
        where T : AddMomoPayMasterTransactionsServiceReq, new()
        where R : AddMomoPayMasterTransactionsServiceRes, new()
    {
        /// <summary>
        /// Receives the saved communication log id through the out parameter of
        /// SaveCommunicationLogsAndExceptionLogs on both the success and failure paths.
        /// </summary>
        long currCommunicationLog;
        /// <summary>
        /// Set at the start of ExecuteOperation and later read by StoreTransaction for HostRefId,
        /// so it must be resolved before any transaction is stored.
        /// </summary>
        public HostsCommunicator host { get;set; }
        /// <summary>
        /// Currency decimal fraction for the request currency, used by every amount conversion in
        /// the sub-merchant loop.
        /// </summary>
        int decimalFraction { get;set; }
        /// <summary>
        /// Loaded once per request for the request's bank; the three Save helpers each take the
        /// first account carrying their own flag from this list.
        /// </summary>
        List<MomoPayAccount> masterDeliveryCommissionLogisticMomoPayAccounts { get; set; }

        /// <summary>
        /// Validates the request, resolves the host, then for each sub-merchant saves the fee
        /// postings, the main posting and a settlement row, returning an empty response object.
        /// </summary>
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();

            try
            {


                // Captured before validation so the request is still logged if validation throws.
                InternalRequest = Newtonsoft.Json.JsonConvert.SerializeObject(requestParameter);

                // A null request, null sub-merchant data or an empty list all collapse to false
                // here and raise InvalidRequest.
                if (!(((AddMomoPayMasterTransactionsServiceReq)requestParameter)?.MomoPaySubMerchantsData?.SubMerchantsData?.Any()).GetValueOrDefault())
                {
                    throw new Common.Exceptions.SOLRANEXSystemException(Common.Constants.MwServerConstants.InvalidRequest);
                }

                // An explicit HostRefId takes priority; otherwise the first host with the MOMO
                // direct message format for the request's bank is used.
                if (((AddMomoPayMasterTransactionsServiceReq)requestParameter).HostRefId !=null)
                {
                    host = MWServer.Instance?.HostsFactory?.HostsList?.Where(s => s.HostRefId== ((AddMomoPayMasterTransactionsServiceReq)requestParameter).HostRefId.Value).FirstOrDefault();
                }
                else
                {
                    // FirstOrDefault means that when several direct MOMO hosts share a bank, the
                    // first in list order wins; none found leaves host null.
                    host = MWServer.Instance?.HostsFactory?.HostsList?.
                                    Where(s => s.MessageFormat == Common.Constants.MessageFormat.MOMODirect).
                                    Where(s => s.BankId == ((AddMomoPayMasterTransactionsServiceReq)requestParameter).BankId).FirstOrDefault();


                }
                // Convert.ToInt32 turns a null value into 0, so a missing host yields zero message
                // type and format ids instead of throwing.
                this.MessageTypeId = Convert.ToInt32(host?.MessageType);
                this.MessageFormatId = Convert.ToInt32(host?.MessageFormat);

                // Looked up before the host check, so an unknown currency fails even when no host
                // matches.
                decimalFraction =CurrencyManagement.GetDecimalFraction(((AddMomoPayMasterTransactionsServiceReq)requestParameter).CurrencyCodeId);
                // Also loaded before the host check; the list feeds SaveDeliveryAmount,
                // SaveCommissionAmount and SaveLogisticFees.
                masterDeliveryCommissionLogisticMomoPayAccounts = MomoPayAccountDbHelper.solranex_GetIsMasterOrIsDeliveryOrIsLogisticFeesMerchantsInBank(((AddMomoPayMasterTransactionsServiceReq)requestParameter).BankId);



                // With no host, no postings are made, yet the request is still logged and an empty
                // response returned as a success.
                if (host!=null)
                {
                    // The same MasterMerchantMomoPayAccountId is used here as an account id, and
                    // in FillCommunicationLogObj to find the merchant.
                    var masterMomoPayAccount = MomoPayAccountDbHelper.GetMomoPayAccount(((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterMerchantMomoPayAccountId);
                    foreach (var item in ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MomoPaySubMerchantsData?.SubMerchantsData)

                    {
                        // The three fee amounts are converted with the same decimal fraction as
                        // the main amount, so all postings for an item share one unit scale.
                        long logisticFeesAmountTxn = (long)AmountConverter.ConvertToPiaster(item.LogisticFees, decimalFraction);
                        long commissionAmountTxn = (long)AmountConverter.ConvertToPiaster(item.CommissionAmount, decimalFraction);
                        long deliveryAmountTxn = (long)AmountConverter.ConvertToPiaster(item.DeliveryAmount, decimalFraction);



                        // The fee postings are made before the main posting, in the order
                        // delivery, commission, logistic fees; each returns the id of its
                        // settlement row, or null when its special account, merchant or default
                        // terminal is missing.
                        var deliveryOriginalId = SaveDeliveryAmount(requestParameter, item,deliveryAmountTxn);
                        var commissionOriginalId = SaveCommissionAmount(requestParameter, item,commissionAmountTxn);
                        var logisticFeesOriginalId = SaveLogisticFees(requestParameter, item,logisticFeesAmountTxn);

                        // The ids arrive as strings; long.Parse throws on empty or non-numeric
                        // text, which reaches the catch block after earlier items and this item's
                        // fee rows are already saved, since the loop has no enclosing transaction
                        // scope.
                        Merchant merchant = MerchantDBHelper.GetMerchantByMerchantId((decimal)long.Parse(item.MerchantId),false);
                        Terminal terminal = TerminalDBHelper.GetTerminalByTerminalId((decimal)long.Parse(item.TerminalId));
                        // The item amount is converted separately from the fees, so the fees are
                        // not subtracted from it except in the net amount passed below.
                        long amountTxn = (long)AmountConverter.ConvertToPiaster(item.Amount, decimalFraction);
                        long transactionId = 0;

                        // Only a master account gets a fresh purchase transaction per
                        // sub-merchant; otherwise every item is tied to the existing master
                        // transaction id.
                        if (masterMomoPayAccount.IsMaster)
                        {
                            Transaction trx = StoreTransaction(merchant, terminal, amountTxn, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).CurrencyCodeId, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MerchantReference, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionRRN, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionExternalReceiptNo);
                            // The net amount excludes commission, e.g. an amount of 10000 with
                            // commission 500 posts a net of 9500 to the shadow balance.
                            StoreAMSTransaction(merchant, terminal, trx, amountTxn, amountTxn- commissionAmountTxn);
                            transactionId = trx.ID;
                        }
                        else
                        {
                            // No transaction or balance update is made on this path; the
                            // settlement row simply points at the request's master transaction.
                            transactionId = ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionId;

                        }

                        // Links the item's main transaction with the three fee settlement row ids;
                        // the source depends on whether the master account has the MoMo QR
                        // generator enabled.
                        MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(new MomoPaySettelmentAfterDelivery()
                        {
                            Amount = amountTxn,
                            DeliveryAmount=deliveryAmountTxn,
                            CommissionAmount=commissionAmountTxn,
                            MasterTransactionId = ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionId,
                            MerchantRefId = merchant.MerchantRefId,
                            TerminalNodeId = terminal.NodeId,
                            DeliveryOriginalId = deliveryOriginalId ,
                            TransactionId = transactionId,
                            CommissionOriginalId= commissionOriginalId,
                            LogisticFeesAmount= logisticFeesAmountTxn,
                            LogisticFeesOriginalId= logisticFeesOriginalId,
                            source = masterMomoPayAccount.EnableMomoQRGenerator ? Common.Constants.Source.BankGateway : Common.Constants.Source.Agent
                        });

                        // The check and the stored value use the raw request commission rather
                        // than the converted amount; the value is multiplied by 100, so 2.5 is
                        // stored as 250.
                        if (item.CommissionAmount > 0)
                        {
                            MomoPayTransactionCommissionDbHelper.SaveMomoPayTransactionCommission(new MomoPayTransactionCommission()
                            {
                                TransactionId = transactionId,
                                CommissionAmount = item.CommissionAmount*100
                            });
                        }

                    }
                }




                // The response has no fields set by this operation, so the logged response is its
                // default state.
                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(response);

                // Logging runs after all postings; an exception here still goes through the catch
                // block and is logged a second time.
                var objCommunicationLog = FillCommunicationLogObj(requestParameter);
                SaveCommunicationLogsAndExceptionLogs(objCommunicationLog, out this.currCommunicationLog);

                return response;
            }
            catch (Exception ex)
            {
                // On failure, the exception is queued in ListExceptionDetails before logging so
                // that SaveCommunicationLogsAndExceptionLogs can persist it with the log.
                InternalResponse = Newtonsoft.Json.JsonConvert.SerializeObject(response);
                ListExceptionDetails.Add(new ExceptionDetails(ex, null));
                var objCommunicationLog = FillCommunicationLogObj(requestParameter);
                SaveCommunicationLogsAndExceptionLogs(objCommunicationLog, out this.currCommunicationLog);
                // Rethrown after logging so the caller sees the original error; if logging itself
                // throws, that exception replaces it.
                throw;
            }



        }

        /// <summary>
        /// Posts the logistic-fee amount to the bank's logistic-fees account and records a
        /// settlement row for it, returning that row's id.
        /// </summary>
        private long? SaveLogisticFees(T requestParameter, MomoPaySubMerchantData item, long LogisticFeesAmountTxn)
        {
            Transaction trx = null;
            
            // Null-safe on the shared list; the first account flagged for logistic fees is used
            // even if several exist.
            var logistic = masterDeliveryCommissionLogisticMomoPayAccounts?.FirstOrDefault(x => x.IsLogisticFees);
            if (logistic != null)
            {
                var merchantLogistic = MerchantDBHelper.GetMerchantByMoMoPayAccountId(logistic.Id);


                if (merchantLogistic != null)
                {
                    var terminalLogistic = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(merchantLogistic.MerchantRefId);
                    if (terminalLogistic != null)
                    {
                        // Unlike the delivery and commission helpers, any non-zero amount is
                        // posted here, negative values included.
                        if (LogisticFeesAmountTxn != 0)
                        {
                            trx = StoreTransaction(merchantLogistic, terminalLogistic, LogisticFeesAmountTxn, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).CurrencyCodeId, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MerchantReference, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionRRN, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionExternalReceiptNo);
                            StoreAMSTransaction(merchantLogistic, terminalLogistic, trx, LogisticFeesAmountTxn, LogisticFeesAmountTxn);
                        }

                        // The settlement row is saved even when no transaction was stored, e.g. a
                        // zero amount, in which case TransactionId stays null.
                        var momoPaySettelmentAfterDelivery = new MomoPaySettelmentAfterDelivery()
                        {
                            Amount = LogisticFeesAmountTxn,
                            MasterTransactionId = ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionId,
                            MerchantRefId = merchantLogistic.MerchantRefId,
                            TerminalNodeId = terminalLogistic.NodeId                          
                        };
                        // TransactionId is null when the amount check skipped StoreTransaction.
                        momoPaySettelmentAfterDelivery.TransactionId= trx ==null ? (long?)null : trx.ID;
                       return MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(momoPaySettelmentAfterDelivery);
                    }
                 }
            }
            // Null tells the caller that no settlement row exists, which is stored as a null
            // original id on the main settlement row.
            return default(long?);
        
        
        }

        /// <summary>
        /// Same flow as SaveLogisticFees for the bank's commission account, but a transaction is
        /// stored only for a positive amount.
        /// </summary>
        private long? SaveCommissionAmount(T requestParameter, MomoPaySubMerchantData item, long commissionAmountTxn)
        {
            Transaction trx = null;


            var commission = masterDeliveryCommissionLogisticMomoPayAccounts.FirstOrDefault(x => x.IsCommission);
            if (commission != null)
            {
                var merchantCommission = MerchantDBHelper.GetMerchantByMoMoPayAccountId(commission.Id);


                if (merchantCommission != null)
                {
                    var terminalCommission = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(merchantCommission.MerchantRefId);
                    if (terminalCommission != null)
                    {
                        // Zero or negative commission still produces a settlement row, but with no
                        // transaction and no balance update.
                        if (commissionAmountTxn > 0)
                        {
                            trx = StoreTransaction(merchantCommission, terminalCommission, commissionAmountTxn, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).CurrencyCodeId, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MerchantReference, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionRRN, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionExternalReceiptNo);
                            StoreAMSTransaction(merchantCommission, terminalCommission, trx, commissionAmountTxn, commissionAmountTxn);
                        }

                        var momoPaySettelmentAfterDelivery = new MomoPaySettelmentAfterDelivery()
                        {
                            Amount = commissionAmountTxn,
                            MasterTransactionId = ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionId,
                            MerchantRefId = merchantCommission.MerchantRefId,
                            TerminalNodeId = terminalCommission.NodeId
                        };
                        momoPaySettelmentAfterDelivery.TransactionId = trx == null ? (long?)null : trx.ID;
                        return MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(momoPaySettelmentAfterDelivery);
                    }
                }
            }
            return default(long?);


        }

        /// <summary>
        /// Same flow for the bank's delivery account; only a positive delivery amount creates a
        /// transaction and balance update.
        /// </summary>
        private long? SaveDeliveryAmount(T requestParameter, MomoPaySubMerchantData item, long deliveryAmountTxn)
        {
            Transaction trx = null;

            var delivery = masterDeliveryCommissionLogisticMomoPayAccounts?.FirstOrDefault(x => x.IsDelivery);
            if (delivery != null)
            {
                var merchantDelivery = MerchantDBHelper.GetMerchantByMoMoPayAccountId(delivery.Id);


                if (merchantDelivery != null)
                {
                    var terminalDelivery = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(merchantDelivery.MerchantRefId);
                    if (terminalDelivery != null)
                    {
                        // A zero amount records the settlement row with a null TransactionId.
                        if (deliveryAmountTxn > 0)
                        {
                            trx = StoreTransaction(merchantDelivery, terminalDelivery, deliveryAmountTxn, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).CurrencyCodeId, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MerchantReference, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionRRN, ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionExternalReceiptNo);
                            StoreAMSTransaction(merchantDelivery, terminalDelivery, trx, deliveryAmountTxn, deliveryAmountTxn);
                        }

                        var momoPaySettelmentAfterDelivery = new MomoPaySettelmentAfterDelivery()
                        {
                            Amount = deliveryAmountTxn,
                            MasterTransactionId = ((AddMomoPayMasterTransactionsServiceReq)requestParameter).MasterTransactionId,
                            MerchantRefId = merchantDelivery.MerchantRefId,
                            TerminalNodeId = terminalDelivery.NodeId
                        };
                        momoPaySettelmentAfterDelivery.TransactionId = trx == null ? (long?)null : trx.ID;
                        return MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(momoPaySettelmentAfterDelivery);
                    }
                }
            }
            return default(long?);


        }

        /// <summary>
        /// Runs the shadow-balance limit check and then the success step for a stored transaction;
        /// transaction must be non-null because its currency and id are read.
        /// </summary>
        void StoreAMSTransaction(Merchant merchant, Terminal terminal, Transaction transaction, long amount, decimal netAmount)
            {

            // TryParse leaves the flag false when the bank has no value or it is not a valid
            // boolean, so rounding is applied only when it is explicitly true.
            bool.TryParse(SysConfigurationManager.GetConfParameterValue(Common.Constants.ConfParameterConstants.NotAllowedForPts, merchant.BankId), out bool notAllowedForPts);
            if (notAllowedForPts)
            {
                // Rounds the net amount up to a whole unit, e.g. 9500.4 becomes 9501.
                netAmount = Math.Ceiling(netAmount);
            }

                // Both requests carry zero MDR and transaction type 1; the check runs first, then
                // the success call with IsSetNetAmount set, mirroring the same amounts.
                ValidateShadowBalance validateShadowBalanceOperation = new ValidateShadowBalance();
                validateShadowBalanceOperation.ShadowBalanceCheckLimit(new Common.Message.BalanceManagement.ValidateShadowBalanceReq()
                {
                    CurrencyId = (int?)transaction.CurrencyId,
                    CurrentMerchant = merchant,
                    MDRValue = 0,
                    TxnAmount = amount.ToString(),
                    NetAmount = netAmount,
                    TerminalId = terminal.TerminalId.ToString(),
                    Transaction = transaction,
                    TrxnId = transaction.ID,
                    TxnTypeId = 1
                });

                // Any exception from the limit check above stops before this call, so the success
                // step only follows a check that did not throw.
                validateShadowBalanceOperation.ShadowBalanceSuccess(new Common.Message.BalanceManagement.ValidateShadowBalanceReq()
                {
                    CurrencyId = (int?)transaction.CurrencyId,
                    CurrentMerchant = merchant,
                    MDRValue = 0,
                    TxnAmount = amount.ToString(),
                    NetAmount = netAmount,
                    TerminalId = terminal.TerminalId.ToString(),
                    Transaction = transaction,
                    TrxnId = transaction.ID,
                    TxnTypeId = 1,
                    IsSetNetAmount=true
                }, false);
            }

        /// <summary>
        /// Inserts an approved contactless purchase transaction, notifies the merchant and
        /// aggregator URLs if configured, and returns the transaction with its id set.
        /// </summary>
        Transaction StoreTransaction(Merchant merchant, Terminal terminal, long amountTxn, int currencyCode, string merchantReference, decimal? rrn, string externalReceiptNo)
        {
            // In the Test environment the time comes from the bank's configured time zone;
            // elsewhere it is the server's local time.
            var dateTimeNow =  Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == Common.Constants.EnvironmentName.Test.ToString() ? GetDateTimeZone(null,merchant.BankId) : DateTime.Now;


            // INSERT INTO TRANSACTION
            long transactionId = 0;
            Transaction trx = null;
            // The inserts and updates share one ReadCommitted scope; if anything throws before
            // Complete, disposing the scope rolls back the database work, but HTTP notifications
            // already sent cannot be undone.
            using (var txn = new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Required, new System.Transactions.TransactionOptions() { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted }))
            {
                trx = new Transaction();
                trx.Date = dateTimeNow;
                trx.Amount = Convert.ToDecimal(amountTxn);
                trx.MerchantId = merchant.MerchantId;
                trx.MerchantRefId = merchant.MerchantRefId;
                trx.TerminalId = terminal.TerminalId;
                trx.TerminalNodeId = terminal.NodeId;
                trx.CurrencyId = (short)currencyCode;
                trx.ResponseCode = Convert.ToInt32(Common.Constants.MiGSConstants.SuccessActionCode);
                trx.TxnTypeId = (int)Common.Constants.TransactionType.PurchaseWithContactlessPaymentDevice;
                trx.MerchantName = merchant.MerchantName;
                trx.AggregatorId = merchant.AggregatorId;
                // Dereferences the shared host without a null check; all callers run inside the
                // host != null branch of ExecuteOperation.
                trx.HostRefId = host.HostRefId;
                trx.URN = merchantReference;
                trx.RRN = rrn;
                trx.ExternalReceiptNo = externalReceiptNo;


                // The first save produces the id that later goes into the notification's
                // SystemReference and the returned object.
                transactionId = TransactionDBHelper.SaveTransaction(trx);
                trx.ID = transactionId;

                // CardNo is set after the first save, so it is persisted only if the second save
                // runs, which happens only when a notification URL exists.
                trx.CardNo = MomoPayAccountDbHelper.GetMomoPayAccount(merchant.MomoPayAccountId.GetValueOrDefault())?.MomoPayMobileNumber;


                // Channel data decides whether notifications are sent; without any URL both
                // statuses stay UnReported and no second save occurs.
                var fetchMerchantChannelObj = new FetchMerchantChannel().ExecuteOperation(new Common.Message.Framework.core.FetchMerchantChannelReq() { Merchant = merchant });
                var hasNotification = !string.IsNullOrWhiteSpace(fetchMerchantChannelObj.NotifyURL) || !string.IsNullOrWhiteSpace(fetchMerchantChannelObj.AggNotifyURL);
                int reportedMCStatus = (int)Common.Constants.NotifyStatus.UnReported;
                int reportedAggStatus = (int)Common.Constants.NotifyStatus.UnReported;

                if (hasNotification)
                {
                    if (!string.IsNullOrWhiteSpace(fetchMerchantChannelObj.NotifyURL))
                    {
                        reportedMCStatus = (int)Common.Constants.NotifyStatus.NotificationError;
                        // A stored secret key is decrypted before use; an empty one falls back to
                        // the shared terminal secret key constant.
                        string NotifySecretKey = !string.IsNullOrWhiteSpace(fetchMerchantChannelObj.NotifySecretKey) ? SOLRANEX.Security.RC4DataEncryption.DecryptData(fetchMerchantChannelObj.NotifySecretKey) : Common.Constants.MwServerConstants.TerminalSecretKey;
                        NotifyPaymentReq reqObj = new NotifyPaymentReq();
                        reqObj.MerchantId = Math.Floor(merchant.MerchantId).ToString();
                        reqObj.TerminalId = Math.Floor(terminal.TerminalId).ToString();
                        reqObj.DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss");
                        reqObj.AuthorizationDateTime = trx.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss");
                        reqObj.Message = "Approved";
                        reqObj.PaidThrough = Common.Constants.TransactionChannel.POS.ToString();
                        reqObj.SystemReference = transactionId.ToString();
                        reqObj.Amount = amountTxn.ToString();
                        reqObj.Tip = trx.TipAmount.GetValueOrDefault().ToString();
                        reqObj.Currency = currencyCode.ToString();
                        reqObj.Status = "Success";
                        reqObj.ActionCode = Common.Constants.MiGSConstants.SuccessActionCode;

                        // The status is preset to NotificationError so that an unexpected path
                        // leaves an error status, and Notifiy's result then overwrites it.
                        reportedMCStatus = SendNotificationToMerchant.Notifiy(reqObj, fetchMerchantChannelObj.NotifyURL, NotifySecretKey, merchant.MerchantRefId, terminal.NodeId, false);
                    }
                    // The aggregator is notified independently of the merchant, with the same
                    // payload.
                    if (!string.IsNullOrWhiteSpace(fetchMerchantChannelObj.AggNotifyURL))
                    {
                        reportedAggStatus = (int)Common.Constants.NotifyStatus.NotificationError;

                        //send notification to aggregator if exit
                        fetchMerchantChannelObj.NotifyURL = fetchMerchantChannelObj.AggNotifyURL;
                        // Overwrites the fetched merchant URL and key with the aggregator values;
                        // safe only because the merchant notification has already been sent.
                        fetchMerchantChannelObj.NotifySecretKey = fetchMerchantChannelObj.AggNotifySecretKey;

                        string NotifySecretKey = !string.IsNullOrWhiteSpace(fetchMerchantChannelObj.NotifySecretKey) ? SOLRANEX.Security.RC4DataEncryption.DecryptData(fetchMerchantChannelObj.NotifySecretKey) : Common.Constants.MwServerConstants.TerminalSecretKey;
                        NotifyPaymentReq reqObj = new NotifyPaymentReq();
                        reqObj.MerchantId = Math.Floor(merchant.MerchantId).ToString();
                        reqObj.TerminalId = Math.Floor(terminal.TerminalId).ToString();
                        reqObj.DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss");
                        reqObj.AuthorizationDateTime = trx.Date.GetValueOrDefault().ToString("yyyyMMddHHmmss");
                        reqObj.Message = "Approved";
                        reqObj.PaidThrough = Common.Constants.TransactionChannel.POS.ToString();
                        reqObj.SystemReference = transactionId.ToString();
                        reqObj.Amount = amountTxn.ToString();
                        reqObj.Tip = trx.TipAmount.GetValueOrDefault().ToString();
                        reqObj.Currency = currencyCode.ToString();
                        reqObj.Status = "Success";
                        reqObj.ActionCode = Common.Constants.MiGSConstants.SuccessActionCode;
                        reportedAggStatus = SendNotificationToMerchant.Notifiy(reqObj, fetchMerchantChannelObj.NotifyURL, NotifySecretKey, merchant.MerchantRefId, terminal.NodeId, false);
                    }

                    // The larger numeric status of the two is recorded, so the NotifyStatus value
                    // ordering decides which outcome wins when they differ.
                    trx.Reported = reportedMCStatus >= reportedAggStatus ? reportedMCStatus : reportedAggStatus;
                    trx.ID = transactionId;
                    // Saved again with the id set, carrying the Reported status and CardNo.
                    TransactionDBHelper.SaveTransaction(trx);
                }
                // Commits the scope; reached only when no step above threw.
                txn.Complete();
            }
            return trx;
        }

        /// <summary>
        /// Builds the communication log entry from the request alone, so it works on both the
        /// success and failure paths.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {

            // Lookups here are null-tolerant: a missing merchant or terminal leaves those log
            // fields null rather than failing the logging step.
            var oMerchant = MerchantDBHelper.GetMerchantByMoMoPayAccountId(((AddMomoPayMasterTransactionsServiceReq)request).MasterMerchantMomoPayAccountId);
            var oTerminal = oMerchant != null ? TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(oMerchant.MerchantRefId) : null;

            return new CommunicationLog
            {
                RequestDateTime = DateTime.Now.ToString(),
                MerchantRefId = oMerchant?.MerchantRefId,
                TerminalNodeId = oTerminal?.NodeId,
                TransactionLogId = ((AddMomoPayMasterTransactionsServiceReq)request).MasterTransactionId
            };

        }



    }


}

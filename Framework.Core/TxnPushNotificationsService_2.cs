using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Hangfire;
using Framework.Core;
using SOLRANEX.Utilities;
using SOLRANEX.Security;
using Common.DbPropertyLayer;
using Common.Constants;
using Framework.Manager;
using SOLRANEX.DBHelper;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Invoice;
using SOLRANEX.HostsCommunicatorEngine;
using Common.Message;
using Common.Message.BalanceManagement;
using static Common.Constants.ConfParameterConstants;
using static Common.Constants.BusinessExceptionConstants;
using Newtonsoft.Json;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.PayInterface;
using SOLRANEX.Adapters.MSPGSPayment;
using Common.Constants.Events;
using Common.Message.CubeMessages.Workflow;
using Common.Message.EventModel;
using Common.Message.SchedulerMessages;
using Framework.Definitions;
using System.Collections.Concurrent;
using static Common.Constants.LoggingConstants;
using Common.Constants.Resources;
using Common.Message.IntegrationMessages.TahweelOne;
using Framework.Core.ServiceProviders.TahweelOne;
using Common.Message.CubeMessages.MVisa;
using Framework.Utilities;
using Common.Message.IntegrationMessages.MPGS;
using Transaction = Common.DbPropertyLayer.Transaction;
using MessageType = Common.Constants.MessageFormat;

namespace Framework.Core
{
    public class TxnPushNotificationsService<T, R> : PayLinkOperationBase<T, R>
         where T : TxnPushNotificationsReq, new()
         where R : TxnPushNotificationsRes, new()
    {
        private bool isNotificationSecureHashEnabled = true;
        public override bool AllowCallUPG
        {
            get
            {
                return SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Prod.ToString();
            }
        }
        protected override void CallUPGHost(T requestParameter, R responseParameter)
        {
            isNotificationSecureHashEnabled = SysConfigurationManager.GetConfParamBool(ConfParameterConstants.NotificationSecureHashEnabled);
            Common.DbPropertyLayer.Merchant merchant = SOLRANEX.DBHelper.UPGAccountDataDBHelper.GetMerchantByUPGMerchantId(requestParameter.MerchantId);

            Common.DbPropertyLayer.TransactionTypes transactionTypes = CacheManager.Instance.TransactionTypesList
                .FirstOrDefault(x => x.TransactionTypeId == (int)requestParameter.TxnType);
            if(transactionTypes != null && (transactionTypes.IsRefund || transactionTypes.TransactionTypeId == (int)TransactionTypeLookup.Void_Sale))
            {
                responseParameter.Message = "Approved";
                responseParameter.Success = true;
                ExternalResponse = JsonConvert.SerializeObject(responseParameter);
                return;

            }
            if (!string.IsNullOrWhiteSpace(requestParameter.MerchantReference) || requestParameter.PaidThrough == "Tahweel" || requestParameter.PaidThrough == "mVisa")
            {
                bool validRequest = false;
                Common.DbPropertyLayer.QROrder qROrder = null;
                OrderDetailsInqExternalRes orderDetails = null;
                if (!string.IsNullOrWhiteSpace(requestParameter.PaidThrough))
                {
                    if (requestParameter.PaidThrough == "Tahweel" || requestParameter.PaidThrough == "mVisa")
                    {
                        if (!string.IsNullOrWhiteSpace(requestParameter.MerchantReference))
                        {
                            long orderId;
                            long.TryParse(requestParameter.MerchantReference, out orderId);
                            qROrder = SOLRANEX.DBHelper.QROrderDBHelper.GetQROrder(orderId);
                        }
                        validRequest = qROrder == null || ValidRequestQR(requestParameter, qROrder, transactionTypes);

                    }
                    else if (requestParameter.PaidThrough == "Card")
                    {
                        List<Terminal> terminals = TerminalDBHelper.GetAllTerminalsByMerchantAndTerminalTypeName(requestMerchant.MerchantRefId, TerminalTypes.UPG);
                        if (terminals != null)
                        {
                            requestTerminal = terminals.OrderBy(x => x.NodeId).FirstOrDefault();
                        }
                        long orderId;
                        long.TryParse(requestParameter.MerchantReference, out orderId);
                        long merchantId;
                        long.TryParse(merchant.MerchantId.ToString(), out merchantId);
                        orderDetails = GetOrderDetails(orderId, merchantId);
                        validRequest = ValidRequestCard(requestParameter, transactionTypes);
                    }
                }


                if (validRequest)
                {
                    bool shadowBalanceUpdated = false;
                    Transaction transaction = this.InitTransaction(requestParameter, requestMerchant, requestTerminal);
                    try
                    {
                        if (transaction.ResponseCode == 0)
                        {
                            shadowBalanceUpdated = ShadowBalanceCheckLimit(transaction, requestMerchant, requestTerminal);

                        }

                        ExternalRequest = JsonConvert.SerializeObject(requestParameter);
                        Transaction transaction1 = StoreTransaction(requestParameter, transaction, requestMerchant, requestTerminal, merchantChannel, qROrder);

                        if (transaction.ResponseCode == 0 && shadowBalanceUpdated)
                        {
                            ShadowBalanceSucess(transaction, requestMerchant, 0, requestParameter.Tip);

                            AddNotificationAndPushNotificationForUser(requestParameter, transaction1);
                        }


                        if (requestParameter.PaidThrough == "Card" && orderDetails != null)
                        {
                            UpdateOrderStatus(orderDetails, transaction1);
                        }
                        if (!string.IsNullOrWhiteSpace(merchant.NotifyURL))
                        {
                            BackgroundJob.Enqueue(() => Notify(new TxnPushNotificationDto()
                            {
                                MerchantId = transaction.MerchantId,
                                TerminalNodeId = transaction.TerminalNodeId,
                                TxnId = transaction.ID,
                                TerminalId = transaction.TerminalId,
                                OriginalTxnId = transaction.OriginalTxnId,
                                MerchantRefId = merchant.MerchantRefId,
                                NotifySecretkey = merchant.NotifySecretKey,
                                NotifyURL = merchant.NotifyURL,
                                ActionCode = requestParameter.ActionCode,
                                AuthorizationDateTime = requestParameter.AuthorizationDateTime,
                                Currency = requestParameter.Currency,
                                DateTimeLocalTrxn = requestParameter.DateTimeLocalTrxn,
                                MerchantReference = requestParameter.MerchantReference,
                                Message = requestParameter.Message,
                                NetworkReference = requestParameter.NetworkReference,
                                PaidThrough = requestParameter.PaidThrough,
                                Amount = requestParameter.Amount,
                                PayerAccount = requestParameter.PayerAccount,
                                PayerName = requestParameter.PayerName,
                                Scheme = requestParameter.Scheme,
                                SID = requestParameter.SID,
                                Tip = requestParameter.Tip,
                                Token = requestParameter.Token,
                                TxnType = requestParameter.TxnType,
                            }));
                        }
                        responseParameter.Message = "Approved";
                        responseParameter.Success = true;
                        ExternalResponse = JsonConvert.SerializeObject(responseParameter);
                        bool isUseSignalR = false;
                        bool.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsUseSignalR), out isUseSignalR);
                        if (isUseSignalR && qROrder != null)
                        {
                            BackgroundJob.Enqueue(() => CheckTxnStatus(qROrder));
                        }

                    }
                    catch (Exception ex)
                    {
                        if (shadowBalanceUpdated)
                        {
                            UpdateShadowBalanceFail(transaction, requestMerchant);
                        }
                        long logID = LogManager.LogException(ex);
                        responseParameter.Message = "CubeEx:" + logID;
                        throw;
                    }

                }
                else
                {
                    responseParameter.Message = InvalidRequest;
                    responseParameter.Success = false;
                    return;
                }
            }

        }
        public void Notify(TxnPushNotificationDto txnPushNotificationDto)
        {
            if (!string.IsNullOrWhiteSpace(txnPushNotificationDto.NotifyURL))
            {
                if (!string.IsNullOrWhiteSpace(txnPushNotificationDto.NotifySecretkey))
                {
                    txnPushNotificationDto.NotifySecretkey = RC4DataEncryption.DecryptData(txnPushNotificationDto.NotifySecretkey);

                }
                else
                {
                    txnPushNotificationDto.NotifySecretkey = MwServerConstants.TerminalSecretKey;

                }
                NotifyPaymentReq request = new NotifyPaymentReq()
                {
                    MerchantId = txnPushNotificationDto.MerchantId.GetValueOrDefault().ToString("0"),
                    TerminalId = txnPushNotificationDto.TerminalId.ToString("0"),
                    DateTimeLocalTrxn = txnPushNotificationDto.DateTimeLocalTrxn,
                    AuthorizationDateTime = txnPushNotificationDto.AuthorizationDateTime,
                    TxnType = txnPushNotificationDto.TxnType,
                    Message = txnPushNotificationDto.Message,
                    PaidThrough = TransactionChannel.UPG.ToString(),
                    SystemReference = txnPushNotificationDto.TxnId.ToString(),
                    NetworkReference = txnPushNotificationDto.NetworkReference,
                    MerchantReference = txnPushNotificationDto.MerchantReference,
                    Amount = txnPushNotificationDto.Amount,
                    Tip = txnPushNotificationDto.Tip,
                    Currency = txnPushNotificationDto.Currency,
                    PayerAccount = txnPushNotificationDto.PayerAccount,
                    PayerName = txnPushNotificationDto.PayerName,
                    ActionCode = txnPushNotificationDto.ActionCode,
                    SID = txnPushNotificationDto.SID?.ToString(),
                    Token = txnPushNotificationDto.Token,
                    OriginalTxnId = txnPushNotificationDto.OriginalTxnId == null ? string.Empty : txnPushNotificationDto.OriginalTxnId.ToString(),
                    Status = int.TryParse(txnPushNotificationDto.ActionCode, out int actionCode) && actionCode == 0 ? "Success" : "Failed"
                };
                SendNotificationToMerchant.Notifiy(request, txnPushNotificationDto.NotifyURL, txnPushNotificationDto.NotifySecretkey, txnPushNotificationDto.MerchantRefId, txnPushNotificationDto.TerminalNodeId, false);
            }
        }
        public void CheckTxnStatus(QROrder qrOrder)
        {
            try
            {
                CheckStatusReq checkStatusReq = new CheckStatusReq()
                {
                    OrderKey = qrOrder.OrderId
                };
                PayInterfaceCommunicator.Instance.SendRequest<CheckStatusRes>(checkStatusReq, PayInterfaceCommunicatorServices.OrderStatus, RequestLanguage, true);
            }

            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }
        private bool ValidRequestQR(T requestParameter, QROrder qROrder, TransactionTypes txnType)
        {
            bool isKnowPaidThrough = requestParameter.PaidThrough.ToLower() == "Tahweel".ToLower() || requestParameter.PaidThrough.ToLower() == "mVisa".ToLower() || (txnType != null && txnType.IsRefund);
            bool validSecureHash = requestParameter.SecureHash == TxnPushNotificationsService<T, R>.NotificationHMAC(requestParameter, merchantChannel.UPGAccessKey);

            if (isKnowPaidThrough && (!isNotificationSecureHashEnabled || validSecureHash))
            {
                return true;
            }

            return false;
        }

        private bool ValidRequestCard(T requestParameter, TransactionTypes txnType)
        {
            bool isKnowPaidThrough = requestParameter.PaidThrough.ToLower() == "Card".ToLower() || (txnType != null && txnType.IsRefund);
            bool validSecureHash = requestParameter.SecureHash == TxnPushNotificationsService<T, R>.NotificationHMAC(requestParameter, merchantChannel.UPGAccessKey);

            if (isKnowPaidThrough && (!isNotificationSecureHashEnabled || validSecureHash))
            {
                return true;
            }

            return false;
        }
        private static string NotificationHMAC(T request, string secretKey)
        {
            string data = ComposeData(new System.Collections.Generic.Dictionary<string, string>
            {
                {MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn},
                {MwServerConstants.MerchantId, request.MerchantId},
                {MwServerConstants.TerminalId, request.TerminalId},
                {MwServerConstants.Amount, request.Amount.ToString()},
                {MwServerConstants.Currency, request.Currency}
            });

            return SecureHash.GenerateSecureHash(data, secretKey);
        }
        private static string ComposeData(System.Collections.Generic.Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
            {
                return string.Empty;

            }
            string returnString = string.Empty;

            requestParameters = requestParameters.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);

            foreach (var kv in requestParameters)
            {
                returnString += string.Format("{0}={1}&", kv.Key, kv.Value);
            }

            return returnString.Trim('&');
        }

        public void ShadowBalanceSucess(Transaction transaction, Merchant currMerchant, int feeAmount, string tipAmount)
        {
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            AMSService amsService = new AMSService();
            decimal? mdrValue = amsService.GetMDRValue(transaction.ID);
            ValidateShadowBalanceReq request = new ValidateShadowBalanceReq()
            {
                CurrentMerchant = currMerchant,
                TxnAmount = transaction.Amount.GetValueOrDefault().ToString(),
                TrxnId = transaction.ID,
                TerminalId = Convert.ToString(transaction.TerminalId),
                TxnTypeId = transaction.TxnTypeId,
                TipAmount = tipAmount,
                NetAmount = TransactionManager.CalcNetSettlement(transaction.TxnTypeId, Convert.ToDecimal(transaction.Amount), Convert.ToDecimal(transaction.TipAmount), Convert.ToDecimal(transaction.FeeAmount), amsService.GetAcquirerFees(Convert.ToDecimal(transaction.Amount), (int)currMerchant.MerchantRefId, currMerchant.BankId, transaction.TxnTypeId, transaction.CurrencyId), mdrValue, currMerchant.BankId.GetValueOrDefault()),
                MDRValue = mdrValue,
                Transaction = transaction,
                CurrencyId = transaction.CurrencyId,
            };

            validateShadowBalance.ShadowBalanceSuccess(request, true);
        }

        public bool ShadowBalanceCheckLimit(Transaction transaction, Merchant currMerchant, 
            Terminal terminal , bool excludeBalanceLimit = true, bool withoutBalanceUpdate = false)
        {
            ValidateShadowBalanceRes response = new ValidateShadowBalanceRes();
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();

            var req = new ValidateShadowBalanceReq()
            {
                CurrentMerchant = currMerchant,
                TxnAmount = transaction.Amount.ToString(),
                TerminalId = Convert.ToString(terminal.TerminalId),
                TxnTypeId = transaction.TxnTypeId };

            response = validateShadowBalance.ShadowBalanceCheckLimit(req, excludeBalanceLimit, withoutBalanceUpdate);

            return response.IsShadowUpdated;

            
        }

        private void UpdateShadowBalanceFail(Transaction transaction, Merchant currMerchant)
        {
            ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
            AMSService amsService = new AMSService();
            decimal? mdrValue = amsService.GetMDRValue(transaction.ID);
            ValidateShadowBalanceReq request = new ValidateShadowBalanceReq
            {
                CurrentMerchant = currMerchant,
                TxnAmount = transaction.Amount.GetValueOrDefault().ToString(),
                TrxnId = transaction.ID,
                TerminalId = Convert.ToString(transaction.TerminalId),
                TxnTypeId = transaction.TxnTypeId,
                NetAmount = TransactionManager.CalcNetSettlement(transaction.TxnTypeId, Convert.ToDecimal(transaction.Amount), Convert.ToDecimal(transaction.TipAmount), Convert.ToDecimal(transaction.FeeAmount), amsService.GetAcquirerFees(Convert.ToDecimal(transaction.Amount), (int)currMerchant.MerchantRefId, currMerchant.BankId, transaction.TxnTypeId, transaction.CurrencyId), mdrValue, currMerchant.BankId.GetValueOrDefault()),
                MDRValue = mdrValue,
                Transaction = transaction,
                CurrencyId = transaction.CurrencyId,
            };

            validateShadowBalance.UpdateShadowBalanceFail(request, Convert.ToDecimal(currMerchant.MerchantRefId));
        }
        public Transaction InitTransaction(T requestParameter, Merchant merchant, Terminal terminal)
        {
            Transaction transaction = new Transaction();
            try
            {
                transaction.Date = GetDateTimeZone(null, merchant.BankId);
                transaction.Amount = decimal.Parse(requestParameter.Amount);
                transaction.TipAmount = string.IsNullOrWhiteSpace(requestParameter.Tip) ? 0m : decimal.Parse(requestParameter.Tip);
                transaction.MerchantId = merchant.MerchantId;
                transaction.MerchantRefId = merchant.MerchantRefId;
                transaction.TerminalId = terminal.TerminalId;
                transaction.TerminalNodeId = terminal.NodeId;
                transaction.CurrencyId = Int16.Parse(requestParameter.Currency);
                transaction.ResponseCode = requestParameter.ActionCode == null ? (int?)null : int.Parse(requestParameter.ActionCode);
                transaction.TxnTypeId = (int)requestParameter.TxnType;
                transaction.MerchantRefId = merchant.MerchantRefId;
                transaction.ExternalReceiptNo = requestParameter.NetworkReference;
                transaction.CardHolderName = requestParameter.PayerName;
                transaction.TahweelSchemeName = requestParameter.Scheme;
                transaction.AggregatorId = merchant.AggregatorId;
                transaction.ExtraInformation = requestParameter.SystemReference;
                transaction.CardHolderName = requestParameter.PayerName;
                transaction.CardNo = requestParameter.PayerAccount;
                transaction.URN = requestParameter.MerchantReference;
                HostsCommunicator pgHost = MWServer.Instance.HostsFactory.HostsList.Where(x => x.MessageFormat == MessageType.PGQR).OrderBy(x => x.HostRefId).FirstOrDefault();
                if (requestParameter.PaidThrough == "Card" && pgHost != null)
                {
                    transaction.HostRefId = pgHost.HostRefId;
                }
                TerminalMerchantDetails terminalMerchant = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId)
                    .FirstOrDefault();
                    if(terminalMerchant != null)
                    {
                        transaction.MerchantBranchId = terminalMerchant.MerchantBranchId;
                    }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw;
            }
            return transaction;
        }
        private Transaction StoreTransaction(T requestParameter, Transaction transaction, Merchant merchant, Terminal terminal, FetchMerchantChannelRes merchantChannel, QROrder qROrder)
        {
            if (qROrder != null)
            {
                transaction.OrderId = Convert.ToString(qROrder.Id);
            }
            transaction.ID = TransactionDBHelper.SaveTransaction(transaction);
            if (qROrder != null)
            {
                transaction.OrderId = Convert.ToString(qROrder.Id);
            }

            if (qROrder != null)
            {
                qROrder.TransactionId = transaction.ID;
                QROrderDBHelper.SaveQROrder(qROrder);
            }
            decimal tipAmount;
            if (!string.IsNullOrWhiteSpace(requestParameter.Tip) && decimal.TryParse(requestParameter.Tip, out tipAmount))
            {
                TransactionFeeDBHelper.SaveTransactionFee(new TransactionFee()
                {
                    TransactionId = transaction.ID,
                    Amount = tipAmount,
                    Date = DateTime.Now,
                    FeeType = (int)FeeType.Tip,
                });
            }
            return transaction;
        }

        public override void CheckRequestAuth(T request)
        {
            RequestAuthType = AuthType.NotificationsAPIRefKey;
            string token = null;
            Common.DbPropertyLayer.UPGAccountData upgAccountData = null;

            Common.DbPropertyLayer.Merchant merchant = UPGAccountDataDBHelper.GetMerchantByUPGMerchantId(request.MerchantId);
            if (merchant != null)
            {
                upgAccountData = SOLRANEX.DBHelper.UPGAccountDataDBHelper.GetUPGAccountData(merchant.UPGAccountId);
            }
            requestMerchant = merchant;
            if (merchant == null || upgAccountData == null || string.IsNullOrWhiteSpace(upgAccountData.SecureKeyForUPG))
            {
                throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
            }
            token = RC4DataEncryption.DecryptData(upgAccountData.SecureKeyForUPG);


            if (SysConfigurationManager.GetConfParamBool(SecureHashEnabled))
            {
                if (string.IsNullOrWhiteSpace(request.SecureHash))
                {
                    throw new SOLRANEXNotAuthorizedException(MwServerConstants.SecureHashEmpty);
                }
                if (SysConfigurationManager.GetConfParamBool(NotificationSecureHashEnabled))
                {
                    this.ValidateRequestSecureHashNotification(request, token, CurrCommunicationLog);

                }
            }

        }
        private void ValidateRequestSecureHashNotification(T request, string token, long communicationLogId)
        {
            System.Collections.Generic.Dictionary<string, string> data = GetSecureHashData(request) ?? new System.Collections.Generic.Dictionary<string, string>();

            data.Add(MwServerConstants.TerminalId, request.TerminalId);
            data.Add(MwServerConstants.MerchantId, request.MerchantId);
            data.Add(MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn);
            data.Add(MwServerConstants.Amount, request.Amount);
            data.Add(MwServerConstants.Currency, request.Currency);

            string realData = ComposeData(data);
            string expectedHash;
            try
            {
                expectedHash = SecureHash.GenerateSecureHash(realData, token);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, communicationLogId);
                throw new SOLRANEXSystemException(MwServerConstants.SecureHashError);
            }

            if (!request.SecureHash.ToUpper().Equals(expectedHash.ToUpper()))
            {
                throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
            }
        }


        private OrderDetailsInqExternalRes GetOrderDetails(long orderId, long merchantId)
        {
            OrderDetailsInqExternalReq invoiceGetOrderDetailsReq = new OrderDetailsInqExternalReq()
            {
                OrderId = orderId,
                MerchantId = merchantId
            };

            ExternalRequest = JsonConvert.SerializeObject(invoiceGetOrderDetailsReq);

            OrderDetailsInqExternalRes invoiceGetOrderDetailsRes = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(invoiceGetOrderDetailsReq, InvoiceCloudCommunicatorServices.CPOrderDetailsInq, RequestLanguage, false);
            if (invoiceGetOrderDetailsRes == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            ExternalResponse = JsonConvert.SerializeObject(invoiceGetOrderDetailsRes);

            if (!invoiceGetOrderDetailsRes.Success)
            {
                throw new SOLRANEXBusinessException(invoiceGetOrderDetailsRes.Message);
            }
            if (invoiceGetOrderDetailsRes.OrderStatusId != (int)ExternalOrderOrderStatus.Unpaid && invoiceGetOrderDetailsRes.OrderStatusId != (int)ExternalOrderOrderStatus.Unprocessed && invoiceGetOrderDetailsRes.OrderStatusId != (int)ExternalOrderOrderStatus.PartialPaid)
            {
                throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.OrderNotAllowed));
            }
            return invoiceGetOrderDetailsRes;
        }

        private void UpdateOrderStatus(OrderDetailsInqExternalRes order, Transaction transaction)
        {
            ConfirmPaymentOrderExternalReq request = new ConfirmPaymentOrderExternalReq()
            {
                OrderId = order.OrderKey,
                BraroNiaTxnSource = "Cube",
                PaymentRefNumber = transaction.ExternalReceiptNo,
                ReceiptNo = transaction.RRN != null ? transaction.RRN.ToString() : transaction.STAN,
                PaymentMethod = ExecuteTransaction<ExecuteTransactionReq, ExecuteTransactionRes>.GetCardType(transaction) + "-" + transaction.CardNo
            };
            ExternalResponse = JsonConvert.SerializeObject(request);
            if (SysConfigurationManager.GetConfParamBool(SendOrderNotificationToMerchant))
            {
                var res = UserProfileDBHelper.GetMerchantUserProfiles(merchantChannel.MerchantRefIdForSupportServices);
                if (res != null && res.Any())
                {
                    request.MerchantEmail = res.First().Email;
                }
            }
            ConfirmPaymentOrderExternalRes confirmPaymentOrderExternalRes = InvoiceCloudCommunicator.Instance.SendRequest<ConfirmPaymentOrderExternalRes>(request, InvoiceCloudCommunicatorServices.CPConfirmPayment, RequestLanguage, false);
            if (confirmPaymentOrderExternalRes != null && confirmPaymentOrderExternalRes.Success)
            {
                TransactionData trx = TransactionDBHelper.GetTransaction(transaction.ID);
                if (trx != null)
                {
                    trx.Reported = 1;
                    TransactionDBHelper.SaveTransaction(trx);
                }
            }
            ExternalResponse = JsonConvert.SerializeObject(confirmPaymentOrderExternalRes);
        }

        private void AddNotificationAndPushNotificationForUser(T requestParameter, Transaction txn)
        {
            UserProfile login = UserProfileDBHelper.GetMerchantUserProfiles(requestMerchant.MerchantRefId)
                .FirstOrDefault(x => x.FBToken != null);

            UserNotification notification = SaveUserNotification(requestParameter, txn);
            if (login != null)
            {
                string gcmKey = login.FBToken;
                int txnType = Convert.ToInt32(requestParameter.TxnType);
                string message = login.Lang == null || login.Lang == CUBELang.English.ToString() ? notification.Message : notification.MessageAr;

                long notificationId = notification.Id;
                CUBELang cubelang = login.Lang == null || login.Lang == CUBELang.English.ToString() ? CUBELang.English : CUBELang.Arabic;
                string systemReference = Convert.ToString(requestParameter.SystemReference);
                PushNotificationManager.NotifyAsync(gcmKey, txnType, message, notificationId, cubelang, systemReference, null, "");
            }
        }
        private UserNotification SaveUserNotification(T requestParameter, Transaction txn)
        {
            bool IsRefund = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == (int)requestParameter.TxnType).IsRefund;
            UserNotification notification = new UserNotification();
            notification.Date = GetDateTimeZone(null, requestMerchant.BankId);
            notification.TransId = txn.ID;
            notification.To = IsRefund ? requestParameter.PayerName : Convert.ToString(requestMerchant.MerchantId);
            notification.ToName = IsRefund ? requestParameter.PayerName : requestMerchant.MerchantName;
            notification.From = IsRefund ? Convert.ToString(requestMerchant.MerchantId) : requestParameter.PayerName;
            notification.FromName = IsRefund ? requestMerchant.MerchantName : requestParameter.PayerName;
            notification.MerchantRefId = requestMerchant.MerchantRefId;
            NotificationMessagesEnum notMessage = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == (int)requestParameter.TxnType).IsRefund ? NotificationMessagesEnum.Refund_from : NotificationMessagesEnum.Payment_send;
            if (requestParameter.TxnType == TransactionTypeLookup.Sales_Void)
            {
                notMessage = NotificationMessagesEnum.Void_transaction;
            }

            if (requestParameter.TxnType == TransactionTypeLookup.Payment_Link || requestParameter.TxnType == TransactionTypeLookup.Payment_Link_Refund)
            {
                notMessage = NotificationMessagesEnum.Payment_link_transaction;
            }
            string currencyArName = CurrencyHelper.GetCurrency(Convert.ToInt64(requestParameter.Currency).ToString(), CUBELang.Arabic);

            Currency currency = CacheManager.Instance.CurrencyList.FirstOrDefault(x => x.Id == long.Parse(requestParameter.Currency));
            string format = "N" + currency.DecimalPlace.ToString();
            notification.Message = string.Format(GetNotificationMessage(notMessage, CUBELang.English), FormatAmount(string.Format($"{{0:{format}}}", AmountConverter.ConvertFromPiaster(txn.Amount, currency.DecimalPlace)), currency.Describtion), IsRefund ? notification.ToName : notification.FromName);
            notification.MessageAr = string.Format(GetNotificationMessage(notMessage, CUBELang.Arabic), FormatAmount((string.Format($"{{0:{format}}}", AmountConverter.ConvertFromPiaster(txn.Amount, currency.DecimalPlace))), currencyArName), IsRefund ? notification.ToName : notification.FromName);
            notification.Id = UserNotificationDBHelper.SaveNotification(notification);
            return notification;
        }
        protected string FormatAmount(string amount, string currencyCode)
        {
            return string.Format("{0} {1}", currencyCode, amount);
        }
    }
}

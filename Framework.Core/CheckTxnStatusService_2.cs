using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.IntegrationMessages.UPG;
using Common.Message.MWMessages.CommonObjects;
using Newtonsoft.Json;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CallBackStatusEnum = Common.Constants.MOMOPayConstants.MOMOPayCallBackStatus;
using CallBackTypeEnum = Common.Constants.MOMOPayConstants.MOMOPayCallBackType;
namespace Framework.Core
{
    public class CheckTxnStatusService<T, R> : PayLinkOperationBase<T, R>
        where T : CheckTxnStatusReq, new()
        where R : CheckTxnStatusRes, new()
    {
        protected override bool LogRequest => false;
        public override bool AllowCallMoMoPay
        {
            get
            {
                if (requestMerchant.IsMoMoPay)
                {
                    return requestMerchant.MomoPayAccountId != null;
                }
                return false;
            }
        }
        public override bool AllowCallUPG => SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Prod.ToString();

        protected override bool CheckDigitalQrTerminal
        {
            get
            {
                if (requestMerchant.IsMoMoPay)
                {
                    //Momo Pay Merchants must work using the DigitalQRTerminal
                    return requestMerchant.MomoPayAccountId == null;
                }
                return true;
            }
        }

        protected override bool IsNotRequiredDigitalQrTerminal => true;

        protected override void CallUPGHost(T requestParameter, R responseParameter)
        {
            if (CheckCardTxn(requestParameter, responseParameter)) return;

            var upgAdapter = new UPGMessagesAdapter();
            ExternalUPGRequestBase req = null;
            ExternalUPGResponseBase res = null;

            UPGReq upgReq = new UPGReq();
            UPGRes upgRes = new UPGRes();

            var host = MWServer.Instance.HostsFactory.GetHost(UPGConstants.UPGHost);
            if (host == null)
                throw new SOLRANEXSystemException($"Could not find UPG host");
            FillAdapterData(requestParameter, upgAdapter, host);
            InitMessage(requestParameter, upgReq);

            req = upgAdapter.ConvertToExternalRequest(upgReq, MessageFormat.CubeUPGCheckTxnStatus);
            req.ServiceURl = "paylink.svc/api/CheckTxnStatus";
            res = host.SendMessage(req);

            InitResponse(responseParameter, res);

            if (!res.IsPaid && !string.IsNullOrEmpty(res.MerchantReference))
            {
                long qrOrderId;
                var invoice = long.TryParse(res.MerchantReference, out qrOrderId) ? QROrderDBHelper.GetQROrder(qrOrderId) : null;
                if (invoice != null && invoice.MerchantRefId.HasValue && invoice.MerchantRefId.Value != requestMerchant.MerchantRefId)
                    invoice = null;
                if (invoice != null && !string.IsNullOrWhiteSpace(invoice.OrderId))
                {
                    var req_order = new OrderDetailsInqExternalReq
                    {
                        POID = invoice.OrderId
                    };
                    JsonConvert.SerializeObject(req_order);

                    var invoiceRes = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(req_order, InvoiceCloudCommunicatorServices.OrderDetailInq, RequestLanguage);
                    if (invoiceRes != null)
                    {
                        responseParameter.IsReachedMaxNumOfPayment = invoiceRes.IsPaid && invoiceRes.MaxNumberOfPayment > 1;
                        responseParameter.IsAlreadyPaid = invoiceRes.IsPaid && invoiceRes.MaxNumberOfPayment == 1;
                        responseParameter.IsCancelled = invoiceRes.OrderStatusId == (byte)Framework.Core.InvoiceStatusEnum.Cancelled;
                    }
                }
            }
        }
        protected override void ValidateRequestParam(T requestParameter)
        {
            if (!string.IsNullOrWhiteSpace(requestParameter.MerchantReference) && requestParameter.MerchantReference.Length > 300)
            {
                throw new SOLRANEXSystemException($"Invalid MerchantReference.");
            }
        }

        protected void InitResponse(R responseParameter, ExternalUPGResponseBase res)
        {
            responseParameter.AmountTrxn = res.AmountTrxn;
            responseParameter.CubeTxnId = res.CubeTxnId;
            responseParameter.Date = res.Date;
            responseParameter.ExternalTxnId = res.ExternalTxnId;
            responseParameter.IsAlreadyPaid = res.IsAlreadyPaid;
            responseParameter.IsCancelled = res.IsCancelled;
            responseParameter.IsMVisaPaid = res.IsMVisaPaid;
            responseParameter.IsPaid = res.IsPaid;
            responseParameter.IsReachedMaxNumOfPayment = res.IsReachedMaxNumOfPayment;
            responseParameter.IsTahweelPaid = res.IsTahweelPaid;
            responseParameter.MerchantReference = res.MerchantReference;
            responseParameter.Message = res.Message;
            responseParameter.NetworkReference = res.NetworkReference;
            responseParameter.PaidThrough = res.PaidThrough;
            responseParameter.Payer = res.Payer;
            responseParameter.PayerName = res.PayerName;
            responseParameter.Reference = res.Reference;
            responseParameter.Scheme = res.Scheme;
            responseParameter.Success = bool.Parse(res.Success);
            responseParameter.SystemReference = (long)res.SystemReference;
            responseParameter.SystemTxnId = res.SystemTxnId;
            responseParameter.TxnDate = res.TxnDate;

        }

        protected void InitMessage(T requestParameter, UPGReq req)
        {
            req.TxnId = (long)requestParameter.TxnId;
            req.SystemReference = requestParameter.SystemReference;
            req.MerchantReference = requestParameter.MerchantReference;
            req.SecureHash = merchantChannel.UPGSecretKey;
            req.DateTimeLocalTrxn = requestParameter.DateTimeLocalTrxn;
            req.MerchantId = merchantChannel.UPGMerchantId.ToString();
            req.TerminalId = merchantChannel.WebTerminalId?.ToString();
        }

        protected override void CallPWMSHost(T requestParameter, R responseParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.MerchantReference) && requestParameter.TxnId <= 0 && requestParameter.SystemReference <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            if (CheckCardTxn(requestParameter, responseParameter)) return;

            QROrder dbQrOrder = null;

            if (!string.IsNullOrWhiteSpace(requestParameter.MerchantReference))
            {
                dbQrOrder = QROrderDBHelper.GetQROrderByMerchantReference(requestParameter.MerchantReference, requestMerchant.MerchantRefId, requestTerminal.NodeId);
            }
            else
            {
                dbQrOrder = QROrderDBHelper.GetQROrder((long)requestParameter.TxnId);
            }

            if (dbQrOrder == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidTxnId);
            }

            if (dbQrOrder.MerchantRefId.HasValue)
            {
                if (dbQrOrder.MerchantRefId.Value != requestMerchant.MerchantRefId)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidTxnId);
                }
            }

            OrderDetailsInqExternalRes InvoiceResponse = null;
            if (!string.IsNullOrWhiteSpace(dbQrOrder.OrderId))
            {
                var req_order = new OrderDetailsInqExternalReq
                {
                    POID = dbQrOrder.OrderId
                };
                JsonConvert.SerializeObject(req_order);

                InvoiceResponse = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(req_order, InvoiceCloudCommunicatorServices.OrderDetailInq, RequestLanguage);

                //Update the QR Order With the Transaction ID
                if (InvoiceResponse != null && InvoiceResponse.IsPaid)
                {
                    if (dbQrOrder.TransactionId == null && !string.IsNullOrWhiteSpace(requestParameter.MerchantReference))
                    {
                        var Latests = QROrderDBHelper.GetQROrderByOrderId(dbQrOrder.OrderId).OrderByDescending(s => s.TransactionId).FirstOrDefault();
                        dbQrOrder = new QROrder
                        {
                            Id = Latests.Id,
                            mVisaOrderId = Latests.mVisaOrderId,
                            PWMSTxnId = Latests.PWMSTxnId,
                            Validity = Latests.Validity,
                            MerchantReference = Latests.MerchantReference,
                            MerchantRefId = Latests.MerchantRefId,
                            TerminalNodeId = Latests.TerminalNodeId,
                            OrderId = Latests.OrderId,
                            BillNumber = Latests.BillNumber,
                            AdditionalDataField = Latests.AdditionalDataField,
                            TransactionId = Latests.TransactionId,
                            TransactionReference = Latests.TransactionReference,
                            ReqTerminalNodeId = Latests.ReqTerminalNodeId
                        };
                    }
                }
            }

            bool isPaid = false;
            bool isTahweelPaid = false;
            long sysRef = 0;
            long sysRef2 = 0;

            if (dbQrOrder.mVisaOrderId > 0)
            {
                var mvOrder = mVisaOrderDBHelper.GetmVisaOrder(dbQrOrder.mVisaOrderId.Value);
                if (mvOrder != null)
                {

                    if (mvOrder.mVisaTransactionId > 0)
                    {
                        var mvTrnx = mVisaTransactionDBHelper.GetmVisaTransaction(mvOrder.mVisaTransactionId.Value);
                        if (mvTrnx != null)
                        {
                            isPaid = true;
                            responseParameter.IsMVisaPaid = true;
                            sysRef = mvTrnx.TransactionId.Value;
                            responseParameter.ExternalTxnId = mvTrnx.ReferenceNumber;

                            var trnx = TransactionDBHelper.GetTransaction(mvTrnx.TransactionId.Value);
                            if (trnx != null)
                            {
                                responseParameter.Date = trnx.Date;

                                responseParameter.TxnDate = Convert.ToString(trnx.Date.Value.ToString("yyMMddHHmmss"));
                                responseParameter.AmountTrxn = (Convert.ToInt32(trnx.Amount) + Convert.ToInt32(trnx.FeeAmount == null ? 0 : trnx.FeeAmount) + Convert.ToInt32(trnx.TipAmount == null ? 0 : trnx.TipAmount));
                                responseParameter.SystemTxnId = Convert.ToString(trnx.ID);
                                responseParameter.SystemReference = trnx.ID;
                                if (string.IsNullOrWhiteSpace(responseParameter.ExternalTxnId))
                                {
                                    responseParameter.ExternalTxnId = trnx.RRN.ToString();
                                }
                            }
                        }
                    }
                }
            }

            if (!isPaid)
            {
                if (dbQrOrder.PWMSTxnId.GetValueOrDefault() > 0)
                {
                    var req = new GetTransactionStatusReq { TxnId = dbQrOrder.PWMSTxnId.GetValueOrDefault(), ChannelId = CubePwmsChannelId };

                    Dictionary<string, string> secureHashData = new Dictionary<string, string>
                    {
                        { SecureHashKeys.TxnId.ToString(), Convert.ToString(req.TxnId) },
                        { SecureHashKeys.ChannelId.ToString(), req.ChannelId.ToString() }
                    };

                    var stringToHash = SecureHashGenerator.ComposeData(secureHashData);
                    req.SecureHash = SecureHash.GenerateSecureHash(stringToHash, CubePwmsSecretKey);

                    if (this.LogRequest)
                        this.ExternalRequest = JsonConvert.SerializeObject(req);
                    var res = PWMSCommunicator.Instance.SendRequest<GetTransactionStatusRes>(req, PWMSCommunicatorActions.GetTxnStatus, RequestLanguage);

                    if (res == null)
                    {
                        throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
                    }

                    if (this.LogRequest)
                        this.ExternalResponse = JsonConvert.SerializeObject(res);

                    responseParameter.ExternalTxnId = res.ExternalTxnId;
                    responseParameter.Message = res.Message;
                    responseParameter.Scheme = res.SenderScheme;
                    responseParameter.PayerName = res.SenderName;
                    responseParameter.Payer = res.SenderNumber;

                    isTahweelPaid = res.TxnStatus == (int)PWMSTxnStatus.Success;
                    if (isTahweelPaid)
                    {
                        responseParameter.IsTahweelPaid = true;


                        var trnx = TransactionDBHelper.GetTransactionByExternalReceiptNumberAndTerminalNode(res.ExternalTxnId, dbQrOrder.TerminalNodeId.GetValueOrDefault());
                        if (trnx != null)
                        {
                            sysRef2 = trnx.ID;
                            responseParameter.Date = trnx.Date;
                            responseParameter.TxnDate = Convert.ToString(trnx.Date.Value.ToString("yyMMddHHmmss"));
                            responseParameter.AmountTrxn = (Convert.ToInt32(trnx.Amount) + Convert.ToInt32(trnx.FeeAmount == null ? 0 : trnx.FeeAmount) + Convert.ToInt32(trnx.TipAmount == null ? 0 : trnx.TipAmount));
                            responseParameter.SystemTxnId = Convert.ToString(trnx.ID);
                            responseParameter.SystemReference = trnx.ID;
                        }
                    }
                }
            }

            if (isPaid || (dbQrOrder.mVisaOrderId != null && dbQrOrder.PWMSTxnId == null))
            {
                responseParameter.CubeTxnId = sysRef;
                responseParameter.IsPaid = isPaid;
                responseParameter.Message = string.Empty;
            }
            else
            {
                responseParameter.CubeTxnId = sysRef2;
                responseParameter.IsPaid = isTahweelPaid;
            }

            if (!isTahweelPaid && !isPaid && InvoiceResponse != null)
            {
                responseParameter.IsReachedMaxNumOfPayment = InvoiceResponse.IsPaid && InvoiceResponse.MaxNumberOfPayment > 1;
                responseParameter.IsAlreadyPaid = InvoiceResponse.IsPaid && InvoiceResponse.MaxNumberOfPayment == 1;
                responseParameter.IsCancelled = InvoiceResponse.OrderStatusId == (byte)Framework.Core.InvoiceStatusEnum.Cancelled;
            }

            if (isPaid)
            {
                responseParameter.PaidThrough = SupportChannel.mVisa.ToString();
            }
            else if (isTahweelPaid)
            {
                responseParameter.PaidThrough = SupportChannel.Tahweel.ToString();
            }

            if (responseParameter.CubeTxnId > 0)
            {
                responseParameter.Reference = responseParameter.CubeTxnId.ToString();
            }

            responseParameter.NetworkReference = responseParameter.ExternalTxnId;
            responseParameter.MerchantReference = dbQrOrder.MerchantReference;
            responseParameter.Success = true;
            responseParameter.Message = string.IsNullOrWhiteSpace(responseParameter.Message) ? "Success" : responseParameter.Message;
        }


        protected override void CallMoMoPayCHost(T requestParameter, R responseParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.MoMoPayR2PRef) || !Guid.TryParse(requestParameter.MoMoPayR2PRef, out Guid r2pRef))
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            var cb = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(r2pRef);

            if (cb == null || cb.CallBackType != (int)CallBackTypeEnum.CheckStatus)
            {
                if (cb == null || cb.CallBackStatus != (int)CallBackStatusEnum.Success)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidTxnId);
                }
            }

            var resp = (CheckTxnStatusRes)responseParameter;
            responseParameter.CubeTxnId = resp.SystemReference = cb.TransactionId.GetValueOrDefault();
            if (responseParameter.CubeTxnId > 0)
            {
                resp.Reference = responseParameter.CubeTxnId.ToString();
            }

            GetR2PStatusRes response = null;
            if (!string.IsNullOrWhiteSpace(cb.ResponseStr))
            {
                response = JsonConvert.DeserializeObject<GetR2PStatusRes>(cb.ResponseStr);
            }

            if (response != null && response.status != "SUCCESSFUL" && cb.CallBackStatus != (int)CallBackStatusEnum.InProgress)
            {
                switch (response.reason)
                {
                    case "INTERNAL_PROCESSING_ERROR":
                        response.reason = this.GetErrorMessage(ErrorMessagesEnum.MOMOPAY_INTERNAL_PROCESSING_ERROR);
                        break;
                    case "COULD_NOT_PERFORM_TRANSACTION":
                        response.reason = this.GetErrorMessage(ErrorMessagesEnum.MOMOPAY_COULD_NOT_PERFORM_TRANSACTION);
                        break;
                    case "PAYER_NOT_FOUND":
                        response.reason = this.GetErrorMessage(ErrorMessagesEnum.MOMOPAY_PAYER_NOT_FOUND);
                        break;
                    case "PAYER_LIMIT_REACHED":
                        response.reason = this.GetErrorMessage(ErrorMessagesEnum.MOMOPAY_PAYER_LIMIT_REACHED);
                        break;
                    default:
                        response.reason = this.GetErrorMessage(ErrorMessagesEnum.MOMOPAY_CALLBACK_ERROR);
                        break;
                }
            }

            responseParameter.NetworkReference = response?.financialTransactionId;
            responseParameter.Success = responseParameter.IsPaid = response?.status == "SUCCESSFUL";
            responseParameter.IsMoMoPayPaid = responseParameter.IsPaid;
            responseParameter.Message = response?.status;
            responseParameter.PaidThrough = SupportChannel.Tahweel.ToString();
            responseParameter.Reason = response?.reason;
        }

        protected bool CheckCardTxn(T requestParameter, R responseParameter)
        {
            if (requestParameter.SystemReference > 0)
            {
                requestParameter.TxnId = requestParameter.SystemReference;
            }

            if (!string.IsNullOrWhiteSpace(requestParameter.MerchantReference) || requestParameter.TxnId > 0)
            {
                int terminalNodeId = 0;
                if (requestTerminal.TerminalId == Convert.ToDecimal(requestParameter.TerminalId))
                {
                    terminalNodeId = requestTerminal.NodeId;
                }
                else
                {
                    var reqTerminalDeviceIdentity = TerminalDBHelper.GetTerminalByTerminalId(Convert.ToDecimal(requestParameter.TerminalId));
                    if (reqTerminalDeviceIdentity != null)
                    {
                        terminalNodeId = reqTerminalDeviceIdentity.NodeId;
                    }
                }

                Transaction trans = null;
                if (!string.IsNullOrWhiteSpace(requestParameter.MerchantReference))
                {
                    trans = TransactionDBHelper.GetApprovalCardTransactionSelectByURN(requestParameter.MerchantReference, requestMerchant.MerchantRefId, terminalNodeId);
                }
                else
                {

                    trans = TransactionDBHelper.GetApprovalCardTransactionSelectByTxnId((long)requestParameter.TxnId, requestMerchant.MerchantRefId, terminalNodeId);

                }

                if (trans != null)
                {
                    if (!string.IsNullOrWhiteSpace(trans.OrderId))
                    {
                        int orderId = 0;
                        if (int.TryParse(trans.OrderId, out orderId))
                        {
                            var req_order = new OrderDetailsInqExternalReq
                            {
                                OrderId = orderId
                            };

                            var InvoiceResponse = InvoiceCloudCommunicator.Instance.SendRequest<OrderDetailsInqExternalRes>(req_order, InvoiceCloudCommunicatorServices.OrderDetailInq, RequestLanguage);
                            if (InvoiceResponse != null)
                            {
                                responseParameter.PayerName = InvoiceResponse.PayerName;
                            }
                        }
                    }

                    responseParameter.Date = trans.Date;
                    responseParameter.TxnDate = Convert.ToString(trans.Date.GetValueOrDefault().ToString("yyMMddHHmmss"));
                    responseParameter.AmountTrxn = (Convert.ToInt32(trans.Amount) + Convert.ToInt32(trans.FeeAmount == null ? 0 : trans.FeeAmount) + Convert.ToInt32(trans.TipAmount == null ? 0 : trans.TipAmount));
                    responseParameter.SystemTxnId = Convert.ToString(trans.ID);
                    responseParameter.SystemReference = trans.ID;
                    responseParameter.PaidThrough = SupportChannel.CubeCard.ToString();
                    responseParameter.MerchantReference = trans.URN;
                    responseParameter.NetworkReference = responseParameter.ExternalTxnId = trans.RRN != null ? trans.RRN.ToString() : trans.ExternalReceiptNo;
                    responseParameter.IsPaid = (trans.ResponseCode != null && trans.ResponseCode.Value == 0);
                    responseParameter.Success = true;
                    return true;
                }
            }

            return false;
        }
    }
}

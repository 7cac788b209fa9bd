/*
 * Starts a request-to-pay and returns its result on one of two paths. When the request is marked
 * as MoMo Pay and names an account, it checks sub-merchants and the shadow-balance limit. It then
 * posts a payment request to the bank's RESTful host, stores a pending callback record in the
 * database and in memory, logs the encrypted payloads and returns at once with a reference the
 * callback is later matched on. Otherwise it uses the QR order named by TxnId, or generates a new
 * QR through GenerateQRService. It then sends a signed SendRequestToPay through PWMSCommunicator
 * and copies the host's answer into the result. Both paths first normalize Amount and TxnId from
 * AmountTrxn and SystemReference.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BalanceManagement;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.PWMS;
using Framework.Definitions;
using Framework.Interfaces;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Common.Message.IntegrationMessages.MOMOPay;

namespace Framework.Core
{
    /// <summary>
    /// Request-to-pay operation; T and R must derive from R2PReq and R2PRes and have parameterless
    /// constructors, since the result is built with new R().
    /// </summary>
    public class R2P<T, R> : SOLRANEXOperationBase<T, R>
         where T : R2PReq, new()
        where R : R2PRes, new()
    {
        /// <summary>
        /// Passed as the communication-log id to LogManager.LogCommunicationMessage on the MoMo Pay
        /// path.
        /// </summary>
        private long comLogId;

        public override R ExecuteOperation(T requestParameter)
        {
            var result = new R();

            // A positive AmountTrxn takes precedence: Amount is recomputed from it using the
            // currency's decimal fraction count, overwriting any Amount the caller sent.
            if (requestParameter.AmountTrxn > 0)
            {
                var noOfDecimalFraction = CurrencyManagement.GetDecimalFraction(requestParameter.Currency);
                requestParameter.Amount = AmountConverter.ConvertFromPiaster(requestParameter.AmountTrxn, noOfDecimalFraction);
            }

            if (requestParameter.SystemReference > 0)
            {
                // backward comp: take value from SystemReference to TxnId
                requestParameter.TxnId = (long)requestParameter.SystemReference;
            }
            // Checked after both normalizations, so whichever of Amount or AmountTrxn was supplied
            // must yield a positive amount; this is a system exception, not a business one.
            if (requestParameter.Amount <= 0)
                throw new SOLRANEXSystemException(MwServerConstants.InvalidAmount);

            //MOMO PAY part
            if (requestParameter.IsMoMoPay && requestParameter.MomoPayAccountId != null)
            {
                // Serialized before AmountTrxn is rewritten below, so the logged request keeps the
                // caller's AmountTrxn (with Amount already normalized).
                var strRequest = JsonConvert.SerializeObject(requestParameter);
                if (!string.IsNullOrWhiteSpace(requestParameter.MomoPaySubMerchantsDataStr))
                {
                    // Duplicate merchants are detected by MerchantId only, e.g. two entries with
                    // MerchantId "12" give 1 distinct id against a count of 2, so
                    // RepeatedMerchants is thrown.
                    var masterMerchantsList = JsonConvert.DeserializeObject<List<MomoPaySubMerchantData>>(requestParameter.MomoPaySubMerchantsDataStr);
                    if (masterMerchantsList.Select(x => x.MerchantId).Distinct().Count() != masterMerchantsList.Count)
                        throw new SOLRANEXBusinessException(MwServerConstants.RepeatedMerchants);
                    // Accounts flagged as delivery, commission or logistic fees are rejected, but
                    // only when a sub-merchant list was supplied.
                    var momoPaySubMerchant = MomoPayAccountDbHelper.GetMomoPayAccount(requestParameter.MomoPayAccountId.Value);
                    if (momoPaySubMerchant.IsDelivery || momoPaySubMerchant.IsCommission || momoPaySubMerchant.IsLogisticFees)
                        throw new SOLRANEXBusinessException(MwServerConstants.InvalidMomoPayData);
                    // check if all master merchants exist, otherwise throws an exception
                    foreach (var masterMerchant in masterMerchantsList)
                    {
                        // long.Parse throws FormatException on ids that are not numeric, so a
                        // malformed entry aborts the request before any host call.
                        var masterMerchantId = long.Parse(masterMerchant.MerchantId);
                        var terminalId = long.Parse(masterMerchant.TerminalId);

                        // A missing CurrentUserBankId is passed as 0; any merchant failing the
                        // master-merchant check rejects the whole request.
                        if (!TerminalMerchantDBHelper.MomoPayValidateMerchantWithMasterMerchant(masterMerchantId, terminalId, requestParameter.CurrentUserBankId.GetValueOrDefault()))
                            throw new SOLRANEXBusinessException(MwServerConstants.InvalidMomoPayData);
                    }
                }

                // AmountTrxn is recomputed from Amount with the same fraction count, so the two
                // agree even when the caller sent only Amount; the int cast bounds the value to
                // Int32.
                var noOfDecimalFraction = CurrencyManagement.GetDecimalFraction(requestParameter.Currency);
                requestParameter.AmountTrxn = (int)AmountConverter.ConvertToPiaster(requestParameter.Amount, noOfDecimalFraction);
                var momoPayMerchantAccount = MomoPayAccountDbHelper.GetMomoPayAccount(requestParameter.MomoPayAccountId.GetValueOrDefault());
                // The first RESTful host registered for the caller's bank is used; other message
                // formats and banks are ignored.
                var hostCommunicator = MWServer.Instance.HostsFactory.HostsList.Where(s => s.MessageFormat == MessageFormat.RESTful)
                    .Where((s) => s.BankId == requestParameter.CurrentUserBankId).FirstOrDefault();
                // No host for the bank is reported as Upgradation, not Failure, and returns
                // without throwing.
                if (hostCommunicator == null)
                {
                    result.Success = SuccessEnum.Upgradation;
                    result.Message = GetErrorMessage(ErrorMessagesEnum.HostNotAvailable, CUBELang.English);
                    return result;
                }

                var merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId, false);

                ValidateShadowBalance validateShadowBalance = new ValidateShadowBalance();
                ValidateShadowBalanceReq validateShadowBalanceReq = new ValidateShadowBalanceReq()
                {
                    CurrentMerchant = merchant,
                    TxnAmount = requestParameter.AmountTrxn.ToString(),
                    TerminalId = requestParameter.TerminalId,
                    TxnTypeId = (int)TransactionType.R2P,
                    CurrencyId = Convert.ToInt32(requestParameter.Currency)
                };
                // The limit check receives the recomputed AmountTrxn as a string together with the
                // merchant loaded by MerchantRefId and the R2P transaction type.
                ValidateShadowBalanceRes valdateResult = validateShadowBalance.ShadowBalanceCheckLimit(validateShadowBalanceReq);

                // A failed limit check throws, and the checker's own ErrorMessage travels as the
                // inner exception.
                if (!valdateResult.Success)
                {
                    throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.InvalidTransactionAmount, CUBELang.English), new SOLRANEXBusinessException(valdateResult.ErrorMessage));
                }

                // One GUID serves as the external id in the packet, the request reference sent to
                // the host, the key of the callback record and pending request, and the reference
                // returned to the caller.
                var externalRequestReference = Guid.NewGuid();
                var addAdditionalConfiguration = new MOMOPayConfigurations
                {
                    TransactionType = MOMOPayConstants.MOMOPayTransactionType.Refund,
                    RequestReferenceId = externalRequestReference.ToString()
                };

                // Account credentials replace the host communicator's and are copied into the call
                // configuration only when both user id and password are non-empty.
                if ((!string.IsNullOrEmpty(momoPayMerchantAccount?.APIUserId)) && (!string.IsNullOrEmpty(momoPayMerchantAccount?.APIUserPassword)))
                {
                    hostCommunicator.APIUserId = addAdditionalConfiguration.MomoPayApiUser = momoPayMerchantAccount.APIUserId;
                    hostCommunicator.APIUserPassword = addAdditionalConfiguration.MomoPayApiPassword = momoPayMerchantAccount.APIUserPassword;
                }

                // Currency is sent as the cached currency's description and becomes null if the id
                // is not in the cache; the payer is identified by MSISDN using the request's
                // mobile number.
                var packetToSend = new SendR2PReq
                {
                    amount = AmountConverter.ToString(requestParameter.Amount),

                    currency = CacheManager.Instance.CurrencyList.FirstOrDefault(s => s.Id == requestParameter.Currency)?.Describtion,
                    externalId = externalRequestReference.ToString(),
                    payer = new Payer
                    {
                        partyIdType = "MSISDN",
                        partyId = requestParameter.MobileNumber
                    },
                    payerMessage = requestParameter.PayerMessage ?? string.Empty,
                    payeeNote = requestParameter.PayeeNote,
                };

                // ExternalRequest is stored before sending because it is saved as RequestStr on
                // the callback record and logged encrypted afterwards.
                ExternalRequest = JsonConvert.SerializeObject(packetToSend);
                var resultExternal = hostCommunicator.SendMessage(packetToSend, addAdditionalConfiguration);

                ExternalResponse = JsonConvert.SerializeObject(resultExternal);

                MOMOPayExternalRes response = null;
                // A non-null reply that is not a MOMOPayExternalRes makes this cast throw
                // InvalidCastException.
                if (resultExternal != null)
                {
                    response = (MOMOPayExternalRes)resultExternal;
                }

                // No reply is reported as Failure with the host-not-available text rather than as
                // an exception.
                if (response == null)
                {
                    result.Success = SuccessEnum.Failure;
                    result.Message = GetErrorMessage(ErrorMessagesEnum.HostNotAvailable, CUBELang.English);
                    return result;
                }

                // Only HTTP 202 Accepted counts as taken; the final outcome is not known here and
                // arrives later through the pending callback entry.
                if (response.ResponseCode != HttpStatusCode.Accepted)
                {
                    // The host's error body is parsed into a code and a message; an empty body
                    // deserializes to null.
                    var thirdPartyResResponse = JsonConvert.DeserializeObject<ErrorResponseRes>(response.ResponseStr);

                    if (thirdPartyResResponse != null)
                    {
                        switch (thirdPartyResResponse.code)
                        {
                            case "INTERNAL_PROCESSING_ERROR":
                                result.Message = GetErrorMessage(ErrorMessagesEnum.InternalProcessingError, CUBELang.English);
                                break;
                            case "COULD_NOT_PERFORM_TRANSACTION":
                                result.Message = GetErrorMessage(ErrorMessagesEnum.CouldNotPerformTransaction, CUBELang.English);
                                break;
                            case "PAYER_NOT_FOUND":
                                result.Message = GetErrorMessage(ErrorMessagesEnum.PayerNotFound, CUBELang.English);
                                break;
                            case "PAYER_LIMIT_REACHED":
                                result.Message = GetErrorMessage(ErrorMessagesEnum.PayerLimitReached, CUBELang.English);
                                break;
                            default:
                                result.Message = GetErrorMessage(ErrorMessagesEnum.HostNotAvailable, CUBELang.English);
                                break;
                        }
                    }
                    else
                    {
                        result.Message = GetErrorMessage(ErrorMessagesEnum.HostNotAvailable, CUBELang.English);
                    }

                    result.Success = SuccessEnum.Failure;
                    // The message returned is the host's own message when it is not blank,
                    // otherwise the localized host-not-available text.
                    result.Message = thirdPartyResResponse != null && !string.IsNullOrWhiteSpace(thirdPartyResResponse.message) ? thirdPartyResResponse.message : GetErrorMessage(ErrorMessagesEnum.HostNotAvailable, CUBELang.English);

                    return result;

                }

                // save third party request id (callbackrequest table) and timeout job 
                MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(new MomoPayCallBackRequest()
                {
                    IdGuid = externalRequestReference,
                    CallBackType = (int)MomoPayCallBackRequestType.R2P,
                    CallBackStatus = (int)MomoPayCallBackRequestStatus.Pending,
                    MerchantRefId = requestParameter.MerchantRefId,
                    RequestStr = ExternalRequest,
                    TerminalNodeId = requestParameter.TerminalNodeId,
                    MobileNumber = requestParameter.MobileNumber,
                    MomoPaySubMerchantsData = requestParameter.MomoPaySubMerchantsDataStr,
                    HostRefId = hostCommunicator.HostRefId,
                    MerchantReference = requestParameter.MerchantReference,
                    MomoPayApiUser = hostCommunicator.APIUserId,
                    MomoPayApiPassword = hostCommunicator.APIUserPassword,
                });
                // The record is saved to the database before the in-memory entry is added; RunTime
                // puts the entry's check 5 minutes ahead when the host uses ManualCheckStatus and
                // 8 minutes ahead otherwise. TryAdd returns false if the key already exists.
                MoMoPayCallBackManager.PendingRequests.TryAdd(externalRequestReference, new PendingRequest
                {
                    RunTime = hostCommunicator.ManualCheckStatus ? DateTime.Now.AddMinutes(5) : DateTime.Now.AddMinutes(8),
                    CallBackType = (int)MomoPayCallBackRequestType.R2P,
                    CallBackStatus = (int)MomoPayCallBackRequestStatus.Pending,
                    MerchantRefId = requestParameter.MerchantRefId,
                    TerminalNodeId = requestParameter.TerminalNodeId,
                    MobileNumber = requestParameter.MobileNumber,
                    HostId = hostCommunicator.HostID,
                    MomoPaySubMerchantsDataStr = requestParameter.MomoPaySubMerchantsDataStr,
                    MerchantReference = requestParameter.MerchantReference,
                    MomoPayApiUser = hostCommunicator.APIUserId,
                    MomoPayApiPassword = hostCommunicator.APIUserPassword,
                });

                // Success here only means the host accepted the request; MoMoPayR2PRef carries the
                // GUID so the caller can match the later outcome.
                result.Success = SuccessEnum.Success;
                result.TxnDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                result.ReceiverAccountNumber = requestParameter.MobileNumber;
                result.MerchantReference = requestParameter.MerchantReference;
                result.MoMoPayR2PRef = externalRequestReference.ToString();

                var requestResult = JsonConvert.SerializeObject(result);

                // All four payloads (caller request and response, host request and response) are
                // encrypted with RC5DataEncryption before LogCommunicationMessage stores them.
                var strEncReq = RC5DataEncryption.EncryptData(strRequest);
                var strEncRes = RC5DataEncryption.EncryptData(requestResult);
                var strEncEReq = RC5DataEncryption.EncryptData(ExternalRequest);
                var strEncERes = RC5DataEncryption.EncryptData(ExternalResponse);
                LogManager.LogCommunicationMessage(strEncReq, strEncRes, strEncEReq, strEncERes, 0, null, null, null, null, 0,
                    null, comLogId, null, null, null, null, null, null);

                return result;
            }

            TxnResult trxnResult = null;
            ISOMessage requestedISOMessage = null;

            string externalSystemRequest = string.Empty, externalSystemResponse = string.Empty;
            QROrder qrOrder = null;
            // A positive TxnId, possibly copied from SystemReference, selects an existing QR
            // order; otherwise a new QR is generated for the amount.
            if (requestParameter.TxnId > 0) // Fixed Amount
            {
                qrOrder = QROrderDBHelper.GetQROrder(requestParameter.TxnId);
                // The order must exist and carry a PWMSTxnId, because that id becomes the
                // MobileTransactionId of the host request.
                if (qrOrder == null || !qrOrder.PWMSTxnId.HasValue)
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTxnId);
                // The caller's ISOQR is echoed, and SystemReference and TxnId both get the
                // supplied TxnId.
                result.ISOQR = requestParameter.ISOQR;
                result.SystemReference = result.TxnId = requestParameter.TxnId;
            }

            else // Dynamic Amount
            {
                var amount = requestParameter.Amount;

                if (amount <= 0)
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidAmount);

                // AllowAnonymous is set on the nested operation so it can be run directly from
                // here.
                var generateQRService = new GenerateQRService
                {
                    AllowAnonymous = true,
                };

                // DateTimeLocalTrxn is a 20-character local timestamp followed by RandomNumber's
                // digits.
                var generateQRReq = new GenerateQRReq
                {
                    Amount = amount,
                    MerchantId = requestParameter.MerchantId,
                    TerminalId = requestParameter.TerminalId,
                    Validity = requestParameter.Validity,
                    MerchantReference = requestParameter.MerchantReference,
                    DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmssffffff") + RandomNumber(),
                    mVisaQR = false,
                    TahweelQR = true,
                    LoyaltyNumber = requestParameter.LoyaltyNumber,
                    CustomerLabel = requestParameter.CustomerLabel,
                    PurposeOfTransaction = requestParameter.PurposeOfTransaction,
                    BillNumber = requestParameter.BillNumber,
                    Tip = requestParameter.Tip,
                    ConvenienceFeeFixed = requestParameter.ConvenienceFeeFixed,
                    ConvenienceFeePercentage = requestParameter.ConvenienceFeePercentage,
                    ConsumerMobileNumber = requestParameter.ConsumerMobileNumber,
                    TransactionReference = requestParameter.TransactionReference,
                    Currency = requestParameter.Currency.ToString(),
                };

                var createQrResponse = generateQRService.ExecuteOperation(generateQRReq);

                // A failed QR generation is returned as Failure with the generator's message and
                // nothing is sent to the host.
                if (!createQrResponse.Success)
                {
                    result.Success = SuccessEnum.Failure;
                    result.Message = createQrResponse.Message;
                    return result;
                }

                qrOrder = QROrderDBHelper.GetQROrder(createQrResponse.TxnId);
                if (qrOrder == null || !qrOrder.PWMSTxnId.HasValue)
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTxnId);

                // The generated ISOQR is written back onto the request because the host request
                // below reads ISOQR from requestParameter.
                requestParameter.ISOQR = createQrResponse.ISOQR;
                result.ISOQR = createQrResponse.ISOQR;
                result.MName = createQrResponse.MName;
                result.SystemReference = result.TxnId = createQrResponse.TxnId;
            }

            // ChannelId comes from CubePwmsChannelId; MerchantId and ReceiverType are forwarded
            // from the caller unchanged.
            var hostRequest = new SendRequestToPayReq
            {
                MobileTransactionId = (long)qrOrder.PWMSTxnId.Value,
                To = requestParameter.MobileNumber,
                ISOQR = requestParameter.ISOQR,
                ChannelId = CubePwmsChannelId,
                MerchantId = requestParameter.MerchantId,
                ReceiverType = requestParameter.ReceiverType
            };

            // Only To, MobileTransactionId and ChannelId go into the secure hash, which is signed
            // with CubePwmsSecretKey.
            var dic = new Dictionary<string, string>
            {
                { SecureHashKeys.To.ToString(), hostRequest.To },
                { SecureHashKeys.MobileTransactionId.ToString(), hostRequest.MobileTransactionId.ToString() },
                { SecureHashKeys.ChannelId.ToString(), hostRequest.ChannelId.ToString() },
            };

            var data = SecureHashGenerator.ComposeData(dic);
            hostRequest.SecureHash = SecureHash.GenerateSecureHash(data, CubePwmsSecretKey);

            result.ExternalRequest = JsonConvert.SerializeObject(hostRequest);
            // Unlike the MoMo Pay path, a null host reply throws a system exception instead of
            // returning Failure.
            var hostResponse = PWMSCommunicator.Instance.SendRequest<SendRequestToPayRes>(hostRequest, PWMSCommunicatorActions.SendRequestToPay, requestParameter.RequestLanguage);
            if (hostResponse == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }

            result.ExternalResponse = JsonConvert.SerializeObject(hostResponse);

            // On a host failure the result still carries ExternalRequest and ExternalResponse
            // along with the host's message.
            if (!hostResponse.Success)
            {
                result.Success = SuccessEnum.Failure;
                result.Message = hostResponse.Message;
                return result;
            }

            // On success the receiver's name and scheme come from the host, while the account
            // number, merchant reference and validity are echoed from the request.
            result.Message = hostResponse.Message;
            result.Success = SuccessEnum.Success;
            result.ReceiverAccountNumber = requestParameter.MobileNumber;

            result.ReceiverName = hostResponse.ReceiverName;
            result.ReceiverScheme = hostResponse.ReceiverScheme;


            result.TxnDate = DateTime.Now.ToString("yyyyMMddHHmmss");

            result.MerchantReference = requestParameter.MerchantReference;

            result.Validity = requestParameter.Validity;


            return result;
        }

        /// <summary>
        /// Returns a fresh non-negative Int32 as decimal digits, appended to DateTimeLocalTrxn when
        /// a QR is generated.
        /// </summary>
        public string RandomNumber()
        {
            Random rnd = new Random();
            return rnd.Next().ToString();
        }

        #region Private
        /// <summary>
        /// Looks the key up in the ErrorMessages resources for the culture of lang and falls back
        /// to the enum name, e.g. "HostNotAvailable", when the resource is missing or blank.
        /// </summary>
        private string GetErrorMessage(ErrorMessagesEnum messageKey, CUBELang lang)
        {
            string message = messageKey.ToString();
            System.Globalization.CultureInfo culture = GetCulture(lang);
            object val = ErrorMessages.ResourceManager.GetObject(messageKey.ToString(), culture);
            if (val != null && !string.IsNullOrWhiteSpace(val.ToString()))
                message = val.ToString();

            return message;
        }
        #endregion
    }
}

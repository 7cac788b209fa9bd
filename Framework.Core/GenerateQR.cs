/*
 * Handles a PayLink "generate QR" request by validating its fields and then producing a QR payload
 * in one of two ways. CallUPGHost forwards the request to an external UPG host, while CallPWMSHost
 * either starts a Tahweel merchant transfer through PWMS or composes an mVisa or card QR locally
 * with the QR parser. The three overridden properties are hooks the base operation class reads to
 * decide which checks and hosts apply. Both paths share inherited request state (terminal,
 * merchant, merchant channel, bank configuration) and record what they send and receive in
 * ExternalRequest and ExternalResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DbPropertyLayer;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using SOLRANEX.Utilities;
using SOLRANEX.HostsCommunicatorEngine;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.IntegrationMessages.UPG;
using Common.Message.IntegrationMessages;
using Common.Constants.Resources;
using Framework.Manager;
using SOLRANEX.Adapters;
using Newtonsoft.Json;
using SOLRANEX.Security;
using SOLRANEX.DBHelper;
using MeezaDigitalIntegrationAdapter.QRParser;
using Framework.Interfaces;

namespace Framework.Core
{
    public class GenerateQR<T, R> : PayLinkOperationBase<T, R> where T : GenerateQRReq, new() where R : GenerateQRRes, new()
    {
        #region Properties

        /// <summary>
        /// True only when the bank has digital QR enabled, the bank allows Tahweel or mVisa, and
        /// the terminal is Tahweel, mVisa or not a card terminal. For example, a card-only terminal
        /// at a Tahweel-enabled bank gives false.
        /// </summary>
        protected override bool ValidatePWMS
        {
            get
            {
                if (requestBankConfiguration.IsDigQR)
                {
                    if ((requestBankConfiguration.DigQR_IsTahweel || requestBankConfiguration.DigQR_IsmVisa)
                        && (requestTerminal.IsTahweel || requestTerminal.IsMVisa || !requestTerminal.IsCard))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public override bool AllowCallUPG
        {
            // UPG calls are allowed only when the configured environment name equals the Test
            // environment's name.
            get { return SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Test.ToString(); }
        }

        protected override bool CheckDigitalQrTerminal
        {
            get
            {
                // In production a terminal qualifies if it is not a card terminal or supports
                // Tahweel or mVisa, and UPG merchants get no special case.
                if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Prod.ToString())
                {
                    if (!requestTerminal.IsCard || requestTerminal.IsTahweel || requestTerminal.IsMVisa)
                        return true;//ACC<-0->ACC Or PayLink

                    return false;
                }

                // Outside production a non-card terminal alone does not qualify; Tahweel or mVisa
                // support does, as does a UPG merchant when AllowCallUPG holds, which is only in
                // Test.
                if (requestTerminal.IsTahweel || requestTerminal.IsMVisa)
                    return true;//TestUPG //ACC<-0->ACC Or PayLink

                if (requestMerchant.IsUPG && AllowCallUPG)
                    return true;

                return false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The body is empty, so this operation runs no required-field checks here and relies on
        /// ValidateRequestParam.
        /// </summary>
        protected override void CheckRequiredFields(T requestParameter)
        {

        }

        protected override void ValidateRequestParam(T requestParameter)
        {
            // The currency is checked against the cached currency list only when supplied; a
            // non-numeric value makes Convert.ToInt32 throw a FormatException instead of this
            // exception.
            if (!string.IsNullOrWhiteSpace(requestParameter.Currency) && CacheManager.Instance.CurrencyList.Find(s => s.Id == Convert.ToInt32(requestParameter.Currency)) == null)
            {
                throw new SOLRANEXSystemException("Invalid Currency.");
            }

            // The percentage fee must lie in the inclusive range 0 to 100.
            if (requestParameter.ConvenienceFeePercentage < 0 || requestParameter.ConvenienceFeePercentage > 100)
            {
                throw new SOLRANEXSystemException("Invalid ConvenienceFeePercentage.");
            }

            // The fixed fee and AmountTrxn below share the same inclusive limit of fifteen nines;
            // negative values are rejected.
            if (requestParameter.ConvenienceFeeFixed < 0 || requestParameter.ConvenienceFeeFixed > 999999999999999)
            {
                throw new SOLRANEXSystemException("Invalid ConvenienceFeeFixed.");
            }

            // Each optional text field is checked only when non-blank, and only for its maximum
            // length; Validity must fit in 15 characters and MerchantReference in 300.
            if (!string.IsNullOrWhiteSpace(requestParameter.Validity) && requestParameter.Validity.Length > 15)
            {
                throw new SOLRANEXSystemException("Invalid Validity.");
            }

            if (!string.IsNullOrWhiteSpace(requestParameter.MerchantReference) && requestParameter.MerchantReference.Length > 300)
            {
                throw new SOLRANEXSystemException("Invalid MerchantReference.");
            }

            // The mobile number, loyalty number, customer label, purpose and bill number are each
            // limited to 25 characters.
            if (!string.IsNullOrWhiteSpace(requestParameter.ConsumerMobileNumber) && requestParameter.ConsumerMobileNumber.Length > 25)
            {
                throw new SOLRANEXSystemException("Invalid ConsumerMobileNumber.");
            }

            if (!string.IsNullOrWhiteSpace(requestParameter.LoyaltyNumber) && requestParameter.LoyaltyNumber.Length > 25)
            {
                throw new SOLRANEXSystemException("Invalid LoyaltyNumber.");
            }

            if (!string.IsNullOrWhiteSpace(requestParameter.CustomerLabel) && requestParameter.CustomerLabel.Length > 25)
            {
                throw new SOLRANEXSystemException("Invalid CustomerLabel.");
            }

            if (!string.IsNullOrWhiteSpace(requestParameter.PurposeOfTransaction) && requestParameter.PurposeOfTransaction.Length > 25)
            {
                throw new SOLRANEXSystemException("Invalid PurposeOfTransaction.");
            }

            if (!string.IsNullOrWhiteSpace(requestParameter.BillNumber) && requestParameter.BillNumber.Length > 25)
            {
                throw new SOLRANEXSystemException("Invalid BillNumber.");
            }

            if (requestParameter.AmountTrxn < 0 || requestParameter.AmountTrxn > 999999999999999)
            {
                throw new SOLRANEXSystemException("Invalid AmountTrxn.");
            }
        }

        /// <summary>
        /// Call UPG
        /// External implementation
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="responseParameter"></param>
        protected override void CallUPGHost(T requestParameter, R responseParameter)
        {
            // The adapter converts the internal UPGReq into the external request shape and is
            // filled with host data before use.
            UPGMessagesAdapter upgMessageAdapter = new UPGMessagesAdapter();
            ExternalUPGRequestBase UPGRequestBase = null;
            ExternalUPGResponseBase UpgResponse = null;
            UPGReq UPGMessage = new UPGReq();
            HostsCommunicatorWithVariables UpgHost = MWServer.Instance.HostsFactory.GetHost(UPGConstants.UPGHost);

            // Fails early, before anything is saved, if the UPG host is not registered in the
            // hosts factory.
            if (UpgHost == null)
            {
                throw new SOLRANEXSystemException("Could not find UPG host");
            }

            FillAdapterData(requestParameter, upgMessageAdapter, UpgHost);

            //Save data 
            QROrder qrOrder = new QROrder();
            // InitQROrder runs before the reference is replaced, so the saved order keeps the
            // caller's MerchantReference.
            InitQROrder(qrOrder, requestParameter);
            long merchantRef = QROrderDBHelper.SaveQROrder(qrOrder);
            // The saved order's id then replaces the request's MerchantReference, and InitMessage
            // sends that id to UPG as the merchant reference.
            requestParameter.MerchantReference = merchantRef.ToString();           

            //Init request message
            InitMessage(requestParameter, UPGMessage);

            //Send to external host
            UPGRequestBase = upgMessageAdapter.ConvertToExternalRequest(UPGMessage, MessageFormat.GenerateExternalQR);
            // The logged request is serialized before ServiceURl is assigned, so the logged JSON
            // does not contain the service path.
            ExternalRequest = JsonConvert.SerializeObject(UPGRequestBase);
            UPGRequestBase.ServiceURl = "paylink.svc/api/GenerateQR";
            // The host's reply is cast to ExternalUPGResponseBase; any other type yields null and
            // InitResponse then fails on the first field it reads.
            UpgResponse = UpgHost.SendMessage(UPGRequestBase) as ExternalUPGResponseBase;

            //Build Response
            InitResponse(responseParameter, UpgResponse);
            // The logged response is the mapped internal response, not the raw UPG reply.
            ExternalResponse = JsonConvert.SerializeObject(responseParameter);
        }

        protected void InitQROrder(QROrder entity, T requestParameter)
        {
            entity.MerchantReference = requestParameter.MerchantReference;
            // Merchant and terminal come from the resolved request context rather than the request
            // body.
            entity.MerchantRefId = requestMerchant.MerchantRefId;
            entity.TerminalNodeId = requestTerminal.NodeId;
            entity.BillNumber = requestParameter.BillNumber;
            // The order id is taken from BillNumber, so both columns hold the same value.
            entity.OrderId = requestParameter.BillNumber;
        }

        protected void InitResponse(R responseParameter, ExternalUPGResponseBase res)
        {
            responseParameter.InActiveMerchantOrTerminal = res.InActiveMerchantOrTerminal;
            responseParameter.IsmVisaQR = res.IsmVisaQR;
            responseParameter.ISOQR = res.ISOQR;
            responseParameter.IsTahweelQR = res.IsTahweelQR;
            responseParameter.MerchantReference = res.MerchantReference;
            responseParameter.Message = res.Message;
            responseParameter.MName = res.MName;
            // ReceiverCountryId, Success and TxnId arrive as strings and are parsed; a null or
            // malformed value throws and leaves the response partly filled.
            responseParameter.ReceiverCountryId = int.Parse(res.ReceiverCountryId);
            responseParameter.ResCode = res.ResCode;
            responseParameter.Success = bool.Parse(res.Success);
            responseParameter.SystemReference = res.SystemReference;
            responseParameter.TxnDate = res.TxnDate;
            responseParameter.TxnId = long.Parse(res.TxnId);
            responseParameter.Validity = res.Validity;
        }

        protected void InitMessage(T requestParameter, UPGReq req)
        {
            req.Amount = requestParameter.Amount;
            req.BillNumber = requestParameter.BillNumber;
            req.ConsumerMobileNumber = requestParameter.ConsumerMobileNumber;
            req.ConvenienceFeeFixed = requestParameter.ConvenienceFeeFixed;
            req.ConvenienceFeePercentage = requestParameter.ConvenienceFeePercentage;
            // A null Currency leaves req.Currency unset; any other value must parse as an integer
            // or int.Parse throws.
            if (requestParameter.Currency != null)
            {
                req.Currency = int.Parse(requestParameter.Currency);
            }
            req.CustomerLabel = requestParameter.CustomerLabel;
            req.DateTimeLocalTrxn = requestParameter.DateTimeLocalTrxn;
            req.LoyaltyNumber = requestParameter.LoyaltyNumber;
            // Merchant id, secret key and terminal id come from the merchant channel's UPG
            // settings, not from the request.
            req.MerchantId = merchantChannel.UPGMerchantId.ToString();
            req.MerchantReference = requestParameter.MerchantReference;
            req.mVisaQR = requestParameter.mVisaQR;
            req.PurposeOfTransaction = requestParameter.PurposeOfTransaction;
            // SecureHash carries the channel's UPG secret key as stored; no hash is computed here.
            req.SecureHash = merchantChannel.UPGSecretKey;
            req.TahweelQR = requestParameter.TahweelQR;
            // The terminal id sent is the channel's digital QR terminal, not the request terminal.
            req.TerminalId = merchantChannel.DigitalQRTerminalId.ToString();
            req.Tip = requestParameter.Tip;
            req.Validity = requestParameter.Validity;
            req.MaxNumberOfPayment = requestParameter.MaxNumberOfPayment;
        }

        /// <summary>
        /// Call PWMS
        /// </summary>
        /// <param name="requestParameter"></param>
        /// <param name="responseParameter"></param>
        protected override void CallPWMSHost(T requestParameter, R responseParameter)
        {
            //Only one
            if ((requestParameter.Tip && (requestParameter.ConvenienceFeeFixed > 0 || requestParameter.ConvenienceFeePercentage > 0))
                  || requestParameter.ConvenienceFeeFixed > 0 && (requestParameter.Tip || requestParameter.ConvenienceFeePercentage > 0)
                  || requestParameter.ConvenienceFeePercentage > 0 && (requestParameter.Tip || requestParameter.ConvenienceFeeFixed > 0))
            {
                // Rejects any request that sets more than one of Tip, a positive fixed fee and a
                // positive percentage fee. For example Tip with a fixed fee of 5 throws, while
                // only a 2.5 percentage fee passes.
                throw new SOLRANEXBusinessException(MwServerConstants.SetOnlyOneTipOrConvenienceFeeFixedOrConvenienceFeePercentage);
            }

            Terminal newTerminal = null;
            // TerminalId must be numeric, otherwise decimal.Parse throws.
            decimal mainTerminalId = decimal.Parse(requestParameter.TerminalId);

            // Reuses the already loaded request terminal when the ids match, avoiding a database
            // lookup.
            if (requestTerminal.TerminalId == mainTerminalId)
            {
                newTerminal = requestTerminal;
            }
            else
            {
                newTerminal = TerminalDBHelper.GetTerminalByTerminalId(mainTerminalId);
            }

            // The merchant is treated as active only when the request terminal, the resolved
            // terminal and the channel's terminals are all active.
            bool bActiveMerchOrTerminal = requestTerminal.Status == (int)TerminalStatus.Active && newTerminal.Status == (int)TerminalStatus.Active && merchantChannel.IsTerminalsActive;

            string MCC = Convert.ToString(requestMerchant.CategoryCodeId);
            string State = string.Empty;
            string mVisaAccountId = string.Empty;
            State state = null;
            // Tahweel needs the bank's digital QR and Tahweel flags, a Tahweel terminal that is
            // not suspended, and the active check above; mVisa follows the same pattern with its
            // own flags.
            bool bIsTahweelQR = requestBankConfiguration.IsDigQR && requestBankConfiguration.DigQR_IsTahweel
                && requestTerminal.IsTahweel && !requestTerminal.SuspendTahweel && bActiveMerchOrTerminal;
            bool bIsmVisaQR = requestBankConfiguration.IsDigQR && requestBankConfiguration.DigQR_IsmVisa
                && requestTerminal.IsMVisa && !requestTerminal.SuspendmVisa && bActiveMerchOrTerminal;
            if (requestParameter.AmountTrxn > 0)
            {
                //188 #2160
                int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(requestParameter.Currency));
                // AmountTrxn is converted with the currency's decimal fraction into Amount; when
                // AmountTrxn is 0 the Amount given in the request is kept.
                requestParameter.Amount = AmountConverter.ConvertFromPiaster(requestParameter.AmountTrxn, decimalFraction);
            }

            if (requestMerchant.StateId != null)
            {
                // The merchant's state name is used as MerchantCity in every QR; it stays empty
                // when StateId is null or not in the cached list.
                state = CacheManager.Instance.StateList.FirstOrDefault(s => s.Id == requestMerchant.StateId);
                if (state != null)
                {
                    State = state.Name;
                }
            }

            if (!(AllowAnonymous || requestParameter.ClientId == (long)ClientIdTypes.iOS || requestParameter.ClientId == (long)ClientIdTypes.Android))
            {
                // Unless the request is anonymous or from the iOS or Android client, OrderId is
                // replaced by eight digits taken from position 10 of the current tick count; for
                // an 18-digit count such as 638512345678901234 this gives 78901234.
                requestParameter.OrderId = DateTime.Now.Ticks.ToString().Substring(10, 8);
            }

            //isAnonymous
            QROrder qrOrder = new QROrder();
            // The order is saved once now to obtain an id, and again at the end only if a QR
            // string was produced.
            qrOrder.MerchantRefId = requestMerchant.MerchantRefId;
            qrOrder.TerminalNodeId = requestTerminal.NodeId;
            long validity = 0;

            // An explicit Validity wins; if it is not a whole number TryParse leaves validity at
            // 0. Without one, the bank's configured transaction validity applies when validity is
            // enabled for the bank, and otherwise it stays 0.
            if (!string.IsNullOrWhiteSpace(requestParameter.Validity))
			{
                long.TryParse(requestParameter.Validity, out validity);
            }
            else if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.IsValidityEnabled, bankId) && validity == 0)
            {
                //#9757 From HC
                long.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TransactionValidityMinutes, bankId), out validity);
            }

            // The same validity is stored on the order, sent to PWMS as TransactionValidity and
            // returned in the response.
            qrOrder.Validity = validity;

            //#1476 : New castle Req, CommunicationLogReader, CommunicationLogSender, CommunicationLog
            //Save request received source node
            if (CommunicationLogTerminalNodeId != null && requestTerminal.NodeId != (int)CommunicationLogTerminalNodeId)
            {
                qrOrder.ReqTerminalNodeId = (int)CommunicationLogTerminalNodeId;
            }

            // Optional references are copied only when non-blank, leaving the order's defaults
            // otherwise.
            if (!string.IsNullOrWhiteSpace(requestParameter.MerchantReference))
            {
                qrOrder.MerchantReference = requestParameter.MerchantReference;
            }
            if (!string.IsNullOrWhiteSpace(requestParameter.OrderId))
            {
                qrOrder.OrderId = requestParameter.OrderId;
            }
            if (!string.IsNullOrWhiteSpace(requestParameter.BillNumber))
            {
                qrOrder.BillNumber = requestParameter.BillNumber;
            }
            if (!String.IsNullOrWhiteSpace(requestParameter.TransactionReference))
            {
                qrOrder.TransactionReference = requestParameter.TransactionReference;
            }

            long? mVisaOrderId = null;
            // An mVisa order is created only for an eligible mVisa terminal with a linked account
            // and a request asking for mVisa; its id is linked to the QR order before the first
            // save.
            if (bIsmVisaQR && requestTerminal.mVisaAccountId != null && requestParameter.mVisaQR)
            {
                mVisaAccount account = mVisaAccountDBHelper.GetmVisaAccount(requestTerminal.mVisaAccountId.Value);
                if (account != null && !string.IsNullOrWhiteSpace(account.AccountId))
                {
                    // The stored account id is trimmed and decrypted; if the account is missing or
                    // blank, mVisaAccountId stays empty and the QR or transfer request carries an
                    // empty PAN.
                    mVisaAccountId = RC4DataEncryption.DecryptData(account.AccountId.Trim());
                }

                //Save mVisaOrder
                mVisaOrderId = mVisaOrderDBHelper.SavemVisaOrder(new mVisaOrder()
                {
                    OrderId = requestParameter.OrderId,
                    Amount = requestParameter.Amount,
                    Date = DateTime.Now,
                    TerminalNodeId = requestTerminal.NodeId,
                    Status = (int)TransactionResponseStatus.Pending
                });

                responseParameter.IsmVisaQR = true;

            }

            qrOrder.mVisaOrderId = mVisaOrderId;

            //1952 for Light Box 
            if (requestParameter.IsFromLightBox)
            {
                // LightBox takes precedence; otherwise IsFromQRLink equal to true marks a merchant
                // page order, and any other value marks an API order.
                qrOrder.OrderSource = (int)QrOrderSource.LightBox;
            }
            else
            {
                qrOrder.OrderSource = requestParameter.IsFromQRLink == true ? (int)QrOrderSource.MerchantPage : (int)QrOrderSource.Api;
            }

            // The returned id becomes the reference number in the Tahweel request, the reference
            // label in the mVisa QR, and TxnId and SystemReference in the response.
            qrOrder.Id = QROrderDBHelper.SaveQROrder(qrOrder); //returned

            // Exactly one of the three branches below runs at most; if the terminal is eligible
            // but the request asks for neither QR type and the terminal is not a card terminal, no
            // QR string is produced.
            if (bIsTahweelQR && requestParameter.TahweelQR)
            {
                // MaxNumberOfPayment defaults to 1 when not given; MID and StoreLabel both use the
                // support services merchant id formatted without decimals.
                StartMerchantTransferReq tahweelReq = new StartMerchantTransferReq()
                {
                    Amount = requestParameter.Amount,
                    IsQR = true,
                    MID = merchantChannel.MerchantIdForSupportServices.ToString("0"),
                    TID = requestTerminal.TerminalId.ToString("0"),
                    MerchantCategoryCode = MCC,
                    CountryCode = QRConstants.CountryCode,
                    MerchantName = requestMerchant.MerchantName,
                    ChannelId = CubePwmsChannelId,
                    OrderId = requestParameter.OrderId,
                    BillNumber = requestParameter.BillNumber,
                    ConsumerMobileNumber = requestParameter.ConsumerMobileNumber,
                    LoyaltyNumber = requestParameter.LoyaltyNumber,
                    CustomerLabel = requestParameter.CustomerLabel,
                    PurposeOfTransaction = requestParameter.PurposeOfTransaction,
                    Tip = requestParameter.Tip,
                    PromptBillNumber = requestParameter.PromptBillNumber,
                    PromptConsumerMobileNumber = requestParameter.PromptConsumerMobileNumber,
                    PromptStoreLabel = requestParameter.PromptStoreLabel,
                    PromptLoyaltyNumber = requestParameter.PromptLoyaltyNumber,
                    PromptCustomerLabel = requestParameter.PromptCustomerLabel,
                    PromptPurposeOfTransaction = requestParameter.PromptPurposeOfTransaction,
                    MerchantCity = State,
                    ReferenceNumber = qrOrder.Id.ToString(),
                    StoreLabel = merchantChannel.MerchantIdForSupportServices.ToString("0"),
                    //#3406
                    TransactionValidity = (long?)validity,
                    ConvenienceFeeFixed = requestParameter.ConvenienceFeeFixed,
                    ConvenienceFeePercentage = requestParameter.ConvenienceFeePercentage,
                    MaxNumberOfPayment = requestParameter.MaxNumberOfPayment == null ? 1 : (int)requestParameter.MaxNumberOfPayment
                };

                if (requestParameter.mVisaQR)
                    tahweelReq.mVisaAccountId = mVisaAccountId;

                Dictionary<string, string> tahweelFields = new Dictionary<string, string>();
                // The secure hash covers only amount, MID and channel id, composed and signed with
                // the PWMS secret key. Amount is formatted with "N2", so 1234.5 becomes "1,234.50"
                // under an English culture.
                tahweelFields.Add(SecureHashKeys.Amount.ToString(), tahweelReq.Amount.ToString("N2"));
                tahweelFields.Add(SecureHashKeys.MID.ToString(), tahweelReq.MID);
                tahweelFields.Add(SecureHashKeys.CI.ToString(), tahweelReq.ChannelId.ToString());
                var composedTahweelString = SecureHashGenerator.ComposeData(tahweelFields);
                tahweelReq.SecureHash = SecureHash.GenerateSecureHash(composedTahweelString, CubePwmsSecretKey);

                ExternalRequest = JsonConvert.SerializeObject(tahweelReq);
                //send to PWMS - Start Merchant Transfer
                StartMerchantTransferRes tahweelResponse = PWMSCommunicator.Instance.SendRequest<StartMerchantTransferRes>(tahweelReq, PWMSCommunicatorActions.StartMerchantTransfer, RequestLanguage);

                // A null reply is treated as a connection failure and thrown rather than returned.
                if (tahweelResponse == null)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
                }

                ExternalResponse = JsonConvert.SerializeObject(tahweelResponse);
                // On a PWMS rejection only Success and Message are set and the method returns, so
                // TxnId, validity and the second order save are skipped.
                if (!tahweelResponse.Success)
                {
                    responseParameter.Success = tahweelResponse.Success;
                    responseParameter.Message = tahweelResponse.Message;
                    return;
                }

                //#6232 save pending txnId to generate QR
                qrOrder.PWMSTxnId = tahweelResponse.TxnId;

                // PWMSTxnId set just above is persisted only by the final save, which runs because
                // ISOQR is expected to be non-empty here.
                responseParameter.ISOQR = tahweelResponse.ISOQR;
                responseParameter.IsTahweelQR = true;
            }
            else if ((!bIsTahweelQR || !requestParameter.TahweelQR) && bIsmVisaQR && requestParameter.mVisaQR)
            {
                //For Generate MVisaQR from Credit card and Mvisa QR
                QRData mVisaQrData = new QRData(false)
                {
                    MerchantCategoryCode = MCC,
                    TransactionCurrency = QRConstants.TransactionCurrency,
                    TransactionAmount = Convert.ToString(requestParameter.Amount),
                    CountryCode = QRConstants.CountryCode,
                    MerchantName = requestMerchant.MerchantName,
                    MerchantCity = State,
                    AdditionalDataFieldTemplate = new AdditionalDataFieldTemplate()
                    {
                        ReferenceLabel = qrOrder.Id.ToString(),
                        StoreLabel = merchantChannel.MerchantIdForSupportServices.ToString("0"),
                        PurposeOfTransaction = requestParameter.PurposeOfTransaction
                    },
                    MVisaAccountInformation = new MVisaAccountInformation() { PAN = mVisaAccountId }
                };

                // The mVisa QR is composed locally with the order id as reference label and the
                // decrypted account id as PAN, with no call to PWMS.
                responseParameter.ISOQR = Parser.ComposeQRISO(mVisaQrData, true);
            }
            else if (!bIsTahweelQR && !bIsmVisaQR && requestTerminal.IsCard)
            {
                // A plain card QR is built only when neither Tahweel nor mVisa is eligible and the
                // terminal supports cards; it labels the terminal id instead of an order
                // reference.
                QRData qrData = new QRData(false)
                {
                    MerchantCategoryCode = MCC,
                    TransactionCurrency = QRConstants.TransactionCurrency,
                    TransactionAmount = Convert.ToString(requestParameter.Amount),
                    CountryCode = QRConstants.CountryCode,
                    MerchantName = requestMerchant.MerchantName,
                    MerchantCity = State,
                    AdditionalDataFieldTemplate = new AdditionalDataFieldTemplate()
                    {
                        TerminalLabel = requestTerminal.TerminalId.ToString(),
                        BillNumber = requestParameter.BillNumber,
                        StoreLabel = merchantChannel.MerchantIdForSupportServices.ToString("0"),
                        CustomerLabel = requestParameter.CustomerLabel,
                        PurposeOfTransaction = requestParameter.PurposeOfTransaction
                    }
                };

                responseParameter.ISOQR = Parser.ComposeQRISO(qrData, true);
            }
            
            //#9428
            responseParameter.TxnId = qrOrder.Id;
            // TxnDate is the local time as twelve digits, two each for year, month, day, hour,
            // minute and second.
            responseParameter.TxnDate = string.Format("{0:yyMMddHHmmss}", DateTime.Now);
            responseParameter.MName = requestMerchant.MerchantName;
            responseParameter.Validity = validity.ToString();
            responseParameter.MerchantReference = requestParameter.MerchantReference;

            responseParameter.Success = true;
            // SystemReference mirrors TxnId, which is the saved order's id.
            responseParameter.SystemReference = (int)responseParameter.TxnId;
            responseParameter.InActiveMerchantOrTerminal = !bActiveMerchOrTerminal;

            if (!bActiveMerchOrTerminal)
            {
                // This message is replaced by "Success" below whenever a QR string was produced,
                // so it survives only when no QR exists.
                responseParameter.Message = MwServerConstants.InActiveMerchantOrTerminal;
            }

            if (!string.IsNullOrWhiteSpace(responseParameter.ISOQR))
            {
                // The QR string is parsed back so its additional data template can be stored on
                // the order in serialized form.
                QRData qrData = Parser.ComposeQrData(responseParameter.ISOQR);
                responseParameter.Message = "Success";

                //1895
                if (qrData.AdditionalDataFieldTemplate != null)
                {
                    ILVItem additional = Parser.ComposeAdditionalDataFieldTemplate(qrData.AdditionalDataFieldTemplate);

                    if (additional != null)
                    {
                        qrOrder.AdditionalDataField = additional.ToString();
                    }
                }

                //1952
                if (requestParameter.IsFromLightBox)
                {
                    // Order source is recomputed with the same rule as before the first save, so
                    // the value does not change.
                    qrOrder.OrderSource = (int)QrOrderSource.LightBox;
                }
                else
                {
                    // The final SaveQROrder call reuses the same object, which now carries the id,
                    // PWMS transaction id and additional data.
                    qrOrder.OrderSource = requestParameter.IsFromQRLink == true ? (int)QrOrderSource.MerchantPage : (int)QrOrderSource.Api;
                }

                //Update QrOrder
                QROrderDBHelper.SaveQROrder(qrOrder);
            }
        }

        #endregion
    }
}

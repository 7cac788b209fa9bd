/*
 * Creates a payment-link order for a merchant and terminal by checking both in the database,
 * deciding which payment channels apply, and forwarding a signed order request to the invoice
 * cloud communicator. ValidateRequest rejects empty identifiers and amounts before Execute runs.
 * Execute writes the chosen payment method and the sender settings back onto the request before
 * copying them into the external request, so those steps must stay ahead of the request build.
 * AddSecureToRequest stamps and signs the outgoing request, and ActiveSMSApi picks the bank-level
 * or global SMS setting.
 */
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages.Invoice;
using Common.Message.MerchantMessages.InvoiceCloudMessages;
using Common.Constants;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using System;
using System.Collections.Generic;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.DBHelper;
using Common.Constants.Resources;

namespace SOLRANEX.MerchantManagement.Invoice
{
    public class SavePayLinkOrder<T, R>
        : TransformOperationBase<T, R> where T : SavePayLinkOrderReq, new() where R : SavePayLinkOrderRes, new()
    {
        public SavePayLinkOrder()
        {
        }

        protected override bool CheckSystemMode
        {
            get { return true; }
        }

        /// <summary>
        /// Only a null request or a zero MerchantId, NodeId or Amount is rejected here. Whether the
        /// merchant and terminal actually exist is checked later in Execute.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderRequest);
            }

            if (requestParameter.MerchantId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }

            if (requestParameter.NodeId == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            }

            if (requestParameter.Amount == 0)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderAmount);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            var merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId, false);
            // Check Whether The Merchant is Exist Or Not
            if (merchant == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderMerchantId);
            }

            // The terminal lookup uses the request's NodeId, but the external request later sends
            // the terminal's own TerminalId.
            var terminal = TerminalDBHelper.GetTerminal(requestParameter.NodeId);

            if (terminal == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            }

            // Check Whether The Terminal associated with The Merchant is Exist Or Not
            var TerminalMerchant =
                TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId, merchant.MerchantRefId);
            if (TerminalMerchant == null)
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.InvalidInitiateOrderTerminalId);
            }

            BankConfiguration bankConfiguration =
                CacheManager.Instance.GetBankConfiguration(merchant.BankId.GetValueOrDefault());
            if (bankConfiguration == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.BankConfigurationMissing);
            }

            var isTahweel = false;
            var ismVisa = false;
            var isCard = false;



            // For POS and SoftPOS terminals, the QR channels depend on the linked DigQR terminal,
            // whose suspension flags are the ones checked. If DigQRNodeId is null or that terminal
            // is not found, both QR flags stay false.
            if(terminal.TerminalTypeId == (int)TerminalTypes.POSTerminal ||
                    terminal.TerminalTypeId == (int)TerminalTypes.SoftPOS) 
            {
                if(terminal.Status != (int)TerminalStatus.Active)
                {
                    throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.TerminalIsInactive);
                }
               
                if(terminal.DigQRNodeId != null) 
                {
                    var terminalQR = TerminalDBHelper.GetTerminal((long)terminal.DigQRNodeId);
                    if(terminalQR != null) 
                    {
                        isTahweel = terminalQR.Status == (int)TerminalStatus.Active  &&
                            terminal.Status == (int)TerminalStatus.Active &&
                            terminal.IsTahweel &&
                            bankConfiguration.IsDigQR && bankConfiguration.DigQR_IsTahweel && terminalQR.IsTahweel && !terminalQR.SuspendTahweel;

                        ismVisa = terminalQR.Status == (int)TerminalStatus.Active &&
                            terminal.Status == (int)TerminalStatus.Active &&
                            terminal.IsMVisa &&
                            bankConfiguration.IsDigQR && bankConfiguration.DigQR_IsmVisa && terminalQR.IsMVisa && !terminalQR.SuspendmVisa;
                    }
                }
            }
            else 
            {              
                // Other terminal types carry the QR flags themselves, so their own status, channel
                // flags and suspension flags are used.
                isTahweel = terminal.Status == (int)TerminalStatus.Active &&
                            bankConfiguration.IsDigQR && bankConfiguration.DigQR_IsTahweel && terminal.IsTahweel && !terminal.SuspendTahweel;

                ismVisa = terminal.Status == (int)TerminalStatus.Active &&
                            bankConfiguration.IsDigQR && bankConfiguration.DigQR_IsmVisa && terminal.IsMVisa && !terminal.SuspendmVisa;
            }

            // On the Live environment, a UPG merchant's QR flags come only from its UPG account.
            // This replaces every bank and terminal condition computed above. isCard is computed
            // afterwards and is not affected.
            if (SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Live.ToString() && merchant.IsUPG)
            {
                var upgAccount = UPGAccountDataDBHelper.GetUPGAccountData(merchant.UPGAccountId);

                 isTahweel = upgAccount.IsMeezaDigitalEnabled;
                 ismVisa = upgAccount.IsmVisaEnabled;
            }

            // Card payment needs an active terminal, e-commerce enabled for the bank, at least one
            // of the three e-commerce gateways, and the terminal's card flag.
            isCard = terminal.Status == (int)TerminalStatus.Active &&
                        bankConfiguration.IsEcommerce &&
                        (bankConfiguration.IsEcommerce_ICS || bankConfiguration.IsEcommerce_NPS || bankConfiguration.IsEcommerce_NPG) &&
                        terminal.IsCard;

            // Example: isTahweel true, ismVisa false and isCard false give Aggregated. Any QR flag
            // together with isCard gives Mix. All three flags false leave no channel, so the
            // request is rejected.
            if ((isTahweel || ismVisa) && isCard)
            {
                requestParameter.PaymentMethod = (int)PaymentMethodType.Mix;
            }
            else if ((isTahweel || ismVisa) && !isCard)
            {
                requestParameter.PaymentMethod = (int)PaymentMethodType.Aggregated;

            }
            else if (isCard && !isTahweel && !ismVisa)
            {
                requestParameter.PaymentMethod = (int)PaymentMethodType.Card;
            }
            else
            {
                throw new SOLRANEXBusinessException(InvoiceCloudCommunicatorErrorsConstants.PaymentChannelsDisabled);
            }

            // These values are written onto the request so that they are carried into the external
            // request built below.
            requestParameter.EmailSenderAddress = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MailFrom,
                merchant.BankId);

            var activeSMSApi = ActiveSMSApi(merchant.BankId);
            if (!string.IsNullOrWhiteSpace(activeSMSApi))
            {
                // The SMS API name is compared without regard to case. The global switch is read
                // through Convert.ToBoolean, which gives false for a null value and throws on text
                // that is not a boolean.
                if (SMSAPIType.UPG.ToString().Equals(activeSMSApi, StringComparison.InvariantCultureIgnoreCase) && Convert.ToBoolean(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpgSetSenderNameByBank)))
                {
                    //SMS Sender Config
                    var upgSMSSEnderName = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UpgSmsSenderName,
                        merchant.BankId);
                    // An empty bank-level sender name leaves any sender name the caller supplied
                    // unchanged.
                    if (!string.IsNullOrEmpty(upgSMSSEnderName))
                    {
                        requestParameter.SMSSenderName = upgSMSSEnderName;
                    }
                }
            }

            InitiateOrderExternalReq initiateOrderExternalReq = new InitiateOrderExternalReq
            {
                Amount = requestParameter.Amount,
                BillerRefNumber = requestParameter.BillerRefNumber,
                CallBackURL = requestParameter.CallBackUrl,
                Currency = requestParameter.Currency,
                ExpiryDateTime = requestParameter.ExpiryDateTime,
                InsertionDateTime = requestParameter.InsertionDateTime,
                MerchantId = requestParameter.MerchantId,
                NotificationMethod = requestParameter.NotificationMethod,
                NotificationValue = requestParameter.NotificationValue,
                PayerName = requestParameter.PayerName,
                TerminalId = (long)terminal.TerminalId,
                PaymentMethod = requestParameter.PaymentMethod,
                MerchantName = merchant.MerchantName,
                TerminalPublicKey = terminal.WT_PublicKey,
                IsCubeRequest = true,
                MaxNumberOfPayment = requestParameter.MaxNumberOfPayment,
                SMSSenderName = requestParameter.SMSSenderName,
                EmailSenderAddress = requestParameter.EmailSenderAddress,
                IsTahweel = isTahweel,
                IsmVisa = ismVisa,
                IsCard = isCard,
                Notes = requestParameter.AdditionalInfo,
                BankURL = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BankURL, profile.BankId),
                MerchantPayLinkUrl = merchant.MerchantPayLinkUrl
            };
            // The description is passed on only when the environment name matches Live, ignoring
            // case. Elsewhere it is left unset.
            if (SOLRANEX_App_GlobalResources.EnvironmentName.ToUpper() == EnvironmentName.Live.ToString().ToUpper())
            {
                initiateOrderExternalReq.Description = requestParameter.Description;
            }

            // Signing has to come last, after every field is set, because it also stamps the
            // transaction time that goes into the hash.
            initiateOrderExternalReq = AddSecureToRequest(initiateOrderExternalReq);

            var initiateOrderExternalRes =
                InvoiceCloudCommunicator.Instance.SendRequest<InitiateOrderExternalRes>(
                    initiateOrderExternalReq);

            // A failed remote call surfaces the remote message as a business exception, so the
            // response fields are set only on success.
            if (!initiateOrderExternalRes.Success)
            {
                throw new SOLRANEXBusinessException(initiateOrderExternalRes.Message);
            }

            responseParameter.OrderId = initiateOrderExternalRes.OrderId;
            responseParameter.OrderUrl = initiateOrderExternalRes.OrderURL;
            responseParameter.MaxNumberOfPayment = initiateOrderExternalRes.MaxNumberOfPayment;
        }

        /// <summary>
        /// Sets the transaction time on the request and signs it. It changes the object passed in
        /// and returns that same object.
        /// </summary>
        private InitiateOrderExternalReq
            AddSecureToRequest(InitiateOrderExternalReq requestObj)
        {
            var secretKey = InvoiceCloudCommunicatorConstants.INVSecretKey;
            // Local time as twelve digits, two each for year, month, day, hour, minute and second.
            // It is set on the request before hashing so the sent value matches the signed one.
            requestObj.TxnDateTime = DateTime.Now.ToString("yyMMddHHmmss");
            
            // Only these three fields go into the hash. MerchantId is formatted with no decimal
            // places so that its text is a plain whole number.
            Dictionary<String, String> parametersDict = new Dictionary<String, string>()
                {
                    { InvoiceCloudCommunicatorConstants.TxnDateTime, requestObj.TxnDateTime },
                    { InvoiceCloudCommunicatorConstants.TerminalId, requestObj.TerminalId.ToString() },
                    { InvoiceCloudCommunicatorConstants.MerchantId, requestObj.MerchantId.ToString("0") }
                };
            requestObj.hmac =
                InvoiceCloudCommunicator.Instance.GenerateRequestSecureHash(parametersDict, secretKey);

            return requestObj;
        }

        /// <summary>
        /// A merchant without a bank reads the global ActiveSMSApi setting. Otherwise the setting
        /// is read for that bank id.
        /// </summary>
        private string ActiveSMSApi(long? bankId)
        {
            if(bankId == null)
            {
                var defaultActiveSMSApi = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ActiveSMSApi);

                return defaultActiveSMSApi;
            }

            var activeSMSApi = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ActiveSMSApi, bankId);

            return activeSMSApi;
        }
    }
}

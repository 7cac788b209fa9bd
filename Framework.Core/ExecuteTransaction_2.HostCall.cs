/*
 * Sends one payment transaction to the host selected by its HostID and reports the outcome through
 * the response object and shared instance state. The host is resolved first, request fields are
 * filled, and a message adapter is built from the host's message type and format. MT0320 and
 * MT0400 on four classic formats then return early. Other requests get format-specific
 * preparation, one request conversion, an optional CYBERSOURCE pre-check and a format-specific
 * send. The reply is converted, masked and logged before SendPostNetworkSMS builds and sends the
 * SMS. Instance fields such as merchantChannel, TxnTypeId, maskedCardNo, isAutoBatch and the
 * External/Internal request and response logs are shared across these steps.
 */
using Common.Constants;
using Common.Exceptions;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.EPG;
using Common.Message.IntegrationMessages.MPGS;
using Common.Message.IntegrationMessages.RENMETECTouchPoints;
using Common.Message.IntegrationMessages.CyberSource;
using Framework.Manager;
using Hangfire;
using Newtonsoft.Json;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using System;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Transactions;
using System.Web;
using Newtonsoft.Json.Linq;

namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R>
        where T : ExecuteTransactionReq, new()
        where R : ExecuteTransactionRes, new()
    {
        /// <summary>
        /// The returned string is a new log id, used to tag the SMS. Network failures do not change
        /// it; they show up in txResponse, mainly through RoutingResult.HostTimeUnsatisfy. Missing
        /// hosts or accounts and refused pre-checks throw SOLRANEXBusinessException. The method
        /// returns before the SMS step on a timeout, on a challenge, and on the non-PC000000 NPS
        /// and NPG paths.
        /// </summary>
        private string HostCallExecute(ExecuteTransactionReq transaction, ExecuteTransactionRes txResponse, long communicationLogId, long? bankId)
        {
            string messageLogId = null;

            // The "N" format gives 32 hex digits with no hyphens. The id is made before any branch
            // so that every early SendPostNetworkSMS call and the timeout and challenge returns
            // hand back the same value.
            messageLogId = Guid.NewGuid().ToString("N");

            // For MT0904 with PC970000 the host id is replaced before the lookup, so GetHost below
            // uses the updated HostID.
            if (transaction.MessageTypeID == MessageTypeConstants.MT0904 && transaction.ProcessingCode == ProcessingCodeConstants.PC970000)
                UpdateHostIdFromDCCHostId(transaction, bankId);
            var host = MWServer.Instance.HostsFactory.GetHost(transaction.HostID);
            // An unknown host id stops the method here, before any field filling or network work.
            if (host == null)
                throw new SOLRANEXBusinessException(MwServerConstants.HostNotExist);
            // A HostName already on the request is kept; the host's name is only a fallback.
            transaction.HostName = transaction.HostName ?? host.Name;
            // A null bankId is looked up as 0. bankConfig is read later only by the CYBERSOURCE
            // pre-check condition.
            var bankConfig = CacheManager.Instance.GetBankConfiguration(bankId ?? 0);

            // FillTxnTypeId is called again after the format-specific blocks, before the main
            // request is converted.
            FillTxnTypeId(transaction, host);
            FillTxnEntryMode(transaction, host);
            CheckMerchantForMPGS(transaction, host);
            CheckMerchantForMIGS(transaction, host);

            txResponse.HostID = transaction.HostID;
            // These are set on the host instance before any SendMessage call in this method.
            host.CommunicationLogId = communicationLogId;
            host.MerchantId = transaction.CardAcceptorIDcode;
            // The card number fill runs again after the format-specific steps and, if maskedCardNo
            // is still blank, once more before the response is masked.
            FillPlainCardNoAndMaskedCardNo(transaction);
            // Every request and response conversion, SMS template and terminal check in this
            // method goes through this adapter.
            var adapter = MessagesAdapter.CreateAdapter(host.MessageType, host.MessageFormat);
            FillAdapterData(transaction, communicationLogId, adapter, host);

            /////////////TerminalMerchantMapping Idenfitication Check//////////////// 
            adapter.CheckTerminalWithMerchant(transaction);

            // For Calling SNF Settlement From Background Process
            if (transaction.MessageTypeID == MessageTypeConstants.MT0500 && isAutoBatch)
                ComposeField63ForSettlement(transaction);

            #region "Pre-Network call setup" 
            // Both start as null, so the MT0320 path passes a null request to SendPostNetworkSMS.
            ExternalRequestBase message = null;
            ExternalResponseBase messageFormat = null;
            #endregion

            #region FepReversal
            // MT0320 on the four listed formats uses the batch upload instead of the normal send.
            // Any other format leaves the switch and continues down the general path.
            if (transaction.MessageTypeID == MessageTypeConstants.MT0320)
            {
                switch ((MessageFormat)host.MessageFormat)
                {
                    case MessageFormat.ISO_87:
                    case MessageFormat.FEP:
                    case MessageFormat.FDMS_BASE24_VISA:
                    case MessageFormat.SwiftV4Custom:
                        // SendUploadBatch returns the host reply directly; no request is converted
                        // in this method on this path.
                        messageFormat = SendUploadBatch(transaction, txResponse, adapter, host);
                        return SendPostNetworkSMS(transaction, txResponse, adapter, message, messageFormat, bankId, messageLogId);
                }
            }
            #endregion

            #region FepTransactionInquiry
            else if (transaction.MessageTypeID == MessageTypeConstants.MT0400)
            {
                // MT0400 on the same four formats goes through CheckTransactionAndRevesal. That
                // call returns the request it used and sets messageFormat through ref, so both
                // reach the SMS step.
                switch ((MessageFormat)host.MessageFormat)
                {
                    case MessageFormat.ISO_87:
                    case MessageFormat.FEP:
                    case MessageFormat.FDMS_BASE24_VISA:
                    case MessageFormat.SwiftV4Custom:
                        {
                            message = CheckTransactionAndRevesal(transaction, txResponse, host, adapter, ref messageFormat);
                            return SendPostNetworkSMS(transaction, txResponse, adapter, message, messageFormat, bankId, messageLogId);
                        }
                }
            }
            #endregion


            // Each of NPS, MADA, NPG and AFS gets its own data fill before the STAN is checked and
            // the original transaction's data is copied in.
            if ((MessageFormat)(object)host.MessageFormat == MessageFormat.NPS)
            {
                ////////////Check NPS Connection Status//////////
                CheckNPSConnectionStatus();

                //////////////Check HostId in Mezza For Moto Flag////////////
                CheckMotoFlag(transaction);

                ///////////////Fill Data For NPS////////////
                FillDataForNPS(transaction, bankId);
                FillEncryptedCardNo();
            }
            else if ((MessageFormat)(object)host.MessageFormat == MessageFormat.MADA)
            {
                FillDataForMada(transaction, bankId);
            }
            else if ((MessageFormat)(object)host.MessageFormat == MessageFormat.NPG)
            {
                FillDataForNPG(transaction, bankId);
            }
            else if ((MessageFormat)(object)host.MessageFormat == MessageFormat.AFS)
            {
                FillDataForAFS(transaction, bankId);
            }
            ////////STANGenerator////////////
            CheckStanWithIncrement(transaction, host);
            FillDataFromOriginalTrxn(transaction, host, txResponse);
            // hostConfg holds the per-format configuration passed to SendMessage and MaskRequest.
            // It stays null for formats without a branch below, and for EPG when no account is
            // found.
            AdditionalConfigurations hostConfg = null;
            if ((MessageFormat)(object)host.MessageFormat == MessageFormat.CYBERSOURCE)
            {                
                CybersourceConfigurations cybersourceConfg = null;
                // cybersourceConfg is always null when passed; the filled configuration comes back
                // as the return value.
                hostConfg = FillCyberSourceConfigurations(transaction, host, adapter, cybersourceConfg);
                if (hostConfg != null)
                {
                    adapter.ThirdPartyCertificationNumber = ((CybersourceConfigurations)hostConfg)?.ThirdPartyCertificationNumber;
                }
                if (string.IsNullOrWhiteSpace(transaction.FingerPrintReference))
                {
                    // The reference is a 14-digit local timestamp plus six digits from random. A
                    // draw of 42 becomes "000042", giving 20 characters in all. An existing
                    // reference is kept.
                    transaction.FingerPrintReference = DateTime.Now.ToString("yyyyMMddHHmmss") + random.Next(0, 999999).ToString("D6");
                }
            }
            else if ((MessageFormat)host.MessageFormat == MessageFormat.AMEXTOUCHPOINT)
            {
                string subMerchantId = null, subMerchantName = null;
                // The sub-merchant fields stay null when the channel has no touch-point account id
                // or the account lookup returns null.
                if (merchantChannel.TouchPointAccountId != null)
                {
                    var tpAccount = TouchPointAccountDBHelper.GetTouchPointAccount((long)merchantChannel.TouchPointAccountId);
                    subMerchantId = tpAccount?.SubMerchantId;
                    subMerchantName = tpAccount?.SubMerchantName;
                }
                // A TxnTypeId of 38 selects Refund here and 4 for the adapter's TransactionTypeId
                // below. Any other value gives None and 0.
                hostConfg = new RENMETECTouchPointsConfigurations()
                {
                    RENMETECTouchPointsTransactionType = TxnTypeId == 38 ? 
                                                        RENMETECTouchPointConstants.TrasnactionType.Refund : RENMETECTouchPointConstants.TrasnactionType.None,
                    IsWebRequest = transaction.IsWebRequest,
                    SubMerchantId = subMerchantId,
                    SubMerchantName = subMerchantName
                };
                // Merchant identity comes from the host and sub-merchant identity from the
                // touch-point account; the adapter reads both through AdditionalData.
                var sharedNode = new SharedReq { merchantId = host.TPMerchantId, merchantName = host.TPMerchantName, subMerchantId= subMerchantId, subMerchantName=subMerchantName};
                adapter.AdditionalData = sharedNode;
                adapter.StoreId = host.TPEncryptionKey;
                adapter.TransactionTypeId = TxnTypeId == 38 ? 4 : 0;
            }
            else if ((MessageFormat)host.MessageFormat == MessageFormat.EPG)
            {
                // With no account id, or an account lookup that returns null, no EPG configuration
                // is built. The send step later throws only when the account id itself is null.
                if (merchantChannel.EPGAccountId != null)
                {
                    var epgAccount = EPGAccountDBHelper.GetEPGAccount((long)merchantChannel.EPGAccountId);
                    if (epgAccount != null)
                    {
                        var epgConf = new EPGConfigurations()
                        {
                            SSLCertContent = epgAccount.SSLCertContent,
                            SSLCertPassword = epgAccount.SSLCertPassword,
                            Customer = epgAccount.Customer,
                            UserName = epgAccount.UserName,
                            Password = epgAccount.Password
                        };

                        // For PC200000 an extra request is sent here, ahead of the main one. Its
                        // masked request and response are kept in AdditionalExternalRequest and
                        // AdditionalExternalResponse.
                        if(transaction.ProcessingCode == ProcessingCodeConstants.PC200000)
                        {
                            epgConf.EPGTransactionType = EPGConstants.TrasnactionType.Enrollment;
                            //send enrollment message
                            adapter.EPGTxnTypeId = epgConf.EPGTransactionType;
                            var req = adapter.ConvertToExternalRequest(transaction, host.MessageFormat);
                            if (req != null)
                            {
                                string req_3dversion = MaskRequest(transaction, req.ToString(), host, epgConf);
                                AdditionalExternalRequest = req_3dversion;
                            }
                            var res = host.SendMessage(req, epgConf);
                            if (res != null)
                            {
                                string res_3dversion = MaskRequest(transaction, res.ToString(), host, null);
                                AdditionalExternalResponse = res_3dversion;
                            }
                            // After enrollment the type defaults to Inquiry. It is raised to
                            // Refund only when the reply's Status.Identifier equals "O".
                            epgConf.EPGTransactionType = EPGConstants.TrasnactionType.Inquiry;
                            if(res != null)
                            {
                                // The reply is cast straight to EPGRes, and its Response text is
                                // parsed as QueryTransactionRes JSON.
                                var epgRes = (EPGRes)res;
                                if(epgRes!=null && !string.IsNullOrWhiteSpace(epgRes.Response))
                                {
                                    var epgQueryTxnRes = JsonConvert.DeserializeObject<QueryTransactionRes>(epgRes.Response);
                                    if(epgQueryTxnRes!=null && epgQueryTxnRes.Transaction!=null && epgQueryTxnRes.Transaction.Status !=null && !string.IsNullOrWhiteSpace(epgQueryTxnRes.Transaction.Status.Identifier) && epgQueryTxnRes.Transaction.Status.Identifier == "O")
                                    {
                                        epgConf.EPGTransactionType = EPGConstants.TrasnactionType.Refund;                                        
                                    }
                                }
                            }
                        }
                        // Later assignments override earlier ones. PC200200 without a 3DS XID and
                        // without enforcement becomes Sale, then Void. A 3DS XID under enforcement
                        // gives Payment for any processing code, including after enrollment.
                        if(!merchantChannel.Enforce3DSecure && transaction.ProcessingCode != ProcessingCodeConstants.PC200000)
                        {
                            epgConf.EPGTransactionType = EPGConstants.TrasnactionType.Sale;
                        }
                        if (!string.IsNullOrWhiteSpace(transaction.vpc_3DSXID) && merchantChannel.Enforce3DSecure)
                        {
                            epgConf.EPGTransactionType = EPGConstants.TrasnactionType.Payment;
                        }
                        else if(transaction.ProcessingCode == ProcessingCodeConstants.PC200200 || transaction.ProcessingCode == ProcessingCodeConstants.PC020000)
                        {
                            epgConf.EPGTransactionType = EPGConstants.TrasnactionType.Void;
                        }
                        else if(transaction.ProcessingCode == ProcessingCodeConstants.PC200300)
                        {
                            epgConf.EPGTransactionType = EPGConstants.TrasnactionType.Refund;
                        }
                        hostConfg = epgConf;
                        // The adapter receives the final type so that the main conversion at the
                        // request step matches the configuration sent.
                        adapter.EPGTxnTypeId = epgConf.EPGTransactionType;
                    }
                }
            }            

            FillPlainCardNoAndMaskedCardNo(transaction);            

            if ((MessageFormat)(object)host.MessageFormat == MessageFormat.NPS)
            {
                // For NPS and NPG, any processing code other than PC000000 leaves through the
                // refund/sale call. Web requests with such codes are refused first with a
                // localized error.
                if (transaction.ProcessingCode != ProcessingCodeConstants.PC000000)
                {
                    if (transaction.IsWebRequest)
                        throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.WebRequestRefundNotAllow, RequestLanguage));

                    // The result of CallRefundSaleForNPS is returned as-is, skipping conversion,
                    // logging and the SMS step.
                    return CallRefundSaleForNPS(transaction, messageLogId);
                }
            }            
            else if ((MessageFormat)(object)host.MessageFormat == MessageFormat.NPG)
            {
                if (transaction.ProcessingCode != ProcessingCodeConstants.PC000000)
                {
                    if (transaction.IsWebRequest)
                        throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.WebRequestRefundNotAllow, RequestLanguage));

                    return CallRefundSaleForNPG(transaction, messageLogId);
                }
            }

            FillTxnTypeId(transaction, host);

            #region Compose MPGS config
            MPGSConfigurations mpgsConfg = null;
            if ((MessageFormat)(object)host.MessageFormat == MessageFormat.MPGS)
            {
                // The configuration is built from the channel's support-services merchant ref id,
                // the bank id and the host ref id.
                mpgsConfg = ComposeMPGSConfg(transaction, merchantChannel.MerchantRefIdForSupportServices, bankId, host.HostRefId);
                adapter.AdditionalData = mpgsConfg; //for accessing transaction type at adapter side                

                // Authorization requests are updated here, before conversion, and again just
                // before the MPGS send.
                if (mpgsConfg != null && mpgsConfg.TrxnType == MPGSConstants.TransactionType.Authorization)
                    UpdateReqIfTxnAuthrizationForMPGS(transaction);                  
            }
            #endregion            


            ////////////////////////////////Check Meeza Pre-Authorization Request Or Normal/////////////////////////
            if ((MessageFormat)(object)host.MessageFormat == MessageFormat.NPS)
            {
                // The reason code is set after the NPS data fill and before conversion, so the
                // converted request carries it.
                if (merchantChannel.IsMeezaPreAuth)
                    transaction.MsgReasonCode = "06";
                else
                    transaction.MsgReasonCode = "00";
            }



            // This is the only conversion of the main request. Only the CYBERSOURCE recovery path
            // below builds further requests.
            message = adapter.ConvertToExternalRequest(transaction, host.MessageFormat);


            #region CheckDM
            /////////////////////////////////Check DM (Decision Manager) For Cybersource/////////////////////////
            if((MessageFormat)host.MessageFormat == MessageFormat.CYBERSOURCE)
            {
                if (!merchantChannel.CyberSourceAccountId.Any())
                    throw new SOLRANEXBusinessException(MwServerConstants.CyberSourceNotExist);

                // A web Sale or Refund is checked unless IgnoreDMCardNotPresent is set. A non-web
                // request of any TxnTypeId is checked unless IgnoreDMCardPresent is set. A web
                // PreAuthorization is never checked.
                if(((TxnTypeId == (int)TransactionTypeId.Sale || TxnTypeId == (int)TransactionTypeId.Refund) 
                        && transaction.IsWebRequest && !bankConfig.IgnoreDMCardNotPresent) 
                    || (!transaction.IsWebRequest && !bankConfig.IgnoreDMCardPresent))
                {
                    var hostConf = (SOLRANEX.HostsCommunicatorEngine.CybersourceConfigurations)hostConfg;

                    // The pre-check request is derived from the already converted main message.
                    var adapterDMRequest = adapter.ConvertToDCRequest(transaction, message);

                    if (adapterDMRequest != null)
                    {
                        string req_3dversion = MaskRequest(transaction, adapterDMRequest.ToString(), host, null);
                        AdditionalExternalRequest = req_3dversion;
                    }
                    // The type is switched to ExecuteDecisionManager only for this send. It is put
                    // back after both success checks, so the main send uses the original type.
                    var tempTrasactionType = hostConf.TxnTypeId;
                    hostConf.TxnTypeId = CyberSourceConstants.TrasnactionType.ExecuteDecisionManager;
                    var dmCardResponse = host.SendMessage(adapterDMRequest, hostConf);

                    if (dmCardResponse != null)
                    {
                        string res_3dversion = MaskRequest(transaction, dmCardResponse.ToString(), host, null);
                        AdditionalExternalResponse = res_3dversion;
                    }

                    if (dmCardResponse == null || dmCardResponse.RoutingResult == RoutingResult.HostTimeUnsatisfy)
                        throw new SOLRANEXBusinessException(MwServerConstants.CyberSourceInvalidDecisionManager);

                    var cardResponse = new ExecuteTransactionRes();
                    // The reply is converted into a separate response object, leaving txResponse
                    // untouched; only its TxnResponseCode is examined.
                    adapter.ConvertFromExternalResponse(dmCardResponse, cardResponse);
                    if(string.IsNullOrWhiteSpace(cardResponse.TxnResponseCode) || cardResponse.TxnResponseCode != MiGSConstants.SuccessActionCode)
                        throw new SOLRANEXBusinessException(MwServerConstants.RefusedFromDecisionManager);
                    hostConf.TxnTypeId = tempTrasactionType;
                }
            }
            #endregion

            // The shadow balance limit is checked for every format except TCP_ISO8583, after
            // conversion and before any send.
            if ((int)host.MessageFormat != (int)MessageFormat.TCP_ISO8583)
                ShadowBalanceCheckLimit(transaction);

            
            #region Network Call
            // This block only masks and records the outgoing request; the sends happen in the
            // format branches below.
            try
            {               
                /////////// Send Request to Host /////////////
                if (message != null)
                {
                    string req_3dversion = MaskRequest(transaction, message.ToString(), host, hostConfg);
                    // MessageTypeId, MessageFormatId and ExternalRequest are recorded only when a
                    // request was produced.
                    MessageTypeId = Convert.ToInt32(host.MessageType);
                    MessageFormatId = Convert.ToInt32(host.MessageFormat);
                    ExternalRequest = req_3dversion;
                }
            }
            catch (Exception ex)
            {
                // Host and adapter exception details are collected before the caught exception is
                // added and thrown again.
                FillListExceptionDetailsFromAdapterAndHostCommuicator(host, adapter);
                ListExceptionDetails.Add(new ExceptionDetails(ex));
                throw ex;
            }

            if ((MessageFormat)host.MessageFormat == MessageFormat.MPGS)
            {
                try
                {
                    // The account check sits inside the try, so the catch still records exception
                    // details when it fails.
                    if (merchantChannel.MPGSAccountId == null || !merchantChannel.MPGSAccountId.Any())
                        throw new SOLRANEXBusinessException(MwServerConstants.MPGSNotExist);
                    if (mpgsConfg != null && mpgsConfg.TrxnType == MPGSConstants.TransactionType.Authorization)
                        UpdateReqIfTxnAuthrizationForMPGS(transaction);

                    messageFormat = host.SendMessage(message, mpgsConfg);
                    if (messageFormat != null)
                    {
                        // The reply is converted and order ids are filled for any reply. The auth
                        // code update and parameter cleanup run only on the success action code.
                        adapter.ConvertFromExternalResponse(messageFormat, txResponse);
                        FillMPGSOrderIdAndMPGSTrxnId(txResponse);
                        if (txResponse.TxnResponseCode == MiGSConstants.SuccessActionCode)
                        {
                            var msgFormat = messageFormat as MPGSRes;
                            if (msgFormat.transaction != null && !string.IsNullOrWhiteSpace(msgFormat.transaction.authorizationCode))
                                UpdateAuthCodeForMPGS(transaction, msgFormat);

                            CleanParameterForMPGS(txResponse);
                        }                            
                    }
                    else
                        throw new SOLRANEXBusinessException(MwServerConstants.HostError);
                }
                catch (Exception)
                {
                    FillListExceptionDetailsFromAdapterAndHostCommuicator(host, adapter);
                    // Because messageFormat is set before conversion, a failure while converting
                    // still leaves the host reply serialized in ExternalResponse.
                    if (messageFormat != null)
                        ExternalResponse = JsonConvert.SerializeObject(messageFormat);
                    throw;
                }
            }
            else if ((MessageFormat)host.MessageFormat == MessageFormat.CYBERSOURCE)
            {
                if (!merchantChannel.CyberSourceAccountId.Any())
                    throw new SOLRANEXBusinessException(MwServerConstants.CyberSourceNotExist);

                messageFormat = host.SendMessage(message, hostConfg);
                if (messageFormat != null)                    
                    ExternalResponse = JsonConvert.SerializeObject(messageFormat);

                // A null reply or a blank Response text counts as no answer and triggers the
                // recovery steps below.
                var messageFormatCS = (CyberSourceRes)messageFormat;
                if (messageFormatCS == null || string.IsNullOrWhiteSpace(messageFormatCS.Response))
                {                        
                    // The flag becomes true only when a transaction search finds a matching
                    // summary. Every other path, including a sent timeout void or reversal, ends
                    // in HostError.
                    bool isVerificationOrFall = false;
                    if (!transaction.IsWebRequest)
                    {
                        // POSEntryMode is left-padded to three digits and its first two are kept.
                        // For example, "51" becomes "051", then "05", and "7" becomes "007", then
                        // "00".
                        string strPOSEntryMode = transaction.POSEntryMode?.PadLeft(3, '0')?.Substring(0, 2);
                        if (TxnTypeId == (int)TransactionTypeId.Sale || TxnTypeId == (int)TransactionTypeId.Refund || TxnTypeId == (int)TransactionTypeId.PreAuthorization)
                        {
                            // A Sale or Refund with prefix 01, 07, 02 or 80 searches for the
                            // transaction. Prefix 05 sends a void for Refund and PreAuthorization,
                            // or a reversal for Sale. Other cases send nothing.
                            if ((TxnTypeId == (int)TransactionTypeId.Sale || TxnTypeId == (int)TransactionTypeId.Refund)
                                && !string.IsNullOrWhiteSpace(strPOSEntryMode) && (strPOSEntryMode == "01" || strPOSEntryMode == "07" || 
                                                                                    strPOSEntryMode == "02" || strPOSEntryMode == "80"))
                            {
                                var cyberSourceReqConfg = (CybersourceConfigurations)hostConfg;
                                cyberSourceReqConfg.TxnTypeId = CyberSourceConstants.TrasnactionType.TransactionSearch;
                                adapter.IsTransactionSearch = true;

                                #region TransactionSearch
                                // The search keys on the ClientReferenceCode from the empty reply;
                                // a null reply leaves TransactionNo null.
                                transaction.TransactionNo = messageFormatCS?.ClientReferenceCode;
                                message = adapter.ConvertToExternalRequest(transaction, host.MessageFormat);

                                AdditionalExternalRequest = message.ToString();

                                messageFormat = host.SendMessage(message, cyberSourceReqConfg);
                                if (messageFormat != null)
                                {
                                    AdditionalExternalResponse = messageFormat.ToString();

                                    // The reply text is parsed back as CyberSourceRes, and its
                                    // Response text is then parsed as ValidateAuthenticationRes.
                                    var cyberSourceRes = JsonConvert.DeserializeObject<CyberSourceRes>(messageFormat.ToString());
                                    if (cyberSourceRes != null && !string.IsNullOrWhiteSpace(cyberSourceRes.Response))
                                    {
                                        var res = JsonConvert.DeserializeObject<ValidateAuthenticationRes>(cyberSourceRes.Response);
                                        if (res != null && res._embedded != null && res._embedded.transactionSummaries != null)
                                        {
                                            // The first summary that has both
                                            // clientReferenceInformation and hostReconciliationId
                                            // is taken. Its id is kept on the configuration as
                                            // TranactionNo.
                                            var result = res._embedded.transactionSummaries.FirstOrDefault(x => x.clientReferenceInformation != null 
                                                            && x.hostReconciliationId != null);
                                            if (result != null)
                                            {
                                                cyberSourceReqConfg.TranactionNo = result.id;
                                                isVerificationOrFall = true;
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }
                            else if (!string.IsNullOrWhiteSpace(strPOSEntryMode) && strPOSEntryMode == "05")
                            {
                                var cyberSourceReqConfg = (CybersourceConfigurations)hostConfg;
                                if (TxnTypeId == (int)TransactionTypeId.Refund || TxnTypeId == (int)TransactionTypeId.PreAuthorization)
                                {
                                    cyberSourceReqConfg.TxnTypeId = CyberSourceConstants.TrasnactionType.TimeOutVoid;
                                    adapter.IsTimeOutVoid = true;
                                }
                                else
                                {
                                    cyberSourceReqConfg.TxnTypeId = CyberSourceConstants.TrasnactionType.TimeOutReversal;
                                    adapter.IsTimeOutReversal = true;
                                }

                                // The reply's ClientReferenceTransactionId is used first, then any
                                // TranactionNo already stored on the configuration.
                                transaction.TransactionNo = messageFormatCS?.ClientReferenceTransactionId ?? cyberSourceReqConfg.TranactionNo;
                                message = adapter.ConvertToExternalRequest(transaction, host.MessageFormat);

                                AdditionalExternalRequest = message.ToString();

                                messageFormat = host.SendMessage(message, cyberSourceReqConfg);
                                if (messageFormat != null)
                                    AdditionalExternalResponse = messageFormat.ToString();
                            }
                        }
                    }
                    else if (TxnTypeId == (int)TransactionTypeId.Sale || TxnTypeId == (int)TransactionTypeId.Refund)
                    {
                        // Web Sale and Refund requests without a usable reply queue
                        // ReversalTransaction as a Hangfire background job. HostError is still
                        // thrown below.
                        BackgroundJob.Enqueue(() => ReversalTransaction(transaction, message, transactionMerchant, transactionTerminal));
                    }

                    if (!isVerificationOrFall)
                        throw new SOLRANEXBusinessException(MwServerConstants.HostError);
                }                    
            }                
            else if ((MessageFormat)host.MessageFormat == MessageFormat.EPG)
            {
                // The EPG account check runs here, after any enrollment send and the request
                // conversion have already happened.
                if (merchantChannel.EPGAccountId == null)
                    throw new SOLRANEXBusinessException(MwServerConstants.EPGNotExist);

                messageFormat = host.SendMessage(message, hostConfg);
                if (messageFormat != null)
                    ExternalResponse = JsonConvert.SerializeObject(messageFormat);                    
            }
            else if ((MessageFormat)(object)host.MessageFormat == MessageFormat.AMEXTOUCHPOINT)
            {
                messageFormat = host.SendMessage(message, hostConfg);
                if (messageFormat != null)
                    ExternalResponse = JsonConvert.SerializeObject(messageFormat);
            }
            else
            {
                // Auto-batch sends on the four classic formats are wrapped so that a read failure
                // can trigger a reversal. All other cases send without this handling.
                if (isAutoBatch && ((MessageFormat)host.MessageFormat == MessageFormat.ISO_87 || (MessageFormat)host.MessageFormat == MessageFormat.SwiftV4Custom || (MessageFormat)host.MessageFormat == MessageFormat.FDMS_BASE24_VISA || (MessageFormat)host.MessageFormat == MessageFormat.FEP))
                {
                    try
                    {
                        messageFormat = host.SendMessage(message);
                    }
                    catch (Exception ex)
                    {
                        // A reversal is sent only for MT0200 when the inner exception's message
                        // equals ErrorInReadingMessageFromServer.
                        if (ex.InnerException != null && ex.InnerException.Message == MwServerConstants.ErrorInReadingMessageFromServer && transaction.MessageTypeID == MessageTypeConstants.MT0200)
                            SendRevesalTxn(transaction, txResponse, adapter, host);

                        FillListExceptionDetailsFromAdapterAndHostCommuicator(host, adapter);

                        throw;
                    }
                }
                else
                {
                    messageFormat = host.SendMessage(message);
                }
            }

            // With no reply, or a HostTimeUnsatisfy result, the timeout is set on txResponse and
            // the method returns before conversion, masking, the STAN update and SMS.
            if (messageFormat == null || messageFormat.RoutingResult == RoutingResult.HostTimeUnsatisfy)
            {
                FillListExceptionDetailsFromAdapterAndHostCommuicator(host, adapter);
                txResponse.RoutingResult = RoutingResult.HostTimeUnsatisfy;
                return messageLogId;
            }

            adapter.ConvertFromExternalResponse(messageFormat, txResponse);
            
            // Only "00" sets Success; any other code leaves Success as it was.
            if (txResponse.TxnResponseCode == "00")
                txResponse.Success = true;

            // A challenge returns before the STAN update, the response logging and the SMS step.
            if (txResponse.ChallengeRequired)
                return messageLogId;
            UpdateStanForResponse(transaction, txResponse, host);

            FillListExceptionDetailsFromAdapterAndHostCommuicator(host, adapter);

            //////To Encrypt Full PAN of Response////////
            var internalResponse = JsonConvert.SerializeObject(txResponse);
            // externalResponse starts as the raw reply text and is masked only when the request
            // carries a PAN.
            var externalResponse = messageFormat.ToString();
            if (!string.IsNullOrWhiteSpace(transaction.PAN))
            {
                // This makes sure a masked number exists both for MaskResponse and for
                // SendPostNetworkSMS, which writes it into PAN.
                if (string.IsNullOrWhiteSpace(maskedCardNo))
                    FillPlainCardNoAndMaskedCardNo(transaction);

                // MaskResponse returns the masked internal JSON and rewrites externalResponse
                // through ref.
                internalResponse = MaskResponse(transaction, internalResponse, ref externalResponse);                    
            }

            InternalResponse = internalResponse;
            ExternalResponse = externalResponse;                

            #endregion 

            return SendPostNetworkSMS(transaction, txResponse, adapter, message, messageFormat, bankId, messageLogId);
        }

        /// <summary>
        /// Builds the SMS from the adapter's template and always returns the log id it was given,
        /// so callers can return its result directly.
        /// </summary>
        private string SendPostNetworkSMS(ExecuteTransactionReq transaction, ExecuteTransactionRes txResponse, MessagesAdapter adapter, ExternalRequestBase message, ExternalResponseBase messageFormat, long? bankId, string messageLogId)
        {
            #region Post-Network call setup - SMS
            // PAN is overwritten with maskedCardNo before the template is built, so the template
            // and any later reader of transaction see the masked value. On the MT0320 and MT0400
            // paths this is the value from the earlier card fill.
            transaction.PAN = maskedCardNo;
            txResponse.SignatureRequired = transaction.SignatureRequired;

            // message may be null here, as on the MT0320 path, and messageFormat is whatever reply
            // reached this step.
            var smsModel = adapter.GenerateSMSTemplate(transaction, txResponse, message, messageFormat,bankId);
            if (smsModel != null && smsModel.IsSendSMS)
            {
                // The SMS is sent only when a template exists and its IsSendSMS flag is set;
                // messageLogId tags it.
                SendSMS(bankId, smsModel, messageLogId);
            }

            #endregion

            return messageLogId;
        }
    }
}

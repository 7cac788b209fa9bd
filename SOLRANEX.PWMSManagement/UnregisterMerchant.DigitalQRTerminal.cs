/*
 * Removes a digital QR terminal from a merchant. ValidateRequest checks the required fields and
 * loads the merchant and terminal into instance fields. BeforeExecute may then check a secure
 * hash, and a mismatch clears the validity flag. Execute throws on an invalid flag; otherwise,
 * inside one transaction, it writes an audit record when the merchant's wallet matches the
 * terminal's wallet and then deletes the terminal. Any failure in Execute becomes a failed
 * response, and when logging succeeds the message carries a tracking number.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Framework.Core;
using SOLRANEX.Utilities;
using Framework.Manager;
using SOLRANEX.DBHelper;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Framework.Definitions;
using Newtonsoft.Json;
using Common.Constants;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.MerchantManagement;
using Common.Message.PWMSMessages;
using Common.Message.MerchantMessages;

namespace SOLRANEX.PWMSManagement
{
    public class UnregisterMerchant<T, R> : CubeOperationBase<T, R>
    where T : UnregisterWalletMerchantReq, new()
    where R : UnregisterWalletMerchantRes, new()
    {
        #region Class Variables

        /// <summary>
        /// Id of the communication log saved in Execute, used to link exception and
        /// encrypted-response logs; it stays zero until SaveCommunicationLogsAndExceptionLogs sets
        /// it.
        /// </summary>
        Int64 currCommunicationLog;
        bool isRequestValid;
        /// <summary>
        /// Holds the exception from either validation step so Execute can wrap it as the inner
        /// exception of its invalid-request error.
        /// </summary>
        Exception validationEx;
        /// <summary>
        /// Loaded during field validation and left null when no merchant matches; Execute and
        /// FillCommunicationLogObj read it afterwards.
        /// </summary>
        Merchant merchant;
        Terminal merchantTerminal;

        #endregion Class Variables

        #region Protected Methods
        protected override void ValidateRequest(T requestParameter)
        {
            isRequestValid = ValidateRequiredFields(requestParameter);
        }
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            if (isRequestValid)
            {
                FillInternalRequest(requestParameter);
                // The hash is checked only when the configuration flag is on;
                // ValidateRequiredFields uses the same flag to demand a SecureHash value.
                if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled))
                { 
                    // currCommunicationLog is still zero here because Execute has not saved the
                    // log yet, so a generator exception is logged without a log id.
                    isRequestValid = ValidateRequestSecureHash(requestParameter, currCommunicationLog);
                }                
            }
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {            
            try
            {
                if (!isRequestValid)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest, validationEx);
                }

                // The audit writes and the terminal delete commit together; if anything throws
                // before Complete, disposing the scope rolls them all back.
                using (System.Transactions.TransactionScope scope = new System.Transactions.TransactionScope())
                {
                    // A terminal with no wallet id compares as 0, so a merchant wallet 15 against
                    // a null terminal wallet skips the audit and only deletes the terminal.
                    if (merchant.WalletAccountId.HasValue && merchant.WalletAccountId.Value == merchantTerminal.WalletAccountId.GetValueOrDefault())
                    {
                        var audit = new Audit();
                        string OldData = null;
                        WalletAccount merchantWallet = WalletAccountDBHelper.GetWalletAccountById((Int64)merchant.WalletAccountId);
                        var objPrimary = new SaveMerchantReq()
                        {
                            MerchantWalletAccount = merchantWallet
                        };
                        var currentRequest = new SaveMerchantReq()
                        {
                            MerchantWalletAccount = new WalletAccount()
                        };
                        var merchantCUBE = new SaveMerchant();
                        merchantCUBE.PipelineAction = PipelineActions.Maker;
                        merchantCUBE.PipelineOperation = PipelineOperations.Create;
                        // The audit's old data is the difference between the merchant's stored
                        // wallet and a request holding an empty wallet.
                        merchantCUBE.FillCurrentDataForAuditFromRequest(objPrimary);
                        var objchanging = currentRequest;
                        OldData = JsonConvert.SerializeObject(merchantCUBE.GetChangingForAudit(objchanging));
                        string NewData = string.Format(PipeLineActionsConstants.AuditActionMessage, PipelineActions.Maker, "System", PipelineOperations.Create.ToString());

                        var auditactionlog = new AuditactionLog()
                        {
                            ActionValue = NewData,
                            ActionDate = DateTime.Now,
                            ActionName = PipelineOperations.Create.ToString(),
                            PipelineId = null,
                            OldDataUpdateSerialized = OldData,
                            ActionType = Convert.ToInt32(PipelineActions.MerchantApproval),
                            OperationType = (int)PipelineOperations.Create,
                            Destination = merchant.MerchantRefId.ToString(),
                            BankId = (Int64)merchant.BankId

                        };

                        // The audit is saved first because the action log needs its generated id.
                        var auditId = AuditsDBHelper.SaveAudit(audit);
                        auditactionlog.AuditId = auditId;

                        AuditActionLogDBHelper.SaveAuditActionLog(auditactionlog);
                    }
                    
                    // The delete runs whether or not the audit branch ran.
                    TerminalDBHelper.DeleteDigitalQRTerminal(merchant.MerchantRefId, merchantTerminal.NodeId);
                    scope.Complete();
                }

                ExternalResponse = JsonConvert.SerializeObject(responseParameter);

                //save logs
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);
            }
            catch (Exception ex)
            {
                string errorMessage = string.Empty;
                
                // Every failure, including a validation failure, gets the same generic
                // invalid-request message; the details go only to the exception log.
                responseParameter.MWActionCode = Convert.ToString((int)ActionCodes.Failed);
                errorMessage = MwServerConstants.InvalidRequest;
                responseParameter.MWMessage = errorMessage;
                
                ExternalResponse = JsonConvert.SerializeObject(responseParameter);
                
                //save logs
                SaveCommunicationLogsAndExceptionLogs(FillCommunicationLogObj(requestParameter), out currCommunicationLog);
                
                //log error and get tracking number
                Int64 number = LogManager.LogException(ex, currCommunicationLog);
                // A positive tracking number is put in front of the message, e.g. the ticket
                // format filled with 42, then ":", then the invalid-request text.
                if (number > 0)
                {
                    errorMessage = string.Format(MwServerConstants.ErrorTicketFormat, number) + ":" + errorMessage;
                    responseParameter.MWMessage = errorMessage;

                    // The encrypted failed response is logged only when a communication log id
                    // exists to attach it to.
                    if (currCommunicationLog > 0)
                    {
                        string encryptedResponse = RC5DataEncryption.EncryptData(JsonConvert.SerializeObject(responseParameter));
                        LogManager.LogCommunicationMessageAsync(null, encryptedResponse, null, null, 0, null, null, null, null, 0, null, currCommunicationLog);
                    }
                }
            }

        }
        /// <summary>
        /// Adds the name of each bad or missing field to a comma list and also loads the merchant
        /// and terminal as a side effect. It returns false rather than throwing, keeping the
        /// exception in validationEx. With MerchantId 0 and no merchant found, the merchant id name
        /// appears twice in the message.
        /// </summary>
        bool ValidateRequiredFields(T requestParameter)
        {

            try
            {
                string nullFields = string.Empty;
                
                if (requestParameter.MerchantId <= 0)
                {
                    nullFields = nullFields + "," + MwServerConstants.MID;
                }

                // The lookup runs even when the id is zero or negative, so an unknown id and a
                // non-positive id both add a field name.
                merchant = MerchantDBHelper.GetMerchantByMerchantId(requestParameter.MerchantId, false);

                if (merchant == null)
                {
                    nullFields = nullFields + "," + MwServerConstants.MID;
                }


                
                if (requestParameter.TerminalId <= 0)
                { 
                    nullFields = nullFields + "," + MwServerConstants.TerminalId;
                }

                merchantTerminal = TerminalDBHelper.GetTerminalByTerminalId(requestParameter.TerminalId);

                if (merchantTerminal == null)
                {
                    nullFields = nullFields + "," + MwServerConstants.TerminalId;
                }



                if (SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled) && string.IsNullOrWhiteSpace(requestParameter.SecureHash))
                {
                    nullFields = nullFields + "," + MwServerConstants.SecureHash; 
                }

                if (!string.IsNullOrWhiteSpace(nullFields))
                {
                    // Each name was added with a leading comma, so trimming removes the first one.
                    nullFields = nullFields.Trim(',');
                    throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, nullFields));
                }

                return true;

            }
            catch (Exception ex)
            {
                validationEx = ex;
                LogManager.LogException(ex, 0);
            }
            return false;
        }
        /// <summary>
        /// Recomputes the hash from DateTimeLocalTrxn and MerchantId joined by ComposeData, and
        /// accepts the request only on an exact, case-sensitive string match with the hash sent.
        /// </summary>
        bool ValidateRequestSecureHash(T requestParameter, Int64 communicationLogId)
        {
            try
            {
                Dictionary<string, string> objSecureHashParam = new Dictionary<string, string>();
                objSecureHashParam.Add(MwServerConstants.DateTimeLocalTrxn, requestParameter.DateTimeLocalTrxn);
                // The "0" format gives plain integer digits without group separators, so 12345
                // becomes "12345".
                objSecureHashParam.Add(MwServerConstants.CardAcceptorIDcode, requestParameter.MerchantId.ToString("0"));
                string Data = ComposeData(objSecureHashParam);

                //generate secure hash
                string securehash = string.Empty;
                try
                {
                    securehash = SecureHash.GenerateSecureHash(Data, MwServerConstants.PWMSSecretKey);
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex, communicationLogId);
                    // The generator's own exception is logged, then replaced by a generic
                    // secure-hash error that the outer catch stores.
                    throw new SOLRANEXSystemException(MwServerConstants.SecureHashError);
                }

                if (requestParameter.SecureHash != securehash)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
                }
                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                // Unlike field validation, a hash failure is recorded in ListExceptionDetails
                // instead of being logged right away.
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }
            return false;
        }
        /// <summary>
        /// Sorts the pairs by key and joins the ones with non-blank values as key=value separated
        /// by "&amp;"; {B=2, A=1, C=" "} gives "A=1&amp;B=2". A null dictionary gives an empty
        /// string.
        /// </summary>
        string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
                return string.Empty;

            string Data = string.Empty;
            requestParameters = (from pair in requestParameters
                                 orderby pair.Key
                                 select pair).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (KeyValuePair<string, string> pair in requestParameters)
            {
                if (pair.Value != null && !string.IsNullOrWhiteSpace(pair.Value))
                {
                    Data = Data + string.Format("{0}={1}&", pair.Key, pair.Value);
                }
            }
            // Each pair adds a trailing "&", and trimming removes the last one.
            return Data.Trim('&');
        }


        #endregion Protected Methods

        #region Public Methods
        /// <summary>
        /// Uses null-conditional access because validation may have failed before the merchant or
        /// terminal was found.
        /// </summary>
        public override CommunicationLog FillCommunicationLogObj(T request)
        {
            return new CommunicationLog()
            {
                RequestDateTime = request.DateTimeLocalTrxn,
                MerchantRefId = merchant?.MerchantRefId,
                TerminalNodeId = merchantTerminal?.NodeId
            };
        }
        #endregion
    }

    /// <summary>
    /// Closes the generic ExecuteWallet over WalletTrxnReq and WalletTrxnRes so it can be used
    /// without type arguments.
    /// </summary>
    public class ExecuteWallet : ExecuteWallet<WalletTrxnReq, WalletTrxnRes>
    {
    }
}

/*
 * Validates an incoming card transaction request and picks its host route, as part of the partial
 * transaction operation class. Each Validate method that returns bool catches its own exceptions.
 * It stores the last one in validationEx, adds it to ListExceptionDetails and returns false, so a
 * failed check does not throw. ValidateTerminalWithMerchant also fills the shared fields
 * transactionMerchant, merchantChannel, transactionTerminal and isAutoBatch. The route lookup
 * reads the class-level bankId, so that field must hold the merchant's bank before routing runs.
 * ValidateTransactionAmount is the exception: it throws instead of recording.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Framework.Manager;
using Common.Constants;
using Common.Message.CubeMessages;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.Framework.core;

namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R>
        where T : Common.Message.CubeMessages.ExecuteTransactionReq, new()
        where R : Common.Message.CubeMessages.ExecuteTransactionRes, new()
    {
        private string MPGSAuthCode = string.Empty;
        private string maskedCardNo = string.Empty;
        private string encryptedCardNo = string.Empty;
        private string plainCardNo = string.Empty;
        #region Validation
        /// <summary>
        /// Takes the 6-digit card prefix from the PAN, or else from track 2 data. For example,
        /// ";123456789=..." splits at '=' to ";123456789", trims to "123456789" and yields
        /// "123456". Only the first matching route is used, and the request's HostID is overwritten
        /// only when that route has a positive host id; otherwise the caller's HostID stays.
        /// </summary>
        private void CheckTransactionRoutsWithUpdateHostId(T transaction, int merchantRefId)
        {
            string routeValue = string.Empty;
            if (!string.IsNullOrEmpty(transaction.PAN))
            {
                routeValue = transaction.PAN.Substring(0, 6);
            }
            else if (!string.IsNullOrWhiteSpace(transaction.Track2Data))
            {
                routeValue = transaction.Track2Data.Split('=')[0].TrimStart(';').Substring(0, 6);
            }
            if (!string.IsNullOrWhiteSpace(routeValue))
            {
                // bankId here is the class field, not the out parameter of
                // ValidateTerminalWithMerchant.
                var transactionRoutes = SOLRANEX.DBHelper.TransactionRouteDBHelper.GetTransactionRoutes(routeValue, bankId, merchantRefId);
                if (transactionRoutes != null && transactionRoutes.Any())
                {
                    var route = transactionRoutes.First();
                    if (route.HostId > 0)
                        transaction.HostID = route.HostId.GetValueOrDefault();
                }
            }


        }
        private bool ValidateRequestReplay(string terminalId, string requestDateTime, long communicationLogId)
        {
            try
            {
                decimal terNum = 0;
                // A non-numeric terminal id leaves terNum at 0, and the replay check still runs
                // with 0.
                decimal.TryParse(terminalId, out terNum);
                // A match means this terminal already sent a request with the same date-time, so
                // it is reported as already executed.
                if (SOLRANEX.DBHelper.CommunicationLogDBHelper.CheckRequestReplay(terNum, requestDateTime))
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.RequestAlreadyExecuted);
                }
                return true;

            }
            catch (Exception ex)
            {
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }
            return false;
        }

        private bool ValidateRequiredFields(Common.Message.CubeMessages.ExecuteTransactionReq transaction, long communicationLogId)
        {
            try
            {
                // Each missing or invalid field is appended as a leading comma plus its name. The
                // final Trim(',') drops the first comma, so two failures A and B read "A,B".
                var notFullfilledFields = new StringBuilder();
                
                // All() on an empty currency list is true, so any non-blank currency code is
                // rejected when the cache holds no currencies. A blank code skips this check.
                if (!string.IsNullOrWhiteSpace(transaction.CurrencyCodeTrxn) && CacheManager.Instance.CurrencyList.All(x => x.Id.ToString() != transaction.CurrencyCodeTrxn))
                {
                    notFullfilledFields.Append("," + MwServerConstants.CurrencyCodeNotValid);
                }

                if (!string.IsNullOrWhiteSpace(transaction.SystemTraceNr) && transaction.SystemTraceNr.Length > 15)
                {
                    notFullfilledFields.Append("," + MwServerConstants.STANExceedMaxLength);
                }

                if (string.IsNullOrWhiteSpace(transaction.CardAcceptorIDcode))
                {
                    notFullfilledFields.Append("," + MwServerConstants.CardAcceptorIDcode);
                }

                if (string.IsNullOrWhiteSpace(transaction.CardAcceptorTerminalID))
                {
                    notFullfilledFields.Append("," + MwServerConstants.CardAcceptorTerminalID);
                }

                if (string.IsNullOrWhiteSpace(transaction.DateTimeLocalTrxn))
                {
                    notFullfilledFields.Append("," + MwServerConstants.DateTimeLocalTrxn);
                }

                if (string.IsNullOrWhiteSpace(transaction.MessageTypeID))
                {
                    notFullfilledFields.Append("," + MwServerConstants.MessageTypeID);
                }

                if (string.IsNullOrWhiteSpace(transaction.ProcessingCode))
                {
                    notFullfilledFields.Append("," + MwServerConstants.ProcessingCode);
                }
                
                // PAN is required for non-Benefit hosts when the entry mode, left-padded to 3
                // digits, starts with "01" (e.g. "12" becomes "012"). It is also required for web
                // requests whose processing code is outside the five listed. Processing code
                // 170000 never requires it.
                if (transaction.HostID != BenefitConstants.BenefitHostId)
                {
                    if ((!string.IsNullOrWhiteSpace(transaction.POSEntryMode) && transaction.POSEntryMode.PadLeft(3, '0').Substring(0, 2) == "01")
                        || (transaction.IsWebRequest && transaction.ProcessingCode != ProcessingCodeConstants.PC200000
                               && transaction.ProcessingCode != ProcessingCodeConstants.PC220000
                               && transaction.ProcessingCode != ProcessingCodeConstants.PC020000
                               && transaction.ProcessingCode != ProcessingCodeConstants.PC200200
                               && transaction.ProcessingCode != ProcessingCodeConstants.PC200300)
                        )
                    {
                        if (transaction.ProcessingCode != ProcessingCodeConstants.PC170000
                            && string.IsNullOrWhiteSpace(transaction.PAN))
                        {
                            notFullfilledFields.Append("," + MwServerConstants.PAN);
                        }
                    }
                }
                if (transaction.NotifyOrderPayment)
                {
                    if (string.IsNullOrWhiteSpace(transaction.OrderId))
                    {
                        notFullfilledFields.Append("," + MwServerConstants.OrderId);
                    }
                }

                // A secure hash is demanded only for non-web requests, and only while the
                // SecureHashEnabled configuration flag is on.
                if (!transaction.IsWebRequest && SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled)
                    && string.IsNullOrWhiteSpace(transaction.SecureHash))
                {
                    notFullfilledFields.Append("," + MwServerConstants.SecureHash);
                }

                // Any collected failure fails the whole validation in one exception that lists
                // every missing field.
                if (!string.IsNullOrWhiteSpace(notFullfilledFields.ToString()))
                {
                    throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, notFullfilledFields.ToString().Trim(',')));
                }
                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }

            return false;
        }

        private bool ValidateRequestSecureHash(Common.Message.CubeMessages.ExecuteTransactionReq transaction, long communicationLogId)
        {
            try
            {
                // The hash covers exactly these eight fields. ComposeData turns them into the
                // string that is signed, so the sender must hash the same fields with the same
                // terminal secret.
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add(MwServerConstants.AmountTrxn, transaction.AmountTrxn);
                data.Add(MwServerConstants.CardAcceptorTerminalID, transaction.CardAcceptorTerminalID);
                data.Add(MwServerConstants.CardAcceptorIDcode, transaction.CardAcceptorIDcode);
                data.Add(MwServerConstants.DateTimeLocalTrxn, transaction.DateTimeLocalTrxn);
                data.Add(MwServerConstants.MessageTypeID, transaction.MessageTypeID);
                data.Add(MwServerConstants.POSEntryMode, transaction.POSEntryMode);
                data.Add(MwServerConstants.ProcessingCode, transaction.ProcessingCode);
                data.Add(MwServerConstants.SystemTraceNr, transaction.SystemTraceNr);

                string dataStr = ComposeData(data);
                string hash = string.Empty;
                try
                {
                    hash = SOLRANEX.Security.SecureHash.GenerateSecureHash(dataStr, MwServerConstants.TerminalSecretKey);
                }
                catch (Exception ex)
                {
                    ListExceptionDetails.Add(new ExceptionDetails(ex));
                    throw new SOLRANEXSystemException(MwServerConstants.SecureHashError);
                }

                // This is an exact, case-sensitive string comparison against the freshly computed
                // hash.
                if (transaction.SecureHash != hash)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
                }
                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));
            }
            return false;
        }



        private bool ValidateTerminalWithMerchant(Common.Message.CubeMessages.ExecuteTransactionReq transaction, long communicationLogId, out long? bankId)
        {
            // bankId is assigned only after every check below passes, so any false return leaves
            // it null.
            bankId = null;
            try
            {
                // Non-numeric terminal or merchant ids make Convert.ToDecimal throw, which is
                // caught below and gives false.
                decimal terminalId = Convert.ToDecimal(transaction.CardAcceptorTerminalID);
                decimal merchantId = Convert.ToDecimal(transaction.CardAcceptorIDcode);
                transactionMerchant = SOLRANEX.DBHelper.MerchantDBHelper.GetMerchantByMerchantId(merchantId, false);

                // In the development environment only, an unknown merchant id is retried as a UPG
                // merchant id.
                if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.DevEnv.ToString() &&
                   transactionMerchant == null)
                {
                    transactionMerchant = SOLRANEX.DBHelper.UPGAccountDataDBHelper.GetMerchantByUPGMerchantId(transaction.CardAcceptorIDcode);
                    if (transactionMerchant != null)
                    {
                        terminalId =
                            SOLRANEX.DBHelper.TerminalDBHelper.GetAllTerminalsByMerchantAndTerminalTypeName(
                                    transactionMerchant
                                        .MerchantRefId, TerminalTypes.Sdk)
                                .FirstOrDefault()
                                .TerminalId;

                        var host =
                            MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(
                                x => x.MessageFormat == MwMessageFormat.HOST_UPG_1);

                        // The request's merchant id and terminal id are rewritten to the local
                        // merchant and its first SDK terminal. All later checks therefore run
                        // against local ids.
                        transaction.CardAcceptorIDcode = transactionMerchant.MerchantId.ToString();

                        transaction.CardAcceptorTerminalID = terminalId.ToString();
                    }
                }

                if (transactionMerchant == null)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.MerchantNotExistsError);
                }

                FetchMerchantChannel fetchMerchantChannelOperation = new FetchMerchantChannel();
                merchantChannel = fetchMerchantChannelOperation.ExecuteOperation(new FetchMerchantChannelReq() { Merchant = transactionMerchant });

                // Invoice-cloud notifications and order-payment notifications are accepted only
                // for merchants whose channel is invoice cloud.
                if (transaction.IsICNotify || transaction.NotifyOrderPayment)
                {
                    if (!merchantChannel.IsInvoiceCloud)
                        throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotInvoice);
                }

                transactionTerminal = SOLRANEX.DBHelper.TerminalDBHelper.GetTerminalByTerminalId(terminalId);
                if (transactionTerminal == null)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.TerminalNotExistsError);
                }

                if (!transactionTerminal.IsCard)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminalChannel);
                }
                if (transaction.IsWebRequest && transactionTerminal.TerminalTypeId == 105)  //Terminal type is Web
                {
                    var bankConfiguration = CacheManager.Instance.GetBankConfiguration(transactionMerchant.BankId.GetValueOrDefault());
                    // Web requests on a web terminal need VPOS enabled on both the merchant and
                    // its bank configuration.
                    if (!transactionMerchant.VPOSEnabled || !bankConfiguration.VPOSEnabled)
                        throw new SOLRANEXBusinessException(MwServerConstants.InvalidVPOSConfiguration);
                }
                // The terminal must be linked to this merchant through its node, not merely exist.
                if (SOLRANEX.DBHelper.TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(transactionTerminal.NodeId, transactionMerchant.MerchantRefId) == null)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.TerminalNotMerchant);
                }

                if (!transactionMerchant.BankId.HasValue)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidMerchantBank);
                }
                bankId = transactionMerchant.BankId;

                var currentCPTermParameter = SOLRANEX.DBHelper.ConfigurationProfileParamtersDBHelper.GetConfigurationProfileParamter(transactionTerminal.ConfigurationProfile_Id.GetValueOrDefault(), ConfigParametersEnum.IsAutoBatch);
                // When the auto-batch parameter is missing or blank, isAutoBatch keeps its prior
                // value. When it is present but not "true"/"false", TryParse sets it to false.
                if (currentCPTermParameter != null && !string.IsNullOrWhiteSpace(currentCPTermParameter.ParamterValue))
                {
                    bool.TryParse(currentCPTermParameter.ParamterValue, out isAutoBatch);
                }
                return true;
            }
            catch (Exception ex)
            {
                validationEx = ex;
                ListExceptionDetails.Add(new ExceptionDetails(ex));

            }
            return false;
        }

        /// <summary>
        /// Unlike the other validations, this method throws directly rather than returning false.
        /// </summary>
        private void ValidateTransactionAmount(Common.Message.CubeMessages.ExecuteTransactionReq transaction)
        {
            var amout = 0;
            // The amount must parse as an Int32 unless the processing code is one of the ten
            // exempt codes or the message type is 0800 or 0400. Because of short-circuiting,
            // TryParse runs only when no exemption applies. "000000001000" passes as 1000. "10.50"
            // and "3000000000" (beyond Int32) both fail with AmountNotValid.
            if (!transaction.ProcessingCode.Equals(ProcessingCodeConstants.PC020000) && !transaction.ProcessingCode.Equals(ProcessingCodeConstants.PC002000)
              && !transaction.ProcessingCode.Equals(ProcessingCodeConstants.PC220000) && !transaction.ProcessingCode.Equals(ProcessingCodeConstants.PC920000)
              && !transaction.ProcessingCode.Equals(ProcessingCodeConstants.PC960000) && !transaction.ProcessingCode.Equals(ProcessingCodeConstants.PC990000)
              && !transaction.ProcessingCode.Equals(ProcessingCodeConstants.PC510000) && !transaction.ProcessingCode.Equals(ProcessingCodeConstants.PC310000)
              && !transaction.ProcessingCode.Equals(ProcessingCodeConstants.PC700000) && !transaction.ProcessingCode.Equals(ProcessingCodeConstants.PC340000)
              && !transaction.MessageTypeID.Equals(MessageTypeConstants.MT0800) && !transaction.MessageTypeID.Equals(MessageTypeConstants.MT0400)
              && !int.TryParse(transaction.AmountTrxn, out amout))
            {
                throw new SOLRANEXSystemException(MwServerConstants.AmountNotValid);
            }
        }
        #endregion Validation

        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each T/R combination
        /// gets its own Random, seeded with the current millisecond (0–999).
        /// </summary>
        private static Random random = new Random((int)DateTime.Now.Millisecond);
    }
}

/*
 * Voids an earlier transaction. It finds the original by id or by network reference, then checks
 * that its merchant and terminal are active for the transaction's channel. It then sends a void
 * through ExecuteTransaction to the host that handled the original. The host's reply is mapped
 * onto Success. Every exception, including the rejections thrown on purpose here, is caught,
 * logged and returned with an error ticket.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Framework.Core
{
    /// <summary>
    /// Closed form over the standard void request and response types.
    /// </summary>
    public class VoidAuthTransactionBase : VoidAuthTransactionBase<VoidAuthTransactionBaseReq, VoidAuthTransactionBaseRes>
    {
    }

    public class VoidAuthTransactionBase<T, R> : SOLRANEXOperationBase<T, R>
        where T : VoidAuthTransactionBaseReq, new()
        where R : VoidAuthTransactionBaseRes, new()
    {
        public override R ExecuteOperation(T requestParameter)
        {
            R result = new R();
            try
            {                
                Transaction txn = null;
                // Ids of zero or below skip the id lookup. A network reference, together with
                // TerminalId, is tried only if no transaction was found by id.
                if (requestParameter.TransactionId > 0)
                {
                    txn = TransactionDBHelper.GetTransaction(requestParameter.TransactionId);
                }

                if (txn == null && !string.IsNullOrEmpty(requestParameter.NetworkReference))
                {
                    txn = TransactionDBHelper.GetTransactionByRRN(requestParameter.NetworkReference, requestParameter.TerminalId, null, null);
                }

                // Neither lookup found a transaction, or neither key was supplied.
                if (txn == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
                }

                // Null merchant or terminal references become 0 through GetValueOrDefault before
                // the lookups. Only the terminal is checked for null here; the merchant goes
                // straight into the activity check.
                var merchant = MerchantDBHelper.GetMerchant(txn.MerchantRefId.GetValueOrDefault(), false);
                var terminal = TerminalDBHelper.GetTerminal(txn.TerminalNodeId.GetValueOrDefault());
                if (terminal == null)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminal);
                }

                // The channel comes from the cached transaction-type entry whose id matches the
                // original's type.
                var channel = CacheManager.Instance.TransactionTypesList.Where(x => x.TransactionTypeId == txn.TxnTypeId).FirstOrDefault().TransactionChannel;

                var terminalMerchantCheckResult = new CheckActivityMerchantAndTerminal().ExecuteOperation(new Common.Message.Framework.core.CheckActivityMerchantAndTerminalReq()
                {
                    CurrentMerchant = merchant,
                    CurrentTerminal = terminal,
                    CheckForChannel = (TransactionChannel)channel
                });
                if (!terminalMerchantCheckResult.IsValid)
                {
                    // This message is always requested in English, whatever the caller's language.
                    throw new SOLRANEXBusinessException(GetErrorMessage(ErrorMessagesEnum.ERR_UNABLE_TO_REVERSE, CUBELang.English));
                }

                var host = HostsDBHelper.GetHost(txn.HostRefId.GetValueOrDefault());
                // The void reuses the original's amount, terminal, merchant, currency and RRN.
                // DateTimeLocalTrxn is local time as yyMMddHHmmss, 12 digits. SystemTraceNr is
                // random from 0 to 9998, zero-padded to four digits, e.g. 42 gives 0042.
                ExecuteTransactionReq voidRequest = new ExecuteTransactionReq
                {
                    DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss"),
                    AmountTrxn = Convert.ToInt64(txn.Amount).ToString(),
                    CardAcceptorTerminalID = Convert.ToString(txn.TerminalId),
                    CardAcceptorIDcode = Convert.ToString(txn.MerchantId),
                    SystemTraceNr = new Random().Next(0, 9999).ToString("D4"),
                    TransactionNo = Convert.ToString(txn.RRN),
                    HostID = host.HostId.Value,
                    CurrencyCodeTrxn = Convert.ToString(txn.CurrencyId),
                    ProcessingCode = MiGSConstants.VoidsaleAuth,
                    MessageTypeID = MiGSConstants.MTID,
                    IsWebRequest = true,
                    OriginalTransactionId = txn.ID,
                    CardHolderName = txn.CardHolderName,
                    email = txn.Email
                };

                // For the two direct-API host formats, the original's ExternalReceiptNo replaces
                // the RRN as TransactionNo. Only for the ITOCHU format, and only when the original
                // was a sale, does the processing code also change to PC020000.
                if (host.CommunicationMessageFormatName == MessageFormat.DIRECT_API_ITOCHU.ToString() || host.CommunicationMessageFormatName == MessageFormat.DIRECT_API_KCCHOST1.ToString())
                {
                    voidRequest.TransactionNo = Convert.ToString(txn.ExternalReceiptNo);
                    if (txn.TxnTypeId == (int)TransactionTypeEnum.SALE)
                    {
                        if (host.CommunicationMessageFormatName == MessageFormat.DIRECT_API_ITOCHU.ToString())
                        {
                            voidRequest.ProcessingCode = ProcessingCodeConstants.PC020000;
                        }
                    }
                }

                // Runs the inner operation in-process with AllowAnonymous set; its response is
                // checked below.
                ExecuteTransaction executeTransaction = new ExecuteTransaction { AllowAnonymous = true };
                ExecuteTransactionRes resp = executeTransaction.ExecuteOperation(voidRequest);

                if (resp == null)
                {
                    // A Success value set before throwing survives, since the catch below only
                    // sets Errors and ErrorTicket; the empty ticket here is replaced there.
                    result.Success = SuccessEnum.Failed;
                    result.ErrorTicket = "";
                    throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
                }

                // A non-empty MWActionCode is checked first and wins over ActionCode, reporting
                // MWMessage.
                if (!string.IsNullOrWhiteSpace(resp.MWActionCode))
                {
                    result.Success = SuccessEnum.MarketWarriorError;
                    throw new SOLRANEXBusinessException(resp.MWMessage);
                }
                else if(resp.ActionCode != "00")
                {
                    // Any ActionCode other than "00" counts as a host decline; a blank host
                    // message becomes the text Error.
                    result.Success = SuccessEnum.MarketWarriorError;
                    string errorMessage = resp.Message;
                    if (string.IsNullOrWhiteSpace(errorMessage))
                    {
                        errorMessage = "Error";
                    }
                    
                    throw new SOLRANEXBusinessException(errorMessage);
                }

                // Reached only with no MWActionCode and an ActionCode of "00".
                result.Success = SuccessEnum.Success;

                return result;
            }
            catch (Exception ex)
            {
                // The client IP is passed as null. Failures thrown before any Success assignment,
                // such as the lookup and activity checks, leave Success as the new R object had
                // it.
                long logId = LogManager.LogException(ex, 0, null);
                result.Errors = new List<string>() { ex.Message };
                result.ErrorTicket = string.Format(MwServerConstants.ErrorTicketFormat, logId);
                return result;
            }
        }
    }
}

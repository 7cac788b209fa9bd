/*
 * Runs the validation chain that a transaction request passes through before execution. Each check
 * runs only while isRequestValid is still true, so the first failing check skips every later one.
 * Along the way it sets decimalFraction, the communication log, bankId, the refund flag and the
 * 3-D Secure decision, which it copies onto the request. Any exception is recorded and marks the
 * request invalid.
 */
using System;
using System.Linq;
using System.Transactions;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Framework.Manager;
using Hangfire;
using SOLRANEX.Utilities;
using MeezaDigitalIntegrationAdapter.QRParser;

namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R> where T : ExecuteTransactionReq, new()
                                                                   where R : ExecuteTransactionRes, new()
    {
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            try
            {

                // decimalFraction is set first because the 3-D Secure amount check below uses it
                // to convert the merchant threshold.
                this.decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(requestParameter.CurrencyCodeTrxn));

                // Anonymous requests skip the replay check, which is keyed on the terminal ID and
                // the local transaction time.
                if (this.isRequestValid && !this.AllowAnonymous)
                {
                    this.isRequestValid = this.ValidateRequestReplay(requestParameter.CardAcceptorTerminalID, requestParameter.DateTimeLocalTrxn, this.currCommunicationLog);
                }

                if (this.isRequestValid)
                {
                    // This call assigns currCommunicationLog through its out parameter, and the
                    // hash and terminal checks that follow receive it.
                    this.isRequestValid = this.LogInternalRequest(requestParameter, out this.currCommunicationLog);
                }

                // Web requests and a disabled SecureHashEnabled setting both skip hash validation.
                if (this.isRequestValid && !requestParameter.IsWebRequest
                    && SysConfigurationManager.GetConfParamBool(ConfParameterConstants.SecureHashEnabled))
                {
                    this.isRequestValid = this.ValidateRequestSecureHash(requestParameter, this.currCommunicationLog);
                }
                if (this.isRequestValid)
                {
                    // bankId is filled here through the out parameter.
                    this.isRequestValid = this.ValidateTerminalWithMerchant(requestParameter, this.currCommunicationLog, out bankId);
                }

                if (this.isRequestValid && this.CheckSystemMode)
                {
                    // Both codes are converted through Int32 before comparing, so leading zeros
                    // don't matter: "0200" and "200" both become "200".
                    var transactionType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => Convert.ToInt32(x.ProcessingCode).ToString() == Convert.ToInt32(requestParameter.ProcessingCode).ToString() && Convert.ToInt32(x.MessageTypeID).ToString() == Convert.ToInt32(requestParameter.MessageTypeID).ToString());
                    if (transactionType != null)
                    {
                        this.IsRefund = transactionType.IsRefund;
                    }
                    this.ValidateSystemMode(this.RequestLanguage, transactionMerchant);
                }
                if (this.isRequestValid && merchantChannel != null)
                {
                    if (Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Production.ToString() && requestParameter.IsAllowEnforce3DSAmount)
                    {
                        if (merchantChannel.AmountEnforce3DS != null && merchantChannel.AmountEnforce3DS > 0)
                        {
                            // The threshold is converted with decimalFraction before comparing.
                            // Because the test is <=, an amount equal to the converted threshold
                            // also enforces 3-D Secure.
                            merchantChannel.Enforce3DSecure = AmountConverter.ConvertToPiaster(merchantChannel.AmountEnforce3DS, decimalFraction) <= Convert.ToDecimal(requestParameter.AmountTrxn);
                        }
                        else
                        {
                            merchantChannel.Enforce3DSecure = false;
                        }
                    }
                    // This runs after the production rule, so the Benefit host always ends with
                    // 3-D Secure off.
                    if(requestParameter.HostID == BenefitConstants.BenefitHostId)
                    {
                        merchantChannel.Enforce3DSecure = false;
                    }
                    requestParameter.IsMerchant3DSecure = merchantChannel.Enforce3DSecure;
                }

                if (this.isRequestValid)
                {
                    this.CheckActivityForMerchantAndTerminal();
                }
            }
            catch (Exception exp)
            {
                // The exception is stored rather than rethrown, so later stages see only
                // isRequestValid set to false.
                this.ListExceptionDetails.Add(new ExceptionDetails(exp, null));
                this.isRequestValid = false;
            }
        }
    }
}

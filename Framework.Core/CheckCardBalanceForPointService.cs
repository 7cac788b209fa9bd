/*
 * Asks a TouchPoints loyalty host for a card's points balance and works out how a payment could be
 * split between points and card. The bank configuration chooses the host. The merchant's touch
 * point account supplies the sub-merchant id and name, and both must be present before any message
 * is sent. A Balance inquiry goes through a messages adapter to the host. The JSON reply gives the
 * total points and their equivalent amount, which are then compared with the requested amount plus
 * tip. GetRequestForLog masks the card number only for the logged copy of the request.
 */
using System;
using System.Linq;

using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using SOLRANEX.DBHelper;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.PayLink;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;
using System.Collections.Generic;
using Common.Message.IntegrationMessages.RENMETECTouchPoints;
using Common.Message.IntegrationMessages;
using Newtonsoft.Json;
using SOLRANEX.Adapters;

// Namespace
namespace Framework.Core
{

    public class CheckCardBalanceForPointService : CheckCardBalanceForPointService<CheckCardBalanceForPointReq, CheckCardBalanceForPointRes>
    {

    }

    public class CheckCardBalanceForPointService<T, R> : PayLinkOperationBase<T, R>
        where T : CheckCardBalanceForPointReq, new()
        where R : CheckCardBalanceForPointRes, new()
    {
        #region Fields

        #endregion //Fields

        #region Methods

        #region Fill And Validate Request

        /// <summary>
        /// Adds the constant for each missing field to the base class's errors list instead of
        /// throwing, so every missing field is collected together.
        /// </summary>
        protected override void CheckRequiredFields(T requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.PAN))
            {
                errors.Add(MwServerConstants.PAN);
            }
            if (string.IsNullOrWhiteSpace(requestParameter.CardHolderName))
            {
                errors.Add(MwServerConstants.CardHolderName);
            }
            if (string.IsNullOrWhiteSpace(requestParameter.DateExpiration))
            {
                errors.Add(MwServerConstants.DateExpiration);
            }
            if (string.IsNullOrWhiteSpace(requestParameter.AmountTrxn))
            {
                errors.Add(MwServerConstants.AmountTrxn);
            }
        }

        #endregion //Fill And Validate Request

        #region Override

        /// <summary>
        /// The PAN is masked on the request, serialized, and then put back. The log therefore holds
        /// only the masked number, while processing later still uses the real PAN.
        /// </summary>
        protected override string GetRequestForLog(T requestParameter)
        {
            string maskedMaskedCardNumber = string.Empty;
            string cardNumber = requestParameter.PAN;
            if (!string.IsNullOrWhiteSpace(requestParameter.PAN))
            {
                maskedMaskedCardNumber = requestParameter.PAN.MaskCard();
                requestParameter.PAN = maskedMaskedCardNumber;
            }
            string requestForLog = JsonConvert.SerializeObject(requestParameter);
            requestParameter.PAN = cardNumber;
            return requestForLog;
        }

        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            // The bank is taken from the requesting merchant, and a missing BankId falls back to
            // the bank for id 0.
            BankConfiguration bankConfiguration = CacheManager.Instance.GetBankConfiguration(requestMerchant.BankId.GetValueOrDefault());
            if (bankConfiguration.HostRefIdForPoints == null)
            {
                throw new SystemException(MwServerConstants.PointNotConfigureInBank);
            }
            // The host is matched on HostRefIdForPoints among the hosts already loaded, and the
            // first match is used.
            HostsCommunicator hostsCommunicator = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(s => s.HostRefId == bankConfiguration.HostRefIdForPoints.Value);
            if (hostsCommunicator == null)
            {
                throw new SystemException(MwServerConstants.HostNotExist);
            }
            // Only TouchPoints hosts are accepted, because the reply below is cast to
            // SharedRes<BalanceData>.
            if (hostsCommunicator.MessageFormat != MessageFormat.TouchPoints)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InValidHostForPoint);
            }
            string subMerchantId = null;
            string subMerchantName = null;
            if (requestMerchant.TouchPointAccountId != null)
            {
                TouchPointAccount touchPointAccount = TouchPointAccountDBHelper.GetTouchPointAccount(requestMerchant.TouchPointAccountId.Value);
                subMerchantId = touchPointAccount?.SubMerchantId;
                subMerchantName = touchPointAccount?.SubMerchantName;
            }
            // A merchant with no touch point account, or an account with a blank sub-merchant id
            // or name, fails here with the same error as a wrong host format.
            if (string.IsNullOrWhiteSpace(subMerchantId) || string.IsNullOrWhiteSpace(subMerchantName))
            {
                throw new SOLRANEXSystemException(MwServerConstants.InValidHostForPoint);
            }
            responseParameter.HostID = hostsCommunicator.HostID;
            MessagesAdapter messagesAdapter = MessagesAdapter.CreateAdapter(hostsCommunicator.MessageType, hostsCommunicator.MessageFormat);
            messagesAdapter.IsWebRequest = true;
            messagesAdapter.TransactionMerchant = requestMerchant;
            messagesAdapter.TransactionTerminal = requestTerminal;
            messagesAdapter.MerchantChannel = merchantChannel;
            SharedReq sharedReq = new SharedReq
            {
                merchantId = hostsCommunicator.TPMerchantId,
                merchantName = hostsCommunicator.TPMerchantName,
                subMerchantId = subMerchantId,
                subMerchantName = subMerchantName
            };
            messagesAdapter.AdditionalData = sharedReq;
            messagesAdapter.TransactionTypeId = (int)TransactionType.Inquiry;
            // The host's TPEncryptionKey is handed to the adapter through StoreId.
            messagesAdapter.StoreId = hostsCommunicator.TPEncryptionKey;
            ExecuteTransactionReq executeTransactionReq = new ExecuteTransactionReq
            {
                PAN = requestParameter.PAN,
                DateExpiration = requestParameter.DateExpiration,
                CardHolderName = requestParameter.CardHolderName
            };
            ExternalRequestBase convertedRequest = messagesAdapter.ConvertToExternalRequest(executeTransactionReq, hostsCommunicator.MessageFormat);
            // The converted request and the host reply are kept in ExternalRequest and
            // ExternalResponse as strings.
            ExternalRequest = convertedRequest.ToString();
            RENMETECTouchPointsConfigurations messageRENMETECConfigs = new RENMETECTouchPointsConfigurations
            {
                RENMETECTouchPointsTransactionType = RENMETECTouchPointConstants.TrasnactionType.Balance,
                IsWebRequest = true,
                SubMerchantId = subMerchantId,
                SubMerchantName = subMerchantName
            };

            ExternalResponseBase externalResponse
                = hostsCommunicator.SendMessage(convertedRequest, messageRENMETECConfigs);
            BalanceRes balanceRes = null;
            if (externalResponse != null)
            {
                SharedRes<BalanceData> sharedResponse = (SharedRes<BalanceData>)externalResponse;
                ExternalResponse = externalResponse.ToString();
                balanceRes = JsonConvert.DeserializeObject<BalanceRes>(sharedResponse.ResponseStr);
            }
            // A missing reply, success flag or response body is an error only for anonymous
            // callers. Other callers get Success with no balance fields set.
            if (balanceRes == null || balanceRes.success == null || balanceRes.response == null)
            {
                if (AllowAnonymous)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.ErrorInReadingMessageFromServer);
                }
                responseParameter.Success = true;
                return;
            }
            else if (balanceRes.success.ToLower() == bool.FalseString.ToLower())
            {
                if (AllowAnonymous)
                {
                    throw new SOLRANEXSystemException(balanceRes.response.errorDesc);
                }
                responseParameter.Success = true;
                return;
            }
            responseParameter.TotalTouchPoints = balanceRes.response.totalTouchPoints;
            responseParameter.EquivalentAmount = balanceRes.response.equivalentAmount;

            // Decimal places come from the bank's default currency and not from a currency on the
            // request. This reads BankId.Value, so a merchant without a BankId throws here.
            int decimalPoint = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(SysConfigurationManager.GetDefaultCurrency(requestMerchant.BankId.Value).ParamValue));

            // This is zero with one decimal place, 0.0, and each part below is added to it.
            decimal amount = new decimal(0, 0, 0, false, 1);

            if (!string.IsNullOrWhiteSpace(requestParameter.AmountTrxn))
            {
                // Amount and tip are given in minor units and are converted with decimalPoint
                // before they are added up.
                amount += AmountConverter.ConvertFromPiaster(Convert.ToDecimal(requestParameter.AmountTrxn), decimalPoint);
            }
            if (!string.IsNullOrWhiteSpace(requestParameter.TipAmount))
            {
                amount += AmountConverter.ConvertFromPiaster(Convert.ToDecimal(requestParameter.TipAmount), decimalPoint);
            }

            long touchPoints = 0;
            if (!string.IsNullOrWhiteSpace(responseParameter.TotalTouchPoints))
            {
                // The points total must parse as a long, or Convert.ToInt64 throws.
                touchPoints = Convert.ToInt64(responseParameter.TotalTouchPoints);
                responseParameter.TotalTouchPointsFormatted = AmountConverter.FormatAmount(touchPoints, decimalPoint);
            }
            decimal equivalentAmount = new decimal(0, 0, 0, false, 1);
            if (!string.IsNullOrWhiteSpace(responseParameter.EquivalentAmount))
            {
                equivalentAmount = Convert.ToDecimal(responseParameter.EquivalentAmount);
                responseParameter.EquivalentAmountFormatted = AmountConverter.FormatAmount(equivalentAmount, decimalPoint);
            }
            // Paying by points is offered only when both the points value and the total with tip
            // are at least 50. Otherwise no split fields are set.
            responseParameter.IsAllowPayByPoint = (equivalentAmount >= 50 && amount >= 50);
            if (responseParameter.IsAllowPayByPoint)
            {
                responseParameter.CanPayTotalAmountByPoint = equivalentAmount >= amount;
                decimal convertedAmount = AmountConverter.ConvertFromPiaster(Convert.ToDecimal(requestParameter.AmountTrxn), decimalPoint);
                decimal convertedTipAmount = 0;
                if (!string.IsNullOrWhiteSpace(requestParameter.TipAmount))
                {
                    convertedTipAmount = AmountConverter.ConvertFromPiaster(Convert.ToDecimal(requestParameter.TipAmount), decimalPoint);
                }
                // In a partial split, whole units of points go to the amount first and what is
                // left goes to the tip. For example, with points worth 80, amount 100 and tip 10,
                // the total is 110. TotalAmountFromPoint is 80 - 10 = 70 because 69 > 1, and
                // TotalTipsFormPoint is 10 because 80 - 70 - 10 = 0. That leaves 30 of the amount
                // and 0 of the tip on the card.
                if (!responseParameter.CanPayTotalAmountByPoint)
                {
                    responseParameter.TotalAmountFromPoint
                        = (equivalentAmount - convertedTipAmount - 1) > 1 ?
                        (long)(equivalentAmount - convertedTipAmount) : 1;
                    responseParameter.TotalTipsFormPoint
                        = (equivalentAmount - responseParameter.TotalAmountFromPoint) <= 0 ?
                        0 :
                        (equivalentAmount - responseParameter.TotalAmountFromPoint - convertedTipAmount >= 0)
                        ? convertedTipAmount : (long)(equivalentAmount - responseParameter.TotalAmountFromPoint);
                    responseParameter.TotalAmountFromCard = convertedAmount - responseParameter.TotalAmountFromPoint;
                    responseParameter.TotalTipsFromCard = convertedTipAmount - responseParameter.TotalTipsFormPoint;
                }
                else
                {
                    // When the points cover everything, the whole amount and tip come from points
                    // and the card fields are left unset.
                    responseParameter.TotalAmountFromPoint = convertedAmount;
                    responseParameter.TotalTipsFormPoint = convertedTipAmount;
                }
            }
            responseParameter.TotalAmountWithTips = amount;
            // This formatted total always uses two decimal places, while the other formatted
            // values use decimalPoint.
            responseParameter.TotalAmountWithTipsFormatted = AmountConverter.FormatAmount(amount, 2);
            responseParameter.Success = true;
        }

        #endregion // Override

        #region Private Methods


        #endregion //Private Methods

        #region IOperation Members


        #endregion //IOperation Members

        #endregion //Methods

    }//End of Class CheckCardBalanceForPointService 

}//End of Namespace

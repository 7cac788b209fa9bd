/*
 * Handles the MPGS, notification and NPS steps of transaction execution, working on state shared
 * across the class such as merchantChannel, transactionMerchant, transactionTerminal,
 * originalTrxn, TxnTypeId and braroNiaRefNo. ComposeMPGSConfg builds the MPGS host settings and
 * copies the chosen order and transaction numbers into the MPGSOrderId and MPGSTrxnId fields,
 * which StoreMPGSTransaction later reads, so composing must happen before storing for a row to be
 * written. CheckNotification posts the outcome to the merchant URL and to the aggregator URL
 * through SendNotification and reports the higher status of the two.
 * AddNotificationAndPushNotificationForUser saves one UserNotification through
 * SaveUserNotification and pushes it to the merchant and terminal users. The NPS helpers persist
 * receipt and 3-D Secure details and run refunds through RefundSaleNPS.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.MerchantMessages;
using Common.Message.NPSMessages;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;
using SOLRANEX.Security;
using SOLRANEX.ISOEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using SOLRANEX.Adapters;

namespace Framework.Core
{
    public partial class ExecuteTransaction<T, R> : CubeOperationBase<T, R>
        where T : ExecuteTransactionReq, new()
        where R : ExecuteTransactionRes, new()
    {
        /// <summary>
        /// Both checks apply only when a destination host exists and speaks MPGS; any other host
        /// passes untouched. A non-web request from a merchant without auth-capture is refused for
        /// TxnTypeId 1, 23 or 24. A web request from an auth-capture merchant is refused only for
        /// TxnTypeId 1.
        /// </summary>
        private void CheckMerchantForMPGS(ExecuteTransactionReq transaction, HostsCommunicator dstHost)
		{
			if (dstHost != null && dstHost.MessageFormat == MessageFormat.MPGS && !transaction.IsWebRequest && !merchantChannel.IsAuthCaptureMPGS && (TxnTypeId == 1 || TxnTypeId == 23 || TxnTypeId == 24))
			{
				throw new SOLRANEXBusinessException(MPGSConstants.MerchantNotAllowedAuthCapture);
			}
			if (dstHost != null && dstHost.MessageFormat == MessageFormat.MPGS && transaction.IsWebRequest && merchantChannel.IsAuthCaptureMPGS && TxnTypeId == 1)
			{
				throw new SOLRANEXBusinessException(MPGSConstants.MerchantNotAllowedPurchase);
			}
		}

		/// <summary>
		/// Returns null when no MPGS account matches the merchant, bank and host, and then leaves
		/// MPGSOrderId and MPGSTrxnId unset. A null bankId is looked up as 0.
		/// </summary>
		private MPGSConfigurations ComposeMPGSConfg(ExecuteTransactionReq transaction, int merchantRefId, long? bankId, int hostRefId)
		{
			MPGSConfigurations mPGSConfigurations = null;
			MPGSAccountVM mPGSAccountByMerchantRefIdTxn = MPGSAccountDBHelper.GetMPGSAccountByMerchantRefIdTxn(merchantRefId, bankId.GetValueOrDefault(), hostRefId);
			if (mPGSAccountByMerchantRefIdTxn != null)
			{
				// Stored account values are decrypted before use. OrderId keeps the request's
				// vpc_OrderId, otherwise it becomes a 32-character GUID followed by the current
				// millisecond (0 to 999). TrxnType is Verify for merchants without auth-capture,
				// AuthCapture for MT0200 with PC200200, and Auth for anything else.
				mPGSConfigurations = new MPGSConfigurations
				{
					MerchantName = RC4DataEncryption.DecryptData(mPGSAccountByMerchantRefIdTxn.MerchantName),
					URL = RC4DataEncryption.DecryptData(mPGSAccountByMerchantRefIdTxn.URL),
					MPGSUser = RC4DataEncryption.DecryptData(mPGSAccountByMerchantRefIdTxn.UserName),
					MPGSPass = RC4DataEncryption.DecryptData(mPGSAccountByMerchantRefIdTxn.Password),
					OrderId = (string.IsNullOrWhiteSpace(transaction.vpc_OrderId) ? (Guid.NewGuid().ToString("N") + DateTime.Now.Millisecond) : transaction.vpc_OrderId),
					TranactionNo = DateTime.Now.Millisecond.ToString() + Guid.NewGuid().ToString("N"),
					POSEntryMode = transaction.POSEntryMode,
					IsWebRequest = transaction.IsWebRequest,
					MerchantIsAuthCapture = merchantChannel.IsAuthCaptureMPGS,
                    MerchantIsAuthCaptureOneShot = merchantChannel.IsAuthCaptureOneShotMPGS,
                    TrxnType = (!merchantChannel.IsAuthCaptureMPGS ? MPGSConstants.TransactionType.Verify : ((transaction.MessageTypeID == MessageTypeConstants.MT0200 && transaction.ProcessingCode == ProcessingCodeConstants.PC200200) ? MPGSConstants.TransactionType.AuthCapture : MPGSConstants.TransactionType.Auth)),
					TerminalId = transactionTerminal.TerminalId,
					MerchantId = transactionMerchant.MerchantId,
					IsSubMerchant = mPGSAccountByMerchantRefIdTxn.IsSubMerchant,
					Is3ds2 = true
				};
				// Only an Auth carries the request's authorization code forward.
				if (mPGSConfigurations.TrxnType == MPGSConstants.TransactionType.Auth)
				{
					mPGSConfigurations.AuthCode = transaction.AuthCode;
				}
				// AuthCapture replaces any order id chosen above with the request's MPGSOrderId,
				// so the capture refers to an existing MPGS order.
				if (mPGSConfigurations.TrxnType == MPGSConstants.TransactionType.AuthCapture)
				{
					mPGSConfigurations.OrderId = transaction.MPGSOrderId;
				}
				// These transaction types override whatever TrxnType was picked above: TxnTypeId 2
				// becomes PartialRefund, and 3, 25 and 38 become NormalRefund.
				if (TxnTypeId == 2 || TxnTypeId == 3 || TxnTypeId == 25 || TxnTypeId == 38)
				{
					mPGSConfigurations.TrxnType = ((TxnTypeId == 2) ? MPGSConstants.TransactionType.PartialRefund : MPGSConstants.TransactionType.NormalRefund);
					// The original transaction's loaded ID is preferred over the request's
					// OriginalTransactionId; when no MPGS row is found, the order id chosen
					// earlier is kept.
					MPGSTransaction mPGSTransactionByOriginalTrxn = MPGSTransactionDBHelper.GetMPGSTransactionByOriginalTrxn(originalTrxn?.ID ?? transaction.OriginalTransactionId);
					if (mPGSTransactionByOriginalTrxn != null)
					{
						mPGSConfigurations.OrderId = mPGSTransactionByOriginalTrxn.OrderId;
					}
				}
				// These fields are what StoreMPGSTransaction checks and saves later.
				MPGSOrderId = mPGSConfigurations.OrderId;
				MPGSTrxnId = mPGSConfigurations.TranactionNo;
			}
			return mPGSConfigurations;
		}
        	/// <summary>
        	/// Rewrites the request in place to MT0200 with PC200100, so every later step reads
        	/// these values instead of the incoming ones.
        	/// </summary>
        	private void UpdateReqIfTxnAuthrizationForMPGS(ExecuteTransactionReq transaction)
		{
			transaction.MessageTypeID = MessageTypeConstants.MT0200;
			transaction.ProcessingCode = ProcessingCodeConstants.PC200100;
			// TxnTypeId changes to 26 only for non-web requests from merchants with both
			// auth-capture and one-shot flags; 26 is among the types EnableSendNotification
			// accepts.
			if (!transaction.IsWebRequest && merchantChannel.IsAuthCaptureMPGS && merchantChannel.IsAuthCaptureOneShotMPGS)
			{
				TxnTypeId = 26;
			}
		}	
		/// <summary>
		/// Writes nothing unless both MPGS numbers were set, which happens only when
		/// ComposeMPGSConfg found an account.
		/// </summary>
		private void StoreMPGSTransaction(T requestParameter)
		{
			if (!string.IsNullOrWhiteSpace(MPGSOrderId) && !string.IsNullOrWhiteSpace(MPGSTrxnId))
			{
				// The type is recomputed from the request with the same rule ComposeMPGSConfg uses
				// first, without its refund override, so a refund's row is stored as Verify, Auth
				// or AuthCapture.
				MPGSConstants.TransactionType txnType = (!merchantChannel.IsAuthCaptureMPGS) ? MPGSConstants.TransactionType.Verify : ((requestParameter.MessageTypeID == MessageTypeConstants.MT0200 && requestParameter.ProcessingCode == ProcessingCodeConstants.PC200200) ? MPGSConstants.TransactionType.AuthCapture : MPGSConstants.TransactionType.Auth);
				MPGSTransactionDBHelper.SaveMPGSTransaction(new MPGSTransaction
				{
					CubeOriginalTxnId = braroNiaRefNo,
					MPGSTxnId = Convert.ToString(MPGSTrxnId),
					OrderId = Convert.ToString(MPGSOrderId),
					TxnType = (int)txnType,
					AuthCode = MPGSAuthCode
				});
			}
		}

		/// <summary>
		/// Each target starts at status 1 and becomes 2 just before its send, then takes
		/// SendNotification's result. With neither URL configured the result is NotExist. Example:
		/// merchant send returns 3 and no aggregator URL, so result2 stays 1 and 3 is returned.
		/// </summary>
		private TxnNotificationStatus CheckNotification(T requestParameter, R responseParameter, long transactionId, DateTime? tranactionDate, int? TxnTypeId, string maskedCardNo, Merchant transactionMerchant, Terminal transactionTerminal, string notifyURL, string notifySecretKey, string aggNotifyURL, string aggNotifySecretKey)
		{
			int result = 1;
			int result2 = 1;
			if (!string.IsNullOrWhiteSpace(notifyURL) || !string.IsNullOrWhiteSpace(aggNotifyURL))
			{
				// Each target needs both an enabled transaction type and its own URL; for a
				// disabled type both stay 1 and status 1 is returned even though a URL exists.
				if (EnableSendNotification(TxnTypeId) && !string.IsNullOrWhiteSpace(notifyURL))
				{
					result = 2;
					// The retrieval reference number stands in when the response has no
					// transaction number.
					string TransactionNo = responseParameter.TransactionNo;
					if (string.IsNullOrWhiteSpace(TransactionNo))
					{
						TransactionNo = responseParameter.RetrievalRefNr;
					}
					// Anything other than the MiGS success action code is reported as not
					// approved.
					bool isApproved = responseParameter.ActionCode == MiGSConstants.SuccessActionCode;
					result = SendNotification(requestParameter.CardAcceptorIDcode, requestParameter.CardAcceptorTerminalID, TransactionNo, requestParameter.MerchantReference, (TransactionTypeLookup)TxnTypeId.GetValueOrDefault(), isApproved, requestParameter.AmountTrxn, requestParameter.CurrencyCodeTrxn, maskedCardNo, responseParameter.ActionCode, responseParameter.Message, requestParameter.CardHolderName, transactionId, tranactionDate, requestParameter.email, requestParameter.AdditionalCustomerData, requestParameter.TipAmount, requestParameter.OriginalTransactionId, transactionMerchant, transactionTerminal, notifyURL, notifySecretKey, aggNotifyURL, aggNotifySecretKey);
				}
				if (EnableSendNotification(TxnTypeId) && !string.IsNullOrWhiteSpace(aggNotifyURL))
				{
					result2 = 2;
					// The aggregator send reuses SendNotification by swapping its URL and key into
					// notifyURL and notifySecretKey, the only URL and key SendNotification reads.
					notifyURL = aggNotifyURL;
					notifySecretKey = aggNotifySecretKey;
					string TransactionNo = responseParameter.TransactionNo;
					if (string.IsNullOrWhiteSpace(TransactionNo))
					{
						TransactionNo = responseParameter.RetrievalRefNr;
					}
					bool isApproved = responseParameter.ActionCode == MiGSConstants.SuccessActionCode;
					result2 = SendNotification(requestParameter.CardAcceptorIDcode, requestParameter.CardAcceptorTerminalID, TransactionNo, requestParameter.MerchantReference, (TransactionTypeLookup)TxnTypeId.GetValueOrDefault(), isApproved, requestParameter.AmountTrxn, requestParameter.CurrencyCodeTrxn, maskedCardNo, responseParameter.ActionCode, responseParameter.Message, requestParameter.CardHolderName, transactionId, tranactionDate, requestParameter.email, requestParameter.AdditionalCustomerData, requestParameter.TipAmount, requestParameter.OriginalTransactionId, transactionMerchant, transactionTerminal, notifyURL, notifySecretKey, aggNotifyURL, aggNotifySecretKey);
				}
				// The larger numeric status wins; on a tie the merchant result is returned.
				if (result < result2)
				{
					return (TxnNotificationStatus)result2;
				}
				return (TxnNotificationStatus)result;
			}
			return TxnNotificationStatus.NotExist;
		}

		/// <summary>
		/// Accepts 16 listed type ids; a null id is unequal to each of them and so yields false.
		/// </summary>
		private bool EnableSendNotification(int? txnTypeId)
		{
			if (txnTypeId != 1 && txnTypeId != 2 && txnTypeId != 3 && txnTypeId != 4 && txnTypeId != 17 && txnTypeId != 18 && txnTypeId != 19 && txnTypeId != 21 && txnTypeId != 22 && txnTypeId != 23 && txnTypeId != 24 && txnTypeId != 25 && txnTypeId != 26 && txnTypeId != 33 && txnTypeId != 34 && txnTypeId != 35)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Builds the payment notification from the given values and returns the integer status
		/// produced by SendNotificationToMerchant.Notifiy.
		/// </summary>
		private int SendNotification(string merchId, string termId, string payReferenceNo, string billerRefNumber, TransactionTypeLookup txnType, bool isApproved, string amount, string currencyCode, string maskedCardNo, string actionCode, string message, string cardHolderName, long transactionId, DateTime? transactionDate, string email, AdditionalCustomerData additionalCustomerData, string tip, long? originalTxnId, Merchant transactionMerchant, Common.DbPropertyLayer.Terminal transactionTerminal, string notifyURL, string notifySecretKey, string aggNotifyURL, string aggNotifySecretKey)
		{
			string url = notifyURL;
			string secretKey = string.Empty;
			// A configured key is stored encrypted and is decrypted first; without one the shared
			// terminal secret key is used.
			if (!string.IsNullOrWhiteSpace(notifySecretKey))
			{
				secretKey = RC4DataEncryption.DecryptData(notifySecretKey);
			}
			else
			{
				secretKey = MwServerConstants.TerminalSecretKey;
			}
			NotifyPaymentReq notifyPaymentReq = new NotifyPaymentReq();
			notifyPaymentReq.MerchantId = merchId;
			notifyPaymentReq.TerminalId = termId;
			// Local send time, whereas AuthorizationDateTime comes from the transaction date; a
			// null date formats as 00010101000000.
			notifyPaymentReq.DateTimeLocalTrxn = DateTime.Now.ToString("yyyyMMddHHmmss");
			notifyPaymentReq.AuthorizationDateTime = transactionDate.GetValueOrDefault().ToString("yyyyMMddHHmmss");
			notifyPaymentReq.TxnType = txnType;
			notifyPaymentReq.Message = message;
			// Every notification built here reports the POS channel, whatever the request's
			// source.
			notifyPaymentReq.PaidThrough = TransactionChannel.Pos.ToString();
			notifyPaymentReq.SystemReference = transactionId.ToString();
			notifyPaymentReq.NetworkReference = payReferenceNo;
			notifyPaymentReq.MerchantReference = billerRefNumber;
			notifyPaymentReq.Amount = amount;
			notifyPaymentReq.Tip = tip;
			notifyPaymentReq.Currency = currencyCode;
			notifyPaymentReq.PayerAccount = maskedCardNo;
			notifyPaymentReq.PayerName = cardHolderName;
			notifyPaymentReq.SID = transactionTerminal.SID;
			notifyPaymentReq.Token = transactionTerminal.Token;
			notifyPaymentReq.ActionCode = actionCode;
			notifyPaymentReq.Email = email;
			notifyPaymentReq.Status = (isApproved ? "Success" : "Failed");
			// Fees are formatted with no decimals, so 12.6 becomes "13"; null fees give "0", and
			// missing additional data gives null.
			notifyPaymentReq.AdditionalFees = ((additionalCustomerData != null) ? additionalCustomerData.AdditionalFees.GetValueOrDefault().ToString("0") : null);
			notifyPaymentReq.CurrencyTwo = additionalCustomerData?.CurrencyTwo;
			notifyPaymentReq.CurrencyTwoValue = additionalCustomerData?.CurrencyTwoValue;
			notifyPaymentReq.CustomerMobile = additionalCustomerData?.CustomerMobile;
			notifyPaymentReq.MerchantCustomerId = additionalCustomerData?.MerchantCustomerId;
			notifyPaymentReq.MessageCustomer = additionalCustomerData?.MessageCustomer;
			// A missing original transaction is sent as an empty string, not null.
			notifyPaymentReq.OriginalTxnId = ((!originalTxnId.HasValue) ? string.Empty : originalTxnId.Value.ToString());
			return SendNotificationToMerchant.Notifiy(notifyPaymentReq, url, secretKey, transactionMerchant.MerchantRefId, transactionTerminal.NodeId, false);
		}

        /// <summary>
        /// A blank card number falls back to the original transaction's card. Only a merchant user
        /// with a non-null FBToken is picked, while the terminal user is taken whatever its token.
        /// </summary>
        private void AddNotificationAndPushNotificationForUser(T requestParameter, string CardNo)
		{
			if (string.IsNullOrWhiteSpace(CardNo) && originalTrxn != null)
			{
				CardNo = originalTrxn.CardNo;
			}
			UserProfile merchantUserProfile = UserProfileDBHelper.GetMerchantUserProfiles(transactionMerchant.MerchantRefId).FirstOrDefault((UserProfile x) => x.FBToken != null);
			UserProfile terminalUserProfile = UserProfileDBHelper.GetUserProfileByTerminalNodeId(transactionTerminal.NodeId);
			int decimalFraction = CurrencyManagement.GetDecimalFraction(Convert.ToInt32(requestParameter.CurrencyCodeTrxn));
			// Amount, fee and tip are summed in minor units before conversion; Convert.ToDecimal
			// turns a null string into 0, so a missing fee or tip adds nothing.
			decimal amountInNotification = AmountConverter.ConvertFromPiaster(Convert.ToDecimal(requestParameter.AmountTrxn) + Convert.ToDecimal(requestParameter.FeeAmount) + Convert.ToDecimal(requestParameter.TipAmount), decimalFraction);
			string currencyDescribtion = CurrencyHelper.GetCurrency(Convert.ToInt64(requestParameter.CurrencyCodeTrxn).ToString(), RequestLanguage);
			// The notification is saved once before any push, and both pushes carry its database
			// Id as the reference.
			UserNotification userNotification = SaveUserNotification(requestParameter, CardNo, amountInNotification, currencyDescribtion);
			if (merchantUserProfile != null)
			{
				string fBToken = merchantUserProfile.FBToken;
				int messageType = MapTransactionTypeToChannel(Convert.ToInt32(requestParameter.MessageTypeID));
				// A null language or English gets the English text; any other value gets the
				// Arabic text.
				string message = (merchantUserProfile.Lang != null && merchantUserProfile.Lang != CUBELang.English.ToString()) ? userNotification.MessageAr : userNotification.Message;
				long refId = userNotification.Id;
				CUBELang language = ((merchantUserProfile.Lang != null && merchantUserProfile.Lang != CUBELang.English.ToString()) ? CUBELang.Arabic : CUBELang.English);
				// The returned task is not awaited, so a push failure does not stop this method.
				PushNotificationManager.NotifyAsync(fBToken, messageType, message, refId, language, Convert.ToString(braroNiaRefNo), null, "");
			}
			if (terminalUserProfile != null)
			{
				string fBToken = terminalUserProfile.FBToken;
				int messageType = MapTransactionTypeToChannel(Convert.ToInt32(requestParameter.MessageTypeID));
				string message = (terminalUserProfile.Lang != null && terminalUserProfile.Lang != CUBELang.English.ToString()) ? userNotification.MessageAr : userNotification.Message;
				long refId = userNotification.Id;
				CUBELang language = ((terminalUserProfile.Lang != null && terminalUserProfile.Lang != CUBELang.English.ToString()) ? CUBELang.Arabic : CUBELang.English);
				PushNotificationManager.NotifyAsync(fBToken, messageType, message, refId, language, Convert.ToString(braroNiaRefNo), null, "");
			}
		}

		/// <summary>
		/// Looks TxnTypeId up in the cached transaction types and expects a match, since IsRefund
		/// is read straight from the result. A refund flips direction: the merchant sends to the
		/// card, otherwise the card pays the merchant.
		/// </summary>
		private UserNotification SaveUserNotification(T requestParameter, string CardNo, decimal amountInNotification, string currencyDescribtion)
		{
			bool isRefundTransaction = CacheManager.Instance.TransactionTypesList.FirstOrDefault((TransactionTypes x) => x.TransactionTypeId == TxnTypeId).IsRefund;
			UserNotification userNotification = new UserNotification();
			userNotification.Date = GetDateTimeZone(null, transactionMerchant.BankId);
			userNotification.TransId = braroNiaRefNo;
			userNotification.To = (isRefundTransaction ? CardNo : Convert.ToString(transactionMerchant.MerchantId));
			// The customer side is named by cardholder name, then mobile number, then card number,
			// whichever is first non-blank.
			userNotification.ToName = ((isRefundTransaction ? ((!string.IsNullOrWhiteSpace(requestParameter.CardHolderName)) ? requestParameter.CardHolderName : ((!string.IsNullOrWhiteSpace(requestParameter.MobileNo)) ? requestParameter.MobileNo : CardNo)) : transactionMerchant.MerchantName));
			userNotification.From = (isRefundTransaction ? Convert.ToString(transactionMerchant.MerchantId) : CardNo);
			userNotification.FromName = (isRefundTransaction ? transactionMerchant.MerchantName : ((!string.IsNullOrWhiteSpace(requestParameter.CardHolderName)) ? requestParameter.CardHolderName : ((!string.IsNullOrWhiteSpace(requestParameter.MobileNo)) ? requestParameter.MobileNo : CardNo)));
			userNotification.MerchantRefId = transactionMerchant.MerchantRefId;
            // Non-refunds default to the sent message and refunds to the received one; TxnTypeId
            // 23 and TxnTypeId 25 or 3 then override this with the authorization templates.
            NotificationMessagesEnum notificationMessagesEnum = ((!CacheManager.Instance.TransactionTypesList.FirstOrDefault((TransactionTypes x) => x.TransactionTypeId == TxnTypeId).IsRefund) ? NotificationMessagesEnum.TransactionSentMessage : NotificationMessagesEnum.TransactionReceivedMessage);
			if (TxnTypeId == 23)
			{
				notificationMessagesEnum = NotificationMessagesEnum.TRANSACTION_AUTHORISATION;
			}
			else if (TxnTypeId == 25 || TxnTypeId == 3)
			{
				notificationMessagesEnum = NotificationMessagesEnum.TRANSACTION_AUTHORISATION_REFUND;
			}
			// The Arabic text uses the Arabic currency name, while the English text uses the
			// cached currency's Describtion found by the parsed currency code.
			string currencyCode = CurrencyHelper.GetCurrency(Convert.ToInt64(requestParameter.CurrencyCodeTrxn).ToString(), CUBELang.Arabic);
			Currency currency = CacheManager.Instance.CurrencyList.FirstOrDefault((Currency x) => x.Id == long.Parse(requestParameter.CurrencyCodeTrxn));
			// Uses the class-level decimalFraction; with 2 it gives "N2", so 1234.5 is written
			// with two decimals and group separators of the current culture.
			string numberFormat = "N" + decimalFraction;
			// The counterpart's name is chosen by the IsRefund member, not by the local
			// isRefundTransaction computed above.
			userNotification.Message = string.Format(GetNotificationMessage(notificationMessagesEnum, CUBELang.English), FormatAmount(string.Format("{0:" + numberFormat + "}", amountInNotification), currency.Describtion), IsRefund ? userNotification.ToName : userNotification.FromName);
			userNotification.MessageAr = string.Format(GetNotificationMessage(notificationMessagesEnum, CUBELang.Arabic), FormatAmountForArabic(string.Format("{0:" + numberFormat + "}", amountInNotification), currencyCode), IsRefund ? userNotification.ToName : userNotification.FromName);
			// The Id comes from the save and is what the push notifications reference.
			userNotification.Id = UserNotificationDBHelper.SaveNotification(userNotification);
			return userNotification;
		}

		/// <summary>
		/// Stores the class's encryptedCardNo with the response's capture date and receipt token
		/// for the given transaction id.
		/// </summary>
		public void SaveNPSTransactionDetails(ExecuteTransactionReq posModel, ExecuteTransactionRes response, long transactionId, bool enforce3DSecure)
		{
			string token = null;
			// A 3-D Secure token is kept only when enforcement is on and a verification token
			// exists; it is wrapped in the UCAF message format.
			if (enforce3DSecure && !string.IsNullOrWhiteSpace(posModel.vpc_VerToken))
			{
				token = string.Format(NPSConstants.UcafMessage, posModel.vpc_VerToken);
			}
			NPSTransactionDetailsDBHelper.SaveNPSTransactionDetails(new NPSTransactionDetails
			{
				TransactionId = transactionId,
				EncryptedCardNo = encryptedCardNo,
				CaptureDate = response.CaptureDate,
				ExternalReceiptToken = response.ExternalReceiptToken,
				Token3D = token
			});
		}
		/// <summary>
		/// Runs the NPS refund against the loaded original transaction, tagging the refund source
		/// as 3 and passing the current communication log. decimal.Parse throws on a missing or
		/// non-numeric amount.
		/// </summary>
		private string CallRefundSaleForNPS(ExecuteTransactionReq transaction, string receiptToken)
		{
			RefundSaleNPSRes refundSaleNPSRes = new RefundSaleNPS { AllowAnonymous = true }.ExecuteOperation(new RefundSaleNPSReq
			{
				Amount = AmountConverter.ConvertFromPiaster(decimal.Parse(transaction.AmountTrxn), decimalFraction),
				CVV = transaction.cvv2,
				DateExpiration = transaction.DateExpiration,
				ICCardSystemRelatedData = transaction.ICCardSystemRelatedData,
				PinBlock = transaction.PinBlock,
				Track2Data = transaction.Track2Data,
				PAN = transaction.PAN,
				Transaction = originalTrxn,
				RefundTransactionDetails = new RefundTransactionDetails
				{
					RefundReason = transaction.RefundReason,
					RefundSource = 3
				},
				CurrentCommunicationLog = currCommunicationLog
			});
			// No response is treated as a connection error, and any non-zero Success as failure
			// carrying its first error.
			if (refundSaleNPSRes == null)
			{
				throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
			}
			if (refundSaleNPSRes.Success != 0)
			{
				throw new SOLRANEXBusinessException(refundSaleNPSRes.Errors.FirstOrDefault());
			}
			// On success the receipt token and currentTransaction come from the returned
			// transaction; without one, the caller's receipt token is returned unchanged.
			if (refundSaleNPSRes.Transaction != null)
			{
				receiptToken = refundSaleNPSRes.Transaction.ReceiptToken;
				currentTransaction = refundSaleNPSRes.Transaction;
			}
			return receiptToken;
		}
    }
}

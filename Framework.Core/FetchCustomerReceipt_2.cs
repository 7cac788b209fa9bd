/*
 * Looks up one stored transaction receipt by token, numeric id or external receipt number, checks
 * it against the requesting merchant when one is given, and turns it into a rendered receipt image
 * plus response fields. Execute drives everything. It gathers values from the receipt, from the
 * cached currency and transaction-type lists and, for points transactions, from a linked point
 * detail and related transaction, then fills placeholders in an HTML template chosen by language.
 * The filled HTML is rendered to a bitmap on a separate single-threaded-apartment thread while the
 * caller blocks, and the image is returned as Base64. The same values also build a notification
 * object and, when the bank has both templates configured, an email subject and body.
 */
using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.TransactionMessages;
using Framework.Definitions;
using Framework.Manager;
using System.Collections.Generic;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.EntityDBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;
using System.Threading;
using System.Drawing;

namespace Framework.Core
{
    /// <summary>
    /// Callers can use derived request and response types, which must derive from the fetch-receipt
    /// base types and have parameterless constructors. Execute fills the response instance passed
    /// to it rather than creating one.
    /// </summary>
    public class FetchCustomerReceipt<T, R> : TransformOperationBase<T, R>
        where T : FetchCustomerReceiptReq, new()
        where R : FetchCustomerReceiptRes, new()
    {
        /// <summary>
        /// Returns true unconditionally. Any merchant ownership check happens inside Execute, and
        /// only when the request names a merchant id or a merchant reference.
        /// </summary>
        public override bool AllowAnonymous
        {
            get { return true; }
        }

        #region Functions
        /// <summary>
        /// Throws a business exception when no receipt is found or when the found receipt belongs
        /// to another merchant. Success is set only after every step completes; exceptions from
        /// lookups or the cached lists propagate unchanged.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Lookup keys are tried in a fixed priority: receipt token, then transaction id, then
            // external receipt number. Only the first non-blank key is used, so a non-blank but
            // unparseable id never falls through to the external number.
            TransactionReceipt receipt = null;
            if (!string.IsNullOrWhiteSpace(requestParameter.ReceiptToken))
            {
                receipt = TransactionDBHelper.GetTransactionReceipt(requestParameter.ReceiptToken);
            }
            else if (!string.IsNullOrWhiteSpace(requestParameter.TransactionId))
            {
                long txnId = 0;
                // TryParse leaves txnId at 0 for non-numeric input, and the positive check then
                // skips the lookup. Input such as "abc" or "-5" therefore ends as not found rather
                // than as a parse error.
                long.TryParse(requestParameter.TransactionId, out txnId);
                if (txnId > 0)
                {
                    receipt = TransactionDBHelper.GetTransactionReceipt(txnId);
                }
            }
            else if (!string.IsNullOrWhiteSpace(requestParameter.ExternalReceiptNo))
            {
                // Several receipts can share an external number. The first one returned is taken,
                // so which one wins depends on the order the helper returns them in.
                var receiptList = TransactionDBHelper.GetTransactionReceiptByExternalReceiptNo(requestParameter.ExternalReceiptNo);
                if (receiptList != null && receiptList.Any())
                {
                    receipt = receiptList.First();
                }
            }

            if (receipt != null)
            {
                responseParameter.ResponseCode = receipt.ResponseCode;
                // The decimal fraction count builds a standard .NET numeric format string. A
                // currency with 2 fraction digits gives "N2", so a converted 1234.5 prints with
                // two decimals and group separators, such as 1,234.50 under an English culture; 3
                // digits gives "N3".
                int currencyDivision = CurrencyManagement.GetDecimalFraction(receipt.CurrencyId);
                string amountFormatStr = "N" + currencyDivision;

                // A non-empty MerchantId must match exactly and takes precedence. Only when it is
                // null or empty is MerchantRefId checked, and that check passes when it equals
                // either the receipt's merchant reference or its aggregator id. With neither value
                // supplied, no ownership check runs.
                if (!string.IsNullOrEmpty(requestParameter.MerchantId))
                {
                    if (receipt.MerchantId != requestParameter.MerchantId)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotRelatedToThisMerchant);
                    }
                }
                else if (requestParameter.MerchantRefId != null)
                {
                    if (receipt.MerchantRefId != requestParameter.MerchantRefId &&
                        receipt.AggregatorId != requestParameter.MerchantRefId)
                    {
                        throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotRelatedToThisMerchant);
                    }
                }
                // The currency cache is initialised lazily on first use. First then throws
                // InvalidOperationException if no cached currency has a description equal to the
                // receipt's currency text.
                if (CacheManager.Instance.CurrencyList == null)
                {
                    CacheManager.Instance.Init();
                }
                Currency cur = CacheManager.Instance.CurrencyList.First(s => s.Describtion == receipt.Currency);
                // The currency label follows the request language as it stands at this point,
                // before any Lng override applied further down.
                string currency = RequestLanguage == CUBELang.Arabic ? cur.DescriptionAr : cur.Describtion;
                // The default displayed amount is the currency label, a space, then the receipt
                // amount converted with the currency's fraction count and formatted with the
                // string built above. The points branches below may replace it.
                string amount = string.Format("{0} {1:" + amountFormatStr + "}", currency, AmountConverter.ConvertFromPiaster(receipt.Amount, currencyDivision));

                string paymentMethodAmount = null;
                long totalBillAmount = 0;
                long tipAmount = 0;



                // Only sale and the two points-redeem types can carry a linked point detail, and
                // only when the bank's cached configuration has a points host reference. Otherwise
                // totalBillAmount and tipAmount stay at zero and paymentMethodAmount stays null.
                if (receipt.TxnTypeId == (int)Common.Constants.TransactionType.Sale ||
                    receipt.TxnTypeId == (int)Common.Constants.TransactionType.PointsRedeemCredit ||
                    receipt.TxnTypeId == (int)Common.Constants.TransactionType.PointsRedeemCash)
                {
                    BankConfiguration bankConfig = CacheManager.Instance.BankConfigurationlist.FirstOrDefault(s => s.BankId == receipt.BankId);
                    if (bankConfig != null && bankConfig.HostRefIdForPoints != null)
                    {
                        long? txcCardId = null;
                        long? txnPointId = null;
                        // The point detail is keyed by the card-side id for points-redeem-credit
                        // and by the point-side id for the other two types. Exactly one of the two
                        // keys is non-null, and it holds this receipt's id.
                        if (receipt.TxnTypeId == (int)Common.Constants.TransactionType.PointsRedeemCredit)
                        {//Card Detail
                            txcCardId = receipt.Id;
                        }
                        else
                        { //Point Detail
                            txnPointId = receipt.Id;
                        }
                        PointDetail pointDetail = PointDetailDBHelper.GetPointDetail(txcCardId, txnPointId);
                        if (pointDetail != null)
                        {
                            // For points-redeem-credit with a positive card total, the card total
                            // becomes the related bill amount. When a card transaction is linked,
                            // its positive tip is carried over and the displayed amount becomes
                            // the sum of both amounts; a receipt amount of 3000 with a linked 7000
                            // displays as the converted 10000.
                            if (receipt.TxnTypeId == (int)Common.Constants.TransactionType.PointsRedeemCredit && pointDetail.TotalAmountByCard > 0)
                            {
                                totalBillAmount = pointDetail.TotalAmountByCard;
                                paymentMethodAmount = string.Format("{0} {1:" + amountFormatStr + "}", cur, AmountConverter.ConvertFromPiaster(pointDetail.TotalAmountByCard, currencyDivision));
                                if (pointDetail.CardTransactionId != null)
                                {
                                    var txnRelatedCard = TransactionDBHelper.GetTransactionReceipt(pointDetail.CardTransactionId.Value);
                                    if (txnRelatedCard != null)
                                    {
                                        if (txnRelatedCard.TipAmount > 0)
                                        {
                                            tipAmount = (long)txnRelatedCard.TipAmount;
                                        }
                                        amount = string.Format("{0} {1:" + amountFormatStr + "}", cur, AmountConverter.ConvertFromPiaster(receipt.Amount + txnRelatedCard.Amount, currencyDivision));
                                    }
                                }
                            }
                            else if (receipt.TxnTypeId != (int)Common.Constants.TransactionType.PointsRedeemCredit && pointDetail.TotalAmountByPoint > 0)
                            {
                                totalBillAmount = pointDetail.TotalAmountByPoint;
                                paymentMethodAmount = string.Format("{0} {1:" + amountFormatStr + "}", cur, AmountConverter.ConvertFromPiaster(pointDetail.TotalAmountByPoint, currencyDivision));
                                var txnRelatedCard = TransactionDBHelper.GetTransactionReceipt(pointDetail.PointTransactionId);
                                if (txnRelatedCard != null)
                                {
                                    if (txnRelatedCard.TipAmount > 0)
                                    {
                                        tipAmount = (long)txnRelatedCard.TipAmount;
                                    }
                                    amount = string.Format("{0} {1:" + amountFormatStr + "}", cur, AmountConverter.ConvertFromPiaster(receipt.Amount + txnRelatedCard.Amount, currencyDivision));
                                }
                            }
                        }
                    }
                }

                // The reference title starts as the gateway transaction-id title for the two
                // gateway types and as the RRN title for all others. A wallet channel overrides it
                // further down.
                string rrnOrUPGRef = string.Empty;
                if (receipt.TxnTypeId == (int)Common.Constants.TransactionType.UPG_Kiosk || receipt.TxnTypeId == (int)Common.Constants.TransactionType.UPG_PG)
                {
                    rrnOrUPGRef = RRNTitle.UPGTxnId;
                }
                else
                {
                    rrnOrUPGRef = RRNTitle.RRN;
                }

                responseParameter.ReceiptNo = receipt.ReceiptNo;

                string htmlReceiptView = string.Empty;
                // An Lng value matching Arabic, compared case-insensitively, switches the request
                // language and the thread culture from here on. Any other value leaves the current
                // language as it was.
                if (!string.IsNullOrWhiteSpace(requestParameter.Lng))
                {
                    if (requestParameter.Lng.Equals(CUBELang.Arabic.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        RequestLanguage = CUBELang.Arabic;
                        System.Threading.Thread.CurrentThread.CurrentCulture = GetCulture(RequestLanguage);
                    }
                }

                // The template choice and every localised label below read RequestLanguage after
                // the override above.
                if (RequestLanguage == CUBELang.Arabic)
                {
                    htmlReceiptView = ReceiptTemplate.HTMLTemplateAr;
                }
                else
                {
                    htmlReceiptView = ReceiptTemplate.HTMLTemplate;
                }

                // SMS requests use a dash separator instead of a comma between address and city.
                // Trim(',') removes commas only at the very ends of the string, not the separator
                // itself.
                string MerchantAsddress = string.Format("{0} , {1}", receipt.MerchantAddress, receipt.MerchantCity).Trim(',');

                if (requestParameter.Type == "SMS")
                {
                    MerchantAsddress = string.Format("{0} - {1}", receipt.MerchantAddress, receipt.MerchantCity).Trim(',');
                }

                // The template gets a day/month/two-digit-year date string and a separate 24-hour
                // time string.
                string Date = receipt.Date.ToString("dd/MM/yy");
                string Time = receipt.Date.ToString("HH:mm:ss");
                var receiptNo = string.Empty;
                var merchantReference = string.Empty;
                string rrn = string.Empty;

                // With an RRN, the receipt number and RRN come straight from the receipt, and the
                // merchant reference prefers MerchRefTxn and falls back to STAN. Without one,
                // gateway types show the internal id as the reference and leave the receipt number
                // empty. Other types show STAN as the receipt number and ReceiptNo in the
                // reference slot.
                if (!string.IsNullOrWhiteSpace(receipt.RRN))
                {
                    receiptNo = receipt.ReceiptNo;
                    merchantReference = string.IsNullOrWhiteSpace(receipt.MerchRefTxn) ? receipt.STAN : receipt.MerchRefTxn;
                    rrn = receipt.RRN;
                }
                else //UPG
                {
                    if (receipt.TxnTypeId == (int)TransactionType.UPG_Kiosk || receipt.TxnTypeId == (int)TransactionType.UPG_PG)
                    {
                        rrn = receipt.Id.ToString();
                    }
                    else
                    {
                        receiptNo = receipt.STAN;
                        rrn = receipt.ReceiptNo;
                    }
                }

                // The transaction type comes from the cache, and its channel drives the wallet
                // handling here and several display flags in the template.
                TransactionTypes transType = CacheManager.Instance.TransactionTypesList.FirstOrDefault(x => x.TransactionTypeId == receipt.TxnTypeId);
                if (transType.TransactionChannel == (int)TransactionChannel.Wallet)
                {
                    rrnOrUPGRef = RRNTitle.TahweelRef;
                    // Wallet references are cut to their last six characters, and that short form
                    // also replaces the response's receipt number. For example, 123456789012
                    // becomes 789012; references of six characters or fewer are kept whole.
                    if (!string.IsNullOrWhiteSpace(rrn) && rrn.Length > 6)
                    {
                        rrn = rrn.Substring(rrn.Length - 6);
                        responseParameter.ReceiptNo = rrn;
                    }
                }

                // Both the reference title and the customer-copy marker are localised through the
                // notification message lookup in the request language.
                string notificationRRN = GetNotificationMessage(rrnOrUPGRef, this.RequestLanguage);
                string notificationXCOPY = GetNotificationMessage("**CustomerCopy**", this.RequestLanguage);
                string tipAmountWithCurrency = string.Empty;
                // The notification tip adds the receipt's own tip, with null counted as zero, to
                // any tip taken from the linked transaction. For example, 200 plus 300 gives the
                // converted 500. The tip stays empty when neither part is positive.
                if (receipt.TipAmount > 0 || tipAmount > 0)
                {
                    tipAmountWithCurrency = string.Format("{0} {1:" + amountFormatStr + "}", cur, AmountConverter.ConvertFromPiaster((receipt.TipAmount ?? 0) + tipAmount, currencyDivision));
                }
                // Two totals are built for the notification. One also adds the linked bill amount
                // from the points branch; the other holds only the receipt amount and its tip.
                // With amount 10000, tip 500 and a linked total of 4000 they are 14500 and 10500
                // before conversion.
                string amountIncludingAll = string.Format("{0} {1:" + amountFormatStr + "}", cur, AmountConverter.ConvertFromPiaster(receipt.Amount + (receipt.TipAmount ?? 0) + totalBillAmount, currencyDivision));
                string amountIncludeTip = string.Format("{0} {1:" + amountFormatStr + "}", cur, AmountConverter.ConvertFromPiaster(receipt.Amount + (receipt.TipAmount ?? 0), currencyDivision));

                // This host lookup only sets the local messageFormat. GetCardType repeats the same
                // lookup for the card label.
                HostsCommunicator hostInstance = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == receipt.HostRefID);
                var messageFormat = "";
                if (hostInstance != null)
                {
                    messageFormat = hostInstance.MessageFormat.ToString();
                }

                string TxnType = CacheManager.Instance.WrapTransactionTypeName(receipt.TxnTypeId, RequestLanguage);
                // The cached name "Sale MOTO" is shortened to "Sale (M)" on the receipt; any other
                // name is kept as it is.
                TxnType = TxnType == "Sale MOTO" ? "Sale (M)" : TxnType;


                string TxnStatusEn = string.Empty; ;
                string TxnStatusAr = string.Empty;
                GetTransactionStatus(receipt, out TxnStatusEn, out TxnStatusAr);

                string CardType = GetCardType(receipt);

                string signImage = string.Empty;
                // Signature and logo bytes become inline GIF data URIs, so the HTML renders
                // without external image files. An empty signature array counts as no signature,
                // while any non-null logo array is embedded, even an empty one.
                if (receipt.Signature != null && receipt.Signature.Length > 0)
                {
                    signImage = string.Format("data:image/gif;base64,{0}", Convert.ToBase64String(receipt.Signature));
                }

                var monologoImage = string.Empty;
                if (receipt.MonoLogo != null)
                {
                    monologoImage = string.Format("data:image/gif;base64,{0}", Convert.ToBase64String(receipt.MonoLogo));
                }

                string MIDTid_Ar = string.Empty;
                string MIDTerm_Ar = string.Empty;
                string pinValidationMsg = string.Empty;
                string TransactionMethod = string.Empty;

                // The MID and TID titles depend on the request language and on whether the
                // configured environment name equals the production enum name.
                if (RequestLanguage == CUBELang.Arabic)
                {
                    MIDTid_Ar = Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Production.ToString() ? "رقم التاجر" : "رقم التاجر";
                    MIDTerm_Ar = Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Production.ToString() ? "نقطة البيع" : "نقطة البيع";
                }
                else
                {
                    MIDTid_Ar = Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Production.ToString() ? "UPG MID" : "MID";
                    MIDTerm_Ar = Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == EnvironmentName.Production.ToString() ? "UPG TID" : "TID";
                }

                // Online PIN verification wins over offline when both flags are true. Either
                // message needs a non-blank transaction method, and a null flag counts as not
                // verified.
                if ((!string.IsNullOrWhiteSpace(receipt.TransactionMethod)) &&
                    (receipt.IsOnlinePinValid != null && receipt.IsOnlinePinValid == true))
                {
                    pinValidationMsg = "Online PIN Verified";
                }
                else if ((!string.IsNullOrWhiteSpace(receipt.TransactionMethod)) &&
                   (receipt.IsOfflinePinValid != null && receipt.IsOfflinePinValid == true))
                {
                    pinValidationMsg = "Offline PIN Verified";
                }

                if (receipt.TransactionMethod != null)
                {
                    TransactionMethod = receipt.TransactionMethod;
                }

                // Placeholders are filled by plain string replacement, so each token must match
                // the template text exactly, including case. A token the template lacks is left
                // alone without error. The display values are CSS display settings: "none" hides a
                // row, an empty string keeps the template's default, and "block" or "table-row"
                // show it.
                htmlReceiptView = htmlReceiptView.Replace("{MerchantName}", receipt.MerchantName)
                                                 .Replace("{TerminalName}", !string.IsNullOrWhiteSpace(receipt.TerminalName) ? receipt.TerminalName : string.Empty)
                                                 .Replace("{MerchantAsddress}", MerchantAsddress)
                                                 .Replace("{TxnDate}", Date)
                                                 .Replace("{txnTime}", Time)
                                                 .Replace("{MIDTitle}", MIDTid_Ar).Replace("{TIDTitle}", MIDTerm_Ar)
                                                 .Replace("{MerchantId}", Convert.ToString(receipt.MerchantId))
                                                 .Replace("{TerminalId}", Convert.ToString(receipt.TerminalId))
                                                 .Replace("{ReceiptNo}", receiptNo)
                                                 .Replace("{ReceiptNoDisplay}", string.IsNullOrWhiteSpace(receipt.ReceiptNo) || transType.TransactionChannel == (int)TransactionChannel.Wallet ? "none" : "")
                                                 .Replace("{BatchNo}", receipt.BatchNo)
                                                 .Replace("{Amount}", amount)
                                                 .Replace("{AuthCode}", receipt.AuthCode)
                                                 .Replace("{AuthCodeDisplay}", string.IsNullOrEmpty(receipt.AuthCode) ? "none" : "table-row")
                                                 .Replace("{MerchRefDisplay}", string.IsNullOrEmpty(receipt.STAN) ? "none" : "")
                                                 .Replace("{RRN}", rrn)
                                                 .Replace("{RRNDisplay}", string.IsNullOrEmpty(rrn) ? "none" : "")
                                                 .Replace("{IsTahweel}", transType.TransactionChannel == (int)TransactionChannel.Wallet ? "none" : "")
                                                 .Replace("{RRNTitle}", notificationRRN)
                                                 .Replace("{MerchRef}", merchantReference)
                                                 .Replace("{TxnType}", TxnType)
                                                 .Replace("{TxnStatusEn}", TxnStatusEn)
                                                 .Replace("{TxnStatusAr}", TxnStatusAr)
                                                 .Replace("{CardNo}", receipt.CardNo)
                                                 .Replace("{CardType}", CardType)
                                                 .Replace("{CardHolderName}", receipt.CardHolderName)
                                                 .Replace("{xcopy}", notificationXCOPY)
                                                 .Replace("{TransactionMethod}", TransactionMethod)
                                                 .Replace("{PinValidationMsg}", pinValidationMsg)
                                                 .Replace("{PinValidation}", string.IsNullOrEmpty(pinValidationMsg) ? "none" : "block")
                                                 .Replace("{InstallmentDisplay}", string.IsNullOrWhiteSpace(receipt.InstallCampaign) ? "none" : "block")
                                                 .Replace("{InstallmentDuration}", receipt.InstallCampaign);
                
                
				
                if (!string.IsNullOrWhiteSpace(merchantReference))
                {
                    htmlReceiptView = htmlReceiptView.Replace("{MerchRefDisplay}", "block");
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{MerchRefDisplay}", "none");
                }

                // The batch row is hidden when the batch number is blank or the literal "0".
                if (!string.IsNullOrWhiteSpace(receipt.BatchNo) && receipt.BatchNo != Convert.ToString(0))
                {
                    htmlReceiptView = htmlReceiptView.Replace("{batchNoDisplay}", "block");
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{batchNoDisplay}", "none");
                }

                // The authorisation row shows only for sale, sale MOTO and points-redeem-cash.
                // Unlike the points branch above, points-redeem-credit is left out here.
                if (transType.TransactionTypeId == (int)TransactionType.Sale || transType.TransactionTypeId == (int)TransactionType.SaleMoto || transType.TransactionTypeId == (int)TransactionType.PointsRedeemCash)
                {
                    htmlReceiptView = htmlReceiptView.Replace("{AuthorizationDisplay}", "block");
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{AuthorizationDisplay}", "none");
                }

                // A chip transaction with no PIN flags at all and no signature gets a "PIN
                // Verified" suffix. Any recorded PIN flag, even a false one, or a signature
                // suppresses it.
                if (receipt.IsOnlinePinValid == null && receipt.IsOfflinePinValid == null && string.IsNullOrWhiteSpace(signImage) && receipt.TransactionMethod == "Chip")
                {
                    htmlReceiptView = htmlReceiptView.Replace("{PinVerified}", "- PIN Verified");
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{PinVerified}", "");
                }

                // totalAmount starts at the receipt amount and adds each positive tip and fee;
                // amount 10000 with tip 500 and fee 200 gives 10700. The total row appears only
                // when a tip or a fee was added, so a plain sale shows no separate total. These
                // three texts put the number before the currency, unlike the amounts above.
                decimal? totalAmount = receipt.Amount;

                if (receipt.TipAmount != null && receipt.TipAmount > 0)
                {
                    totalAmount += receipt.TipAmount;
                    var tipAmountText = string.Format("{0:" + amountFormatStr + "} {1}", AmountConverter.ConvertFromPiaster(receipt.TipAmount, currencyDivision), cur);
                    htmlReceiptView = htmlReceiptView.Replace("{TipAmountDisplay}", "block").Replace("{TipAmount}", tipAmountText);
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{TipAmountDisplay}", "none");
                }

                if (receipt.FeeAmount != null && receipt.FeeAmount > 0)
                {
                    totalAmount += receipt.FeeAmount;
                    var feeText = string.Format("{0:" + amountFormatStr + "} {1}", AmountConverter.ConvertFromPiaster(receipt.FeeAmount, currencyDivision), cur);
                    htmlReceiptView = htmlReceiptView.Replace("{FeeAmountDisplay}", "block").Replace("{FeeAmount}", feeText);
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{FeeAmountDisplay}", "none");
                }

                if ((receipt.TipAmount != null && receipt.TipAmount > 0) || (receipt.FeeAmount != null && receipt.FeeAmount > 0))
                {
                    var totalAmountText = string.Format("{0:" + amountFormatStr + "} {1}", AmountConverter.ConvertFromPiaster(totalAmount, currencyDivision), cur);
                    htmlReceiptView = htmlReceiptView.Replace("{TotalAmountDisplay}", "block").Replace("{TotalAmount}", totalAmountText);
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{TotalAmountDisplay}", "none");
                }

                // The image is 510 wide, and its height starts at 720 and grows with each optional
                // section. It adds 100 for the logo, 140 for a signature, 40 per account, 34 per
                // service and 150 for the footer. With logo, signature, two accounts and three
                // services the height is 720 + 100 + 140 + 80 + 102 + 150 = 1292.
                Size imgSize = new Size(510, 720);

                if (!string.IsNullOrWhiteSpace(monologoImage))
                {
                    htmlReceiptView = htmlReceiptView.Replace("{MonoLogo}", monologoImage);
                    htmlReceiptView = htmlReceiptView.Replace("{MonoLogoDisplay}", "block");
                    imgSize.Height += 100;
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{MonoLogo}", string.Empty);
                    htmlReceiptView = htmlReceiptView.Replace("{MonoLogoDisplay}", "none");
                }

                if (!string.IsNullOrWhiteSpace(signImage))
                {
                    htmlReceiptView = htmlReceiptView.Replace("{SignImage}", signImage);
                    htmlReceiptView = htmlReceiptView.Replace("{signatureDisplay}", "block");
                    imgSize.Height += 140;
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{SignImage}", string.Empty);
                    htmlReceiptView = htmlReceiptView.Replace("{signatureDisplay}", "none");
                }

                // The no-validation row shows when a transaction method is known but there is
                // neither a signature nor a PIN message.
                if (!string.IsNullOrWhiteSpace(TransactionMethod) && string.IsNullOrWhiteSpace(signImage) && string.IsNullOrWhiteSpace(pinValidationMsg))
                {
                    htmlReceiptView = htmlReceiptView.Replace("{NoValidation}", "block");
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{NoValidation}", "none");
                }
                int accounts = 0;
                int servics = 0;
                // The receipt's raw ExtraInformation is overwritten with the generated HTML. The
                // out counts feed the height calculation, but the height grows only when that HTML
                // is non-blank.
                receipt.ExtraInformation = GetExtraInformationInfoHTML(receipt.ExtraInformation, out accounts, out servics);
                if (!string.IsNullOrWhiteSpace(receipt.ExtraInformation))
                {
                    htmlReceiptView = htmlReceiptView.Replace("{ExtraInformation}", receipt.ExtraInformation);
                    imgSize.Height += (accounts * 40) + (servics * 34);
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{ExtraInformation}", string.Empty);
                }



                // The configured powered-by name is compared case-insensitively with a known enum
                // value, which selects a fixed footer text. Any other value is printed after
                // "Powered by". Both branches show the footer and add 150 to the height.
                if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.CustomerReceiptPoweredBy.ToLower() == PoweredBy.BraroNia.ToString().ToLower())
                {
                    htmlReceiptView = htmlReceiptView.Replace("{FooterCopyRight}", "block").Replace("{CopyRight}", "Powered by BraroNia Payment Solutions - www.BraroNia.io");
                    imgSize.Height += 150;
                }
                else
                {
                    htmlReceiptView = htmlReceiptView.Replace("{FooterCopyRight}", "block").Replace("{CopyRight}", "Powered by " + Common.Constants.Resources.SOLRANEX_App_GlobalResources.CustomerReceiptPoweredBy.ToString());
                    imgSize.Height += 150;
                }

                // Rendering runs on a dedicated thread whose apartment state is set to STA before
                // Start, because the state cannot be changed once the thread runs. The caller
                // blocks on the event, which the finally block always sets, so the wait ends even
                // when rendering throws. A failed render is logged, leaves receiptImage null, and
                // Receipt is then left unset.
                Bitmap receiptImage = null;
                ManualResetEvent mre = new ManualResetEvent(false);
                Thread bitmapThread = new Thread(() =>
                {
                    try
                    {
                        receiptImage = GetReceiptImage(htmlReceiptView, imgSize);
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogException(ex, 0, null);
                    }
                    finally
                    {
                        mre.Set(); //Signal the calling thread that the work is done
                    }
                });
                bitmapThread.SetApartmentState(ApartmentState.STA);
                bitmapThread.Start();
                mre.WaitOne(); //wait until work is complete
                bitmapThread.Abort(); //Kill the thread

                if (receiptImage != null)
                {
                    byte[] buffer = HtmlToBitmapConverter.ImageToByteArray(receiptImage);
                    responseParameter.Receipt = Convert.ToBase64String(buffer);
                }

                // The email subject template is read per bank before the notification is built.
                // The body template is read only when the subject is non-blank.
                string orderPaymentSubject = SysConfigurationManager.GetConfParameterValue(Common.Constants.ConfParameterConstants.OrderPaymentSubjectEmailTemplate, receipt.BankId);
                // The full transaction is loaded only to supply its order id. The order id becomes
                // empty when the transaction or its order id is missing.
                Transaction txn = TransactionDBHelper.GetTransaction(receipt.Id);
                // PaidDate uses a 12-hour clock with AM/PM, unlike the 24-hour time on the image.
                // The payment method is the card label and masked card number joined by a dash,
                // except for one transaction type that uses a fixed word.
                NotificationObject notificationObject = new NotificationObject()
                {
                    AmountFormatted = amount,
                    PayerName = "Customer",
                    MerchantName = receipt.MerchantName,
                    MerchantReference = receiptNo,
                    PaidDate = receipt.Date.ToString("dd/MM/yyyy hh:mm:ss tt"),
                    PaymentRefNumber = rrn,
                    InvoicePaymentMethod = receipt.TxnTypeId == (int)TransactionType.Benefit ? "Benefit" : (CardType + "-" + receipt.CardNo),
                    TransactionType = transType.TransactionTypeId,
                    OrderId = (txn != null && !string.IsNullOrWhiteSpace(txn.OrderId)) ? txn.OrderId : string.Empty,
                    TipFormatted = tipAmountWithCurrency,
                    RelatedTxnTotalAmount = paymentMethodAmount,
                    TotalAmountFormatted = amountIncludingAll,
                    TotalAmountWithoutAnotherTxnFormatted = amountIncludeTip,
                    IsArabic = RequestLanguage == CUBELang.Arabic
                };
				
                responseParameter.NotificationObject = notificationObject;

                // Mail body, subject and BankHasTemplate are set only when both templates are
                // non-blank; otherwise they keep the response's defaults.
                if (!string.IsNullOrWhiteSpace(orderPaymentSubject))
                {
                    string orderPaymentBody = SysConfigurationManager.GetConfParameterValue(Common.Constants.ConfParameterConstants.OrderPaymentBodyEmailTemplate, receipt.BankId);
                    if (!string.IsNullOrWhiteSpace(orderPaymentBody))
                    {
                        responseParameter.MailBody = orderPaymentBody.ReplaceMailTemplete(notificationObject);
                        responseParameter.BankHasTemplate = true;
                        responseParameter.MailSubject = orderPaymentSubject.ReplaceMailTemplete(notificationObject);
                    }
                }

                responseParameter.BankId = receipt.BankId;
                responseParameter.MerchantName = receipt.MerchantName;
                responseParameter.TerminalId = receipt.TerminalId;
                // TransTotalAmount adds fee and tip with nulls treated as zero, matching
                // totalAmount above. It never includes the linked points amount.
                responseParameter.TransTotalAmount = receipt.Amount + (receipt.FeeAmount ?? 0) + (receipt.TipAmount ?? 0);
                responseParameter.MerchantId = receipt.MerchantId;
                responseParameter.MerchantRefId = receipt.MerchantRefId.ToString();
                responseParameter.TerminalNodeId = receipt.TerminalNodeId.ToString();
                responseParameter.TransactionId = receipt.Id;
                responseParameter.MaskCard = receipt.CardNo;
                responseParameter.CardHolderName = receipt.CardHolderName;
                responseParameter.TransactionDateTime = receipt.Date;
                responseParameter.CurrencyId = receipt.CurrencyId;
                responseParameter.ReceiptToken = receipt.ReceiptToken;
            }
            else
            {
                // Reached when every lookup key was blank or unparseable, or when the chosen
                // lookup returned nothing.
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);
            }
            // Success is set only on the path that found a receipt and completed without an
            // exception.
            responseParameter.Success = SuccessEnum.Success;
        }



        /// <summary>
        /// Creates a converter per call and renders the HTML to a bitmap of the given size. Execute
        /// calls it only on its STA thread.
        /// </summary>
        private Bitmap GetReceiptImage(string htmlReciptView, Size imgSize)
        {
            HtmlToBitmapConverter conv = new HtmlToBitmapConverter();

            Bitmap bmp = conv.Render(htmlReciptView, imgSize);
            return bmp;


        }

        /// <summary>
        /// An empty card number gives an empty label. A host using the one message format checked
        /// here gets that format's label whatever the first digit. Otherwise a leading 4 or 5 picks
        /// one of two scheme labels, and any other digit gives an empty label. With no matching
        /// host, messageFormat stays empty and only the first digit decides.
        /// </summary>
        private static string GetCardType(TransactionReceipt receipt)
        {
            string cardType = string.Empty;
            if (!string.IsNullOrWhiteSpace(receipt.CardNo))
            {
                HostsCommunicator hostInstance = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(x => x.HostRefId == receipt.HostRefID);
                string messageFormat = string.Empty;
                if (hostInstance != null)
                {
                    messageFormat = hostInstance.MessageFormat.ToString();
                }

                if (receipt.CardNo.StartsWith("4") && !messageFormat.Equals(MessageFormat.Meeza.ToString()))
                {
                    cardType = "VISA";
                }
                else if (receipt.CardNo.StartsWith("5") && !messageFormat.Equals(MessageFormat.Meeza.ToString()))
                {
                    cardType = "MASTERCARD";
                }
                else if (messageFormat.Equals(MessageFormat.Meeza.ToString()))
                {
                    cardType = "Meeza";
                }
            }

            return cardType;
        }

        /// <summary>
        /// A ResponseCode of 0 gives the approved texts in English and Arabic; any other value
        /// gives the declined texts.
        /// </summary>
        private static void GetTransactionStatus(TransactionReceipt receipt, out string StatusEn, out string StatusAr)
        {
            if (receipt.ResponseCode == 0)
            {
                StatusEn = "Approved";
                StatusAr = "عملية مقبولة";
            }
            else
            {
                StatusEn = "Decliend";
                StatusAr = "العملية مـرفـوضـة";
            }
        }

        /// <summary>
        /// A blank value or "0" means no extra information and returns empty with zero counts.
        /// Otherwise the text is parsed as a JSON list of account payment details, and the counts
        /// are the number of accounts and the total services across them; 2 accounts with 1 and 3
        /// services give 2 and 4. If parsing or the HTML builder throws, the error is logged and
        /// the raw text is wrapped in a centred paragraph. Counts set before the failure keep their
        /// values.
        /// </summary>
        private string GetExtraInformationInfoHTML(string extraInfo, out int accounts, out int services)
        {
            accounts = 0;
            services = 0;

            if (string.IsNullOrWhiteSpace(extraInfo) || extraInfo == "0")
                return string.Empty;

            try
            {
                var data = JsonConvert.DeserializeObject<List<AccountPaymentDetails>>(extraInfo);
                if (data != null && data.Any())
                {
                    accounts = data.Count();
                    services = data.Sum(a => a.Services.Count());
                }
                return InvoiceReceiptUtility.GetAccountPaymentsInfoHTML(data, this.RequestLanguage);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, 0, null);
            }

            return string.Format(@"<p class='MsoNormal LineHeightTen' align='center' style='text-align: center'>
                            <span>{0}</span></p>", extraInfo);
        }

        /// <summary>
        /// Returns one of two embedded PNG data URIs. The first is returned only when responseCode
        /// is exactly 0; null or any other code gets the second.
        /// </summary>
        private string GetTxnStatusImg(int? responseCode)
        {
            string txnStatus = string.Empty;
            if (responseCode != null && responseCode == 0)
            {
                txnStatus = @"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAMgAAADHCAYAAABcDhxLAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAACmNJREFUeNrs3ctxG0cQxvFdlO9GBoYiEJ2ACUYg8ugTwasvIiOQGAGli68ETz6KjECgEhAUgaAIDGfgHbOhgik8dhfz6J75f1UoSGWJBrDzU3fvC1VFCCGEEEI8p+YjCJs/Pv0+bJ6O5Ldjef6leYzW/tj6n9mUhTxWWTaPL/Lrufx+8edvfy34xAGiHcJ4DcA4wUuZC6Yv8us5cACSAsQKw7HAGCl+uUvB8tg8Zg2YGVsQIL5BOACnAmIsbZHlzATMfQNmzhYGSN8qcS4wRhm/VVdh7pvHQ4Plni0PEFCABSAdB+xJ83hdKIpdWKbN432pg35dOIyxVIsJFlrNLHcNlClA8oexqhZHrPvOcZXkrnm8a7AsAZIfjDe0Ud7ar/euBcu5/aoLgXEpMIas6yBxbddVjhWlzhwGFSN+Rcmq9aozheGG71tgJINy3SB5BxB9MEYCY8w6VTHMX1g/raXOCMdbaaeIrtwLlCVAaKdIZm1XbRjGUCrGJevPTGZSTRYACYvDHeD7QNUwW02urByRrw3iYNZgNgHIlpbKVY0xayubuFbrTPP1KLURHK6l+lhxJDzXXGhtuQYGcEyap8/gyDq3zXa+pYJ0x+E+tAnrp5i4VutE01xSK4XBvMFcMgfIdhxu3uBajXKzFCQzZpAfh/Gv4Cg+//0jKfMnFWQNB3uqyPMk3cNVg4OARDEQcBDNSGpwEJAoBAIOYgFJDQ4CEkVA5DiHO3VkxHYmB+QkxnGSQQIcH8FBPOSDdCL5AKmeLo3lICDxkaEgGWYBpHkjN9XTHdMJ8ZWRdCS2gcgpA1w7TkLkKOSp8nUEHOyxIjESZM9WHRgHe6xIzPzq+zT50C0W96siMeN9aA8GRO6ozlBOYg/tXueROhAO5g6SxTwSqoLcgoMkzI3cyFwfELmxGwcDScoMfbVatWccDsZntg9RkqtDb5jtu4LcsE2Iorw5dK+WNyCy12rMNiE5tVq1JxzuhXxlMCdK0/vUeF8V5AYcRHF6V5GDgchgPmEbEMUZyQiQpIIwmJNsB/aDgMj3AzKYEysD+2VUIBXf9ERs5XXXKtIbCNWDGK0iN1GAUD2I0Uy6VJFeQKgeZEsu5KE9l0GBUD3IJhzuFHM5zVw7ktazSGcgVA+yDcfqNwaQtN6j1aeCnLMeyDYchpCcewciF6FMWBNkFw4jSEZtvsGqawUBB2mFwwiSc99AaK9IaxwGkIz3XZrbGkjzg9wdSkasDXD0uSGCYiSvfVWQV6wNcBxytxClSHaODa0umJJ9xn+zPsDh4wfJcHyr6L2572S/P6SCcAM4cEx9/TCFleTVoS0W7RU4vEYZktPeQKS9ooKAo8oYyVB2QvWqIOAAR1UAkld9gdBegSN0jrW2WW2AjFkv4AgV+XaoiZI266gTEDlzl9v5gCN3HFuryL4KQvUARyk4NrZ6g65/gYAjUxwbCwIVhIDjx7FiP5Dnf5CAI3ccm4rCgOoBDnBsHyt2AXnJGgJHYThcjtoC4WvUwFEaDpfh+kVUgy1vyh37GLGWwFEYjh+Kw4DqAQ5wAAQc4OiSl/uA/MKaAkehOKr18YIKAg5w9GixGNDBUSqO1fsZAQQc4NjTZg02vFlObwdH6ThchtsqCPMHOErH8d3BgDUFDnBsz4D5Axzg2JiXJQCZgQMcvmeQnBbOSfM8BQc4fLZYWS2c5vkiUyTgSATk59wWToZIwBE+o21AjnJcOBkhAUdiINkunAyQgIMZJOzCMYwEHACJs3AMIgEHQOIuHENIwAGQNAvHABJwACTtwlGMBBxKgTyW1nIoRAKO9JlbrCDBFo4iJODQkaU1IMEXjgIk4GAG6ZVprIWTEAk4jACZK3ydE/ny+SpTJODQl8U2IEulL/g2UyTg0JlvFof03JCAw1qL1WywGUiiIAGH7swsVpBckIDD8JCudVDPBQk4bGTngcKlkTdhDQk4jKTZTjsPFD4aei9WkIDD2PyxC8iCmcQrEnDYyiI3IJqRgMNevu0EYmBXrxUk4Mi0xfo+xYOkNxJw2M08ZyAakIDD8Pyx2oO1D8gX4280FRJwZFI9XH5q04cZR1JFPlW+Aofp/O8Qx2DHxnaSlpkgyW4RgSP8gL6vxcqlimSHBBzBspTC0BrIY0ZvPgsk4IhXPUqqIFkgAUfc+WMvECk3C5CAo5Dcd60gOVYRc0jAESXu+MeiD5CHTD8QE0jAka56tALSqHJ/cQkScGSeu15AdukCCTgyaq/mhwB5yPwDUoUEHDraq9ZAMm+zVCEBh572qksFcZkW8EElRQKOJJlva6+6Arkr5ANLggQc+qpHJyCibA4ScGSWqRcgkvcFfXBRkIAjLY71i6N8AClhWI+GBBy626vOQETbtLAPMQgScKgYzmdegRTYZgVBAg4VabWOOwORE7qmIAGH4SzaXobd9+7u14V+sAchAYeatF6/vYAUXEV6IwGHvepxSAUpuYp0RgIOm9XjICCFV5HWSMBht3ocWkFKryJ7kYDDdvU4GAhVZDsScNivHj4qiMtVVdbR9b1IwKEyve56Wfv4PzcL4rJ5umEb/LcRjsGhLrOmepwkAyJIvjZPI7YFUZgXm+5YEqvFOqiEERJ6MO+Lw2sFofcmSgfzF4f8gIHnF8TATswP5sGAyOnwtFpEQ975+K5N3xVkdQeUe7YPSdlaVZ4OYg8CvcCLKr+bXhM7Odt3KW1SILRaJGGud93GR0sFWX3X+jXbi0SMOyD41ucPHIR8tfJiZ2w3EiGuaznz/UMHEV74GfMIiZATX3NHVCDyos8qjo+QcLnwOXfEriCruzJesR1JgEz7nMbeNnXMd/LHp9/dTPKGbUo8DuUnIf8Hg5jvRob2KduVeMg8xFCetIKsVZKPzdOYbUx6xs2zL0IM5UkryFrOqnLuFE/84ziJgSNZBZEqMmyeXCU5YpuTjjii/eNap3y3ICGacSQHAhKiGYcKICAhWnGoAQISohGHy0DLJyF7JdxBnxnrglRP5+8lxaGqgjyrJtz8oezMq4i7ck1UkGfVxF1sxbUkZeZeCw61FWStkrgq4u7YOGTdFBF3owVVJ7XW2j+xBokb2j9U3LUx92H8KuRZudkCESRDQTJmLWU5jJ+lHsZNA1mD8rbidPnc5o0LLfOGeSCCxFWRW1ou8y2Vu/vIO+0vtLb46UrL5ZCcstbMZV4FvEQWIP+HcipQ2MtlI9e+b8sDkHbVxO0KnrD+1GZWPe2lMncNUJ3LFmA2YdYASDso7uvg3tB2Jc9Uqobp2z3VOW4Z2i7aKYC0gzKSagKUODCufXwnB0CAAgyAAAUYALEM5bVAYZjvPnzf5Q6jaCDPhvlTwcKlvtuzcCiqp/vgLkp64zXb/jsWB+ScqvJDtXiQ750sMgDZjMVVlVdSXUrD4jA8uGfrxzAAEhfLuMrzKP1SBm5QAMRLG+agHMuz1eriQDxWT18fMGPLAiQ0mJcy5Gsc9N1Q7Y5qfwEEQDSgWbViI6k0VRXnUuG5tEvu+Zs8z2mZAGINTyWt2fNqc7xn8f/zrCosVv8NBISQJPlXgAEAHJoqJw9GeccAAAAASUVORK5CYII=";
            }
            else
            {
                txnStatus = @"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAMgAAADICAYAAACtWK6eAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAADA1JREFUeNrsnbtyG0cWhmdQ3sDlKht2sBuwZIOxA0NPQDBSKDJwTOAJRDwBxSeg+ASiYgemQkUEn8Bw4FiwVEo28NKucm2wLnvnUGd2IRK3GXTPdJ/+/qrx0LREoy8f/3P6mmfIi97s7PSLV7d4Bvqtr4qnp1/L9/sVf+S0eG7061nx/KxfT+T7X757N6XW3SunCpyA0NfOv6fvXksfZ6bPtb6ngAMgTcJQOsKeQjGI5KNP1IEEnEkBzQ2tCSCuoDhQIAY1wqJQNVVoXhawTGhlAKnqEgLFY4Wia7zINyUsxXOJuwDIOigOEq+OS2ABkBIMcYgjhaLLr4p7ziKwvEg5DMsThEJAGBbPk6y90abYNCue8+K5SM1V8oTAEBhOcAsnrnJagDIDEBtg9NUthvRvp7pIIfzKDYMxUMcY0Je9aqKOMgGQeEKps4zRqKYlodfYWuiVGwKjq2AQSrUfeo2tJPO5ETieap5B8h1OMn9eQPIUQNrPM55nDNeGKgm3RjHnJ3mkYHQVDPKMePKTUYxhVx4hHAcKB+FUfGGXQHIJILgGMuImeSRwSK7xPa5hyk0OY8hNOhHAIUO3V8BhStKWV9q2OEhNMHrqGn36k2lN1U1mAEJIhSILuToBwjEkpEo25BriIKvhkFGqIf0lacmekxGAfAhGV0OqAf0DZe9XCB+GMBScBwLHFck4WpC877cNSadlOASKH4ADLdBt39A+kp6DaMFJxtE63aiTTJMBBDhQLJDkwIGAJBBAgAPFBkkOHAhIWgZEh3JltKpH+yIHmhXPwyaGgDsNwXEFHMihpC9dad+KG5CMFbnIj/rat+IFRNdWDWhL5EkD7WPxAVJ88OOMhYfIv4ba1+JJ0nU/xxVthxrUvo/9JLkHOCSBkhErhnNRk5IRrYeudyb6CLHYCYjaUNdH0u4UEN2Ez4gVakt91wdB5A7hOMgaGHZDaAMdujqgLncEh9jba0IrFFA+sutipt1ViMVRoCi0fMTJ/MjWgOgYNMeBotB04GJ+JN8SDkIrZDrU2tZBCK2Q6VCrNiA6akVohWIItWr307wmHOzvQDFpltXcP1LXQY6BA0WknvZZ/w7CWisUccJeea1WHQc5AQ4UacJ+4jXE0mXsQ8u1+NGDB8n2oATKPtQ+7M1BTizX3hdnZ9k/Xr3K/vb118nBIWWWsksdGNeJF0CUvIFlOD759tus8+mn2d+/+y4pSKSsUmYpu9SBcUgGVVyk44u8GOH4X6UkBMk8HKUSgOTEKSCW3eMuHClBsgiORCDZ2EU6romzAEcKkKyCIxFINurTa+dBdN7jdWpwzOvP337L/ln82f/89FMycMzr9+LP/jIeW4Rkd928SMcVaVbhsOYkVeEw7iRr+3a+xj1kcuVfKcNhyUnqwJGAk3y+ao3WOgc5Bg4bTrItHIad5HibEOsIOOKHxAUchiE5qgWIrqHvAUfckLiEwygkvVX7RTrW3cM1HDFB4gMOo5AcVUrSrSTnvuCIIXH3CYfRxH1hsr7MQQ6AI14naQoOY05yUCXEegIccULSJBzGIHmyESA6cx7t+bqyp+HjR48a//+GAEkbcJSSOo98P0lf+/5aB4k6vPrj7dvbnEByg5QgaROOMg+TurcWZi0CZC/2UkrCnBIkIcBhZJ3avb6f3wmvTC0tSaHjAIdzfTCadddBBpZKat1JgMOLBqtCrMfWSmsVEuDwpserABlYLLE1SICjBQfRIa6e1VJbgQQ4vKs3P9zbse4eliABjuZdZB6QvRRKHiskwNGo9hYBkszttLFBAhyNq/8BIDr/kdT1zbFAAhwBAJIlerd56JAAR3sqz81KGpCQIQGOMFykBOSblGsiNEiAIwh9Mw9IL/XaCAUS4AhGt0zkGm/9RX2E8du7BAY42teX797lucXD4WKGpA0Bx1J93kk5QQ8x3AKOsBL1DvlHupAAx/o8BEAShQQ4NgfkM+ohLUiAY2N9Rg6SGCTAUT0HQYlAAhzVJYB0qQb7kABHLXUJsRKABDgIsYAEOLyFWMgoJMABIEACHAACJMABIEACHAACJMABIAgBCPpQIewhifkedwABDiABEOAIolGBBECAA0gABDiABECAA0jCBmRKNdiEA0i21lQAuaEe7MIBJFvphhArATiAhBALOIDEW4j1K/WQBhxAUlm/CiAz6iEdOICkkmYAkiAcQFINEHKQBOEAks1yEK4/CAgOrj8IS3L9QTnMO6E6wrjZKeZ73I3plokSkBlwhHGzU6z3uFvMP+YB+RE4wrn2DEiC0I/zgEyBI6y4H0jaT9DlH3n5bykm6jFcmMmlnu0l6PMOkpyLxNLxcJL23CNZQGL7rQwkYQByDRzhhixA0qiuFwEyAY6w43kgaUyTe4AUScksMzwfYiXZBRLvmikL9xzErItYGwkCkmbcYxEgL4EjbDiAxLtergJkAhzhwwEkLTlIEXvJAQ6XwBE+HEDiRZfKwFIHEV0DRxxwAIlz3ev7iwCJ2kE+evAgyaUZIUAidR+7g6wFRIe4op1V/+Pt2+zfr14lBUcIkEidS91HrOn88O4qBxGdx1zSX8bj7PfiN1pKcLQJidS11HnkWtjnO5taDZCED0cbkBiBY2mfXwiIldEs35CEvBy8CUgswXF39Gqdg4heWCi5L0hi2CvhExJDcKzs6/mqv/VmZ+d18epZqIEvzs6yT4rOkgoc83I97G0MDll7tbvsP3bqkpWqk8S4y86lkxiDY20fXwfIM0s1sS0kMW9BdQGJQTjW9vGVgGjicgEkNvZnbwOJUTguliXnmzqI6NRarVSFxNLhBXUgMQrHRn17LSA6uzhJFRKLJ3tUgcQwHJNFM+d1HMSki2wCieVjbzaBxDAcG/fpjQApSJtkRncbLoMkhTOhVkFiHI6J9mk3gFh2kUWQpHRg2iJIjMNRqS/nVX7qm52dq+I1sFprMpn48aNHSZ4mWE4myqpc43CIe+z7AkTguLJce7KnIfJl25R9tfY3Da8qA6KQPC9ewwyh+CTzHqMqf6HOPekSv91Q1ygy3dTJoysDomPH59Q3ikznm8x7uHAQkaxfmVHnKBLNsprrCmsBoutXxtQ7ikTjdWuuXDuIQCI7Di+pexS4LrWvZo0CohqRsKPAE/PRNj9gK0DUtk5pBxSoTuuGVqVyF5/izc7O98XrgPZAgYVWh9v+kI6jD0OohUyFVk4BURsb0S4oEI22Da1cO0g5qvWMtkEt69k2o1ZecpA7+cgPxatPO6EWJOfrPnT5AzsePuQh+QhqKe84dP1DnQOi610OaS/UsA7rrLVqw0HKLbosRUFNaVxlj0erOcidfIS9I8i3Ku/xCAYQhcT0Nl3Uqiptnw0mxFqQtE9pS+RY0yZy3byJkhQu0i1eMvzbo12RA0ky/tDVZGDbDlLOtDP8i1zoti81AUdjDjLnJDKBKDlJl3ZGNeGQU0kaC9nzpksIJCgWOFoBBEhQLHC0BgiQoBjgaCxJX5K4S4H3M05HQcs1axOOVh1kzkm66iSsAEbzmiocrY58dtquBa0AcZIJfQKpJiHAEYSD3HET1m4hr2urogZEIRFAntNPkpRslb0I6QPlIdaSXrMgJ6UwwpWGytnx4MLsPNQaKyDpKSQk7yTjALIClLPidUw/Mik5YCHojXV5DLVIyEVI1ZY6MdSmVuRuxmHZFiRtuBsDHNE4yB03kSNOn+MmUbrGyOWZVQCyHJKuQsJ5wPG4xijURNwcIHdyEwGlRx8MUjMFYxJrAXILrVCA8rR4PSHsCiqckjsBn8ZekNxKi2jYJUPCQ/pnq7rItrjyDED8g9JTUMhPms8zxj5ONwQQf/nJScaZXL4l+cVpzHlGkoDMgdLX/ITQy30odd7mZiYAcR96nWjoRTJfP/m+VMeYpVDgPLUW1mR+qK7So89vJIHhPHu/VyOps83ylFtd85QjXGWlW7ywml8ASDVXEUgeZ4x+CRQvs/e3xCZ/EiaArIZlkICzCAQToACQbcKwEhYrm7emJRQph08A4sddBJQ9hWUQyUefKBTX2fs7NXAJAGkMmr7C0lNwell7o2Mzfa71PbU+TwEgcYPTnXOZr+bA6dYI16bZ/6+PkM7/85w73ACCH/1XgAEAYrUYecqE0N4AAAAASUVORK5CYII=";
            }

            return txnStatus;
        }

        #endregion
    }
}

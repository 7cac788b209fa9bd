using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages.PayLink;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// The pay-link service's payments from the host (opened as PayLink.PayLinkService, its namespace's last part and its name):
    /// a card payment of a merchant that authorizes and captures through the MPGS stand-in, authenticated first at the 3-D Secure
    /// stand-in, then captured; another voided; one refunded; a payment's status; a cash payment; and the requests the pay-link
    /// base refuses (a wrong secure hash, a bearer token that the identity stand-in did not give)
    /// </summary>
    public class PayLinkPaymentTests
    {
        private const string PayLink = "PayLink.PayLinkService";
        private const int MPGSHostId = 8095;
        private const string Card = "5123450000000008"; // passes the Luhn check: the 3-D Secure stand-in authenticates it
        private static readonly Random Numbers = new Random();

        static PayLinkPaymentTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle); // the host and the stand-ins
        }

        private class Shop
        {
            public Merchant Merchant;
            public Terminal Terminal;
            public string SecretKey;
        }

        /// <summary>
        /// A card merchant with its pay-link terminal and secret key, whose MPGS account is at its bank's MPGS host; it authorizes
        /// and captures where asked (IsAuthCaptureMPGS), else pays at once
        /// </summary>
        private static Shop NewShop(bool authCapture = true, bool moMoPay = false, bool benefit = false)
        {
            var bankId = DataAccess.Insert(new Bank { Name = "Pay link cards " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId, IsEcommerce = true, IsBenefit = benefit }, "Id");
            var shop = new Shop { SecretKey = "key-" + Guid.NewGuid().ToString("N") };
            shop.Merchant = new Merchant { MerchantName = "Nile Shoes", BankId = bankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true, IsTerminalsActive = true,
                IsMPGS = true, IsAuthCaptureMPGS = authCapture, CategoryCodeId = 5661, ContactPersonPhone = "2010" + Numbers.Next(10000000, 99999999),
                MerchantSecureKey = RC4DataEncryption.EncryptData(shop.SecretKey), IsMoMoPay = moMoPay, IsBenefit = benefit,
                MomoPayAccountId = moMoPay ? DataAccess.Insert(new MomoPayAccount(), "Id") : (long?)null };
            shop.Merchant.MerchantRefId = (int)DataAccess.Insert(shop.Merchant, "MerchantRefId");
            var bankHostId = (int)DataAccess.Insert(new BankHost { BankId = bankId, HostRefId = HostsDBHelper.GetHostByHostId(MPGSHostId).HostRefId }, "Id");
            DataAccess.Insert(new MPGSAccount { MerchantRefId = shop.Merchant.MerchantRefId, BankId = bankId, BankHostId = bankHostId, MerchantName = RC4DataEncryption.EncryptData("NILESHOES"),
                UserName = RC4DataEncryption.EncryptData("merchant.NILESHOES"), Password = RC4DataEncryption.EncryptData("secret"), URL = RC4DataEncryption.EncryptData("127.0.0.1:8095") }, "Id");
            shop.Terminal = new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Shoes pay link", MerchantRefId = shop.Merchant.MerchantRefId, BankId = bankId,
                Status = (int)Status.ACTIVE, IsCard = true, TerminalTypeId = (int)TerminalTypes.PayLink };
            shop.Terminal.NodeId = (int)DataAccess.Insert(shop.Terminal, "NodeId");
            DataAccess.Insert(new TerminalMerchant { NodeId = shop.Terminal.NodeId, MerchantRefId = shop.Merchant.MerchantRefId, IsPrimary = true }, "Id");
            return shop;
        }

        /// <summary>
        /// The request from the shop's terminal, signed as the pay-link base checks it: the merchant, the terminal, the local time and
        /// the operation's own fields (name, value, ...), sorted by name, keyed with the merchant's secret key
        /// </summary>
        private static T Signed<T>(T request, Shop shop, params string[] fields) where T : PayLinkRequestBase
        {
            request.MerchantId = shop.Merchant.MerchantId.ToString("0");
            request.TerminalId = shop.Terminal.TerminalId.ToString("0");
            request.DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmssfff") + Numbers.Next(100, 999);
            var data = new Dictionary<string, string>
            {
                { MwServerConstants.MerchantId, request.MerchantId }, { MwServerConstants.TerminalId, request.TerminalId }, { MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn }
            };
            for (var i = 0; i + 1 < fields.Length; i += 2)
            {
                data[fields[i]] = fields[i + 1];
            }
            request.SecureHash = SecureHash.GenerateSecureHash(string.Join("&", data.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value)), shop.SecretKey);
            return request;
        }

        private static PayByCardRes Authorize(Shop shop, string amount)
        {
            return Users.Post<PayByCardRes>(PayLink, "Authorize", Signed(new PayByCardReq
            {
                AmountTrxn = amount, CurrencyCodeTrxn = "818", PAN = Card, DateExpiration = "3012", CVV2 = "123", CardHolderName = "Mona Adel",
                MerchantReference = "INV-" + Guid.NewGuid().ToString("N").Substring(0, 8)
            }, shop, MwServerConstants.AmountTrxn, amount));
        }

        private static CaptureRes Capture(Shop shop, long systemReference)
        {
            return Users.Post<CaptureRes>(PayLink, "Capture", Signed(new CaptureReq { SystemReference = systemReference }, shop,
                "SystemReference", systemReference.ToString(), MwServerConstants.AmountTrxn, null));
        }

        private static Transaction Stored(long id)
        {
            return DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"ID\" = @id", new { id }).Single();
        }

        [Fact]
        public void A_card_payment_authenticated_at_the_3DS_server_is_authorized_through_MPGS_fetched_and_captured()
        {
            var shop = NewShop();

            var composed = Users.Post<Compose3DSTransactionRes>(PayLink, "Compose3DSTransaction", Signed(new Compose3DSTransactionReq
            {
                AmountTrxn = "25000", CurrencyCodeTrxn = "818", PAN = Card, DateExpiration = "3012", CVV2 = "123", CardHolderName = "Mona Adel",
                MerchantReference = "INV-3DS", ReturnURL = "http://127.0.0.1:8080/PayLink/return"
            }, shop, MwServerConstants.AmountTrxn, "25000"));
            Assert.True(composed.Success, JsonConvert.SerializeObject(composed));
            // the payer authenticates on the 3-D Secure server's page
            var authentication = JObject.Parse(new WebClient().DownloadString(composed.AuthenticationUrl));
            var paid = Users.Post<Process3DSTransactionRes>(PayLink, "Process3DSTransaction", Signed(new Process3DSTransactionReq { ThreeDSTxnId = composed.ThreeDSTxnId },
                shop, "ThreeDSTxnId", composed.ThreeDSTxnId.ToString()));
            var fetched = Users.Post<Fetch3DTransactionRes>(PayLink, "Fetch3DTransaction", Signed(new Fetch3DTransactionReq { ThreeDSTxnId = composed.ThreeDSTxnId },
                shop, "ThreeDSTxnId", composed.ThreeDSTxnId.ToString()));
            var captured = Capture(shop, paid.SystemReference);

            Assert.Equal("Y", (string)authentication["Status"]);
            Assert.True(paid.Success, JsonConvert.SerializeObject(paid));
            Assert.True(paid.IsAuthorization);
            Assert.Equal("00", paid.ActionCode);
            Assert.Equal("Completed", fetched.Status);
            Assert.Equal(paid.SystemReference, fetched.SystemReference);
            Assert.True(fetched.IsPaid);
            Assert.True(captured.Success, JsonConvert.SerializeObject(captured));
            Assert.Equal((int)TransactionTypeLookup.Authorize, Stored(paid.SystemReference).TxnTypeId);
            Assert.True(Stored(paid.SystemReference).IsCaptured);
            var capture = Stored(captured.SystemReference);
            Assert.Equal((int)TransactionTypeLookup.Capture, capture.TxnTypeId);
            Assert.Equal(25000, capture.Amount);
            Assert.Equal(paid.SystemReference, capture.OriginalTxnId);
        }

        [Fact]
        public void An_authorization_is_voided_at_the_MPGS_gateway()
        {
            var shop = NewShop();
            var authorized = Authorize(shop, "9000");
            Database.Kept(shop.Merchant.MerchantRefId, 9000);

            var voided = Users.Post<VoidAuthTransactionRes>(PayLink, "VoidAuthTransaction", Signed(new VoidAuthTransactionReq { SystemReference = authorized.SystemReference },
                shop, "SystemReference", authorized.SystemReference.ToString()));

            Assert.True(authorized.Success, JsonConvert.SerializeObject(authorized));
            Assert.True(voided.Success, JsonConvert.SerializeObject(voided));
            var voids = DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"OriginalTxnId\" = @id", new { id = authorized.SystemReference });
            Assert.Equal((int)TransactionTypeLookup.VoidSale, Assert.Single(voids).TxnTypeId);
        }

        [Fact]
        public void A_card_payment_is_refunded_in_part_and_no_more_than_is_left()
        {
            var shop = NewShop(authCapture: false);
            var paid = Users.Post<PayByCardRes>(PayLink, "PayByCard", Signed(new PayByCardReq { AmountTrxn = "12000", CurrencyCodeTrxn = "818", PAN = Card, DateExpiration = "3012" },
                shop, MwServerConstants.AmountTrxn, "12000"));
            Database.Kept(shop.Merchant.MerchantRefId, 12000);

            var refunded = Users.Post<ConfirmRefundTransferPayLinkRes>(PayLink, "RefundTransaction", Signed(new ConfirmRefundTransferPayLinkReq
            {
                SystemReference = paid.SystemReference, AmountTrxn = "5000", RefundReason = "returned"
            }, shop, "SystemReference", paid.SystemReference.ToString(), MwServerConstants.AmountTrxn, "5000"));
            var tooMuch = Users.Post<ConfirmRefundTransferPayLinkRes>(PayLink, "RefundTransaction", Signed(new ConfirmRefundTransferPayLinkReq
            {
                SystemReference = paid.SystemReference, AmountTrxn = "8000"
            }, shop, "SystemReference", paid.SystemReference.ToString(), MwServerConstants.AmountTrxn, "8000"));

            Assert.True(paid.Success && !paid.IsAuthorization, JsonConvert.SerializeObject(paid));
            Assert.True(refunded.Success, JsonConvert.SerializeObject(refunded));
            var refund = Stored(refunded.SystemReference);
            Assert.Equal(5000, refund.Amount);
            Assert.Equal(paid.SystemReference, refund.OriginalTxnId);
            Assert.False(tooMuch.Success);
            Assert.EndsWith(MwServerConstants.TransactionAmountError, tooMuch.Message);
        }

        [Fact]
        public void A_payment_s_status_is_checked_by_its_system_reference()
        {
            var shop = NewShop();
            var authorized = Authorize(shop, "4000");

            var status = Users.Post<CheckTxnStatusRes>(PayLink, "CheckTxnStatus", Signed(new CheckTxnStatusReq { SystemReference = authorized.SystemReference }, shop));

            Assert.True(status.Success, JsonConvert.SerializeObject(status));
            Assert.True(status.IsPaid);
            Assert.Equal(4000, status.AmountTrxn);
            Assert.Equal(authorized.MerchantReference, status.MerchantReference);

            // a MoMo Pay merchant's request to pay that MoMo Pay answered failed is not paid
            var moMoPay = NewShop(moMoPay: true);
            var reference = Guid.NewGuid();
            DataAccess.Insert(new MomoPayCallBackRequest { IdGuid = reference, CallBackType = (int)MOMOPayConstants.MOMOPayCallBackType.CheckStatus, MerchantRefId = moMoPay.Merchant.MerchantRefId,
                CallBackStatus = (int)MOMOPayConstants.MOMOPayCallBackStatus.Failed, ResponseStr = "{\"status\":\"FAILED\",\"reason\":\"PAYER_NOT_FOUND\"}" }, "Id");
            var failed = Users.Post<CheckTxnStatusRes>(PayLink, "CheckTxnStatus", Signed(new CheckTxnStatusReq { MoMoPayR2PRef = reference.ToString() }, moMoPay));
            Assert.False(failed.IsPaid || failed.IsMoMoPayPaid, JsonConvert.SerializeObject(failed));
        }

        [Fact]
        public void A_payment_refunded_in_part_is_answered_by_its_merchant_reference()
        {
            var shop = NewShop(authCapture: false);
            var paid = Users.Post<PayByCardRes>(PayLink, "PayByCard", Signed(new PayByCardReq { AmountTrxn = "12000", CurrencyCodeTrxn = "818", PAN = Card, DateExpiration = "3012",
                MerchantReference = "REF-" + Guid.NewGuid().ToString("N").Substring(0, 8) }, shop, MwServerConstants.AmountTrxn, "12000"));
            Database.Kept(shop.Merchant.MerchantRefId, 12000);
            var refunded = Users.Post<ConfirmRefundTransferPayLinkRes>(PayLink, "RefundTransaction", Signed(new ConfirmRefundTransferPayLinkReq
            {
                SystemReference = paid.SystemReference, AmountTrxn = "5000"
            }, shop, "SystemReference", paid.SystemReference.ToString(), MwServerConstants.AmountTrxn, "5000"));

            var status = Users.Post<CheckTxnStatusRes>(PayLink, "CheckTxnStatus", Signed(new CheckTxnStatusReq { MerchantReference = paid.MerchantReference }, shop));

            Assert.True(refunded.Success, JsonConvert.SerializeObject(refunded));
            Assert.True(status.IsPaid, JsonConvert.SerializeObject(status));
            Assert.Equal(12000, status.AmountTrxn);
            Assert.Equal(paid.SystemReference, status.SystemReference);
        }

        [Fact]
        public void A_Benefit_payment_paid_on_Benefit_s_page_is_stored_and_its_status_is_paid()
        {
            var shop = NewShop(benefit: true);
            var started = Users.Post<PayByBenefitRes>(PayLink, "PayByBenefit", Signed(new PayByBenefitReq { AmountTrxn = "3500", CurrencyCodeTrxn = "818", ResponseURL = "http://127.0.0.1/back" },
                shop, MwServerConstants.AmountTrxn, "3500"));
            new WebClient().DownloadString(started.PaymentPageUrl + "&card=" + Card); // the payer pays on Benefit's page

            var paid = Users.Post<PayByBenefitRes>(PayLink, "PayByBenefit", Signed(new PayByBenefitReq { PaymentId = started.PaymentId, TrackId = started.TrackId }, shop, MwServerConstants.AmountTrxn, null));
            var status = Users.Post<CheckBenefitTxnStatusRes>(PayLink, "CheckBenefitTxnStatus", Signed(new CheckBenefitTxnStatusReq { ExtraInfo = started.TrackId }, shop));

            Assert.True(paid.Success, JsonConvert.SerializeObject(paid));
            Assert.True(status.IsPaid, JsonConvert.SerializeObject(status));
            Assert.Equal(3500, status.AmountTrxn);
            Assert.Equal(paid.SystemReference, status.SystemReference);
        }

        [Fact]
        public void A_cash_payment_is_recorded_with_the_OTP_sent_to_the_merchant_and_a_wrong_OTP_is_refused()
        {
            var shop = NewShop();

            var otp = Users.Post<GenerateMerchantCashOTPServiceRes>(PayLink, "GenerateMerchantCashOTP", Signed(new GenerateMerchantCashOTPServiceReq { AmountTrxn = "7500" },
                shop, MwServerConstants.AmountTrxn, "7500"));
            var code = Regex.Matches(Users.LastText(shop.Merchant.ContactPersonPhone) ?? "", @"\d{6}").Cast<Match>().Last().Value;
            var wrong = Users.Post<PayByCashRes>(PayLink, "PayByCash", Signed(new PayByCashReq { AmountTrxn = "7500", OTP = code == "000000" ? "111111" : "000000" },
                shop, MwServerConstants.AmountTrxn, "7500"));
            var cash = Users.Post<PayByCashRes>(PayLink, "PayByCash", Signed(new PayByCashReq { AmountTrxn = "7500", OTP = code, PayerName = "Omar", MerchantReference = "CASH-1" },
                shop, MwServerConstants.AmountTrxn, "7500"));

            Assert.True(otp.Success, JsonConvert.SerializeObject(otp));
            Assert.False(wrong.Success);
            Assert.EndsWith(MwServerConstants.InvalidOTP, wrong.Message);
            Assert.True(cash.Success, JsonConvert.SerializeObject(cash));
            var stored = Stored(cash.SystemReference);
            Assert.Equal((int)TransactionTypeLookup.Cash, stored.TxnTypeId);
            Assert.Equal(7500, stored.Amount);
            Assert.Equal(0, stored.ResponseCode);
        }

        [Fact]
        public void A_request_with_a_wrong_secure_hash_is_refused_as_unauthorized()
        {
            var shop = NewShop();
            var request = Signed(new PayByCardReq { AmountTrxn = "3000", PAN = Card, DateExpiration = "3012" }, shop, MwServerConstants.AmountTrxn, "2000"); // the hash names another amount

            var refused = Assert.Throws<WebException>(() => Users.Post<PayByCardRes>(PayLink, "PayByCard", request));

            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
            Assert.Contains(MwServerConstants.Unauthorized, new StreamReader(refused.Response.GetResponseStream()).ReadToEnd());
            Assert.Empty(DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"MerchantRefId\" = @id", new { id = shop.Merchant.MerchantRefId }));
        }

        [Fact]
        public void A_bearer_token_that_the_identity_service_gave_is_taken_and_another_refused()
        {
            var shop = NewShop(moMoPay: true);
            JObject token;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                token = JObject.Parse(client.UploadString("http://127.0.0.1:8104/Token",
                    JsonConvert.SerializeObject(new { MerchantId = shop.Merchant.MerchantId.ToString("0"), TerminalId = shop.Terminal.TerminalId.ToString("0") })));
            }

            var methods = Users.Post<CheckPaymentMethodRes>(PayLink, "CheckPaymentMethod", Signed(new CheckPaymentMethodReq(), shop), "Bearer " + token["AccessToken"]);
            var refused = Assert.Throws<WebException>(() => Users.Post<CheckPaymentMethodRes>(PayLink, "CheckPaymentMethod", Signed(new CheckPaymentMethodReq(), shop), "Bearer not-given"));

            Assert.True(methods.Success, JsonConvert.SerializeObject(methods));
            Assert.True(methods.IsCard && methods.IsAuthCapture && methods.IsMoMoPay);
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);

            // a merchant of an e-commerce bank without a card account takes no cards
            var cardless = NewShop();
            DataAccess.Execute("DELETE FROM \"MPGSAccount\" WHERE \"MerchantRefId\" = @MerchantRefId", cardless.Merchant);
            Assert.False(Users.Post<CheckPaymentMethodRes>(PayLink, "CheckPaymentMethod", Signed(new CheckPaymentMethodReq(), cardless)).IsCard);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages.PayLink;
using Common.Message.HostMessages;
using Common.Message.MoMoPayManagement;
using Common.Message.MTNRefund;
using Common.Message.SurveyManagement;
using Common.Message.SurveyMessages;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Services.Transform;
using SOLRANEX.Utilities;
using Xunit;
using MerchantCSVFileReq = Common.Message.FinancialTransactions.Merchant.CSVFileReq;
using MerchantCSVFileRes = Common.Message.FinancialTransactions.Merchant.CSVFileRes;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// The merchant app's calls to the pay-link service from the host (opened as PayLink.PayLinkService, its namespace's last part and
    /// its name): a merchant user signs in (its API token in the header AuthorizationHeader, its requests signed with its secure-hash key),
    /// reads its notifications, opens a ticket, answers a survey, reads its transactions; a MoMo Pay merchant registers, signs in, resets
    /// its password through MoMo Pay's callback (the MoMo Pay stand-in calls MoMoPayCallBackURL) and has a transfer after delivery made
    /// </summary>
    // a sign-in and SurveyQuestions ask the newest active survey, which the survey tests save; a MoMo Pay host's first request makes its
    // API user and key on the host list's entry, which a host saved through the HostService in the meantime makes again without them
    [Collection("The last active survey and the host list")]
    public class PayLinkMerchantAppTests
    {
        private const string PayLink = "PayLink.PayLinkService";
        private const string Password = "Shop-12345";
        private static readonly Random Numbers = new Random();

        static PayLinkMerchantAppTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle); // the host and the stand-ins
        }

        private class Shop
        {
            public Merchant Merchant;
            public Terminal Terminal;
            public UserProfile User;
        }

        /// <summary>
        /// A merchant of a new bank with its terminal and its user (whose password is set); a MoMo Pay merchant where asked, with its account
        /// </summary>
        private static Shop NewShop(string momoPayNumber = null, bool withUser = true)
        {
            var bankId = DataAccess.Insert(new Bank { Name = "App " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId, IsDigQR = true, DigQR_IsTahweel = true }, "Id");
            var shop = new Shop { Merchant = new Merchant { MerchantName = "Cairo Books", BankId = bankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true,
                IsTerminalsActive = true, CategoryCodeId = 5661 } };
            if (momoPayNumber != null)
            {
                shop.Merchant.IsMoMoPay = true;
                shop.Merchant.MomoPayAccountId = DataAccess.Insert(new MomoPayAccount { MomoPayMobileNumber = momoPayNumber }, "Id");
            }
            shop.Merchant.MerchantRefId = (int)DataAccess.Insert(shop.Merchant, "MerchantRefId");
            shop.Terminal = new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Books till", MerchantRefId = shop.Merchant.MerchantRefId, BankId = bankId,
                TerminalTypeId = (int)TerminalTypes.MobilePOS, Status = (int)TerminalStatus.Active };
            shop.Terminal.NodeId = (int)DataAccess.Insert(shop.Terminal, "NodeId");
            DataAccess.Insert(new TerminalMerchant { NodeId = shop.Terminal.NodeId, MerchantRefId = shop.Merchant.MerchantRefId, IsPrimary = true }, "Id");
            if (withUser)
            {
                shop.User = Users.WithAccount(Password, SystemUserType.Merchant.ToString());
                shop.User.MerchantRefId = shop.Merchant.MerchantRefId;
                shop.User.BankId = bankId;
                UserProfileDBHelper.SaveUserProfile(shop.User);
            }
            return shop;
        }

        private static string LocalTime()
        {
            return DateTime.Now.ToString("yyMMddHHmmss") + Numbers.Next(100, 999);
        }

        private static LoginRes SignIn(Shop shop, string password = Password)
        {
            return Users.Post<LoginRes>(PayLink, "Login", new LoginReq { UserName = shop.User.UserName, Password = password, DateTimeLocalTrxn = LocalTime() });
        }

        /// <summary>
        /// The request of the signed-in user's merchant and terminal, signed with its key as PayLinkOperationBase checks it
        /// </summary>
        private static T Signed<T>(T request, string merchantId, string terminalId, string secureHashKey) where T : PayLinkRequestBase
        {
            request.MerchantId = merchantId;
            request.TerminalId = terminalId;
            request.DateTimeLocalTrxn = LocalTime();
            request.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(new Dictionary<string, string>
            {
                { MwServerConstants.MerchantId, request.MerchantId }, { MwServerConstants.TerminalId, request.TerminalId }, { MwServerConstants.DateTimeLocalTrxn, request.DateTimeLocalTrxn }
            }), secureHashKey);
            return request;
        }

        private static R Call<R>(string method, PayLinkRequestBase request, LoginRes login)
        {
            return Users.Post<R>(PayLink, method, Signed(request, login.MerchantId, login.TerminalId, login.SecureHashKey), login.AuthToken);
        }

        [Fact]
        public void A_merchant_user_signs_in_and_out_and_a_wrong_password_is_refused()
        {
            var shop = NewShop();

            var wrong = SignIn(shop, "Wrong-123");
            var login = SignIn(shop);
            var details = Call<FetchMerchantDetailsRes>("FetchMerchantDetails", new FetchMerchantDetailsReq(), login);
            var signedOut = Call<PayLinkResponseBase>("Logout", new PayLinkRequestBase(), login);

            Assert.False(wrong.Success);
            Assert.Equal(UserModuleConstants.InvalidUserNameOrPasswordWhenLogin, wrong.Message);
            Assert.True(login.Success, login.Message);
            Assert.Equal(shop.Merchant.MerchantId.ToString("0"), login.MerchantId);
            Assert.Equal(shop.Terminal.TerminalId.ToString("0"), login.TerminalId);
            Assert.Equal("Cairo Books", details.MerchantName);
            Assert.Equal(new[] { login.TerminalId }, details.Terminals.Select(t => t.TerminalId));
            Assert.True(signedOut.Success, signedOut.Message);
            // the token is dropped: its requests are no longer the user's
            Assert.Throws<WebException>(() => Call<FetchMerchantDetailsRes>("FetchMerchantDetails", new FetchMerchantDetailsReq(), login));
        }

        [Fact]
        public void The_first_request_after_the_sign_in_extends_the_token_s_expiry()
        {
            var shop = NewShop();
            var login = SignIn(shop);
            var signedIn = UserProfileDBHelper.GetUserProfile(shop.User.UserId).ApiAuthTokenExpireTime;

            var details = Call<FetchMerchantDetailsRes>("FetchMerchantDetails", new FetchMerchantDetailsReq(), login);

            Assert.True(details.Success, details.Message);
            Assert.True(UserProfileDBHelper.GetUserProfile(shop.User.UserId).ApiAuthTokenExpireTime > signedIn);
        }

        [Fact]
        public void A_device_registers_as_a_terminal_with_its_merchant_s_card_channel()
        {
            var shop = NewShop();
            DataAccess.Execute("UPDATE \"Merchant\" SET \"IsMeeza\" = true WHERE \"MerchantRefId\" = @MerchantRefId", shop.Merchant);
            DataAccess.Execute("UPDATE \"BankConfiguration\" SET \"IsPos\" = true WHERE \"BankId\" = @BankId", shop.Merchant);

            var registered = Call<RegisterTerminalRes>("RegisterTerminal", new RegisterTerminalReq { SerialNumber = "SN" + Numbers.Next(100000000, 999999999) }, SignIn(shop));

            Assert.True(registered.Success, registered.Message);
            Assert.True(TerminalDBHelper.GetTerminal(registered.NodeId).IsCard);
        }

        [Fact]
        public void The_merchant_reads_its_two_notifications_marks_one_seen_and_opens_a_support_ticket()
        {
            var shop = NewShop();
            var ids = new[] { "Paid 25.00", "Paid 10.00" }.Select(text => UserNotificationDBHelper.SaveNotification(new UserNotification { Date = DateTime.Now,
                MerchantRefId = shop.Merchant.MerchantRefId, Message = text })).ToList();
            var login = SignIn(shop);

            var before = Call<GetNotificationListRes>("GetNotificationList", new GetNotificationListReq { PageNumber = 1, PageSize = 10 }, login);
            var seen = Call<ChangeNotificationSeenRes>("ChangeNotificationSeen", new ChangeNotificationSeenReq { NotificationId = ids[0] }, login);
            var after = Call<GetNotificationListRes>("GetNotificationList", new GetNotificationListReq { PageNumber = 1, PageSize = 10 }, login);
            var lookups = Call<OpenSupportTicketLookupsRes>("OpenSupportTicketLookups", new OpenSupportTicketLookupsReq(), login);
            var ticket = Call<OpenSupportTicketRes>("OpenSupportTicket", new OpenSupportTicketReq { RequestDetails = "The printer jams" }, login);

            Assert.Equal(2, before.TotalCount);
            Assert.Equal(2, before.UnseenCount);
            Assert.True(seen.Success, seen.Message);
            Assert.Equal(1, after.UnseenCount);
            Assert.True(after.Notifications.Single(n => n.Id == ids[0]).IsSeen);
            Assert.Equal(shop.Terminal.NodeId.ToString(), lookups.Terminals.Single().Value);
            Assert.True(ticket.Success, ticket.Message);
            Assert.Equal("The printer jams", MerchantRequestsDBHelper.GetMerchantRequest(ticket.TicketId).RequestDetails);

            // another merchant's terminal of the bank is not the merchant's to open a ticket about
            var neighbour = (int)DataAccess.Insert(new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Neighbour till", BankId = shop.Merchant.BankId, Status = (int)TerminalStatus.Active }, "NodeId");
            DataAccess.Insert(new TerminalMerchant { NodeId = neighbour, IsPrimary = true, MerchantRefId = (int)DataAccess.Insert(new Merchant { MerchantName = "Giza Books", BankId = shop.Merchant.BankId,
                MerchantId = Numbers.Next(100000000, 999999999), IsActive = true }, "MerchantRefId") }, "Id");
            Assert.False(Call<OpenSupportTicketRes>("OpenSupportTicket", new OpenSupportTicketReq { RequestDetails = "The printer jams", TerminalNodeId = neighbour }, login).Success);
        }

        [Fact]
        public void The_user_answers_the_survey_that_its_sign_in_asks_and_is_not_asked_again()
        {
            var admin = Database.SignedInUser();
            var service = new SurveyService();
            var surveyId = service.Save(new SaveSurveyReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, Survey = new Survey { Title = "App " + Guid.NewGuid().ToString("N"), IsActive = true } }).Id;
            var questionId = service.SaveQuestionsForSurvey(new SaveQuestionsForSurveyReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId,
                QuestionForSurvey = new QuestionsForSurvey { QuestionTitle = "How is the app?", QuestionType = 3 } }).Id;
            service.SaveSurveyQuestions(new SaveSurveyQuestionsReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, SurveyId = surveyId, OrderQuestions = questionId + "|" });
            var shop = NewShop();

            var asked = SignIn(shop);
            var answered = Call<SaveUserSurveyRes>("SaveUserSurvey", new SaveUserSurveyReq { AnswerQuestions = new List<AnswerQuestion>
                { new AnswerQuestion { SurveyQuestionId = asked.SurveyQuestions.Single().SurveyQuestionId, QuestionAnswerValue = "Fine" } } }, asked);
            var again = SignIn(shop);

            Assert.Equal("How is the app?", asked.SurveyQuestions.Single().QuestionTitle);
            Assert.True(answered.Success, answered.Message);
            Assert.Null(again.SurveyQuestions);
        }

        /// <summary>
        /// BuildTransactionChartRes as the service writes it: a series' points (its SortedList) are key and value pairs
        /// </summary>
        private class ChartAnswer : PayLinkResponseBase
        {
            public List<ChartSeriesAnswer> ChartSeries { get; set; }
        }

        private class ChartSeriesAnswer
        {
            public string TipTitle { get; set; }
            public List<KeyValuePair<string, long>> ChartDataMobile { get; set; }
        }

        [Fact]
        public void The_merchant_reads_its_two_sales_as_a_chart_a_filtered_list_and_a_CSV()
        {
            var shop = NewShop();
            foreach (var amount in new[] { 2500m, 1000m })
            {
                TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = amount, MerchantRefId = shop.Merchant.MerchantRefId, TerminalNodeId = shop.Terminal.NodeId,
                    TxnTypeId = (int)TransactionTypeLookup.Sale, ResponseCode = 0, CurrencyId = 818 });
            }
            var login = SignIn(shop);

            var chart = Call<ChartAnswer>("BuildTransactionChart", new BuildTransactionChartReq { DateFrom = DateTime.Today.AddDays(-1), DateTo = DateTime.Today }, login);
            var filtered = Call<FilterTransactionRes>("FilterTransactions", new FilterTransactionReq { MinAmount = 2000, PageNumber = 1, PageSize = 10 }, login);
            var csv = Call<MerchantCSVFileRes>("FinancialTransactionsMerchantCSVService", new MerchantCSVFileReq { DateFrom = DateTime.Today }, login);

            var today = DateTime.Today.ToString("yyyyMMdd");
            Assert.Equal(2, chart.ChartSeries.Single(s => s.TipTitle == "Count").ChartDataMobile.Single(p => p.Key == today).Value);
            Assert.Equal(3500, chart.ChartSeries.Single(s => s.TipTitle == "Amount").ChartDataMobile.Single(p => p.Key == today).Value);
            Assert.Equal(2500m, filtered.Transactions.Single().Amount.Value);
            Assert.Equal(3, csv.FileContent.Trim().Split('\n').Length); // the header and the two sales
        }

        [Fact]
        public void The_user_reads_its_merchant_s_and_sub_merchant_s_totals_and_is_refused_another_merchant_s_of_its_bank()
        {
            var shop = NewShop();
            var neighbour = new Merchant { MerchantName = "Giza Books", BankId = shop.Merchant.BankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true };
            var sub = new Merchant { MerchantName = "Cairo Books kiosk", BankId = shop.Merchant.BankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true, AggregatorId = shop.Merchant.MerchantRefId };
            foreach (var merchant in new[] { neighbour, sub })
            {
                merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");
            }
            foreach (var sale in new[] { Tuple.Create(shop.Merchant, 2500m), Tuple.Create(neighbour, 9000m), Tuple.Create(sub, 700m) })
            {
                TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = sale.Item2, MerchantRefId = sale.Item1.MerchantRefId, TxnTypeId = (int)TransactionTypeLookup.Sale, ResponseCode = 0, CurrencyId = 818 });
            }
            var login = SignIn(shop);
            Func<Merchant, Common.Message.FinancialTransactions.Operation.CalculateTotalsRes> totals = m => Call<Common.Message.FinancialTransactions.Operation.CalculateTotalsRes>(
                "FinancialTransactionsOperationService", new Common.Message.FinancialTransactions.Operation.CalculateTotalsReq { DateFrom = DateTime.Today, FilterMerchantId = m?.MerchantId.ToString("0") }, login);

            var own = totals(null);
            var refused = totals(neighbour);

            Assert.True(own.Success, own.Message);
            Assert.Equal(2500m, own.TotalAmount);
            Assert.Equal(700m, totals(sub).TotalAmount);
            Assert.False(refused.Success);
            Assert.EndsWith(":" + MwServerConstants.MerchantNotExistsError, refused.Message);
        }

        [Fact]
        public void An_MTN_refund_without_logistic_fees_reaches_MoMo_Pay_with_its_amount()
        {
            var shop = NewShop("2567" + Numbers.Next(10000000, 99999999));
            var hostRefId = DataAccess.Insert(new Host { HostId = Numbers.Next(100000, 999999), HostName = "MoMo Pay", ServerIp1 = "http://127.0.0.1:8096", BankId = shop.Merchant.BankId,
                CommunicationMessageFormatId = (int)MessageFormat.TXN_MOMOPayAPI, CommuncationMessageTypeId = 4 }, "HostRefId");
            DataAccess.Execute("UPDATE \"Host\" SET \"MomoPayRemittancesPrimaryKey\" = 'http://127.0.0.1:8080/PayLink.PayLinkService.svc/MoMoPayCallBackURL?path=' WHERE \"HostRefId\" = @hostRefId", new { hostRefId });
            var admin = Database.SignedInUser();
            Users.Post<SaveHostRes>("HostService", "Save", new SaveHostReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, Host = HostsDBHelper.GetHost(hostRefId) });
            var sale = TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = 2500, MerchantRefId = shop.Merchant.MerchantRefId, CurrencyId = 818, Mobile = "256772123456" });
            DataAccess.Insert(new AMSTransactions { TxnId = sale, Amount = 2500, NetAmount = 2500, MerchantRefID = shop.Merchant.MerchantRefId, CreateDateTime = DateTime.Now }, "AMSTransactionId");

            var refund = Call<MTNRefundRes>("MTNRefundService", new MTNRefundReq { TransactionId = sale, MasterTransactionId = sale, TransactionAmount = 2500 }, SignIn(shop));
            MomoPayCallBackRequest sent = null; // the refund sent once MoMo Pay called back with the merchant's authorization
            for (var i = 0; i < 40 && (sent = DataAccess.Query<MomoPayCallBackRequest>("SELECT * FROM \"MomoPayCallBackRequest\" WHERE \"TransactionId\" = @sale AND \"CallBackType\" = @refund",
                new { sale, refund = (int)MOMOPayConstants.MOMOPayCallBackType.Refund }).FirstOrDefault()) == null; i++) Thread.Sleep(500);

            Assert.True(refund.Success, refund.Message);
            using (var momo = new WebClient())
            {
                momo.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(sent.MomoPayApiUser + ":" + sent.MomoPayApiPassword));
                var token = Newtonsoft.Json.Linq.JObject.Parse(momo.UploadString("http://127.0.0.1:8096/disbursement/token/", ""))["access_token"];
                momo.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                Assert.Equal("25.00", (string)Newtonsoft.Json.Linq.JObject.Parse(momo.DownloadString("http://127.0.0.1:8096/disbursement/v1_0/refund/" + sent.IdGuid))["amount"]);
            }
        }

        [Fact]
        public void A_MoMo_Pay_merchant_registers_signs_in_resets_its_password_through_MoMo_s_callback_and_has_a_transfer_after_delivery_made_and_checked()
        {
            var number = "2567" + Numbers.Next(10000000, 99999999);
            var shop = NewShop(number, withUser: false);
            // the bank's MoMo Pay host (the stand-in), its callbacks sent to the pay-link service, made again by the HostService's save
            var hostRefId = DataAccess.Insert(new Host { HostId = Numbers.Next(100000, 999999), HostName = "MoMo Pay", ServerIp1 = "http://127.0.0.1:8096", BankId = shop.Merchant.BankId,
                CommunicationMessageFormatId = (int)MessageFormat.TXN_MOMOPayAPI, CommuncationMessageTypeId = 4 }, "HostRefId");
            DataAccess.Execute("UPDATE \"Host\" SET \"MomoPayRemittancesPrimaryKey\" = 'http://127.0.0.1:8080/PayLink.PayLinkService.svc/MoMoPayCallBackURL?path=' WHERE \"HostRefId\" = @hostRefId", new { hostRefId });
            var admin = Database.SignedInUser();
            Users.Post<SaveHostRes>("HostService", "Save", new SaveHostReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, Host = HostsDBHelper.GetHost(hostRefId) });

            var registration = Users.Post<MoMoPayRegisterRes>(PayLink, "MoMoPayRegister", new MoMoPayRegisterReq { MobileNumber = number, DateTimeLocalTrxn = LocalTime() });
            MoMoPayGetMerchantInfoRes info = null;
            for (var i = 0; i < 40 && !(info = Users.Post<MoMoPayGetMerchantInfoRes>(PayLink, "MoMoPayGetMerchantInfo", new MoMoPayGetMerchantInfoReq { ReferenceId = registration.ReferenceId,
                DateTimeLocalTrxn = LocalTime() })).IsAuthorized; i++) Thread.Sleep(500);
            var account = Users.Post<AccountRegisterRes>(PayLink, "MoMoPayRegisterAccount", new AccountRegisterReq { ReferenceId = registration.ReferenceId, Password = Password,
                ConfirmPassword = Password, DateTimeLocalTrxn = LocalTime() });
            var login = Users.Post<AccountLoginRes>(PayLink, "MOMOPayLogin", new AccountLoginReq { UserName = number, Password = Password, DateTimeLocalTrxn = LocalTime() });
            var token = Users.Post<CheckTokenRes>(PayLink, "MOMOPayCheckToken", new CheckTokenReq { Token = login.Token, DateTimeLocalTrxn = LocalTime() });

            Assert.True(info.IsAuthorized);
            Assert.Equal(number, info.MobileNumber);
            Assert.Equal(number, account.UserName);
            Assert.True(login.Success, login.Message);
            Assert.True(token.IsValid);
            Assert.Equal(shop.Merchant.MerchantId.ToString("0"), token.MerchantId);

            // the password reset that MoMo Pay's callback authorizes
            var reset = Users.Post<MoMoPayResetPasswordRes>(PayLink, "MoMoPayAuthorizeForResetPassword", new MoMoPayResetPasswordReq { MobileNumber = number, DateTimeLocalTrxn = LocalTime() });
            for (var i = 0; i < 40 && MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(Guid.Parse(reset.ReferenceId)).CallBackStatus != (int)MOMOPayConstants.MOMOPayCallBackStatus.Settling; i++) Thread.Sleep(500);
            var newPassword = Users.Post<MoMoPayDoResetPasswordRes>(PayLink, "MoMoPayResetPassword", new MoMoPayDoResetPasswordReq { ReferenceId = reset.ReferenceId, NewPassword = "Shop-67890",
                ConfirmPassword = "Shop-67890", DateTimeLocalTrxn = LocalTime() });
            var relogin = Users.Post<AccountLoginRes>(PayLink, "MOMOPayLogin", new AccountLoginReq { UserName = number, Password = "Shop-67890", DateTimeLocalTrxn = LocalTime() });

            Assert.True(newPassword.Success, newPassword.Message);
            Assert.True(relogin.Success, relogin.Message);

            // a delivered sale's transfer after delivery, made and checked (the check settles it)
            DataAccess.Insert(new Merchant { MerchantName = "Bank commission", BankId = shop.Merchant.BankId, MerchantId = Numbers.Next(100000000, 999999999), IsBankCommissionMerchant = true,
                MomoPayAccountId = DataAccess.Insert(new MomoPayAccount(), "Id") }, "MerchantRefId");
            var master = TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = 3000, MerchantRefId = shop.Merchant.MerchantRefId, CurrencyId = 818 });
            var sale = TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = 2000, MerchantRefId = shop.Merchant.MerchantRefId, CurrencyId = 818 });
            DataAccess.Insert(new AMSTransactions { TxnId = sale, Amount = 2000, NetAmount = 2000, MerchantRefID = shop.Merchant.MerchantRefId, CreateDateTime = DateTime.Now }, "AMSTransactionId");
            MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(new MomoPaySettelmentAfterDelivery { MasterTransactionId = master, TransactionId = sale,
                MerchantRefId = shop.Merchant.MerchantRefId, TerminalNodeId = shop.Terminal.NodeId, Amount = 2000 });
            MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(new MomoPayTransferAfterDeliveryStatus { TransactionId = sale, MerchantRefId = shop.Merchant.MerchantRefId,
                BankId = shop.Merchant.BankId.Value, CurrencyId = 818, NetAmount = 2000, Status = MomoPayTransferAfterDeliveryStatusEum.Pending });

            var transfer = Users.Post<MomoPayTransferAfterDeliveryServiceRes>(PayLink, "MomoPayTransferAfterDeliveryService",
                Signed(new MomoPayTransferAfterDeliveryServiceReq { TransactionId = sale }, relogin.MerchantId, relogin.TerminalId, relogin.SecureHashKey), relogin.Token);
            var status = Users.Post<MomoPayCheckTransferStatusRes>(PayLink, "MomoPayCheckTransferStatus",
                Signed(new MomoPayCheckTransferStatusReq { TransactionId = sale }, relogin.MerchantId, relogin.TerminalId, relogin.SecureHashKey), relogin.Token);

            Assert.True(transfer.Success, transfer.Message);
            Assert.NotNull(transfer.ReferenceId);
            Assert.Equal(MomoPayTransferAfterDeliveryStatusEum.Successful.ToString(), status.Status);
            Assert.True(status.IsSettled);
        }
    }
}

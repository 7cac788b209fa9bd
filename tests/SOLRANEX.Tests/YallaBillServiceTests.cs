using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.YallaBillMessages;
using Common.Message.YallaBillMessages.InvoiceCloudMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.YallaBill;
using Xunit;

namespace SOLRANEX.Tests
{
    public class YallaBillServiceTests
    {
        private static readonly Random Numbers = new Random();

        /// <summary>
        /// A merchant of a new bank that takes e-commerce card payments, in a state, with a card terminal; answers the merchant and the terminal
        /// </summary>
        private static Tuple<Merchant, Terminal> MerchantWithTerminal(bool ecommerce = true)
        {
            var bankId = DataAccess.Insert(new Bank { Name = "YallaBill " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId, IsEcommerce = ecommerce, IsEcommerce_ICS = ecommerce }, "Id");
            var stateId = Database.SeededState("Cairo");
            var merchant = new Merchant { BankId = bankId, MerchantName = "Cairo Coffee", MerchantId = Numbers.Next(100000, 999999), IsTerminalsActive = true, StateId = stateId, Address1 = "1 Nile St" };
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");
            var terminal = new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Coffee web", TerminalTypeId = (int)TerminalTypes.Web, BankId = bankId, IsCard = true };
            terminal.NodeId = (int)DataAccess.Insert(terminal, "NodeId");
            DataAccess.Insert(new TerminalMerchant { NodeId = terminal.NodeId, MerchantRefId = merchant.MerchantRefId, IsPrimary = true }, "Id");
            return Tuple.Create(merchant, terminal);
        }

        private static T Signed<T>(T request, UserProfile user) where T : Framework.Definitions.YallaBill.YallaBillRequestBase
        {
            request.CurrentUserId = user.UserId;
            request.SessionId = user.CurrentSessionId;
            return request;
        }

        [Fact]
        public void The_bank_lookups_merchant_its_terminals_and_documents_are_fetched()
        {
            var user = Database.SignedInUser();
            var ours = MerchantWithTerminal();
            var merchant = ours.Item1;

            var bank = new BankService().Fetch(Signed(new FetchBankReq { BankId = merchant.BankId.Value, TransactionType = "SALE" }, user));
            var lookups = new LookupService().Fetch(Signed(new FetchLookupReq { Entity = LookupEntities.UserGroup }, user));
            var service = new MerchantService();
            service.SaveMerchantDocument(Signed(new SaveMerchantDocumentReq { MerchantId = merchant.MerchantId, Documents = new List<MerchantDocuments> { new MerchantDocuments { FileName = "license.pdf", FilePath = "/tmp/license.pdf" } } }, user));
            var fetched = service.Fetch(Signed(new FetchMerchantReq { MerchantId = merchant.MerchantId }, user));
            var terminals = service.FetchAssignedTerminals(Signed(new FetchAssignedMerchantTerminalReq { MerchantRefId = merchant.MerchantRefId }, user));

            Assert.True(bank.BankConfiguration.IsEcommerce);
            // a bank without its own void template answers the void's template, not the sale's
            Assert.Equal(ConfParameterConstants.TransactionSMSTemplateVoid, new BankService().Fetch(Signed(new FetchBankReq { BankId = merchant.BankId.Value, TransactionType = "VOID" }, user)).SMSTemplate.ParamKey);
            Assert.Contains(lookups.Lookup, l => l.DisplayName == "Administrator");
            Assert.Equal(merchant.MerchantRefId, fetched.Merchant.MerchantRefId);
            Assert.Equal("license.pdf", fetched.MerchantDocuments.Single().FileName);
            Assert.Equal(ours.Item2.NodeId, terminals.MerchantTerminals.Single().NodeId);
        }

        [Fact]
        public void A_pay_link_order_goes_to_the_invoice_cloud_is_searched_detailed_reminded_and_cancelled_and_needs_a_payment_channel()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle);
            var user = Database.SignedInUser();
            var ours = MerchantWithTerminal();
            var closed = MerchantWithTerminal(ecommerce: false);
            var service = new MerchantService();
            Func<Tuple<Merchant, Terminal>, SavePayLinkOrderRes> order = m => service.SavePayLinkOrder(Signed(new SavePayLinkOrderReq
            {
                MerchantId = m.Item1.MerchantId, NodeId = m.Item2.NodeId, Amount = 150.5m, Currency = 818, PayerName = "Mona", Description = "Coffee beans", MaxNumberOfPayment = 1
            }, user));

            var saved = order(ours);
            var refused = order(closed);

            Assert.Equal(SuccessEnum.Success, saved.Success);
            Assert.Equal(new[] { InvoiceCloudCommunicatorErrorsConstants.PaymentChannelsDisabled }, refused.Errors);
            var terminalId = ours.Item2.TerminalId;
            var found = service.SearchPayLinkOrder(Signed(new SearchPayLinkOrderReq { MerchantId = ours.Item1.MerchantId, TerminalId = terminalId, PageSize = 10, CurrentPage = 1 }, user)).PaymentOrderSearchList.Single();
            Assert.Equal(saved.OrderId, found.Id);
            service.SavePayLinkOrderDocument(Signed(new SavePayLinkOrderDocumentReq { OrderId = saved.OrderId, DocumentFileName = "invoice.pdf", DocumentFilePath = "/tmp/invoice.pdf" }, user));
            var details = service.FetchOrderDetails(Signed(new FetchOrderDetailsRequest { Id = saved.OrderId, MerchantId = ours.Item1.MerchantId, TerminalId = terminalId }, user));
            Assert.Equal(150.5m, details.Amount);
            Assert.Equal("invoice.pdf", details.DocumentFileName);
            Assert.Equal("EGP", details.CurrencyName);
            Assert.StartsWith("http://127.0.0.1:8080/PayLink/?POID=" + saved.OrderId, details.OrderUrl); // the pay-link page (LightboxURL)
            Assert.Equal("Mona", service.GetOrderDetails(Signed(new GetOrderDetailsRequest { Id = saved.OrderId.ToString(), MerchantId = ours.Item1.MerchantId, TerminalId = terminalId }, user)).PayerName);
            Assert.Empty(service.OrderPaymentTransaction(Signed(new SearchPayLinkOrderPaymentReq { Id = saved.OrderId, MerchantId = ours.Item1.MerchantId }, user)).PaymentOrderTransactionSearchList);
            Assert.Equal(1, service.FetchMerchantDashboard(Signed(new FetchMerchantDashboardReq { MerchantId = ours.Item1.MerchantId, TerminalId = terminalId }, user)).TotalCountNotPaid);
            Assert.Equal(SuccessEnum.Success, service.SendOrderReminder(Signed(new SendOrderReminderReq { MerchantId = ours.Item1.MerchantId, TerminalId = terminalId, OrderKey = found.OrderKey }, user)).Success);
            Assert.Equal(SuccessEnum.Success, service.CancelPaymentOrder(Signed(new CancelPaymentOrderReq { OrderId = saved.OrderId, OrderKey = found.OrderKey }, user)).Success);
            Assert.NotEqual(SuccessEnum.Success, service.SendOrderReminder(Signed(new SendOrderReminderReq { MerchantId = ours.Item1.MerchantId, TerminalId = terminalId, OrderKey = found.OrderKey }, user)).Success);
        }

        [Fact]
        public void A_merchant_user_signs_in_with_the_OTP_and_out_and_a_bank_user_is_refused()
        {
            var merchant = MerchantWithTerminal().Item1;
            var owner = Users.WithAccount("Secret-123", SystemUserType.Merchant.ToString());
            owner.MerchantRefId = merchant.MerchantRefId;
            owner.BankId = merchant.BankId;
            owner.NotificationMethod = (int)NotificationMethod.SMSandEmail;
            UserProfileDBHelper.SaveUserProfile(owner);
            var banker = Users.WithAccount("Secret-123");

            var login = Users.Post<UserLoginRes>("YallaBill.UserService", "UserLogin", new UserLoginReq { UserName = owner.UserName, Password = "Secret-123" });
            var refused = Users.Post<UserLoginRes>("YallaBill.UserService", "UserLogin", new UserLoginReq { UserName = banker.UserName, Password = "Secret-123" });
            var validated = Users.Post<ValidateOtpRes>("YallaBill.UserService", "ValidateOtp", new ValidateOtpReq { UserName = owner.UserName, Password = "Secret-123", HaveOTP = true, VerificationCode = Users.LastOtp(owner.Phone) });
            // no session, or another user's, signs no one out
            var other = Database.SignedInUser();
            Assert.Equal(SuccessEnum.NotAuthorized, Users.Post<SignOutRes>("YallaBill.UserService", "SignOut", new SignOutReq { UserId = owner.UserId }).Success);
            Assert.Equal(SuccessEnum.NotAuthorized, Users.Post<SignOutRes>("YallaBill.UserService", "SignOut", new SignOutReq { CurrentUserId = other.UserId, SessionId = other.CurrentSessionId, UserName = owner.UserName }).Success);
            Assert.Equal(validated.SessionId, UserProfileDBHelper.GetUserProfile(owner.UserId).CurrentSessionId);
            var signedOut = Users.Post<SignOutRes>("YallaBill.UserService", "SignOut", new SignOutReq { CurrentUserId = owner.UserId, SessionId = validated.SessionId, UserId = owner.UserId, UserName = owner.UserName });

            Assert.Equal(SuccessEnum.Success, login.Success);
            Assert.NotEqual(SuccessEnum.Success, refused.Success);
            Assert.Equal(SuccessEnum.Success, validated.Success);
            Assert.NotNull(validated.SessionId);
            Assert.Equal(SuccessEnum.Success, signedOut.Success);
            Assert.Null(UserProfileDBHelper.GetUserProfile(owner.UserId).CurrentSessionId);
        }

        [Fact]
        public void A_merchant_registration_and_an_aggregator_s_new_merchant_wait_for_approval_and_an_unknown_category_is_refused()
        {
            var user = Database.SignedInUser();
            var aggregator = MerchantWithTerminal().Item1;
            DataAccess.Execute("UPDATE \"Merchant\" SET \"IsAggregator\" = true WHERE \"MerchantRefId\" = @id", new { id = aggregator.MerchantRefId });
            DataAccess.Insert(new UserProfile { UserName = "agg-" + Guid.NewGuid().ToString("N").Substring(0, 8), MerchantRefId = aggregator.MerchantRefId, BankId = aggregator.BankId }, "UserId");
            Func<int, RegisterMerchantReq> registration = category => new RegisterMerchantReq { MakerUserName = user.UserName, FullName = "Mona Adel", MerchantName = "Mona Sweets", CategoryCodeId = category, StateId = aggregator.StateId.Value, Address1 = "1 Nile St", ContactPersonPhone = "201000000333", BankAccName = "Mona Adel", UserName = "mona" + Numbers.Next(), Email = "mona@example.com" };

            var registered = Users.Post<RegisterAnswer>("YallaBill.MerchantRegisterService", "RegisterMerchant", registration(5812));
            var unknown = Users.Post<RegisterAnswer>("YallaBill.MerchantRegisterService", "RegisterMerchant", registration(900000 + Numbers.Next(1000)));
            // a sub-merchant registers under the aggregator of the host's setting MerchantId
            if (MerchantDBHelper.GetMerchantByMerchantId(1000000000) == null)
            {
                DataAccess.Insert(new Merchant { MerchantName = "YallaBill", BankId = aggregator.BankId, MerchantId = 1000000000, IsActive = true, IsAggregator = true }, "MerchantRefId");
            }
            var subMerchant = registration(5812);
            subMerchant.IsSubMerchant = true;
            var sub = Users.Post<RegisterAnswer>("YallaBill.MerchantRegisterService", "RegisterMerchant", subMerchant);
            var saved = new MerchantService().SaveMerchant(Signed(new SaveMerchantReq { MerchantId = aggregator.MerchantId, MerchantName = "Mona Sweets 2", FullName = "Mona", CategoryCodeId = 5812, StateId = (int)aggregator.StateId.Value, Address1 = "2 Nile St", ContactPersonPhone = "201000000444", BankAccName = "Mona", UserName = "mona" + Numbers.Next(), Email = "mona2@example.com" }, user));

            Assert.Equal(SuccessEnum.Success, registered.Success);
            Assert.NotNull(DataAccess.QueryFirst<ApprovalPipeline>("SELECT * FROM \"ApprovalPipeline\" WHERE \"Id\" = @id", new { id = registered.PipelineId }));
            Assert.NotEqual(SuccessEnum.Success, unknown.Success);
            Assert.Contains("\"AggregatorId\":" + MerchantDBHelper.GetMerchantByMerchantId(1000000000).MerchantRefId + ",",
                DataAccess.QueryFirst<ApprovalPipeline>("SELECT * FROM \"ApprovalPipeline\" WHERE \"Id\" = @id", new { id = sub.PipelineId }).SerializedRequest);
            Assert.Equal(SuccessEnum.Success, saved.Success);
        }

        /// <summary>
        /// The registration's answer as it comes: its Success is the response's SuccessEnum
        /// </summary>
        private class RegisterAnswer
        {
            public SuccessEnum Success { get; set; }
            public long PipelineId { get; set; }
        }
    }
}

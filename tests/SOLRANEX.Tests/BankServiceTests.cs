/*
 * Drives BankService against the test database; each test creates a new bank with NewBank, then
 * calls the service's save, fetch, list, search and delete methods and checks what comes back.
 * Every request goes through Signed, which stamps it with the signed-in user's id and session.
 * Succeeded turns a failed response into an assertion message that carries its success value and
 * errors. Random codes and GUID-based names keep each run's rows apart from rows already in the
 * shared database. The tests cover banks, MDR templates with their exceptional rates, transaction
 * routes, installment bins, bank groups and a bank's email template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.BankMessages;
using Common.Message.GroupCategoryCodeMessages;
using Common.Message.InstallmentBinMessages;
using Common.Message.TransactionRouteMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using Xunit;

namespace SOLRANEX.Tests
{
    public class BankServiceTests
    {
        /// <summary>
        /// One Random shared through a static field, used for bank codes and BINs across all tests
        /// of the class.
        /// </summary>
        private static readonly Random Numbers = new Random();
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// service and reads the signed-in user again.
        /// </summary>
        private readonly BankService service = new BankService();
        private readonly UserProfile user = Database.SignedInUser();

        /// <summary>
        /// Sets the user id and session on the request and returns the same object, so a request
        /// can be signed inline where it is built; a request built without it is how the first test
        /// gets a refused call.
        /// </summary>
        private T Signed<T>(T request) where T : Framework.Definitions.Transform.TransformRequestBase
        {
            request.CurrentUserId = user.UserId;
            request.SessionId = user.CurrentSessionId;
            return request;
        }

        private static void Succeeded(Framework.Definitions.Transform.TransformResponseBase response)
        {
            // Errors may be null; the empty-list fallback keeps string.Join from throwing
            // ArgumentNullException, so a failure still reaches the assertion with a readable
            // message.
            Assert.True(response.Success == SuccessEnum.Success, response.Success + " " + string.Join(", ", response.Errors ?? new List<string>()));
        }

        /// <summary>
        /// Saves a bank with its configuration (POS and e-commerce on) and a data transfer file,
        /// asserts the save succeeded and returns the new id. Without a name, a GUID-based one is
        /// used, so a search by that name can match only this bank.
        /// </summary>
        private long NewBank(string name = null)
        {
            // Next(100000000, 999999999) returns 100000000 to 999999998, so the code always has
            // nine digits.
            var saved = service.Save(Signed(new SaveBankReq { Bank = new Bank { Code = Numbers.Next(100000000, 999999999).ToString(), Name = name ?? "Bank " + Guid.NewGuid().ToString("N"), IsActive = true },
                BankConfiguration = new BankConfiguration { IsPos = true, IsEcommerce = true }, DataTransferFile = new DataTransferFile { SftpHost = "127.0.0.1", SftpUserName = "dtf", SftpPassword = "secret" } }));
            Succeeded(saved);
            return saved.Id;
        }

        [Fact]
        public void A_bank_is_saved_with_its_configuration_fetched_listed_and_searched_and_an_unknown_one_or_a_call_without_session_is_refused()
        {
            var name = "Bank " + Guid.NewGuid().ToString("N");
            var bankId = NewBank(name);

            var fetched = service.Fetch(Signed(new FetchBankReq { Id = bankId }));
            Assert.Equal(name, fetched.Bank.Name);
            Assert.True(fetched.BankConfiguration.IsEcommerce);
            Assert.Null(fetched.DataTransferFile.SftpPassword); // the stored password is not answered
            Assert.Contains(service.FetchAll(Signed(new FetchAllBankReq())).Banks, b => b.Id == bankId);
            // The GUID in the name leaves exactly one bank to match, which is why Assert.Single is
            // used on the search result.
            Assert.Equal(bankId, Assert.Single(service.Search(Signed(new SearchBankReq { Name = name })).Banks).Id);
            Assert.Contains(service.FetchAllWithDtf(Signed(new FetchAllBankWithDtfRequest())).Banks, b => b.Id == bankId);
            // Id -1 matches no bank; the response must carry exactly one error, the InvalidBankId
            // constant.
            Assert.Equal(MwServerConstants.InvalidBankId, service.Fetch(Signed(new FetchBankReq { Id = -1 })).Errors.Single());
            // The user id is right but the session id does not match the user's, so the call is
            // refused with AccessException even though the bank exists.
            Assert.Equal(SuccessEnum.AccessException, service.Fetch(new FetchBankReq { Id = bankId, CurrentUserId = user.UserId, SessionId = "none" }).Success);
        }

        [Fact]
        public void A_bank_s_MDR_template_is_saved_with_two_rates_fetched_searched_and_read_by_the_merchant_side()
        {
            var bankId = NewBank();
            // The template is sent whole in one request: the MDR rule has Id -1 and both
            // exceptional rows have MDRTemplateId -1, and the shared -1 ties the two rate rows to
            // that one new rule. The rows split amounts into 0–100 at 1.5 (capped at 5) and
            // 100.01–10000 at 1.0 plus a flat 0.5 (between 1 and 50).
            var saved = service.SaveBankMDRTemplate(Signed(new SaveBankMDRTemplateReq
            {
                BankMDRTemplate = new BankMDRTemplate { BankId = bankId, Name = "Web promo", TerminalTypeId = (int)TerminalTypes.Web },
                MDRTemplate = new List<MDRTemplate> { new MDRTemplate { Id = -1, ChanelId = 1, RuleOrder = "1", IsAmountRule = true } },
                BankMDRExceptional = new List<BankMDRExceptional>
                {
                    new BankMDRExceptional { MDRTemplateId = -1, AmountFrom = "0", AmountTo = "100", MDRValue = "1.5", MDRFlat = "0", MinMDRLimits = "0", MaxMDRLimits = "5" },
                    new BankMDRExceptional { MDRTemplateId = -1, AmountFrom = "100.01", AmountTo = "10000", MDRValue = "1.0", MDRFlat = "0.5", MinMDRLimits = "1", MaxMDRLimits = "50" }
                }
            }));
            Succeeded(saved);
            // Save returns a long id, but the template requests take an int, hence the cast.
            var templateId = (int)saved.Id;

            var fetched = service.FetchBankMDRTemplate(Signed(new FetchBankMDRTemplateReq { BankMDRTemplateId = templateId, BankId = bankId }));
            Assert.Equal("Web promo", fetched.BankMDRTemplate.Name);
            // Comparing the MDRValue sequence checks both rows and that they come back in the
            // order they were sent.
            Assert.Equal(new[] { "1.5", "1.0" }, fetched.BankMDRExceptional.Select(e => e.MDRValue));
            Assert.Equal(2, service.FetchBankMDRExceptional(Signed(new FetchBankMDRExceptionalReq { BankMDRTemplateId = templateId, BankId = bankId })).BankMDRExceptional.Count);
            Assert.Equal("1", Assert.Single(service.FetchMDRTemplate(Signed(new FetchMDRTemplateReq { BankMDRTemplateId = templateId, BankId = bankId })).MDRTemplate).RuleOrder);
            Assert.Equal(templateId, Assert.Single(service.SearchBankMDRTemplate(Signed(new SearchBankMDRTemplateReq { BankId = bankId })).BankMDRTemplates).Id);
            // a merchant's settlement starts from the bank's template
            var merchantSide = new MerchantService().FetchMerchantMDRTemplate(Signed(new Common.Message.MerchantMessages.FetchMerchantMDRTemplateReq { BankMDRTemplateId = templateId }));
            // The merchant side reads the bank template's two rates as its own exceptional rows.
            Assert.Equal(2, merchantSide.MerchantMDRExceptional.Count);
        }

        [Fact]
        public void Transaction_routes_are_saved_searched_fetched_and_deleted_and_a_bin_is_routed_once_a_bank()
        {
            var bankId = NewBank();
            // Each BIN is a leading digit, 5 or 4, plus five random digits, e.g. "512345" and
            // "467890".
            var bins = new[] { "5" + Numbers.Next(10000, 99999), "4" + Numbers.Next(10000, 99999) };
            // Saves one route per BIN and keeps the ids in the same order, so ids[0] belongs to
            // bins[0].
            var ids = bins.Select(bin => service.SaveTransactionRoute(Signed(new SaveTransactionRouteReq { Route = new TransactionRoute { BankId = bankId, Bin = bin, HostRefId = 6, HostId = 6 } })).Id).ToList();

            Assert.All(ids, id => Assert.True(id > 0));
            // A DisplayLength of 10 leaves room for both routes of this bank.
            Assert.Equal(2, service.SearchTransactionRoute(Signed(new SearchTransactionRouteReq { BankId = bankId, DisplayLength = 10 })).Routes.Count);
            Assert.Equal(bins[0], service.FetchTransactionRoute(Signed(new FetchTransactionRouteReq { Id = ids[0] })).Route.Bin);
            Assert.Contains(service.FetchAllTransactionRoute(Signed(new FetchAllTransactionRouteReq())).Routes, r => r.Id == ids[1]);
            // Saving the same BIN for the same bank again must not succeed; only a non-success
            // result is checked, not a particular error.
            Assert.NotEqual(SuccessEnum.Success, service.SaveTransactionRoute(Signed(new SaveTransactionRouteReq { Route = new TransactionRoute { BankId = bankId, Bin = bins[0], HostRefId = 6, HostId = 6 } })).Success);
            Succeeded(service.DeleteTransactionRoute(Signed(new DeleteTransactionRouteReq { Id = ids[0] })));
            // After ids[0] is deleted, only the route for bins[1] remains.
            Assert.Single(service.SearchTransactionRoute(Signed(new SearchTransactionRouteReq { BankId = bankId, DisplayLength = 10 })).Routes);
        }

        [Fact]
        public void Installment_bins_are_saved_searched_fetched_and_deleted_and_a_bin_is_taken_once_a_bank()
        {
            var bankId = NewBank();
            var bin = "4" + Numbers.Next(10000, 99999);
            var saved = service.SaveInstallmentBin(Signed(new SaveInstallmentBinReq { InstallmentBin = new InstallmentBin { BankId = bankId, Bin = bin } }));
            Succeeded(saved);

            Assert.Equal(bin, Assert.Single(service.SearchInstallmentBin(Signed(new SearchInstallmentBinReq { BankId = bankId, DisplayLength = 10 })).InstallmentBins).Bin);
            Assert.Equal(bin, service.FetchInstallmentBin(Signed(new FetchInstallmentBinReq { Id = saved.Id })).InstallmentBin.Bin);
            // A second save of the same BIN for the same bank is refused.
            Assert.NotEqual(SuccessEnum.Success, service.SaveInstallmentBin(Signed(new SaveInstallmentBinReq { InstallmentBin = new InstallmentBin { BankId = bankId, Bin = bin } })).Success);
            Succeeded(service.DeleteInstallmentBin(Signed(new DeleteInstallmentBinReq { Id = saved.Id })));
            // Deleting the only bin leaves this bank's search empty.
            Assert.Empty(service.SearchInstallmentBin(Signed(new SearchInstallmentBinReq { BankId = bankId, DisplayLength = 10 })).InstallmentBins);
        }

        [Fact]
        public void A_bank_group_keeps_its_category_codes_and_accounts_and_the_bank_s_email_template_is_fetched()
        {
            var bankId = NewBank();
            // The group's AutoSettlementDays of 2 is checked again below through its code rows.
            var group = service.SaveBankGroup(Signed(new SaveGroupReq { Group = new BankGroup { BankId = bankId, Name = "Books", AutoSettlementDays = 2 } }));
            Succeeded(group);
            Succeeded(service.SaveGroupCodes(Signed(new SaveGroupCodesReq { GroupId = group.Id, CategoryCodeIds = new List<long> { 5942 } })));
            Succeeded(service.SaveGroupAccounts(Signed(new SaveGroupAccountsReq { GroupId = group.Id, GroupAccounts = new List<GroupAccount> { new GroupAccount { AccountNumber = "EG0012" } } })));

            Assert.Equal("Books", Assert.Single(service.FetchBankGroups(Signed(new FetchBankGroupsReq { BankId = bankId })).Groups).Name);
            // The single code row reports the group's AutoSettlementDays, 2, not a value of its
            // own.
            Assert.Equal(2, Assert.Single(service.FetchGroupCodes(Signed(new FetchGroupCodesReq { GroupId = group.Id })).GroupCodes).AutoSettlementDays);
            Assert.Equal("EG0012", Assert.Single(service.FetchGroupAccounts(Signed(new FetchGroupAccountsReq { GroupId = group.Id })).GroupAccounts).AccountNumber);
            // FetchGroupData returns the group and its codes in one response.
            var data = service.FetchGroupData(Signed(new FetchGroupDataReq { GroupId = group.Id }));
            Assert.Equal("Books", data.Group.Name);
            Assert.Single(data.GroupCodes);

            // The email template is inserted straight into the table as a ConfParameter row keyed
            // by bank and parameter name; FetchEmailTemplate must return its value unchanged,
            // placeholder included.
            DataAccess.Insert(new ConfParameter { BankId = bankId, ParamName = "WelcomeEmailTemplate", ParamValue = "Welcome {0}" }, "Id");
            Assert.Equal("Welcome {0}", service.FetchEmailTemplate(Signed(new FetchEmailTemplateReq { BankId = bankId, TemplateName = "WelcomeEmailTemplate" })).EmailTemplate.ParamValue);
        }
    }
}

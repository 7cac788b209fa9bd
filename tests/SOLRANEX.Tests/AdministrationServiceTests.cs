/*
 * Exercises the administration services in process against the database. Each test builds its own
 * bank, merchants, terminals and rows through DataAccess, calls a service with a request stamped
 * by Signed, and checks both the answer and what is stored afterwards. New rows get GUID-suffixed
 * names and random ids so that tests sharing one database find only their own data. Several setup
 * inserts use WHERE NOT EXISTS so they can run again. Succeeded turns any answer other than
 * Success into a failure that lists its errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.AppVersionMessages;
using Common.Message.BalanceManagement;
using Common.Message.ConfParamaterMessages;
using Common.Message.CountMessages;
using Common.Message.CubeMessages;
using Common.Message.DasboardMessages;
using Common.Message.ExchangeRatesMessages;
using Common.Message.TerminalMessages;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using SOLRANEX.Utilities;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// The small administration services: app versions, configuration parameters, counts, dashboards, exchange rates, balance management
    /// </summary>
    public class AdministrationServiceTests
    {
        /// <summary>
        /// One Random shared by every test and helper for the merchant and terminal ids; the values
        /// are drawn at random and are not checked against rows already stored.
        /// </summary>
        private static readonly Random Numbers = new Random();
        /// <summary>
        /// xUnit builds a new instance for each test, so each test reads the signed-in user afresh,
        /// and Signed copies that user's id and session onto every request.
        /// </summary>
        private readonly UserProfile user = Database.SignedInUser();

        /// <summary>
        /// Sets the caller fields the services read and hands back the same request object, so a
        /// request can be built, signed and passed in one expression.
        /// </summary>
        private T Signed<T>(T request) where T : Framework.Definitions.Transform.TransformRequestBase
        {
            request.CurrentUserId = user.UserId;
            request.SessionId = user.CurrentSessionId;
            return request;
        }

        /// <summary>
        /// Fails with the Success value and the errors joined by commas; a null Errors list is read
        /// as empty so that building the message cannot throw.
        /// </summary>
        private static void Succeeded(Framework.Definitions.Transform.TransformResponseBase response)
        {
            Assert.True(response.Success == SuccessEnum.Success, response.Success + " " + string.Join(", ", response.Errors ?? new List<string>()));
        }

        /// <summary>
        /// Inserts an active bank with a unique name and answers the value of its key column "Id",
        /// which is the new bank's id.
        /// </summary>
        private static long NewBank()
        {
            return DataAccess.Insert(new Bank { Name = "Administration " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
        }

        /// <summary>
        /// Draws a nine-digit MerchantId (the upper bound of Next is exclusive, so 100000000 to
        /// 999999998) and writes the generated MerchantRefId back onto the object, so callers hold
        /// both identifiers.
        /// </summary>
        private static Merchant NewMerchant(long bankId)
        {
            var merchant = new Merchant { BankId = bankId, MerchantName = "Admin Shop " + Guid.NewGuid().ToString("N").Substring(0, 6), MerchantId = Numbers.Next(100000000, 999999999), IsActive = true };
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");
            return merchant;
        }

        /// <summary>
        /// Answers the generated NodeId of a terminal with a random eight-digit TerminalId;
        /// merchantRefId ties it to a merchant and digQRNodeId to a digital QR terminal, and both
        /// stay null when not given.
        /// </summary>
        private static int NewTerminal(long bankId, TerminalTypes type, int? merchantRefId = null, long? digQRNodeId = null)
        {
            return (int)DataAccess.Insert(new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Admin " + type, BankId = bankId, TerminalTypeId = (int)type,
                MerchantRefId = merchantRefId, DigQRNodeId = digQRNodeId }, "NodeId");
        }

        [Fact]
        public void Two_app_versions_are_saved_fetched_searched_and_one_is_assigned_to_a_terminal_of_its_type_but_not_to_one_of_another()
        {
            var service = new AppVersionService();
            var bankId = NewBank();
            // Two versions for one fresh bank, each for its own terminal type: the bank holds
            // exactly these two, which the FetchAll and Search counts below rely on.
            var mobile = service.Save(Signed(new SaveAppVersionReq { AppVersion = new ApplicationVersion { BankId = bankId, VersionNo = "1.0.0", TerminalType_Id = (int)TerminalTypes.MobilePOS } }));
            var desktop = service.Save(Signed(new SaveAppVersionReq { AppVersion = new ApplicationVersion { BankId = bankId, VersionNo = "2.0.0", TerminalType_Id = (int)TerminalTypes.DesktopPOS } }));
            Succeeded(mobile);
            Succeeded(desktop);

            Assert.Equal("1.0.0", service.Fetch(Signed(new FetchAppVersionReq { Id = mobile.Id })).AppVersion.VersionNo);
            // Assert.Equal compares the sequences in order, so FetchAll must answer the versions
            // in the order they were saved.
            Assert.Equal(new[] { mobile.Id, desktop.Id }, service.FetchAll(Signed(new FetchAllAppVersionReq { BankId = bankId })).AppVersions.Select(v => v.Id));
            Assert.Equal(2, service.Search(Signed(new SearchAppVersionReq { BankId = bankId, DisplayLength = 10 })).TotalCount);
            // The fragment "2." matches 2.0.0 and not 1.0.0, so only the desktop version is found.
            Assert.Equal(desktop.Id, Assert.Single(service.Search(Signed(new SearchAppVersionReq { BankId = bankId, VersionNo = "2." })).AppVersions).Id);

            var nodeId = NewTerminal(bankId, TerminalTypes.MobilePOS);
            Succeeded(service.AssignAppVersionToTerminals(Signed(new AssignAppVersionToTerminalsReq { AppVersionId = mobile.Id, TerminalNodeIds = new List<int> { nodeId } })));
            Assert.Equal(mobile.Id, TerminalDBHelper.GetTerminal(nodeId).ApplicationVersionId);
            // the terminal service reads the terminals of the version
            Assert.Equal(nodeId, Assert.Single(new TerminalService().FetchAll(Signed(new FetchAllTerminalReq { AppVersionId = mobile.Id })).Terminals).NodeId);

            // the desktop POS version is not for a mobile POS
            var refused = service.AssignAppVersionToTerminals(Signed(new AssignAppVersionToTerminalsReq { AppVersionId = desktop.Id, TerminalNodeIds = new List<int> { nodeId } }));
            Assert.Equal("AppVersionsNo not related to this terminal type", refused.Errors.Single());
            // The refused assignment leaves the terminal on the mobile version it already had.
            Assert.Equal(mobile.Id, TerminalDBHelper.GetTerminal(nodeId).ApplicationVersionId);
        }

        [Fact]
        public void A_parameter_is_saved_fetched_and_listed_and_after_ReloadCaching_it_and_the_cached_lists_are_read_as_stored()
        {
            var service = new ConfParamaterService();
            // A unique parameter name, so the Search by ParamKey below finds exactly this one row.
            var name = "AdministrationTest" + Guid.NewGuid().ToString("N");
            var saved = service.Save(Signed(new SaveConfParamReq { ConfParameter = new ConfParameter { ParamName = name, ParamValue = "42" } }));
            Succeeded(saved);

            Assert.Equal("42", service.Fetch(Signed(new FetchConfParamReq { Id = saved.Id })).ConfParameter.ParamValue);
            Assert.Contains(service.FetchAll(Signed(new FetchAllConfParamReq())).ConfParams, p => p.Id == saved.Id);
            Assert.Equal(saved.Id, Assert.Single(service.Search(Signed(new SearchConfParamReq { ParamKey = name })).ConfParams).Id);

            // the parameter changed and a currency stored after the caches were loaded
            Succeeded(service.Save(Signed(new SaveConfParamReq { ConfParameter = new ConfParameter { Id = saved.Id, ParamName = name, ParamValue = "43" } })));
            // Reading CurrencyList loads the cache before the insert below; when currency 999
            // shows up afterwards, that proves ReloadCaching rebuilt the cache rather than loading
            // it for the first time.
            Assert.NotNull(CacheManager.Instance.CurrencyList);
            // WHERE NOT EXISTS keeps the insert from failing when the row is left over from an
            // earlier run on the same database.
            DataAccess.Execute("INSERT INTO \"Currency\" (\"Id\", \"Name\", \"DecimalPlace\") SELECT 999, 'XXX', 0 WHERE NOT EXISTS (SELECT 1 FROM \"Currency\" WHERE \"Id\" = 999)");
            Succeeded(service.ReloadCaching(Signed(new ReloadCachinRequest())));
            Assert.Equal("43", SysConfigurationManager.GetConfParameterValue(name));
            Assert.Contains(CacheManager.Instance.CurrencyList, c => c.Id == 999);

            // a parameter that is not stored
            var unknown = service.Fetch(Signed(new FetchConfParamReq { Id = -1 }));
            // Id -1 is never stored, so Fetch answers a business exception with InvalidRequest as
            // its single error.
            Assert.Equal(SuccessEnum.BusinessException, unknown.Success);
            Assert.Equal(MwServerConstants.InvalidRequest, unknown.Errors.Single());
        }

        [Fact]
        public void The_terminals_that_use_a_digital_QR_terminal_are_counted_and_an_entity_CountEntities_does_not_name_is_refused()
        {
            var service = new CountService();
            var bankId = NewBank();
            // One digital QR terminal and two terminals that point at it through DigQRNodeId; the
            // count is 2, so the QR terminal itself, whose DigQRNodeId is null, is not counted.
            var qrNodeId = NewTerminal(bankId, TerminalTypes.DigQR);
            NewTerminal(bankId, TerminalTypes.Web, digQRNodeId: qrNodeId);
            NewTerminal(bankId, TerminalTypes.PayLink, digQRNodeId: qrNodeId);

            var count = service.Fetch(Signed(new FetchCountReq { EntityToCount = CountEntities.DigitalQRRelatedTerminals, NodeId = qrNodeId }));
            Succeeded(count);
            Assert.Equal(2, count.Count);

            // 99 names no member of CountEntities, and the service answers InvalidRequest instead
            // of a count.
            var refused = service.Fetch(Signed(new FetchCountReq { EntityToCount = (CountEntities)99, NodeId = qrNodeId }));
            Assert.Equal(MwServerConstants.InvalidRequest, refused.Errors.Single());
        }

        [Fact]
        public void The_dashboards_are_computed_from_two_stored_transactions_of_two_terminals_and_a_period_ending_before_it_starts_is_refused()
        {
            var service = new DashboardService();
            var bankId = NewBank();
            var merchant = NewMerchant(bankId);
            // Three terminals of the merchant; only the first two get a sale, which makes them the
            // active ones below and leaves the third inactive.
            var nodes = Enumerable.Range(0, 3).Select(i => NewTerminal(bankId, TerminalTypes.MobilePOS, merchant.MerchantRefId)).ToList();
            foreach (var sale in new[] { new { NodeId = nodes[0], Amount = 5000m }, new { NodeId = nodes[1], Amount = 2500m } })
            {
                // ResponseCode 0 counts as approved, so both sales are approved and none is
                // declined. Amounts are stored in hundredths: 5000 and 2500 are answered below as
                // a total of 75.
                DataAccess.Insert(new Transaction { MerchantRefId = merchant.MerchantRefId, MerchantId = merchant.MerchantId, TerminalNodeId = sale.NodeId, TxnTypeId = (int)TransactionTypeLookup.Sale,
                    Amount = sale.Amount, ResponseCode = 0, CurrencyId = 818, Date = DateTime.Now }, "ID");
            }
            // A stored balance of 10000 is answered as 100 by the account summary, the same
            // division by 100 that is applied to the amounts.
            DataAccess.Insert(new AMSBalance { MerchantRefID = merchant.MerchantRefId, Balance = 10000, LastUpdateDate = DateTime.Now }, "AMSBalanceId");

            var bank = service.Fetch(Signed(new FetchBankDashboardReq { BankId = bankId }));
            Succeeded(bank);
            Assert.Equal(1, bank.MerchantsCount);
            // Terminals, active and inactive: 3 in all, the 2 with a sale and the 1 without.
            Assert.Equal(new[] { 3, 2, 1 }, new[] { bank.TerminalsCount, bank.ActiveTerminalsCount, bank.InactiveTerminalsCount });
            Assert.Equal(new[] { 2, 2, 0 }, new[] { bank.TransactionsCount, bank.ApprovedTransactionsCount, bank.DeclinedTransactionsCount });
            var amount = Assert.Single(bank.Amounts);
            Assert.Equal(818, amount.CurrencyId);
            Assert.Equal(2, amount.Count);
            // (5000 + 2500) / 100 = 75, with a count of 2 sales in the one currency, 818.
            Assert.Equal(75m, amount.Amount);

            // Sorted by NodeId before comparing, because the test does not check the order in
            // which the service answers.
            Assert.Equal(new[] { nodes[0], nodes[1] }, service.FetchActiveTerminals(Signed(new FetchActiveTerminalsReq { BankId = bankId })).Terminals.Select(t => t.NodeId).OrderBy(n => n));
            var inactive = Assert.Single(service.FetchInactiveTerminals(Signed(new FetchInactiveTerminalTableReq { BankId = bankId })).Terminals);
            Assert.Equal(nodes[2], inactive.NodeId);
            // The inactive terminal has no transaction at all, so it has no last transaction date.
            Assert.Null(inactive.LastTransactionDate);

            var shop = service.FetchMerchantDashboard(Signed(new FetchMerchantDashboardReq { MerchantRefId = merchant.MerchantRefId }));
            Succeeded(shop);
            // The merchant dashboard sees the same 3 terminals, 2 of them active, and the same 2
            // sales, because the bank's only merchant owns them all.
            Assert.Equal(new[] { 3, 2, 2 }, new[] { shop.TerminalsCount, shop.ActiveTerminalsCount, shop.TransactionsCount });
            Assert.Equal(75m, Assert.Single(shop.Amounts).Amount);

            var summary = service.FetchAccountSummary(Signed(new FetchAccountSummaryReq { MerchantRefId = merchant.MerchantRefId }));
            Succeeded(summary);
            // Balance and available balance are both 10000 / 100 = 100.
            Assert.Equal(100m, summary.Balance);
            Assert.Equal(100m, summary.AvailableBalance);

            // A period whose ToDate is the day before its FromDate is refused with InvalidRequest.
            var refused = service.Fetch(Signed(new FetchBankDashboardReq { BankId = bankId, FromDate = DateTime.Today, ToDate = DateTime.Today.AddDays(-1) }));
            Assert.Equal(MwServerConstants.InvalidRequest, refused.Errors.Single());
        }

        [Fact]
        public void Two_exchange_rates_are_saved_fetched_searched_and_deleted_and_a_rate_of_nothing_is_refused()
        {
            var service = new ExchangeRateService();
            // EUR, 978, is added if missing; 840 and 818 are used without an insert, so the
            // database must already hold them.
            DataAccess.Execute("INSERT INTO \"Currency\" (\"Id\", \"Name\", \"DecimalPlace\") SELECT 978, 'EUR', 2 WHERE NOT EXISTS (SELECT 1 FROM \"Currency\" WHERE \"Id\" = 978)");
            var dollar = service.Save(Signed(new SaveExchangeRateReq { ExchangeRate = new ExchangeRate { FromCurrencyId = 840, ToCurrencyId = 818, Rate = 48.25m } }));
            var euro = service.Save(Signed(new SaveExchangeRateReq { ExchangeRate = new ExchangeRate { FromCurrencyId = 978, ToCurrencyId = 818, Rate = 52.10m } }));
            Succeeded(dollar);
            Succeeded(euro);

            Assert.Equal(48.25m, service.Fetch(Signed(new FetchExchangeRateReq { Id = dollar.Id })).ExchangeRate.Rate);
            var all = service.FetchAll(Signed(new FetchAllExchangeRateReq())).ExchangeRates;
            Assert.Contains(all, r => r.Id == dollar.Id);
            Assert.Contains(all, r => r.Id == euro.Id);
            var found = service.Search(Signed(new SearchExchangeRateReq { FromCurrencyId = 978, ToCurrencyId = 818 })).ExchangeRates.Single(r => r.Id == euro.Id);
            // Search answers the currencies by name: 978 is read as EUR and 818 as EGP.
            Assert.Equal(new[] { "EUR", "EGP" }, new[] { found.FromCurrency, found.ToCurrency });

            // A rate of 0 is refused with InvalidAmount as its only error.
            var refused = service.Save(Signed(new SaveExchangeRateReq { ExchangeRate = new ExchangeRate { FromCurrencyId = 840, ToCurrencyId = 818, Rate = 0 } }));
            Assert.Equal(MwServerConstants.InvalidAmount, refused.Errors.Single());

            Succeeded(service.Delete(Signed(new DeleteExchangeRateReq { Id = dollar.Id })));
            Succeeded(service.Delete(Signed(new DeleteExchangeRateReq { Id = euro.Id })));
            // After both deletes FetchAll holds neither rate, so the test leaves no rate behind.
            Assert.DoesNotContain(service.FetchAll(Signed(new FetchAllExchangeRateReq())).ExchangeRates, r => r.Id == dollar.Id || r.Id == euro.Id);
        }

        [Fact]
        public void A_merchant_s_balances_are_searched_and_a_search_without_a_merchant_finds_none()
        {
            var service = new BalanceManagementServices();
            var bankId = NewBank();
            var merchant = NewMerchant(bankId);
            // A stored AMS balance of 20000 and a shadow running debit of 1500 are both read back
            // below unchanged: unlike the dashboard, this search does not divide by 100.
            DataAccess.Insert(new AMSBalance { MerchantRefID = merchant.MerchantRefId, Balance = 20000, LastUpdateDate = DateTime.Now }, "AMSBalanceId");
            DataAccess.Insert(new ShadowBalance { MerchantRefId = merchant.MerchantRefId, BankId = bankId, RunningDR = 1500, RunningDRCount = 1 }, "Id");

            var found = service.SearchBalanceManagement(Signed(new SearchBalanceManagementReq { MerchantRefId = merchant.MerchantRefId }));
            Succeeded(found);
            var balance = Assert.Single(found.MerchantBalances);
            Assert.Equal(merchant.MerchantName, balance.MerchantName);
            Assert.Equal(20000m, balance.amsBalance);
            Assert.Equal(1500m, balance.shadowBalance);

            // Without a MerchantRefId the search succeeds and answers an empty list, not the
            // balance of every merchant.
            var none = service.SearchBalanceManagement(Signed(new SearchBalanceManagementReq()));
            Succeeded(none);
            Assert.Empty(none.MerchantBalances);
        }
    }
}

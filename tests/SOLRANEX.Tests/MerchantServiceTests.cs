/*
 * Drives MerchantService through the life of a merchant, mostly in process and once through
 * Users.Post. It covers getting a new merchant id, saving with a settlement and a limit, fetching,
 * changing, searching and deleting. It also checks the refusals for a missing merchant id, an
 * account whose bank has no host, an unknown merchant and a merchant id already in use. Further
 * tests cover branches and batches, card gateway accounts, exceptional MDR, the balance jobs the
 * save enqueues in Hangfire, wallet registration and Tahweel wallet operations. Each test makes
 * its own bank with NewBank to keep its rows apart from other tests', and signs every request with
 * the signed-in user's id and session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Services.Transform;
using Xunit;

namespace SOLRANEX.Tests
{
    public class MerchantServiceTests
    {
        /// <summary>
        /// A bank with a GUID-made unique name and a configuration row that holds only the bank id.
        /// No BankHost is added, and the refusal test relies on that.
        /// </summary>
        private static long NewBank()
        {
            var bankId = DataAccess.Insert(new Bank { Name = "Merchants " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            DataAccess.Insert(new BankConfiguration { BankId = bankId }, "Id");
            return bankId;
        }

        /// <summary>
        /// Copies the user's id and current session into the request and returns the same instance,
        /// so a request can be built and signed inline.
        /// </summary>
        private static T Signed<T>(T request, UserProfile user) where T : Framework.Definitions.Transform.TransformRequestBase
        {
            request.CurrentUserId = user.UserId;
            request.SessionId = user.CurrentSessionId;
            return request;
        }

        /// <summary>
        /// A merchant save as the portal sends it: the merchant, its settlement and transaction limit, no other accounts
        /// </summary>
        private static SaveMerchantReq SaveRequest(UserProfile user, Merchant merchant, MerchantSettlement settlement, TransactionLimit limit, string userName = null)
        {
            // Every list is set to an empty list, never left null, and some tests add gateway
            // accounts and MDR rules to these same lists afterwards. A portal user name also sets
            // an email built from it and the merchant's name as the full name; without a name the
            // email stays null.
            return Signed(new SaveMerchantReq
            {
                Merchant = merchant, MerchantSettlementData = settlement, MerchantTransactionLimit = limit, MerchantUserName = userName,
                MerchantUserEmail = userName == null ? null : userName + "@example.com", MerchantUserFullName = merchant.MerchantName,
                MerchantMDRExceptional = new List<MerchantMDRExceptionalVM>(), MerchantMDRExpTemplate = new List<MerchantMDRExpTemplate>(),
                MerchantMDRListData = new List<MerchantMDR>(), MerchantDocuments = new List<MerchantDocuments>(), MerchantMiGSAccount = new List<MiGSAccountVM>(),
                MerchantMPGSAccount = new List<MPGSAccountVM>(), MerchantCyberSourceAccount = new List<CyberSourceAccountVM>()
            }, user);
        }

        private static void Saved(SaveMerchantRes saved)
        {
            // The failure message joins the status, the error ticket and the error list, treating
            // a null list as empty.
            Assert.True(saved.Success == SuccessEnum.Success, saved.Success + " " + saved.ErrorTicket + " " + string.Join(", ", saved.Errors ?? new List<string>()));
        }

        [Fact]
        public void A_merchant_is_saved_with_its_settlement_and_limit_fetched_changed_and_deleted()
        {
            var user = Database.SignedInUser();
            var service = new MerchantService();
            var bankId = NewBank();
            // The merchant id is requested from the service for the new bank rather than drawn at
            // random.
            var merchantId = service.GetNewMerchantId(Signed(new GetNewMerchantIdReq { BankId = bankId }, user)).MerchantId;
            // The portal user name is "g" plus ten hex characters of a GUID, so each run registers
            // a new user.
            var saved = service.Save(SaveRequest(user, new Merchant { MerchantName = "Giza Gifts", BankId = bankId, MerchantId = merchantId, CategoryCodeId = 5947, IsActive = true },
                new MerchantSettlement { SettCurrency = "818" }, new TransactionLimit { MaxTxnLimit = 3000, MinTxnAmount = 1 }, "g" + Guid.NewGuid().ToString("N").Substring(0, 10)));
            Saved(saved);

            // Fetch is keyed by the MerchantRefId that the save returned.
            var fetched = service.Fetch(Signed(new FetchMerchantReq { MerchantRefId = saved.MerchantRefId }, user));
            Assert.Equal("Giza Gifts", fetched.Merchant.MerchantName);
            Assert.Equal(3000, fetched.MerchantTransactionLimit.MaxTxnLimit);
            Assert.NotNull(fetched.MerchantSettlementAccount);

            // The fetched objects are changed and saved back as they are, with no user name, so
            // this save updates the existing merchant. The fetched settlement account is passed as
            // the settlement data.
            fetched.Merchant.MerchantName = "Giza Gifts House";
            fetched.MerchantTransactionLimit.MaxTxnLimit = 4000;
            Saved(service.Save(SaveRequest(user, fetched.Merchant, fetched.MerchantSettlementAccount, fetched.MerchantTransactionLimit)));
            var changed = service.Fetch(Signed(new FetchMerchantReq { MerchantRefId = saved.MerchantRefId }, user));
            Assert.Equal("Giza Gifts House", changed.Merchant.MerchantName);
            Assert.Equal(4000, changed.MerchantTransactionLimit.MaxTxnLimit);
            // A search with an empty request must still list the new merchant.
            Assert.Contains(service.Search(Signed(new SearchMerchantReq(), user)).Merchants, m => m.MerchantRefId == saved.MerchantRefId);

            // the merchant's balance account, which a background job of the save opens on the host: a merchant is deleted with its balance
            if (AMSBalanceDBHelper.GetMerchantAMSBalance(saved.MerchantRefId) == null)
            {
                DataAccess.Insert(new AMSBalance { MerchantRefID = saved.MerchantRefId }, "AMSBalanceId");
            }
            // Deletion is another save with IsDeleted set, not a separate call. Afterwards the row
            // still exists but is flagged, and FetchAll leaves it out.
            changed.Merchant.IsDeleted = true;
            Saved(service.Save(SaveRequest(user, changed.Merchant, changed.MerchantSettlementAccount, changed.MerchantTransactionLimit)));
            Assert.True(MerchantDBHelper.GetMerchant(saved.MerchantRefId).IsDeleted);
            Assert.DoesNotContain(service.FetchAll(Signed(new FetchAllMerchantReq(), user)).Merchants, m => m.MerchantRefId == saved.MerchantRefId);
        }

        [Fact]
        public void A_saved_merchant_s_portal_user_belongs_to_the_merchant()
        {
            var userName = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // Unlike the other tests, this save is posted through Users.Post instead of calling a
            // local MerchantService.
            var saved = Users.Post<SaveMerchantRes>("MerchantService", "Save", SaveRequest(Database.SignedInUser(), new Merchant { MerchantName = "Port Said Fish", BankId = NewBank(),
                MerchantId = new Random().Next(100000000, 999999999), IsActive = true }, new MerchantSettlement(), new TransactionLimit(), userName));
            Saved(saved);
            UserProfile portalUser = null;
            // RegisterUser makes the row, then saves its profile (type, bank, merchant): wait for the second write
            for (var i = 0; i < 60 && (portalUser = UserProfileDBHelper.GetUserProfileByUserName(userName))?.UserType == null; i++) System.Threading.Thread.Sleep(250);
            Assert.Equal(saved.MerchantRefId, portalUser.MerchantRefId);
        }

        [Fact]
        public void A_merchant_without_a_merchant_id_or_with_an_account_its_bank_has_no_host_for_is_refused()
        {
            var user = Database.SignedInUser();
            var service = new MerchantService();
            var bankId = NewBank();
            // No MerchantId is set, so the save must fail with exactly one error,
            // InvalidMerchantId.
            var noId = service.Save(SaveRequest(user, new Merchant { MerchantName = "No id", BankId = bankId, IsActive = true }, new MerchantSettlement(), new TransactionLimit()));
            Assert.Equal(new[] { MwServerConstants.InvalidMerchantId }, noId.Errors);

            var request = SaveRequest(user, new Merchant { MerchantName = "Apple shop", BankId = bankId, MerchantId = new Random().Next(100000000, 999999999), IsActive = true },
                new MerchantSettlement(), new TransactionLimit());
            // The merchant is otherwise valid, but it has an Apple Pay account and NewBank added
            // no BankHost, so HostNotExist must be the only error.
            request.ApplePayAccount = new ApplePayAccount();
            var apple = service.Save(request);
            // Errors is checked for null first, so a null list fails the assertion with the status
            // instead of throwing.
            Assert.True(apple.Errors != null && apple.Errors.SequenceEqual(new[] { MwServerConstants.HostNotExist }), apple.Success + " " + string.Join(", ", apple.Errors ?? new List<string>()));
        }

        [Fact]
        public void Branches_and_batches_are_saved_for_a_merchant_and_found_again()
        {
            var user = Database.SignedInUser();
            var service = new MerchantService();
            var merchant = new Merchant { MerchantName = "Delta Crafts", BankId = NewBank(), MerchantId = new Random().Next(100000000, 999999999), IsActive = true };
            // The merchant is inserted directly, bypassing Save, and its key is copied back so the
            // branch and batch requests can name it.
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");

            // int.MaxValue serves as a MerchantRefId expected to match no merchant, and the save
            // must refuse it with MerchantNotExistsError alone.
            Assert.Equal(new[] { MwServerConstants.MerchantNotExistsError },
                service.SaveMerchantBranch(Signed(new SaveMerchantBranchReq { MerchantBranch = new MerchantBranch { MerchantRefId = int.MaxValue, Name = "Nowhere" } }, user)).Errors);
            var branchId = service.SaveMerchantBranch(Signed(new SaveMerchantBranchReq { MerchantBranch = new MerchantBranch { MerchantRefId = merchant.MerchantRefId, Name = "Smouha", Code = "SM" } }, user)).Id;
            Assert.Equal("Smouha", service.FetchMerchantBranch(Signed(new FetchMerchantBranchReq { Id = branchId }, user)).MerchantBranch.Name);
            Assert.Single(service.FetchAllMerchantBranch(Signed(new FetchAllMerchantBranchReq { MerchantRefId = merchant.MerchantRefId }, user)).MerchantBranches);
            // The search text "smou" is lowercase and only the start of "Smouha", so the match is
            // on part of the name regardless of case. The result also carries the merchant's name.
            var found = service.SearchMerchantBranch(Signed(new SearchMerchantBranchReq { MerchantRefId = merchant.MerchantRefId, Name = "smou" }, user)).MerchantBranches.Single();
            Assert.Equal("Delta Crafts", found.MerchantName);

            // A batch saved with only its merchant returns an id; fetching that batch shows it
            // took the merchant's bank.
            var batchId = service.SaveMerchantBatch(Signed(new SaveMerchantBatchReq { TerminalMerchantBatch = new TerminalMerchantBatch { MerchantRefId = merchant.MerchantRefId } }, user)).Id;
            Assert.Equal(merchant.BankId, service.FetchMerchantBatch(Signed(new FetchMerchantBatchReq { Id = (int)batchId }, user)).BankId);
            Assert.Single(service.SearchMerchantBatch(Signed(new SearchMerchantBatchsReq { MerchantRefId = merchant.MerchantRefId }, user)).TerminalMerchantBatches);
        }

        [Fact]
        public void A_merchant_id_is_free_for_its_own_merchant_only()
        {
            var user = Database.SignedInUser();
            var service = new MerchantService();
            var merchant = new Merchant { MerchantName = "Aswan Spices", BankId = NewBank(), MerchantId = new Random().Next(100000000, 999999999), IsActive = true };
            merchant.MerchantRefId = (int)DataAccess.Insert(merchant, "MerchantRefId");
            // The merchant id is reported as taken when no MerchantRefId is given, because the
            // merchant just inserted holds it. It is reported as free when the request names that
            // same merchant.
            Assert.False(service.ValidateMerchantId(Signed(new ValidateMerchantIdReq { MerchantId = merchant.MerchantId }, user)).IsValid);
            Assert.True(service.ValidateMerchantId(Signed(new ValidateMerchantIdReq { MerchantId = merchant.MerchantId, MerchantRefId = merchant.MerchantRefId }, user)).IsValid);
        }

        [Fact]
        public void A_merchant_keeps_its_card_accounts_and_exceptional_MDR_and_its_wallet_is_registered_with_the_wallet_system()
        {
            // Runs Users' static constructor before the bank and the save are made.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle);
            var user = Database.SignedInUser();
            var service = new MerchantService();
            var bankId = NewBank();
            // A BankHost row for the new bank; the gateway accounts below point to its Id.
            var bankHostId = (int)DataAccess.Insert(new BankHost { BankId = bankId, HostRefId = 2 }, "Id");
            DataAccess.Insert(new TahweelScheme { CubeBankId = bankId, TahweelBankId = "11", TahweelSchemeId = "3" }, "Id");
            var request = SaveRequest(user, new Merchant { MerchantName = "Siwa Dates", BankId = bankId, MerchantId = service.GetNewMerchantId(Signed(new GetNewMerchantIdReq { BankId = bankId }, user)).MerchantId,
                CategoryCodeId = 5411, IsActive = true, IsTahweel = true, IsTerminalsActive = true, AcquirerId = "ACQ-7" }, new MerchantSettlement { SettCurrency = "818" }, new TransactionLimit());
            // Gateway credentials are RC4-encrypted before the save, and the fetched values are
            // decrypted to compare them with the plain ones.
            request.MerchantMPGSAccount.Add(new MPGSAccountVM { BankId = bankId, BankHostId = bankHostId, MerchantName = RC4DataEncryption.EncryptData("SIWA"), UserName = RC4DataEncryption.EncryptData("siwa"), Password = RC4DataEncryption.EncryptData("p4ss") });
            request.MerchantMiGSAccount.Add(new MiGSAccountVM { BankId = bankId, BankHostId = bankHostId, AMAMerchantId = RC4DataEncryption.EncryptData("SIWA1"), AMAAccessCode = RC4DataEncryption.EncryptData("AC") });
            request.MerchantMDRExpTemplate.Add(new MerchantMDRExpTemplate { ChanelId = 1, TerminalTypeId = 101, RuleOrder = "1", IsAmountRule = true });
            // The exceptional rule shares terminal type 101 and rule order "1" with the template.
            // Its figures are strings, as the view model holds them.
            request.MerchantMDRExceptional.Add(new MerchantMDRExceptionalVM { TerminalTypeId = 101, RuleOrder = "1", IsAmountRule = true, AmountFrom = "10", AmountTo = "100", MDRValue = "1.5", MDRFlat = "0", MinMDRLimits = "0", MaxMDRLimits = "5" });
            request.MerchantWalletAccount = new WalletAccount { MobileNumber = "201011114444", IsParent = true, IdentificationType = 1, IdentificationNumber = "29001011234567", NationalId = "29001011234567" };
            var saved = service.Save(request);
            Saved(saved);

            var fetched = service.Fetch(Signed(new FetchMerchantReq { MerchantRefId = saved.MerchantRefId }, user));
            Assert.Equal("SIWA", RC4DataEncryption.DecryptData(fetched.MerchantMPGSAccount.Single().MerchantName));
            Assert.Equal("SIWA1", RC4DataEncryption.DecryptData(fetched.MerchantMiGSAccount.Single().AMAMerchantId));
            // The template is looked up by the settlement id read from the merchant row the save
            // wrote, together with terminal type 101.
            var template = service.FetchMerchantMDRTemplate(Signed(new FetchMerchantMDRTemplateReq { MerchantSettlementId = (int)MerchantDBHelper.GetMerchant(saved.MerchantRefId).SettlementId, TerminalTypeId = 101 }, user));
            Assert.Equal("1.5", template.MerchantMDRExceptional.Single().MDRValue);
            Assert.Equal(101, template.MerchantMDRExpTemplate.Single().TerminalTypeId);
            // the exceptional rate's channel is its template's
            Assert.Equal("1", service.GetMerchantExceptional(Signed(new GetMerchantExceptionalReq(), user)).MerchantExceptionals.Single(e => e.MerchantId == saved.MerchantId).Channel);
            // the merchant's MDR as the saves write it (its channel the MDR type)
            DataAccess.Insert(new MerchantMDR { MerchantSettlementId = MerchantDBHelper.GetMerchant(saved.MerchantRefId).SettlementId.Value, TerminalTypeId = 103, MDRType = 9, MDRValue = 2.5m, MDRFlat = 1, MaxMDRLimits = 20 }, "Id");
            // Single picks, from every merchant's MDR data, the row with this merchant, terminal
            // type "103" and percentage 2.5.
            var mdr = service.GetMerchantMDRData(Signed(new GetMerchantExceptionalReq(), user)).MerchantExceptionals.Single(e => e.MerchantId == saved.MerchantId && e.TerminalType == "103" && e.Percentage == 2.5m);
            // The inserted MDRType 9, MDRFlat 1 and MaxMDRLimits 20 come back as Channel "9", Flat
            // 1 and MaxLimits 20.
            Assert.Equal(new object[] { "9", 1m, 20m }, new object[] { mdr.Channel, mdr.Flat, mdr.MaxLimits });
            // of the save's two balance jobs (the host's workers run them side by side) only the AMS one makes the AMS balance
            Func<string, Hangfire.Common.Job> balanceJob = name => Hangfire.JobStorage.Current.GetMonitoringApi().EnqueuedJobs("default", 0, int.MaxValue).Select(j => j.Value.Job)
                .Last(j => j.Method.Name == name && ((SaveMerchantReq)j.Args[0]).Merchant.MerchantId == saved.MerchantId);
            Func<List<AMSBalance>> balances = () => DataAccess.Query<AMSBalance>("SELECT * FROM \"AMSBalance\" WHERE \"MerchantRefID\" = @MerchantRefId", saved);
            // The jobs run here statically with their stored arguments, in this order. The table
            // is empty before the shadow job, still empty before the limit job, and holds one row
            // after both, so the limit job is the one that creates it.
            foreach (var job in new[] { balanceJob("HandlingMerchantShadowBalance"), balanceJob("HandlingMerchantBalanceLimit") })
            {
                Assert.Empty(balances());
                job.Method.Invoke(null, job.Args.ToArray());
            }
            Assert.Single(balances());
            // The balance search returns the AcquirerId "ACQ-7" that the save was given.
            Assert.Equal("ACQ-7", service.SearchMerchantBalance(Signed(new SearchMerchantBalanceReq { MerchantRefId = saved.MerchantRefId }, user)).MerchantBalances.Single().AcquirerId);
            var wallet = WalletAccountDBHelper.GetWalletAccountById(MerchantDBHelper.GetMerchant(saved.MerchantRefId).WalletAccountId.Value);
            // With TahweelBankId "11" and, say, MerchantId 123456789, the wallet's Tahweel
            // merchant id is "TW11123456789".
            Assert.Equal("TW11" + saved.MerchantId, wallet.MerchantIdTahweel);
            // The save also leaves a digital QR terminal for the merchant.
            Assert.NotNull(TerminalDBHelper.GetMerchantDigitalQRTerminal(saved.MerchantRefId));
        }

        [Fact]
        public void Tahweel_deposits_advices_and_mobile_unregistrations_go_to_the_wallet_system_and_an_incomplete_one_is_refused()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle);
            var user = Database.SignedInUser();
            var service = new MerchantService();
            var bankId = NewBank();
            // The scheme's key is kept because the unregistration request names the scheme by it.
            var schemeId = (int)DataAccess.Insert(new TahweelScheme { CubeBankId = bankId, TahweelBankId = "11", TahweelSchemeId = "3" }, "Id");

            // A deposit with an amount and both mobile numbers succeeds and returns a non-empty
            // transaction id.
            var deposit = service.Deposit(Signed(new Common.Message.TahweelMessages.DepositReq { Amount = 50, SenderMobileNumber = "201011114444", ReceiverMobileNumber = "201011115555" }, user));
            Assert.Equal(SuccessEnum.Success, deposit.Success);
            Assert.False(string.IsNullOrEmpty(deposit.TxnId));
            Assert.Equal(SuccessEnum.Success, service.ForceAdvice(Signed(new Common.Message.TahweelMessages.ForceAdviceReq { AdviceId = "A1", Amount = 20, OriginalTransactionId = "77", TransactionTypeID = 1, SenderMerchantId = "201011114444", ReceiverMerchantId = "TW11" }, user)).Success);
            Assert.Equal(SuccessEnum.Success, service.UnRegisterMobile(Signed(new Common.Message.TahweelMessages.UnregisterMobileReq { BankId = bankId, MobileNumber = "201011114444", TahweelSchemeId = schemeId }, user)).Success);

            // A deposit with an amount of 0 and no receiver number is refused with InvalidRequest
            // alone. An unregistration without a mobile number is refused the same way.
            Assert.Equal(new[] { MwServerConstants.InvalidRequest }, service.Deposit(Signed(new Common.Message.TahweelMessages.DepositReq { Amount = 0, SenderMobileNumber = "201011114444" }, user)).Errors);
            Assert.Equal(new[] { MwServerConstants.InvalidRequest }, service.UnRegisterMobile(Signed(new Common.Message.TahweelMessages.UnregisterMobileReq { BankId = bankId, TahweelSchemeId = schemeId }, user)).Errors);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TransactionMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using SOLRANEX.Utilities;
using Xunit;

namespace SOLRANEX.Tests
{
    public class TransactionServiceTests
    {
        private static readonly Random Numbers = new Random();

        static TransactionServiceTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle); // the stand-ins: mail, wallet system
        }
        private readonly TransactionService service = new TransactionService();
        private readonly UserProfile user = Database.SignedInUser();

        private T Signed<T>(T request) where T : Framework.Definitions.Transform.TransformRequestBase
        {
            request.CurrentUserId = user.UserId;
            request.SessionId = user.CurrentSessionId;
            return request;
        }

        /// <summary>
        /// The job that an operation enqueued, performed as the host's Hangfire server performs it (the tests run no server)
        /// </summary>
        private static void Perform(string method, Func<object[], bool> isIt)
        {
            var job = Hangfire.JobStorage.Current.GetMonitoringApi().EnqueuedJobs("default", 0, int.MaxValue)
                .Select(j => j.Value.Job).Last(j => j.Method.Name == method && isIt(j.Args.ToArray()));
            job.Method.Invoke(null, job.Args.ToArray());
        }

        private static void Succeeded(Framework.Definitions.Transform.TransformResponseBase response)
        {
            Assert.True(response.Success == SuccessEnum.Success, response.Success + " " + string.Join(", ", response.Errors ?? new List<string>()));
        }

        /// <summary>
        /// A bank with a merchant and its terminal; the merchant's approved sale of 50.00 and a declined one after it
        /// </summary>
        private class Shop
        {
            public long BankId;
            public Merchant Merchant;
            public int NodeId;
            public long SaleId;
            public long DeclinedId;
        }

        private Shop NewShop(bool isSVA = false)
        {
            var shop = new Shop { BankId = DataAccess.Insert(new Bank { Name = "Transactions " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id") };
            DataAccess.Insert(new BankConfiguration { BankId = shop.BankId }, "Id");
            InBank(user, shop.BankId);
            var settlementId = (int)DataAccess.Insert(new MerchantSettlement { SettCurrency = "818" }, "Id");
            shop.Merchant = new Merchant { MerchantName = "Nile Books " + Guid.NewGuid().ToString("N").Substring(0, 6), BankId = shop.BankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true,
                IsSVAAccount = isSVA, SettlementId = settlementId, CategoryCodeId = 5942 };
            shop.Merchant.MerchantRefId = (int)DataAccess.Insert(shop.Merchant, "MerchantRefId");
            shop.NodeId = (int)DataAccess.Insert(new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Books POS", MerchantRefId = shop.Merchant.MerchantRefId, BankId = shop.BankId, Status = 1, TerminalTypeId = 101 }, "NodeId");
            // the merchant's rate for cards on its terminal's type: 2% and 1.00
            DataAccess.Insert(new MerchantMDR { MerchantSettlementId = settlementId, TerminalTypeId = 101, MDRType = 1, MDRValue = 2, MDRFlat = 1 }, "Id");
            shop.SaleId = DataAccess.Insert(new Transaction { MerchantRefId = shop.Merchant.MerchantRefId, MerchantId = shop.Merchant.MerchantId, TerminalNodeId = shop.NodeId, TxnTypeId = (int)TransactionTypeLookup.Sale,
                Amount = 5000, ResponseCode = 0, CurrencyId = 818, Date = DateTime.Now, STAN = "000101", Lat = 30.04, Lng = 31.23 }, "ID");
            shop.DeclinedId = DataAccess.Insert(new Transaction { MerchantRefId = shop.Merchant.MerchantRefId, MerchantId = shop.Merchant.MerchantId, TerminalNodeId = shop.NodeId, TxnTypeId = (int)TransactionTypeLookup.Sale,
                Amount = 7000, ResponseCode = 51, CurrencyId = 818, Date = DateTime.Now, STAN = "000102" }, "ID");
            return shop;
        }

        [Fact]
        public void A_merchant_s_transactions_are_searched_by_filter_fetched_and_its_terminal_shows_the_last()
        {
            var shop = NewShop();

            var grid = service.SearchGrid(Signed(new SearchTransactionReq { BankId = shop.BankId, MerchantRefID = shop.Merchant.MerchantRefId }));
            Succeeded(grid);
            Assert.Equal(new[] { shop.DeclinedId, shop.SaleId }, grid.TransactionlList.Select(t => t.ID));
            Assert.Equal(2, grid.TotalCount);
            Assert.Equal(12000, grid.TotalAmount);
            var approved = service.Search(Signed(new SearchTransactionReq { BankId = shop.BankId, MerchantRefID = shop.Merchant.MerchantRefId, ResponseCode = 0 }));
            Assert.Equal(shop.SaleId, Assert.Single(approved.TransactionlList).ID);
            Assert.Empty(service.SearchGrid(Signed(new SearchTransactionReq { BankId = shop.BankId, MerchantRefID = shop.Merchant.MerchantRefId, STAN = "999999" })).TransactionlList);

            var fetched = service.Fetch(Signed(new FetchTransactionReq { TransactionId = shop.SaleId }));
            Succeeded(fetched);
            Assert.Equal(5000, fetched.Transaction.Amount);
            Assert.Equal(shop.Merchant.MerchantName, fetched.MerchantName);
            Assert.Equal(2, fetched.DecimalFraction);
            Assert.Equal("Approved", fetched.TransactionResponseCode);
            Assert.Equal(new[] { "Not sufficient funds", "Approved" }, grid.TransactionlList.Select(t => t.TransactionResponseCode));

            var last = service.SearchTerminalsLastTransaction(Signed(new SearchTerminalsLastTransactionReq { MerchantRefId = shop.Merchant.MerchantRefId }));
            Assert.Equal(shop.DeclinedId, Assert.Single(last.TerminalsLastTransactionList).ID);
            Assert.Equal(Errors.InvalidRequest, service.SearchTerminalsLastTransaction(Signed(new SearchTerminalsLastTransactionReq())).Errors.Single());
        }

        [Fact]
        public void Approved_transactions_are_summed_by_merchant_for_the_top_merchants_the_day_s_list_and_the_map()
        {
            var shop = NewShop();

            var top = service.GetTopMerchant(Signed(new GetTopMerchantReq { BankId = (int)shop.BankId, FromDate = DateTime.Today }));
            Succeeded(top);
            var row = Assert.Single(top.Data);
            Assert.Equal(shop.Merchant.MerchantName, row[0]);
            Assert.Equal(50m, row[1]);
            Assert.Equal(Errors.InvalidRequest, service.GetTopMerchant(Signed(new GetTopMerchantReq { BankId = (int)shop.BankId })).Errors.Single());

            Assert.Contains(service.FetchAll(Signed(new FetchAllTransactionReq { BankId = (int)shop.BankId })).Transactions, t => t.MerchantName == shop.Merchant.MerchantName && t.Amount == 5000);
            var map = service.GeoSearch(Signed(new GeoSearchTransactionReq { BankId = shop.BankId }));
            Assert.Equal(shop.SaleId, Assert.Single(map.TransactionlList).ID);
            Assert.Equal(shop.Merchant.MerchantRefId, Assert.Single(map.MerchantList).MerchantRefId);
        }

        [Fact]
        public void A_fee_is_changed_and_fetched_by_its_id_and_by_the_bank_and_a_change_needs_its_id()
        {
            var shop = NewShop();
            var fee = new FeesViewModel { BankId = shop.BankId, TypeId = 1, TypeValue = 1, IsSystem = true, Name = "Activation", FlatFee = 10 };
            fee.Id = (int)DataAccess.Insert(fee, "Id");

            fee.FlatFee = 12.5m;
            var updated = service.UpdateFees(Signed(new UpdateFeesReq { Fees = fee }));
            Succeeded(updated);
            Assert.Equal(fee.Id, updated.FeesId);
            Assert.Equal(12.5m, Assert.Single(service.FetchFees(Signed(new FetchFeesReq { Id = fee.Id, BankId = shop.BankId, IsSystem = true })).ListFees).FlatFee);
            Assert.Equal(fee.Id, Assert.Single(service.FetchFees(Signed(new FetchFeesReq { BankId = shop.BankId, TypeId = 1, IsSystem = true })).ListFees).Id);
            Assert.Empty(service.FetchFees(Signed(new FetchFeesReq { BankId = shop.BankId, IsSystem = false })).ListFees);
            Assert.Equal("InvalidFeesId", service.UpdateFees(Signed(new UpdateFeesReq { Fees = new FeesViewModel() })).Errors.Single());
        }

        [Fact]
        public void A_receipt_email_is_logged_until_the_transaction_s_limit_and_needs_the_transaction_and_address()
        {
            var shop = NewShop();
            var log = Signed(new LogSendEmailReq { TxnId = shop.SaleId, Email = "reader@example.com" });
            var check = Signed(new FetchLogSendEmailReq { TxnId = shop.SaleId, Email = "reader@example.com" });
            for (int i = 0; i < 2; i++)
            {
                Succeeded(service.LogSendEmail(log));
            }
            Assert.True(service.FetchLogSendEmail(check).IsVaild);
            Succeeded(service.LogSendEmail(log));
            Assert.False(service.FetchLogSendEmail(check).IsVaild);
            Assert.True(service.FetchLogSendEmail(Signed(new FetchLogSendEmailReq { TxnId = shop.SaleId, Email = "other@example.com" })).IsVaild);
            Assert.Equal("InvalidTransactionId", service.LogSendEmail(Signed(new LogSendEmailReq { Email = "reader@example.com" })).Errors.Single());
        }

        [Fact]
        public void A_terminal_s_batch_settlements_are_searched_by_merchant_and_terminal()
        {
            var shop = NewShop();
            DataAccess.Insert(new Settlement { MerchantRefId = shop.Merchant.MerchantRefId, TerminalNodeId = shop.NodeId, BatchId = 7, Date = DateTime.Now, SalesCount = 1, SaleTotals = 5000 }, "Id");

            var found = service.SearchSettlement(Signed(new SearchSettlementReq { MerchantRefId = shop.Merchant.MerchantRefId, TerminalId = -1 }));
            Assert.Equal(7, Assert.Single(found.SettlementList).BatchId);
            Assert.Equal(1, found.TotalCount);
            Assert.Empty(service.SearchSettlement(Signed(new SearchSettlementReq { MerchantRefId = shop.Merchant.MerchantRefId, TerminalId = shop.NodeId + 1 })).SettlementList);
        }

        /// <summary>
        /// The approved sale's AMS transaction (net 48.00 after the MDR) and the merchant's balance of it
        /// </summary>
        private static int NewAMSTransaction(Shop shop)
        {
            DataAccess.Insert(new AMSBalance { MerchantRefID = shop.Merchant.MerchantRefId, Balance = 4800 }, "AMSBalanceId");
            return (int)DataAccess.Insert(new AMSTransactions { TxnId = shop.SaleId, MerchantRefID = shop.Merchant.MerchantRefId, TransactionTypeId = (int)TransactionTypeLookup.Sale, CRDRType = 1,
                Amount = 5000, MDRCalcValue = 200, NetAmount = 4800, CreateDateTime = DateTime.Now, UpdateDateTime = DateTime.Now }, "AMSTransactionId");
        }

        [Fact]
        public void A_merchant_s_AMS_transactions_and_balance_are_searched_for_its_bank_only()
        {
            var shop = NewShop();
            NewAMSTransaction(shop);

            var balance = service.FetchMerchantBalance(Signed(new FetchMerchantBalanceReq { BankId = shop.BankId, MerchantRefId = shop.Merchant.MerchantRefId }));
            Succeeded(balance);
            Assert.Equal(4800, balance.MerchantBalance);
            Assert.Equal(Errors.InvalidRequest, service.FetchMerchantBalance(Signed(new FetchMerchantBalanceReq { BankId = shop.BankId + 1, MerchantRefId = shop.Merchant.MerchantRefId })).Errors.Single());

            var ams = service.AMSTransactionSearch(Signed(new SearchAMSTransactionReq { BankId = shop.BankId, MerchantRefID = shop.Merchant.MerchantRefId }));
            Succeeded(ams);
            var row = Assert.Single(ams.TransactionlList);
            Assert.Equal(shop.SaleId, row.TxnId);
            Assert.Equal("Sale", row.TransactionType);
            Assert.Equal(4800, ams.TotalNetAmount);
            Assert.Equal(shop.SaleId, Assert.Single(ams.TransactionNonSettledList).TxnId);
        }

        [Fact]
        public void An_approved_settlement_batch_settles_its_AMS_transactions_with_a_withdrawal_and_a_rejected_one_keeps_them()
        {
            var shop = NewShop();
            var amsId = NewAMSTransaction(shop);
            var maker = Database.SignedInUser();
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"MerchantRefId\" = @merchantRefId WHERE \"UserId\" = @userId", new { merchantRefId = shop.Merchant.MerchantRefId, userId = maker.UserId });
            long NewBatch()
            {
                var batchId = DataAccess.Insert(new ApprovalBatch { Status = (int)BatchStatus.New, IsSettle = true, MakerId = maker.UserId, UpdateDate = DateTime.Now }, "ID");
                DataAccess.Insert(new ApprovalBatchDetail { BatchId = batchId, AMSTransactionId = amsId }, "ID");
                return batchId;
            }

            var rejected = NewBatch();
            Succeeded(service.ManualSettlement(Signed(new ManualSettlementReq { BatchIdsList = rejected.ToString(), ApprovalStatus = (int)BatchStatus.Rejected, RejectReason = "Wrong day" })));
            Assert.Equal((int)BatchStatus.Rejected, ApprovalBatchDBHelper.GetApprovalBatch(rejected).Status);
            Assert.False(AMSTransactionsDBHelper.GetAMSTransaction(amsId).IsSettled);

            var approved = NewBatch();
            Succeeded(service.ManualSettlement(Signed(new ManualSettlementReq { BatchIdsList = approved.ToString(), ApprovalStatus = (int)BatchStatus.Approved })));
            var batch = ApprovalBatchDBHelper.GetApprovalBatch(approved);
            Assert.Equal((int)BatchStatus.Approved, batch.Status);
            Assert.True(AMSTransactionsDBHelper.GetAMSTransaction(amsId).IsSettled);
            var withdrawal = AMSTransactionsDBHelper.GetAMSTransaction(batch.AMSId.Value);
            Assert.Equal(-4800, withdrawal.NetAmount);
            Assert.True(withdrawal.IsWithdrawal);
        }

        [Fact]
        public void A_bulk_dispute_file_is_validated_row_by_row_in_the_background_and_searched()
        {
            var shop = NewShop();
            // a row as the portal posts it: its columns in the serializer's dictionary form
            var dispute = "[[{\"Key\":\"MerchantId\",\"Value\":\"1\"},{\"Key\":\"Amount\",\"Value\":\"abc\"},{\"Key\":\"Type\",\"Value\":\"XX\"},{\"Key\":\"Reason\",\"Value\":\"Damaged\"}]]";
            var validated = service.ValidateBulkDispute(Signed(new ValidateBulkDisputeReq { BankId = (int)shop.BankId, Count = 1, FileName = "disputes.csv", FilePath = "/uploads/disputes.csv", Dispute = dispute }));
            Succeeded(validated);

            Assert.Equal((int)BulkDisputeMasterEnum.New, BulkDisputeMasterDBHelper.GetBulkDisputeMaster(validated.TicketId).Status);
            Perform("HandleValidateBulkDispute", args => (long)args[1] == validated.TicketId);
            Assert.Equal((int)BulkDisputeMasterEnum.Reject, BulkDisputeMasterDBHelper.GetBulkDisputeMaster(validated.TicketId).Status);
            var details = service.SearchBulkDisputeDetails(Signed(new SearchBulkDisputeDetailsReq { BulkDisputeMasterId = validated.TicketId }));
            var row = Assert.Single(details.BulkDisputeDetails);
            Assert.Contains("Merchant not valid.", row.ValidationMessage);
            Assert.Contains("Amount is Not Valid.", row.ValidationMessage);
            Assert.Contains(service.SearchBulkDisputeMaster(Signed(new SearchBulkDisputeMasterReq { CurrentUserBankId = shop.BankId })).BulkDisputeMasters, m => m.Id == validated.TicketId);
            Assert.Equal(Errors.InvalidRequest, service.ValidateBulkDispute(Signed(new ValidateBulkDisputeReq { BankId = (int)shop.BankId, FileName = "disputes.csv", FilePath = "/uploads/disputes.csv" })).Errors.Single());
        }

        [Fact]
        public void An_aggregator_s_withdrawals_their_sub_merchants_amounts_MoMo_refunds_and_transfers_are_searched()
        {
            var shop = NewShop();
            var historyId = DataAccess.Insert(new WithdrawalHistory { AggregatorID = shop.Merchant.MerchantRefId, Date = DateTime.Now, TotalAmount = 9000 }, "Id");
            DataAccess.Insert(new WithdrawalHistoryDetails { WithdrawalHistoryId = historyId, MerchantRefId = shop.Merchant.MerchantRefId, Amount = 9000 }, "Id");
            DataAccess.Insert(new MomoPayRefundTxnDetails { TransactionId = shop.SaleId, MasterTransactionId = shop.SaleId, MerchantRefId = shop.Merchant.MerchantRefId, TerminalNodeId = shop.NodeId, TransactionAmount = 50, DateTime = DateTime.Now }, "Id");
            DataAccess.Insert(new MomoPaySettelmentAfterDelivery { MasterTransactionId = shop.SaleId, TransactionId = shop.SaleId, MerchantRefId = shop.Merchant.MerchantRefId, Amount = 5000 }, "Id");

            Assert.Contains(service.WithdrawalHistorySearch(Signed(new SearchWithdrawalHistoryReq())).TransactionlList, h => h.Id == historyId && h.TotalAmount == 9000);
            Assert.Equal(9000, Assert.Single(service.WithdrawalHistoryDetailsSearch(Signed(new SearchWithdrawalHistoryDetailsReq { WithdrawalHistoryId = historyId })).WithdrawalHistoryDetails).Amount);
            var refund = Assert.Single(service.FetchMomoPayRefundTransactionsDetails(Signed(new FetchMomoPayRefundTransactionDetailsReq { TransactionId = shop.SaleId })).MomoPayRefundTxnDetails);
            Assert.Equal(shop.Merchant.MerchantId, refund.MerchantId);
            // a page of one of the transaction's two refund stages counts both
            DataAccess.Insert(new MomoPayRefundTxnDetails { TransactionId = shop.SaleId, MasterTransactionId = shop.SaleId, MerchantRefId = shop.Merchant.MerchantRefId, TerminalNodeId = shop.NodeId, TransactionAmount = 20, DateTime = DateTime.Now }, "Id");
            var page = service.FetchMomoPayRefundTransactionsDetails(Signed(new FetchMomoPayRefundTransactionDetailsReq { TransactionId = shop.SaleId, DisplayLength = 1 }));
            Assert.Single(page.MomoPayRefundTxnDetails);
            Assert.Equal(2, page.TotalCount);
            Assert.Equal(5000, Assert.Single(service.SearchTransferAfterDeliveryTransaction(Signed(new SearchTransferAfterDeliveryTransactionReq { MerchantRefId = shop.Merchant.MerchantRefId })).Transactions).Amount);
        }

        [Fact]
        public void A_transaction_s_receipt_is_fetched_for_the_portal_and_the_customer_and_mailed_only_when_approved()
        {
            var shop = NewShop();

            var receipt = service.FetchReceipt(Signed(new FetchTransactionReceiptReq { TransId = shop.SaleId }));
            Succeeded(receipt);
            Assert.Equal(5000, receipt.Receipt.Amount);
            Assert.Equal("Books POS", receipt.Receipt.TerminalName);
            Assert.Equal(2, receipt.DecimalFraction);

            var customer = service.FetchCustomerReceipt(Signed(new FetchCustomerReceiptReq { TransactionId = shop.SaleId.ToString(), MerchantRefId = shop.Merchant.MerchantRefId.ToString() }));
            Succeeded(customer);
            Assert.Equal(0, customer.ResponseCode);
            Assert.Equal("EGP 50.00", customer.NotificationObject.TotalAmountFormatted); // its amounts read with the currency's name
            Assert.Equal("TransactionNotRelatedToThisMerchant", service.FetchCustomerReceipt(Signed(new FetchCustomerReceiptReq { TransactionId = shop.SaleId.ToString(), MerchantRefId = "1" })).Errors.Single());

            var mailed = service.SendTransactionReceipt(Signed(new SendtransactionReceiptReq { TransactionId = shop.SaleId.ToString(), EmailTo = "reader@example.com" }));
            Succeeded(mailed);
            Perform("SendEmailWithAttachment", args => (string)args[0] == "reader@example.com");
            Assert.NotEmpty(Users.MailsTo("reader@example.com"));
            Assert.Contains("not approved", service.SendTransactionReceipt(Signed(new SendtransactionReceiptReq { TransactionId = shop.DeclinedId.ToString(), EmailTo = "reader@example.com" })).Errors.Single());
            Assert.Equal("InvalidEmailTo", service.SendTransactionReceipt(Signed(new SendtransactionReceiptReq { TransactionId = shop.SaleId.ToString(), EmailTo = "reader" })).Errors.Single());
        }

        /// <summary>
        /// The zip that a settlement writes in the background, once its download is marked done
        /// </summary>
        private static string WrittenZip(string generateFilePath)
        {
            var zip = System.IO.Path.Combine("Settlements", generateFilePath);
            Func<ExportedFilesDownload> download = () => DataAccess.QueryFirst<ExportedFilesDownload>("SELECT * FROM \"ExportedFilesDownload\" WHERE \"ExportFileFullPath\" = @zip", new { zip });
            for (int i = 0; i < 100 && download()?.Status != (int)ExportedDownloadType.Done; i++)
            {
                System.Threading.Thread.Sleep(200);
            }
            Assert.Equal((int)ExportedDownloadType.Done, download().Status);
            return zip;
        }

        private static void InBank(UserProfile profile, long bankId)
        {
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"BankId\" = @bankId WHERE \"UserId\" = @userId", new { bankId, userId = profile.UserId });
        }

        private static string[] EntryNames(string zip)
        {
            using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
            {
                return archive.Entries.Select(e => e.FullName).ToArray();
            }
        }

        private static string Entry(string zip, string nameHolds)
        {
            using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
            {
                return new System.IO.StreamReader(archive.Entries.Single(e => e.Name.Contains(nameHolds)).Open()).ReadToEnd();
            }
        }

        [Fact]
        public void The_day_s_settlement_files_of_a_bank_are_written_as_zips_with_its_merchants_approved_transactions()
        {
            var shop = NewShop();
            Func<FetchMerchantSettlementReq> day = () => Signed(new FetchMerchantSettlementReq { BankId = shop.BankId, DateFrom = DateTime.Today, DateTo = DateTime.Today, SettlementType = (int)SettlementType.DTF });

            var settlement = service.FetchMerchantSettlement(day());
            Succeeded(settlement);
            Assert.Contains(shop.Merchant.MerchantId.ToString("0"), Entry(WrittenZip(settlement.GenerateFilePath), "-DTF-"));

            var libya = service.FetchMerchantSettlementLibya(day());
            Succeeded(libya);
            var libyaFile = Entry(WrittenZip(libya.GenerateFilePath), "-DTF-");
            Assert.Contains(shop.Merchant.MerchantId.ToString("0"), libyaFile);
            Assert.Contains("Credit", libyaFile); // the approved sale is a credit of the merchant, not a reject
            Assert.DoesNotContain("Reject", libyaFile);
            // the clearing file (its bank's NCS code set) and the SVA reports
            DataAccess.Insert(new ConfParameter { BankId = shop.BankId, ParamName = "NCSBankCode", ParamValue = "12" }, "Id");
            var clearingRequest = day();
            clearingRequest.SettlementType = (int)SettlementType.ClearingFile;
            var clearing = service.FetchMerchantSettlement(clearingRequest);
            Succeeded(clearing);
            Assert.Contains("iCLR_12_", EntryNames(WrittenZip(clearing.GenerateFilePath)).Single());
            var svaRequest = day();
            svaRequest.SettlementType = (int)SettlementType.SVAReport;
            var sva = service.FetchMerchantSettlement(svaRequest);
            Succeeded(sva);
            Assert.Equal(3, EntryNames(WrittenZip(sva.GenerateFilePath)).Length);
            var subscriptionRequest = day();
            subscriptionRequest.SettlementType = (int)SettlementType.SubscriptionDTF;
            var subscription = service.FetchMerchantSettlement(subscriptionRequest);
            Succeeded(subscription);
            Assert.StartsWith("FH", Entry(WrittenZip(subscription.GenerateFilePath), "-DTF-Subscription-"));
            Assert.Equal(Errors.InvalidRequest, service.FetchMerchantSettlement(Signed(new FetchMerchantSettlementReq { BankId = -1 })).Errors.Single());
        }

        [Fact]
        public void The_settlement_file_shows_each_sale_s_MDR_by_its_merchant_s_rates_an_exceptional_rate_first()
        {
            var shop = NewShop();
            // an exceptional rate of the terminal's type: 1.5% for amounts of 100.00 to 1000.00
            var templateId = DataAccess.Insert(new MerchantMDRExpTemplate { MerchantSettlementId = shop.Merchant.SettlementId.Value, ChanelId = 1, TerminalTypeId = 101, RuleOrder = "1", IsAmountRule = true }, "Id");
            DataAccess.Insert(new MerchantMDRExceptional { MerchantMDRExpTemplateId = templateId, TerminalTypeId = 101, AmountFrom = "100", AmountTo = "1000", MDRValue = "1.5", MDRFlat = "0", CreateDate = DateTime.Now }, "Id");
            DataAccess.Insert(new Transaction { MerchantRefId = shop.Merchant.MerchantRefId, MerchantId = shop.Merchant.MerchantId, TerminalNodeId = shop.NodeId, TxnTypeId = (int)TransactionTypeLookup.Sale,
                Amount = 20000, ResponseCode = 0, CurrencyId = 818, Date = DateTime.Now, STAN = "000103" }, "ID");

            var file = Entry(WrittenZip(service.FetchMerchantSettlement(Signed(new FetchMerchantSettlementReq { BankId = shop.BankId, DateFrom = DateTime.Today, DateTo = DateTime.Today,
                SettlementType = (int)SettlementType.DTF })).GenerateFilePath), "-DTF-");
            // rate, MDR and method: 2% and 1.00 of the 50.00 sale, 1.5% of the 200.00 one
            Assert.Contains("02.000000002.00PF", file);
            Assert.Contains("01.500000003.00 P", file);
        }

        [Fact]
        public void The_AMS_job_credits_a_merchant_s_sales_less_their_MDR_to_its_AMS_balance()
        {
            var shop = NewShop();
            DataAccess.Execute("UPDATE \"Bank\" SET \"InsertionDate\" = now() WHERE \"Id\" = @BankId", new { shop.BankId }); // the job's first day is its bank's first
            Succeeded(service.FetchMerchantSettlement(Signed(new FetchMerchantSettlementReq { BankId = shop.BankId, DateFrom = DateTime.Today, DateTo = DateTime.Today,
                SettlementType = (int)SettlementType.DTF, IsWindowsServices = true })));
            Assert.Equal(4800, AMSBalanceDBHelper.GetMerchantAMSBalance(shop.Merchant.MerchantRefId).Balance);
        }

        [Fact]
        public void Last_month_s_transaction_billing_of_a_bank_is_written_as_text_and_PDF_and_only_a_past_month_s_first_day_is_billed()
        {
            var shop = NewShop();
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            DataAccess.Insert(new Transaction { MerchantRefId = shop.Merchant.MerchantRefId, TerminalNodeId = shop.NodeId, TxnTypeId = (int)TransactionTypeLookup.Sale, Amount = 20000, FeeAmount = 150,
                ResponseCode = 0, CurrencyId = 818, Date = month.AddDays(3) }, "ID");
            DataAccess.Insert(new FeesViewModel { BankId = shop.BankId, TypeId = 1, TypeValue = (int)TransactionTypeLookup.Sale, IsSystem = true, Name = "Sale", FlatFee = 0.5m, Percentage = 1 }, "Id");

            var billing = service.FetchBillingReport(Signed(new FetchBillingReportReq { BankId = shop.BankId, ByDate = month, FeesType = (int)BankFeesTypes.PGFees, IsSettlementReport = true }));
            Succeeded(billing);
            var zip = System.IO.Path.Combine("Settlements", billing.GenerateFilePath);
            Assert.Contains("0000150.00", Entry(zip, ".txt")); // the month's fees of its sales
            Assert.StartsWith("%PDF", Entry(zip, ".pdf"));
            Assert.Contains("first of month", service.FetchBillingReport(Signed(new FetchBillingReportReq { BankId = shop.BankId, ByDate = month.AddDays(1) })).Errors.Single());
            Assert.Contains("less than this month", service.FetchBillingReport(Signed(new FetchBillingReportReq { BankId = shop.BankId, ByDate = month.AddMonths(1) })).Errors.Single());
        }

        [Fact]
        public void A_merchant_s_notification_job_keeps_no_plain_secret_and_is_signed_with_it()
        {
            var secret = "notify-" + Guid.NewGuid().ToString("N");
            var notification = new Common.Message.IntegrationMessages.NotifyPaymentReq { MerchantId = "1", TerminalId = "2", DateTimeLocalTrxn = "251217101010", Amount = "5", Currency = "818",
                SystemReference = Numbers.Next().ToString() };
            Framework.Core.SendNotificationToMerchant.Notifiy(notification, "http://127.0.0.1:1/", secret, 1, null, true);

            object[] args = null;
            Assert.ThrowsAny<Exception>(() => Perform("SendNotifiy", a => a[0] is Common.Message.IntegrationMessages.NotifyPaymentReq n && n.SystemReference == notification.SystemReference && (args = a) != null)); // no merchant answers at that address
            Assert.DoesNotContain(secret, Newtonsoft.Json.JsonConvert.SerializeObject(args));
            Assert.Equal(SOLRANEX.Security.SecureHash.GenerateSecureHash("Amount=5&Currency=818&DateTimeLocalTrxn=251217101010&MerchantId=1&TerminalId=2", secret),
                ((Common.Message.IntegrationMessages.NotifyPaymentReq)args[0]).SecureHash);
        }

        [Fact]
        public void An_SVA_merchant_withdraws_within_its_balance_or_in_a_bank_s_bulk_withdrawal_and_its_direct_credit_waits_for_approval()
        {
            var shop = NewShop(isSVA: true);
            NewAMSTransaction(shop);

            Func<List<AMSTransactions>> withdrawals = () => DataAccess.Query<AMSTransactions>("SELECT * FROM \"AMSTransactions\" WHERE \"MerchantRefID\" = @MerchantRefId AND \"IsWithdrawal\"", shop.Merchant);
            // 100.00 is more than the balance of 48.00
            Assert.Equal(Errors.InvalidRequest, service.MerchantSVAWithdrawal(Signed(new MerchantWithdrawalAMSReq { Merchant = shop.Merchant, AMSTransactionAmount = 100 })).Errors.Single());
            Assert.Empty(withdrawals());
            Succeeded(service.MerchantSVAWithdrawal(Signed(new MerchantWithdrawalAMSReq { Merchant = shop.Merchant, AMSTransactionAmount = 20 })));
            Assert.Equal(-2000, Assert.Single(withdrawals()).NetAmount); // 20.00 in piasters, as its check reads it
            Assert.Equal(Errors.InvalidRequest, service.MerchantSVAWithdrawal(Signed(new MerchantWithdrawalAMSReq { Merchant = shop.Merchant, AMSTransactionAmount = 0 })).Errors.Single());

            // a settled sale is available for a bulk withdrawal of the bank's SVA merchants
            var svaShop = NewShop(isSVA: true);
            DataAccess.Execute("UPDATE \"AMSTransactions\" SET \"IsSettled\" = true WHERE \"AMSTransactionId\" = @amsId", new { amsId = NewAMSTransaction(svaShop) });
            var available = Assert.Single(service.FetchMerchantAvailableWithdrawalBalance(Signed(new MerchantsAvailableWithdrawalBalanceReq { BankId = (int)svaShop.BankId })).Merchant);
            Assert.Equal(4800, available.Amount);
            available.IsWithdrawal = true;
            var bulk = service.BulkMerchantSVAWithdrawal(Signed(new BulkMerchantWithdrawalAMSReq { WithdrawalAmount = 48, MerchantAMSBalance = new List<MerchantAMSBalance> { available } }));
            Succeeded(bulk);
            Assert.Equal(SuccessEnum.Success.ToString(), Assert.Single(bulk.BulkMerchantResponse).Message); // the whole balance of 48.00
            Assert.Equal(new[] { 4800m, -4800m }, DataAccess.Query<AMSTransactions>("SELECT * FROM \"AMSTransactions\" WHERE \"MerchantRefID\" = @MerchantRefId AND \"IsWithdrawal\" ORDER BY \"AMSTransactionId\"", svaShop.Merchant).Select(a => a.NetAmount));
            Assert.Equal(Errors.InvalidRequest, service.BulkMerchantSVAWithdrawal(Signed(new BulkMerchantWithdrawalAMSReq { WithdrawalAmount = 48 })).Errors.Single());

            var credit = service.DebitCreditTransaction(Signed(new DebitCreditTransactionReq { BankId = shop.BankId, MerchantRefId = shop.Merchant.MerchantRefId, AmountTxn = 10, CurrencyCode = 818,
                TransactionAction = TransactionAction.Credit, Reason = "Chargeback won" }));
            Succeeded(credit);
            // a direct credit waits for a checker's approval in the pipeline
            Assert.True(credit.IsSubmittedForApproval);
            Assert.True(credit.PipelineId > 0);

            // a maker with the approval of direct debits and credits runs them: the credit is stored as its type
            DataAccess.Execute("UPDATE \"UserProfile\" SET \"UserType\" = @type WHERE \"UserId\" = @UserId", new { type = SystemUserType.Maker.ToString(), user.UserId });
            DataAccess.Insert(new ApprovalModuleAccess { UserId = user.UserId, PipelineOperation = (int)PipelineOperations.DebitCreditMerchant }, "Id");
            var run = service.DebitCreditTransaction(Signed(new DebitCreditTransactionReq { BankId = shop.BankId, MerchantRefId = shop.Merchant.MerchantRefId, AmountTxn = 10, CurrencyCode = 818,
                TransactionAction = TransactionAction.Credit, Reason = "Chargeback won" }));
            Succeeded(run);
            Assert.Equal((int)TransactionTypeLookup.CreditDirect, TransactionDBHelper.GetTransaction(run.TransactionId).TxnTypeId);
        }

        [Fact]
        public void The_wallet_settlement_asks_the_wallet_system_for_the_day_s_logs_and_card_operations_on_the_portal_need_the_user_s_password()
        {
            var shop = NewShop();
            Assert.Equal("WalletSettlementNoData", service.FetchWalletSettlement(Signed(new FetchWalletSettlementReq { BankId = shop.BankId, DateFrom = DateTime.Today, DateTo = DateTime.Today,
                FileType = FetchSettlementFileType.Transaction })).Errors.Single());

            Assert.Equal("Enter the user name and password.", service.CaptureTransaction(Signed(new CaptureTransactionReq { TransactionId = (int)shop.SaleId })).Errors.Single());
            Assert.Equal("Enter the user name and password.", service.VoidAuthTransaction(Signed(new VoidAuthTransactionReq { TransactionId = (int)shop.SaleId })).Errors.Single());
            Assert.Equal("Enter the user name and password.", service.RefundTransaction(Signed(new RefundTransactionReq { TransactionId = shop.SaleId })).Errors.Single());
        }

        [Fact]
        public void An_aggregator_s_sub_merchant_transactions_are_searched_and_withdrawn_into_a_settlement_file()
        {
            var aggregator = NewShop();
            var sub = new Merchant { MerchantName = "Nile Books Branch", BankId = aggregator.BankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true,
                MerchantParentId = aggregator.Merchant.MerchantRefId, AggregatorId = aggregator.Merchant.MerchantRefId, SettlementId = aggregator.Merchant.SettlementId, CategoryCodeId = 5942 };
            sub.MerchantRefId = (int)DataAccess.Insert(sub, "MerchantRefId");
            var saleId = DataAccess.Insert(new Transaction { MerchantRefId = sub.MerchantRefId, TxnTypeId = (int)TransactionTypeLookup.Sale, Amount = 5000, ResponseCode = 0, CurrencyId = 818,
                Date = DateTime.Now, AggregatorId = aggregator.Merchant.MerchantRefId, TerminalTypeId = "101" }, "ID");
            DataAccess.Insert(new AggAMSTransaction { TxnId = saleId, MerchantRefID = sub.MerchantRefId, TransactionTypeId = (int)TransactionTypeLookup.Sale, CRDRType = 1, Amount = 5000,
                MDRCalcValue = 200, NetAmount = 4800, CreateDateTime = DateTime.Now, UpdateDateTime = DateTime.Now }, "AMSTransactionId");
            DataAccess.Insert(new AMSBalance { MerchantRefID = sub.MerchantRefId, Balance = 4800 }, "AMSBalanceId");

            var found = service.AggAMSTransactionSearch(Signed(new SearchAggAMSTransactionReq { BankId = aggregator.BankId, MerchantRefID = aggregator.Merchant.MerchantRefId }));
            Succeeded(found);
            var row = Assert.Single(found.TransactionlList);
            Assert.Equal(sub.MerchantRefId, row.MerchantRefID);
            Assert.Equal(4800, found.TotalTransactionNetAmount);

            var withdrawal = service.AggMerchantWithdrawal(Signed(new AggMerchantWithdrawalReq { AggregatorId = aggregator.Merchant.MerchantRefId, WithdrawalAmount = 48,
                AggAMSMerchantBalance = new List<MerchantAMSBalance> { new MerchantAMSBalance { MerchantRefID = sub.MerchantRefId.ToString(), MerchantName = sub.MerchantName, IsWithdrawal = true, WithdrawalAmount = 4800 } } }));
            Assert.True(withdrawal.Success == SuccessEnum.Success, string.Join(";", (withdrawal.AggMerchantResponse ?? new List<AggMerchantWithdrawalResponse>()).Select(r => r.Message)));
            Assert.Equal(sub.MerchantRefId.ToString(), Assert.Single(withdrawal.AggMerchantResponse).MerchantRefId);
            // the sub-merchant's balance pays its manual withdrawal
            Assert.Equal(0, AMSBalanceDBHelper.GetMerchantAMSBalance(sub.MerchantRefId).Balance);
            Assert.Equal((int)TransactionTypeLookup.ManualWithdrawal, DataAccess.QueryFirst<AMSTransactions>("SELECT * FROM \"AMSTransactions\" WHERE \"MerchantRefID\" = @MerchantRefId AND \"IsWithdrawal\"", sub).TransactionTypeId);
            Assert.Contains(service.WithdrawalHistorySearch(Signed(new SearchWithdrawalHistoryReq())).TransactionlList, h => h.AggregatorID == aggregator.Merchant.MerchantRefId);
            Assert.Equal(Errors.InvalidRequest, service.AggMerchantWithdrawal(Signed(new AggMerchantWithdrawalReq { AggregatorId = aggregator.Merchant.MerchantRefId, WithdrawalAmount = 48,
                AggAMSMerchantBalance = new List<MerchantAMSBalance>() })).Errors.Single());
        }

        [Fact]
        public void A_validated_bulk_dispute_file_is_saved_by_its_uploader_and_sends_each_valid_row_as_a_direct_debit_or_credit()
        {
            var shop = NewShop(isSVA: true);
            // the merchant with its bank account settlement, stored (as a reload of the cache reads it) and as its save keeps it in the host's cache
            DataAccess.Execute("UPDATE \"Merchant\" SET \"SettlementAccountType\" = @type WHERE \"MerchantRefId\" = @MerchantRefId",
                new { type = (int)SettlementAccountTypeEnum.BankAccount, shop.Merchant.MerchantRefId });
            Framework.Manager.CacheManager.Instance.AddNewMerchant(new CachedMerchant { MerchantRefId = shop.Merchant.MerchantRefId, MerchantId = shop.Merchant.MerchantId, BankId = shop.BankId,
                SettlementAccountType = (int)SettlementAccountTypeEnum.BankAccount });
            var dispute = "[[{\"Key\":\"MerchantId\",\"Value\":\"" + shop.Merchant.MerchantId.ToString("0") + "\"},{\"Key\":\"Amount\",\"Value\":\"12\"},{\"Key\":\"Type\",\"Value\":\"CR\"},{\"Key\":\"Reason\",\"Value\":\"Chargeback won\"}]]";
            var validated = service.ValidateBulkDispute(Signed(new ValidateBulkDisputeReq { BankId = (int)shop.BankId, Count = 1, FileName = "disputes.csv", FilePath = "/uploads/disputes.csv", Dispute = dispute }));
            Perform("HandleValidateBulkDispute", args => (long)args[1] == validated.TicketId);
            Assert.True((int)BulkDisputeMasterEnum.Success == BulkDisputeMasterDBHelper.GetBulkDisputeMaster(validated.TicketId).Status, BulkDisputeDetailsDBHelper.GetBulkDisputeDetailsByBulkDisputeMasterId(validated.TicketId).Single().ValidationMessage);

            Succeeded(service.SaveBulkDispute(Signed(new SaveBulkDisputeReq { BulkDisputeMasterId = (int)validated.TicketId })));
            Assert.Equal((int)BulkDisputeMasterStatus.Sent, BulkDisputeMasterDBHelper.GetBulkDisputeMaster(validated.TicketId).Status);
            Perform("HandleSaveBulkDispute", args => ((BulkDisputeMaster)args[1]).Id == validated.TicketId);
            var row = Assert.Single(BulkDisputeDetailsDBHelper.GetBulkDisputeDetailsByBulkDisputeMasterId(validated.TicketId));
            Assert.NotEqual((int)BulkDisputeDetailsStatus.Invalid, row.Status);
            Assert.True(row.IsCredit);

            var other = Database.SignedInUser();
            InBank(other, shop.BankId);
            Assert.Equal("User unAuthorized to save this bulk Dispute file", service.SaveBulkDispute(new SaveBulkDisputeReq { BulkDisputeMasterId = (int)validated.TicketId, CurrentUserId = other.UserId, SessionId = other.CurrentSessionId }).Errors.Single());
        }

        [Fact]
        public void A_teller_s_credentials_let_the_host_capture_only_an_authorization_void_on_an_active_terminal_and_refund_no_more_than_the_sale()
        {
            var shop = NewShop();
            var teller = Users.WithAccount("Teller-Pass-1");
            // posted to the host, whose membership provider checks the teller's password
            R Post<R>(string method, Framework.Definitions.Transform.TransformRequestBase request) => Users.Post<R>("TransactionService", method, Signed(request));

            var capture = Post<CaptureTransactionRes>("CaptureTransaction", new CaptureTransactionReq { TransactionId = (int)shop.SaleId, Amount = 50, UserName = teller.UserName, UserPassword = "Teller-Pass-1" });
            Assert.Equal("InvalidCapterRequestForOriginalTransaction", capture.Errors.Single());
            Assert.Equal("InvalidUserName", Post<CaptureTransactionRes>("CaptureTransaction", new CaptureTransactionReq { TransactionId = (int)shop.SaleId, Amount = 50, UserName = teller.UserName, UserPassword = "wrong" }).Errors.Single());
            var voided = Post<VoidAuthTransactionRes>("VoidAuthTransaction", new VoidAuthTransactionReq { TransactionId = (int)shop.SaleId, UserName = teller.UserName, UserPassword = "Teller-Pass-1" });
            Assert.Equal("ERR_UNABLE_TO_REVERSE", voided.Errors.Single()); // the books terminal takes no voids
            var refund = Post<RefundTransactionRes>("RefundTransaction", new RefundTransactionReq { TransactionId = shop.SaleId, Amount = 80, RefundReason = "Returned", UserName = teller.UserName, UserPassword = "Teller-Pass-1" });
            Assert.Equal("InvalidTransactionRefundAmount", refund.Errors.Single()); // 80.00 of a sale of 50.00
        }

        private static class Errors
        {
            public const string InvalidRequest = "InvalidRequest";
        }
    }
}

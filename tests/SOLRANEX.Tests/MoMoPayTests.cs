/*
 * Tests MoMo Pay flows against a local MoMo Pay HTTP service on port 8096. Each test builds a bank
 * with a MoMo Pay host and a merchant with its terminal. It then starts a request to pay, a
 * settlement job, a balance check or a delivery transfer. Each of these leaves a pending request
 * in MoMoPayCallBackManager.PendingRequests, a static dictionary keyed by Guid that all tests
 * share. The test finds its entry by reference or by transaction id, makes it due with CheckNow
 * and runs the manager's check once. It then reads the results back from callback request rows,
 * transactions, settlement rows and AMS transactions.
 */
using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Core.BackgroundJobs;
using Framework.Definitions;
using Framework.MerchantManagement;
using SOLRANEX.DBHelper;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// MoMo Pay requests to pay and transfers after delivery, sent to the MoMo Pay stand-in (stubs/momo-pay.py) and checked
    /// by the callback manager as the host's recurring job runs it
    /// </summary>
    public class MoMoPayTests
    {
        /// <summary>
        /// Shared source of the random host, merchant, terminal and mobile digits.
        /// </summary>
        private static readonly Random Numbers = new Random();

        static MoMoPayTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Users).TypeHandle); // the MoMo Pay stand-in
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Database).TypeHandle); // where the jobs are enqueued
        }

        /// <summary>
        /// A bank with its MoMo Pay host, and a MoMo Pay merchant of it with its terminal
        /// </summary>
        private class Shop
        {
            public Merchant Merchant;
            /// <summary>
            /// NodeId is the terminal row's key, which requests pass as TerminalNodeId; TerminalId
            /// is the random eight-digit id stored on that row.
            /// </summary>
            public int NodeId;
            public decimal TerminalId;
            public MomoPayAccount Account;
        }

        private static Shop NewShop()
        {
            // A new bank for each shop, named with a GUID.
            var bankId = DataAccess.Insert(new Bank { Name = "MoMo " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id");
            // The host points at the local MoMo Pay service and uses the MoMo Pay API message
            // format.
            DataAccess.Insert(new Host { HostId = Numbers.Next(100000, 999999), HostName = "MoMo Pay", ServerIp1 = "http://127.0.0.1:8096", BankId = bankId,
                CommunicationMessageFormatId = (int)MessageFormat.TXN_MOMOPayAPI, CommuncationMessageTypeId = 4 }, "HostRefId");
            // The server is initialised after the host row exists, so its host list includes this
            // bank's host; the delivery test looks the host up there by bank id.
            MWServer.Instance.InitMWServer(null);
            // The MoMo Pay number is "2567" plus eight random digits, twelve digits in all.
            var shop = new Shop { Account = new MomoPayAccount { MomoPayMobileNumber = "2567" + Numbers.Next(10000000, 99999999) } };
            // The account's key is written back so the merchant below can refer to it.
            shop.Account.Id = DataAccess.Insert(shop.Account, "Id");
            shop.Merchant = new Merchant { MerchantName = "Kampala Books", BankId = bankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true,
                IsTerminalsActive = true, IsMoMoPay = true, MomoPayAccountId = shop.Account.Id, CategoryCodeId = 5661 };
            shop.Merchant.MerchantRefId = (int)DataAccess.Insert(shop.Merchant, "MerchantRefId");
            // the merchant as its save keeps it in the cache
            Framework.Manager.CacheManager.Instance.AddNewMerchant(new CachedMerchant { MerchantRefId = shop.Merchant.MerchantRefId, MerchantId = shop.Merchant.MerchantId, BankId = bankId });
            shop.TerminalId = Numbers.Next(10000000, 99999999);
            shop.NodeId = (int)DataAccess.Insert(new Terminal { TerminalId = shop.TerminalId, Name = "Books till", MerchantRefId = shop.Merchant.MerchantRefId,
                BankId = bankId, Status = (int)Status.ACTIVE }, "NodeId");
            // Links the terminal to the merchant as the primary one.
            DataAccess.Insert(new TerminalMerchant { NodeId = shop.NodeId, MerchantRefId = shop.Merchant.MerchantRefId, IsPrimary = true }, "Id");
            return shop;
        }

        /// <summary>
        /// The callback manager's run once the request's time has come
        /// </summary>
        private static void CheckNow(Guid reference)
        {
            // The dictionary indexer throws KeyNotFoundException when the reference is not
            // pending. Setting RunTime to now lets the single check below handle the request
            // without waiting for its scheduled time.
            MoMoPayCallBackManager.PendingRequests[reference].RunTime = DateTime.Now;
            MoMoPayCallBackManager.CheckPendingRequests();
        }

        [Fact]
        public void A_request_to_pay_reaches_MoMo_Pay_and_once_paid_is_stored_as_the_merchant_s_sale()
        {
            var shop = NewShop();

            var user = Database.SignedInUser();

            // Sends a request to pay 2500 from the shop's terminal to a receiver number; the
            // answer carries the reference under which the request is pending.
            var sent = new SendR2PService().ExecuteOperation(new SendR2PReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId,
                MerchantRefId = shop.Merchant.MerchantRefId, TerminalNodeId = shop.NodeId, TxnAmount = 2500, ReceiverMobileNumber = "256772123456" });

            Assert.True(sent.Success == SuccessEnum.Success, sent.Success + " " + string.Join(", ", sent.Errors ?? new System.Collections.Generic.List<string>()));
            // The reference is a GUID string and is also the request's key in PendingRequests.
            var reference = Guid.Parse(sent.MoMoPayR2PRef);
            CheckNow(reference);
            var request = MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(reference);
            // After one check the request is marked Received, its transaction is the merchant's
            // sale of 2500, and the request is no longer pending.
            Assert.Equal((int)MOMOPayConstants.MOMOPayCallBackStatus.Received, request.CallBackStatus);
            var sale = TransactionDBHelper.GetTransaction(request.TransactionId.Value);
            Assert.Equal(shop.Merchant.MerchantRefId, sale.MerchantRefId);
            Assert.Equal(2500, sale.Amount);
            Assert.False(MoMoPayCallBackManager.PendingRequests.ContainsKey(reference));
            // the paid amount, held once when it was paid, is completed (in the background): nothing keeps running
            for (var i = 0; i < 50 && ShadowBalanceDBHelper.GetShadowBalance(shop.Merchant.MerchantRefId).RunningDR != 0; i++) System.Threading.Thread.Sleep(100);
            Assert.Equal(0, ShadowBalanceDBHelper.GetShadowBalance(shop.Merchant.MerchantRefId).RunningDR);
        }

        [Fact]
        public void The_transfer_after_delivery_job_transfers_a_due_amount_to_the_merchant_and_its_status_check_settles_it()
        {
            var shop = NewShop();
            // The bank's commission merchant, with an empty MoMo Pay account inserted inline for
            // it.
            DataAccess.Insert(new Merchant { MerchantName = "Bank commission", BankId = shop.Merchant.BankId, MerchantId = Numbers.Next(100000000, 999999999), IsBankCommissionMerchant = true,
                MomoPayAccountId = DataAccess.Insert(new MomoPayAccount(), "Id") }, "MerchantRefId");
            // A master transaction of 3000 and a sale of 2000, linked below as a settlement after
            // delivery.
            var master = TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = 3000, MerchantRefId = shop.Merchant.MerchantRefId, CurrencyId = 818 });
            var sale = TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = 2000, MerchantRefId = shop.Merchant.MerchantRefId, CurrencyId = 818 });
            DataAccess.Insert(new AMSTransactions { TxnId = sale, Amount = 2000, NetAmount = 2000, MerchantRefID = shop.Merchant.MerchantRefId, CreateDateTime = DateTime.Now }, "AMSTransactionId");
            MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(new MomoPaySettelmentAfterDelivery { MasterTransactionId = master, TransactionId = sale,
                MerchantRefId = shop.Merchant.MerchantRefId, TerminalNodeId = shop.NodeId, Amount = 2000 });
            // The status row is Pending with a settlement time two days back, so it is due when
            // the job runs.
            var due = new MomoPayTransferAfterDeliveryStatus { TransactionId = sale, MerchantRefId = shop.Merchant.MerchantRefId, BankId = shop.Merchant.BankId.Value, CurrencyId = 818,
                NetAmount = 2000, Status = MomoPayTransferAfterDeliveryStatusEum.Pending, SettelmentDateTime = DateTime.Now.AddDays(-2) };
            MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(due);

            // SettleTransaction enqueues a Transfer job for the due row. The test takes the last
            // such job whose status argument has this row's Id and invokes it statically, so no
            // Hangfire worker is needed.
            MomoPayTransferAfterDeliveryBgJob.SettleTransaction();
            var job = Hangfire.JobStorage.Current.GetMonitoringApi().EnqueuedJobs("default", 0, int.MaxValue).Select(j => j.Value.Job)
                .Last(j => j.Method.Name == "Transfer" && ((MomoPayTransferAfterDeliveryStatus)j.Args[0]).Id == due.Id);
            job.Method.Invoke(null, job.Args.ToArray());

            // The transfer leaves one pending request for the sale and sets its status to
            // Requested. The check then marks the status Successful and settled, the callback
            // Success, and the sale's AMS row a withdrawal.
            var reference = MoMoPayCallBackManager.PendingRequests.Single(p => p.Value.TransactionId == sale).Key;
            Assert.Equal(MomoPayTransferAfterDeliveryStatusEum.Requested, MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(sale).Status);
            CheckNow(reference);
            var settled = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(sale);
            Assert.Equal(MomoPayTransferAfterDeliveryStatusEum.Successful, settled.Status);
            Assert.True(settled.IsSettled);
            Assert.Equal((int)MOMOPayConstants.MOMOPayCallBackStatus.Success, MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(reference).CallBackStatus);
            Assert.True(AMSTransactionsDBHelper.GetAMSTransactionByTxnId(sale).IsWithdrawal);
        }

        [Fact]
        public void The_auto_settlement_job_transfers_a_due_sale_to_the_merchant_and_its_status_check_settles_it()
        {
            var shop = NewShop();
            // The sale has ResponseCode 0 and the shop's terminal; its auto-settlement row is due
            // today.
            var sale = TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = 1500, MerchantRefId = shop.Merchant.MerchantRefId, CurrencyId = 818,
                ResponseCode = 0, TerminalNodeId = shop.NodeId });
            DataAccess.Insert(new AMSTransactions { TxnId = sale, Amount = 1500, NetAmount = 1500, MerchantRefID = shop.Merchant.MerchantRefId, CreateDateTime = DateTime.Now }, "AMSTransactionId");
            MomoPayAutoSettelmentTransactionsDbHelper.SaveAutoSettelmentTransactions(new MomoPayAutoSettelmentTransactions { TransactionId = sale, SettelmentDate = DateTime.Today });

            // This job is called directly and registers the pending request itself, with no
            // Hangfire step.
            MomoPayAutoSettelmentTxnBgJob.SettleMomoPayTransactions();

            var reference = MoMoPayCallBackManager.PendingRequests.Single(p => p.Value.TransactionId == sale).Key;
            CheckNow(reference);
            // After the check the callback is Completed, no due auto-settlement row is left for
            // the sale, and the sale's AMS row is a withdrawal of -1500, the sale amount with its
            // sign reversed.
            Assert.Equal((int)MOMOPayConstants.MOMOPayCallBackStatus.Completed, MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(reference).CallBackStatus);
            Assert.Empty(MomoPayAutoSettelmentTransactionsDbHelper.GetDueDateTransactions(DateTime.Now, sale));
            var withdrawal = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(sale);
            Assert.True(withdrawal.IsWithdrawal);
            Assert.Equal(-1500, withdrawal.Amount);
        }

        [Fact]
        public void A_merchant_s_held_refunds_are_settled_with_the_OVA_its_debt_requested_from_it_or_its_balance_transferred_to_it()
        {
            // Each case gets its own shop, a sale of the transfers amount, an in-progress held
            // refund of the refunds amount and a pending transfer after delivery of the transfers
            // amount. CheckMerchantBalance then leaves one pending request for that sale, and that
            // entry is returned.
            System.Collections.Generic.KeyValuePair<Guid, PendingRequest> Settle(long refunds, long transfers)
            {
                var shop = NewShop();
                var sale = TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = transfers, MerchantRefId = shop.Merchant.MerchantRefId, CurrencyId = 818 });
                MomoPayHoldRefundRequestDbHelper.SaveMomoPayHoldRefundRequest(new MomoPayHoldRefundRequest { MerchantRefId = shop.Merchant.MerchantRefId,
                    RefundTransactionAmount = refunds, Status = RefundRequestStatus.InProgress });
                MomoPayTransferAfterDeliveryStatusDbHelper.SaveMomoPayTransfetAfterDeliveryStatus(new MomoPayTransferAfterDeliveryStatus { TransactionId = sale,
                    MerchantRefId = shop.Merchant.MerchantRefId, BankId = shop.Merchant.BankId.Value, CurrencyId = 818, NetAmount = transfers, Status = MomoPayTransferAfterDeliveryStatusEum.Pending });

                MomoPayShared.CheckMerchantBalance(shop.Merchant.MerchantRefId, shop.NodeId, sale, shop.Merchant.BankId);

                return MoMoPayCallBackManager.PendingRequests.Single(p => p.Value.TransactionId == sale);
            }

            // In the first case refunds of 3000 face 1000 due, so 3000 - 1000 = 2000 is requested
            // from the merchant. In the second, 500 faces 2000, so 2000 - 500 = 1500 is
            // transferred to it.
            var requested = Settle(3000, 1000);
            var transferred = Settle(500, 2000);

            Assert.Equal((int)MoMoPayCallBackManager.CallBackReqType.ChkTransferFromMerchantToMomoPay, requested.Value.CallBackType);
            Assert.Equal(2000, requested.Value.TransactionAmount); // the debt above the merchant's balance, requested from it
            Assert.Equal((int)MomoPayEnums.EnumMomopayCallbacktype.Transferamounttomerchant, transferred.Value.CallBackType);
            Assert.Equal(1500, transferred.Value.TransactionAmount); // the balance above its debt, transferred to it
            // Only the request to the merchant is checked, and it must end as OperationSuccess.
            CheckNow(requested.Key);
            Assert.Equal((int)MoMoPayCallBackManager.CallBackReqStatus.OperationSuccess, MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requested.Key).CallBackStatus);
        }

        [Fact]
        public void The_delivery_amount_of_a_transfer_after_delivery_is_transferred_to_its_delivery_merchant_and_settled_by_its_check()
        {
            var courier = NewShop();
            // Marks the courier's MoMo Pay account as a delivery account; the account object
            // supplies @Id.
            DataAccess.Execute("UPDATE \"MomoPayAccount\" SET \"IsDelivery\" = true WHERE \"Id\" = @Id", courier.Account);
            // A master of 5700 and a delivery part of 700, each of which gets an AMS row below.
            var master = TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = 5700, MerchantRefId = courier.Merchant.MerchantRefId, CurrencyId = 818 });
            var delivery = TransactionDBHelper.SaveTransaction(new Transaction { Date = DateTime.Now, Amount = 700, MerchantRefId = courier.Merchant.MerchantRefId, CurrencyId = 818,
                TerminalNodeId = courier.NodeId });
            DataAccess.Insert(new AMSTransactions { TxnId = delivery, Amount = 700, NetAmount = 700, MerchantRefID = courier.Merchant.MerchantRefId, CreateDateTime = DateTime.Now }, "AMSTransactionId");
            DataAccess.Insert(new AMSTransactions { TxnId = master, Amount = 5700, NetAmount = 5700, MerchantRefID = courier.Merchant.MerchantRefId, CreateDateTime = DateTime.Now }, "AMSTransactionId");
            var deliveryPart = new MomoPaySettelmentAfterDelivery { MasterTransactionId = master, TransactionId = delivery, MerchantRefId = courier.Merchant.MerchantRefId, Amount = 700 };
            // deliveryPart.Id, read after this save, is passed below as DeliveryOriginalId and
            // used again to check the settlement.
            MomoPaySettelmentAfterDeliveryDbHelper.SaveMomoPaySettelmentAfterDelivery(deliveryPart);
            // The host that the shop's setup loaded for this bank; Single fails if the list holds
            // none or more than one for it.
            var host = MWServer.Instance.HostsFactory.HostsList.Single(h => h.BankId == courier.Merchant.BankId);

            // The object passed has only DeliveryOriginalId set, pointing at the saved delivery
            // part, and is sent with the host id and 5000.
            new ChkTransferStatusAfterDelivery().TransferDeliveryAmount(new MomoPaySettelmentAfterDelivery { DeliveryOriginalId = deliveryPart.Id }, host.HostID, 5000);

            // The transfer leaves a pending request for the delivery transaction. After its check
            // the delivery part is settled and its AMS row is a withdrawal of -700.
            CheckNow(MoMoPayCallBackManager.PendingRequests.Single(p => p.Value.TransactionId == delivery).Key);
            Assert.True(MomoPaySettelmentAfterDeliveryDbHelper.GetById(deliveryPart.Id).IsSettled);
            var withdrawal = AMSTransactionsDBHelper.GetAMSTransactionByTxnId(delivery);
            Assert.True(withdrawal.IsWithdrawal);
            Assert.Equal(-700, withdrawal.Amount);
        }
    }
}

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
        private readonly TransactionService service = new TransactionService();
        private readonly UserProfile user = Database.SignedInUser();

        private T Signed<T>(T request) where T : Framework.Definitions.Transform.TransformRequestBase
        {
            request.CurrentUserId = user.UserId;
            request.SessionId = user.CurrentSessionId;
            return request;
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

        private static Shop NewShop(bool isSVA = false)
        {
            var shop = new Shop { BankId = DataAccess.Insert(new Bank { Name = "Transactions " + Guid.NewGuid().ToString("N"), IsActive = true }, "Id") };
            DataAccess.Insert(new BankConfiguration { BankId = shop.BankId }, "Id");
            shop.Merchant = new Merchant { MerchantName = "Nile Books " + Guid.NewGuid().ToString("N").Substring(0, 6), BankId = shop.BankId, MerchantId = Numbers.Next(100000000, 999999999), IsActive = true, IsSVAAccount = isSVA };
            shop.Merchant.MerchantRefId = (int)DataAccess.Insert(shop.Merchant, "MerchantRefId");
            shop.NodeId = (int)DataAccess.Insert(new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Books POS", MerchantRefId = shop.Merchant.MerchantRefId, BankId = shop.BankId, Status = 1 }, "NodeId");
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

        private static class Errors
        {
            public const string InvalidRequest = "InvalidRequest";
        }
    }
}

/*
 * Tests SupportTicketService and the transaction-route operations end to end against the database.
 * MerchantTerminal writes a merchant, a terminal and the link between them. The first test uses
 * two such pairs to show that a ticket is taken only for a terminal linked to the ticket's
 * merchant. It then adds a message, fetches, lists and searches the ticket. The second test saves
 * a route, refuses a second one with the same bank and BIN, then fetches, lists, searches and
 * deletes it.
 */
using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.SupportTicketMessages;
using Common.Message.TransactionRouteMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using SOLRANEX.TransactionRouteManagement;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// Every call is made as the signed-in user, passing its id and current session id.
    /// </summary>
    public class SupportTicketServiceTests
    {
        /// <summary>
        /// Shared source of random merchant, terminal and BIN numbers.
        /// </summary>
        private static readonly Random Numbers = new Random();

        /// <summary>
        /// A terminal of a new merchant; answers the merchant's ref id and the terminal's node id
        /// </summary>
        private static Tuple<int, int> MerchantTerminal()
        {
            // The name "Cairo Coffee" is what Fetch is expected to report as the ticket's merchant
            // name.
            var merchantRefId = (int)DataAccess.Insert(new Merchant { MerchantName = "Cairo Coffee", MerchantId = Numbers.Next(100000, 999999) }, "MerchantRefId");
            var nodeId = (int)DataAccess.Insert(new Terminal { TerminalId = Numbers.Next(10000000, 99999999), Name = "Coffee POS" }, "NodeId");
            // Only this link ties the terminal to its merchant. The terminal's own row names no
            // merchant.
            DataAccess.Insert(new TerminalMerchant { NodeId = nodeId, MerchantRefId = merchantRefId, IsPrimary = true }, "Id");
            return Tuple.Create(merchantRefId, nodeId);
        }

        [Fact]
        public void A_ticket_on_a_terminal_of_the_merchant_is_saved_answered_fetched_and_searched_and_one_on_another_terminal_refused()
        {
            // Two separate merchant–terminal pairs. The second terminal has no link to the first
            // merchant.
            var ours = MerchantTerminal();
            var theirs = MerchantTerminal();
            var agent = Database.SignedInUser();
            // The user is made an Agent of the first merchant. It is saved so the change is in the
            // database, not only on this object.
            agent.UserType = SystemUserType.Agent.ToString();
            agent.MerchantRefId = ours.Item1;
            UserProfileDBHelper.SaveUserProfile(agent);
            var service = new SupportTicketService();
            // Every ticket names the first merchant. Only the terminal node changes between calls.
            Func<int, SaveSupportTicketRes> open = nodeId => service.Save(new SaveSupportTicketReq
            {
                CurrentUserId = agent.UserId,
                SessionId = agent.CurrentSessionId,
                MerchantRequest = new MerchantRequest { MerchantRefId = ours.Item1, TerminalNodeId = nodeId, RequestDetails = "Screen is broken", CreatorId = agent.UserId }
            });

            var saved = open(ours.Item2);
            // This terminal belongs to the other merchant, so this save is expected to be refused.
            var refused = open(theirs.Item2);
            // The message is attached to the first ticket through its MerchantRequestId.
            var message = service.SaveTicketMessage(new SaveTicketMessageReq { CurrentUserId = agent.UserId, SessionId = agent.CurrentSessionId, MerchantRequestMessage = new MerchantRequestMessage { MerchantRequestId = saved.MerchantRequestId, MessageDetails = "A technician is on the way" } });

            Assert.Equal(SuccessEnum.Success, saved.Success);
            // The refusal carries exactly this one error.
            Assert.Equal(new[] { "This terminal is not related to this merchant" }, refused.Errors);
            Assert.Equal(SuccessEnum.Success, message.Success);
            var fetched = service.Fetch(new FetchSupportTicketReq { CurrentUserId = agent.UserId, SessionId = agent.CurrentSessionId, MerchantRequestId = saved.MerchantRequestId });
            Assert.Equal("Cairo Coffee", fetched.MerchantRequest.MerchantName);
            // Single requires the ticket to hold only the one message saved above.
            Assert.Equal("A technician is on the way", fetched.MerchantRequestMessages.Single().MessageDetails);
            Assert.Contains(service.FetchAll(new FetchAllSupportTicketReq { CurrentUserId = agent.UserId, SessionId = agent.CurrentSessionId }).MerchantRequestList, t => t.Id == saved.MerchantRequestId);
            var found = service.Search(new SearchSupportTicketReq { CurrentUserId = agent.UserId, SessionId = agent.CurrentSessionId, MerchantRefId = ours.Item1, DisplayLength = 10 });
            // The merchant is new, so searching by it is expected to find only the first ticket.
            // This also shows that the refused ticket was not stored.
            Assert.Equal(new[] { saved.MerchantRequestId }, found.MerchantRequestList.Select(t => t.Id));
        }

        [Fact]
        public void A_route_is_saved_fetched_searched_and_deleted_and_a_BIN_is_routed_once_for_a_bank()
        {
            var user = Database.SignedInUser();
            // Code "RB" is what the search below expects as the route's BankCode.
            var bankId = DataAccess.Insert(new Bank { Name = "Routes " + Guid.NewGuid().ToString("N"), Code = "RB" }, "Id");
            // A random six-digit BIN, so no earlier run has routed it for this new bank.
            var bin = Numbers.Next(100000, 999999).ToString();
            Func<TransactionRoute, SaveTransactionRouteRes> save = route => new SaveTransactionRoute().ExecuteOperation(new SaveTransactionRouteReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, Route = route });

            var saved = save(new TransactionRoute { BankId = bankId, Bin = bin, HostRefId = 1 });
            // The same bank and BIN with another host. The test expects a refusal, so the host
            // does not make a route distinct.
            var again = save(new TransactionRoute { BankId = bankId, Bin = bin, HostRefId = 2 });

            Assert.Equal(SuccessEnum.Success, saved.Success);
            Assert.Equal(new[] { "This BIN already used before with this bank!" }, again.Errors);
            Assert.Equal(bin, new FetchTransactionRoute().ExecuteOperation(new FetchTransactionRouteReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, Id = saved.Id }).Route.Bin);
            Assert.Contains(new FetchAllTransactionRoute().ExecuteOperation(new FetchAllTransactionRouteReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId }).Routes, r => r.Id == saved.Id);
            // The bank is new, so searching by it should find only the route saved above.
            var found = new SearchTransactionRoute().ExecuteOperation(new SearchTransactionRouteReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, BankId = bankId, DisplayLength = 10 }).Routes.Single();
            Assert.Equal("RB", found.BankCode);
            new DeleteTransactionRoute().ExecuteOperation(new DeleteTransactionRouteReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, Id = saved.Id });
            // After the delete, the helper finds no route with that id.
            Assert.Null(TransactionRouteDBHelper.GetTransactionRoute(saved.Id));
        }
    }
}

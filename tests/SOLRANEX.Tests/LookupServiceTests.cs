/*
 * Tests LookupService.Fetch and FetchWithSearch against lookup rows the schema seeds, and the
 * refusals of its session check: a wrong session, an idle session and an unknown user. Request
 * builds a request signed with a fresh user's id and session.
 */
using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.LookupMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using Xunit;

namespace SOLRANEX.Tests
{
    public class LookupServiceTests
    {
        private static FetchLookupReq Request(UserProfile user, LookupEntities entity)
        {
            // EntityWithSearch is set too, so the same request serves FetchWithSearch.
            return new FetchLookupReq { CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, Entity = entity, EntityWithSearch = entity };
        }

        [Fact]
        public void Fetch_returns_the_lookups_stored_for_the_entity()
        {
            var response = new LookupService().Fetch(Request(Database.SignedInUser(), LookupEntities.UserGroup));

            Assert.Equal(SuccessEnum.Success, response.Success);
            // The schema seeds group "1" as Administrator, and each returned row must belong to
            // the entity asked for.
            Assert.Contains(response.Lookup, l => l.Value == "1" && l.DisplayName == "Administrator");
            Assert.All(response.Lookup, l => Assert.Equal("UserGroup", l.Entity));
        }

        [Fact]
        public void Fetch_leaves_out_the_test_benefit_type_outside_production()
        {
            var response = new LookupService().Fetch(Request(Database.SignedInUser(), LookupEntities.BenefitType));

            Assert.Equal(SuccessEnum.Success, response.Success);
            Assert.Contains(response.Lookup, l => l.Value == "101");
            // The test name calls "105" the test benefit type. It is expected to be missing here,
            // while seeded "101" is present.
            Assert.DoesNotContain(response.Lookup, l => l.Value == "105");
        }

        [Fact]
        public void FetchWithSearch_returns_the_lookups_whose_name_holds_the_text()
        {
            var request = Request(Database.SignedInUser(), LookupEntities.UserGroup);
            // The lowercase "mak" must match "Maker", so the match ignores case. It is expected to
            // be the only seeded group name that contains the text.
            request.SearchTxt = "mak";

            var response = new LookupService().FetchWithSearch(request);

            Assert.Equal(SuccessEnum.Success, response.Success);
            Assert.Equal(new[] { "Maker" }, response.Lookup.Select(l => l.DisplayName));
        }

        [Fact]
        public void A_call_with_another_session_is_refused_with_the_ticket_of_its_logged_exception()
        {
            var request = Request(Database.SignedInUser(), LookupEntities.UserGroup);
            request.SessionId = "another session";

            var response = new LookupService().Fetch(request);

            Assert.Equal(SuccessEnum.AccessException, response.Success);
            // A refused call carries no lookups, only the error and the ticket of its logged
            // exception.
            Assert.Null(response.Lookup);
            Assert.Equal(new[] { UserModuleConstants.AnotherSessionLogin }, response.Errors);
            var logId = long.Parse(response.ErrorTicket.Substring("ERR-".Length));
            Assert.Equal(UserModuleConstants.AnotherSessionLogin,
                DataAccess.QueryFirst<string>("SELECT \"Message\" FROM \"ExceptionLog\" WHERE \"Id\" = @logId", new { logId }));
        }

        [Fact]
        public void A_session_idle_past_the_logout_timeout_is_refused()
        {
            // Last activity two hours back is expected to lie past the logout timeout.
            var response = new LookupService().Fetch(Request(Database.SignedInUser(DateTime.Now.AddHours(-2)), LookupEntities.UserGroup));

            Assert.Equal(SuccessEnum.AccessException, response.Success);
            Assert.Equal(new[] { UserModuleConstants.SessionTerminated }, response.Errors);
        }

        [Fact]
        public void A_call_for_an_unknown_user_is_refused()
        {
            // No user has id -1, so the call is refused before its session is looked at.
            var response = new LookupService().Fetch(new FetchLookupReq { CurrentUserId = -1, SessionId = "none", Entity = LookupEntities.UserGroup });

            Assert.Equal(SuccessEnum.AccessException, response.Success);
            Assert.Equal(new[] { UserModuleConstants.UserNotAuthorizes }, response.Errors);
        }
    }
}

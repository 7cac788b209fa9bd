/*
 * Tests SurveyService and the survey operations against the database. Every service call goes
 * through Signed, which stamps the request with the test user's id and session. The tests save and
 * find surveys, and update a question's answers by sending the ones to keep plus new ones with
 * negative ids. They also link questions to a survey through a "|"-ended id list, read the linked
 * questions back through SurveyQuestions, and store a user's answers. The last test expects
 * SurveyQuestions to answer for the survey it has just saved, so it relies on no other test saving
 * a newer active survey at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.SurveyManagement;
using Common.Message.SurveyMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Services.Transform;
using SOLRANEX.SurveyManagement;
using Xunit;

namespace SOLRANEX.Tests
{
    /// <summary>
    /// xUnit runs the classes in one collection one after another, never in parallel with each
    /// other.
    /// </summary>
    [Collection("The last active survey and the host list")] // a sign-in and SurveyQuestions ask the newest active survey, which this class saves
    public class SurveyServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test signs in its own user.
        /// </summary>
        private readonly UserProfile user = Database.SignedInUser();

        /// <summary>
        /// Fills the user's id and session into the request and answers the same object, so a
        /// request can be built and signed in one expression.
        /// </summary>
        private T Signed<T>(T request) where T : Framework.Definitions.Transform.TransformRequestBase
        {
            request.CurrentUserId = user.UserId;
            request.SessionId = user.CurrentSessionId;
            return request;
        }

        /// <summary>
        /// Saves a question with its answers through the service; answers its id
        /// </summary>
        private long SaveQuestion(string title, SurveyQuestionType type, params string[] answers)
        {
            // Each new answer gets a distinct negative id (-1, -2, …), the form the next test also
            // uses to mark answers to add.
            var saved = new SurveyService().SaveQuestionsForSurvey(Signed(new SaveQuestionsForSurveyReq
            {
                QuestionForSurvey = new QuestionsForSurvey { QuestionTitle = title, QuestionTitleAr = title, QuestionType = (int)type },
                QuestionsAnswerForSurvey = answers.Select((a, i) => new QuestionsAnswerForSurvey { Id = -1 - i, QuestionAnswer = a }).ToList()
            }));
            Assert.Equal(SuccessEnum.Success, saved.Success);
            // Answers the saved question's id, used later to fetch it or link it.
            return saved.Id;
        }

        [Fact]
        public void A_survey_is_saved_found_and_fetched()
        {
            // A title unique to this run, so the search below can expect exactly one match.
            var title = "Survey " + Guid.NewGuid().ToString("N");

            var id = new SurveyService().Save(Signed(new SaveSurveyReq { Survey = new Survey { Title = title, IsActive = true } })).Id;
            var found = new SurveyService().Search(Signed(new SearchSurveyReq { Title = title, IsActive = true, DisplayLength = 10 }));
            var fetched = new SurveyService().Fetch(Signed(new FetchSurveyReq { Id = id })).Survey;

            Assert.Equal(id, found.Surveys.Single().Id);
            Assert.Equal(1, found.TotalCount);
            Assert.Equal(title, fetched.Title);
        }

        [Fact]
        public void Saving_a_question_again_keeps_the_answers_still_sent_and_adds_the_new_ones()
        {
            var title = "Question " + Guid.NewGuid().ToString("N");
            var id = SaveQuestion(title, SurveyQuestionType.SingleSelect, "Yes", "No");
            var answers = new SurveyService().FetchQuestionsForSurvey(Signed(new FetchQuestionsForSurveyReq { Id = id })).QuestionsAnswerForSurvey;

            // Saving with the question's id again sends "Yes" as fetched, with its stored id,
            // leaves "No" out and adds "Maybe" with a negative id.
            new SurveyService().SaveQuestionsForSurvey(Signed(new SaveQuestionsForSurveyReq
            {
                QuestionForSurvey = new QuestionsForSurvey { Id = id, QuestionTitle = title, QuestionType = (int)SurveyQuestionType.SingleSelect },
                QuestionsAnswerForSurvey = new List<QuestionsAnswerForSurvey> { answers.First(a => a.QuestionAnswer == "Yes"), new QuestionsAnswerForSurvey { Id = -1, QuestionAnswer = "Maybe" } }
            }));
            var fetched = new SurveyService().FetchQuestionsForSurvey(Signed(new FetchQuestionsForSurveyReq { Id = id }));

            // "No" is gone, and the order is kept: the kept answer first, then the added one.
            Assert.Equal(new[] { "Yes", "Maybe" }, fetched.QuestionsAnswerForSurvey.Select(a => a.QuestionAnswer));
            Assert.Equal(title, new SurveyService().SearchQuestionsForSurvey(Signed(new SearchQuestionsForSurveyReq { QuestionTitle = title })).Surveys.Single().QuestionTitle);
            Assert.Contains(new SurveyService().FetchAllQuestionsForSurvey(Signed(new FetchAllQuestionsForSurveyReq())).QuestionForSurvey, q => q.Id == id);
        }

        [Fact]
        public void SaveSurveyQuestions_orders_the_questions_and_drops_those_left_out_and_a_user_answers_them()
        {
            var surveyId = new SurveyService().Save(Signed(new SaveSurveyReq { Survey = new Survey { Title = "Ordered", IsActive = true } })).Id;
            var choice = SaveQuestion("Pick", SurveyQuestionType.SingleSelect, "Red", "Blue");
            // A question of type number 3, saved with no answers. It takes the free text "Fine"
            // below.
            var words = SaveQuestion("Say", (SurveyQuestionType)3);
            var dropped = SaveQuestion("Dropped", SurveyQuestionType.SingleSelect, "A");
            // Links only the question to be dropped, so the next call has something to remove. Ids
            // are written each followed by "|".
            new SurveyService().SaveSurveyQuestions(Signed(new SaveSurveyQuestionsReq { SurveyId = surveyId, OrderQuestions = dropped + "|" }));

            // Sends words before choice. The link made by the call above is expected to be
            // dropped.
            new SurveyService().SaveSurveyQuestions(Signed(new SaveSurveyQuestionsReq { SurveyId = surveyId, OrderQuestions = words + "|" + choice + "|" }));
            var linked = new SurveyService().FetchAllSurveyQuestions(Signed(new FetchAllSurveyQuestionsReq { SurveyId = surveyId })).SurveyQuestions;

            // SaveQuestion answers long ids, which are cast to int to compare with QuestionId.
            Assert.Equal(new[] { (int)words, (int)choice }, linked.Select(q => q.QuestionId));
            // Called with an empty request, it is expected to answer this test's survey with its
            // questions in the order just set.
            var questions = new SurveyQuestions().ExecuteOperation(new SurveyQuestionsReq()).Questions;
            Assert.Equal(new[] { "Say", "Pick" }, questions.Select(q => q.QuestionTitle));
            // questions[1] is "Pick". This finds the stored id of its "Blue" answer.
            var blue = questions[1].QuestionAnswers.Single(a => a.QuestionAnswerValue == "Blue").QuestionsAnswerId;

            // A text answer for "Say", and for "Pick" the id of Blue together with -5, which names
            // no answer of that question.
            new SaveUserSurvey().ExecuteOperation(new SaveUserSurveyRequest
            {
                UserProfileId = user.UserId,
                AnswerQuestions = new List<AnswerQuestion>
                {
                    new AnswerQuestion { SurveyQuestionId = questions[0].SurveyQuestionId, QuestionAnswerValue = "Fine" },
                    new AnswerQuestion { SurveyQuestionId = questions[1].SurveyQuestionId, QuestionAnswerIds = new List<long> { blue, -5 } }
                }
            });

            // Reads this user's answer details for this survey, ordered by Id so the comparisons
            // below have a fixed order.
            var details = DataAccess.Query<UserProfileSurveysAnswerDetail>("SELECT d.* FROM \"UserProfileSurveysAnswerDetail\" d JOIN \"UserProfileSurveysAnswer\" a ON a.\"Id\" = d.\"UserProfileSurveysAnswerId\" " +
                "WHERE a.\"UserId\" = @UserId AND a.\"SurveyId\" = @surveyId ORDER BY d.\"Id\"", new { user.UserId, surveyId });
            // Two rows only: the -5 id is expected to leave no row. The text answer keeps a value
            // and no answer id, and the choice keeps an id and no value.
            Assert.Equal(new[] { "Fine", null }, details.Select(d => d.AnswerValue));
            Assert.Equal(new long?[] { null, blue }, details.Select(d => d.QuestionsAnswerForSurveyId));
        }
    }
}

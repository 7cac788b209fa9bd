/*
 * Exposes the ISurvey contract through the transform base: every method uses ExecuteOperation to
 * create a new operation object of its own type and returns that operation's response for the
 * request. Surveys and their questions are handled by separate operation classes. This class adds
 * no checks, ordering or state between calls, so nothing here requires a survey to be saved before
 * its questions.
 */
using Framework.Interfaces;
using SOLRANEX.SurveyManagement;
using Common.Message.SurveyMessages;
using SOLRANEX.Services.Interfaces.Transform;
using System.ServiceModel;

namespace SOLRANEX.Services.Transform
{
    public class SurveyService : SOLRANEXTransformServiceBase, ISurvey
    {
        #region ISurvey Members

        public SearchSurveyRes Search(SearchSurveyReq request)
        {
            return ExecuteOperation<SearchSurvey, SearchSurveyReq, SearchSurveyRes>(request);
        }

        public FetchSurveyRes Fetch(FetchSurveyReq request)
        {
            return ExecuteOperation<FetchSurvey, FetchSurveyReq, FetchSurveyRes>(request);
        }

        public SaveSurveyRes Save(SaveSurveyReq request)
        {
            return ExecuteOperation<SaveSurvey, SaveSurveyReq, SaveSurveyRes>(request);
        }

        /// <summary>
        /// The question-related calls have near-identical names that map to distinct operations:
        /// SearchQuestionsForSurvey, FetchQuestionsForSurvey and FetchAllQuestionsForSurvey here,
        /// and FetchAllSurveyQuestions further down.
        /// </summary>
        public SearchQuestionsForSurveyRes SearchQuestionsForSurvey(SearchQuestionsForSurveyReq request)
        {
            return ExecuteOperation<SearchQuestionsForSurvey, SearchQuestionsForSurveyReq, SearchQuestionsForSurveyRes>(request);
        }

        public FetchQuestionsForSurveyRes FetchQuestionsForSurvey(FetchQuestionsForSurveyReq request)
        {
            return ExecuteOperation<FetchQuestionsForSurvey, FetchQuestionsForSurveyReq, FetchQuestionsForSurveyRes>(request);
        }

        public FetchAllQuestionsForSurveyRes FetchAllQuestionsForSurvey(FetchAllQuestionsForSurveyReq request)
        {
            return ExecuteOperation<FetchAllQuestionsForSurvey, FetchAllQuestionsForSurveyReq, FetchAllQuestionsForSurveyRes>(request);
        }

        public SaveQuestionsForSurveyRes SaveQuestionsForSurvey(SaveQuestionsForSurveyReq request)
        {
            return ExecuteOperation<SaveQuestionsForSurvey, SaveQuestionsForSurveyReq, SaveQuestionsForSurveyRes>(request);
        }

        public FetchAllSurveyQuestionsRes FetchAllSurveyQuestions(FetchAllSurveyQuestionsReq request)
        {
            return ExecuteOperation<FetchAllSurveyQuestions, FetchAllSurveyQuestionsReq, FetchAllSurveyQuestionsRes>(request);
        }

        /// <summary>
        /// SaveSurveyQuestions and SaveQuestionsForSurvey run different operation classes, so
        /// changing one does not affect the other.
        /// </summary>
        public SaveSurveyQuestionsRes SaveSurveyQuestions(SaveSurveyQuestionsReq request)
        {
            return ExecuteOperation<SaveSurveyQuestions, SaveSurveyQuestionsReq, SaveSurveyQuestionsRes>(request);
        }

        #endregion
    }
}

/*
 * Defines the survey operations in two groups. Surveys themselves are searched, fetched and saved.
 * Questions are handled by SearchQuestionsForSurvey, FetchQuestionsForSurvey,
 * FetchAllQuestionsForSurvey and SaveQuestionsForSurvey, plus FetchAllSurveyQuestions and
 * SaveSurveyQuestions. All are JSON POSTs with bare bodies, each taking one request message.
 */
using Common.Message.SurveyMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface ISurvey
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchSurveyRes Search(SearchSurveyReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchSurveyRes Fetch(FetchSurveyReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveSurveyRes Save(SaveSurveyReq request);

        /// <summary>
        /// The QuestionsForSurvey operations and the SurveyQuestions operations have near-identical
        /// names but distinct message types. Since the route is the method name, check which pair a
        /// client expects.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchQuestionsForSurveyRes SearchQuestionsForSurvey(SearchQuestionsForSurveyReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchQuestionsForSurveyRes FetchQuestionsForSurvey(FetchQuestionsForSurveyReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllQuestionsForSurveyRes FetchAllQuestionsForSurvey(FetchAllQuestionsForSurveyReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveQuestionsForSurveyRes SaveQuestionsForSurvey(SaveQuestionsForSurveyReq request);

        /// <summary>
        /// FetchAllSurveyQuestions differs from FetchAllQuestionsForSurvey above in both route and
        /// message types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllSurveyQuestionsRes FetchAllSurveyQuestions(FetchAllSurveyQuestionsReq request);

        /// <summary>
        /// SaveSurveyQuestions likewise differs from SaveQuestionsForSurvey in both route and
        /// message types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveSurveyQuestionsRes SaveSurveyQuestions(SaveSurveyQuestionsReq request);
    }
}

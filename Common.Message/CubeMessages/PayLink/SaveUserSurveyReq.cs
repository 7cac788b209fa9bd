using System;
using System.Collections.Generic;
using Common.Message.SurveyManagement;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The signed-in user's answers to the survey questions that Login answered
    /// </summary>
    public class SaveUserSurveyReq : PayLinkRequestBase
    {
        public List<AnswerQuestion> AnswerQuestions { get; set; }
    }
}

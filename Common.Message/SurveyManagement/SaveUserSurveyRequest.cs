/*
 * Submits one user's survey replies: UserProfileId names the user and AnswerQuestions holds their
 * AnswerQuestion entries.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions;

namespace Common.Message.SurveyManagement
{
    public class SaveUserSurveyRequest : RequestBase
    {
        public long UserProfileId { get; set; }
        public List<AnswerQuestion> AnswerQuestions { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A survey's question with one of its answers (none for a question answered in words)
    /// </summary>
    public class SurveyQuestionsResponse
    {
        public long SurveyId { get; set; }
        public long SurveyQuestionId { get; set; }
        public string QuestionTitle { get; set; }
        public string QuestionTitleAr { get; set; }
        public int QuestionType { get; set; }
        public long? QuestionsAnswerId { get; set; }
        public string QuestionAnswer { get; set; }
        public string QuestionAnswerAR { get; set; }
    }
}

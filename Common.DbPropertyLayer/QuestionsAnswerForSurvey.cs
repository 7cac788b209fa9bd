using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// An answer that a question offers
    /// </summary>
    public class QuestionsAnswerForSurvey
    {
        public long Id { get; set; }
        public long QuestionsForSurveyId { get; set; }
        public string QuestionAnswer { get; set; }
        public string QuestionAnswerAR { get; set; }
    }
}

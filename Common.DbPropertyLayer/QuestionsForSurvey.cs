using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A question that surveys may ask
    /// </summary>
    public class QuestionsForSurvey
    {
        public long Id { get; set; }
        public string QuestionTitle { get; set; }
        public string QuestionTitleAr { get; set; }
        public int QuestionType { get; set; }
        public int TotalCount { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A question asked by a survey, at its place in the survey's order
    /// </summary>
    public class SurveyQuestion
    {
        public long Id { get; set; }
        public long SurveyId { get; set; }
        public int QuestionId { get; set; }
        public int QuestionOrder { get; set; }
    }
}

/*
 * Holds a user's reply to one survey question as a list of answer ids plus a text value.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.SurveyManagement
{
    public class AnswerQuestion
    {
        public long SurveyQuestionId { get; set; }
        public List<long> QuestionAnswerIds { get; set; }
        public string QuestionAnswerValue { get; set; }
    }
}

/*
 * One answer option of a Question, keyed by QuestionsAnswerId, with the paired strings
 * QuestionAnswerValue and QuestionAnswerValueAR.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.SurveyManagement
{
    public class QuestionAnswer
    {
        public long QuestionsAnswerId { get; set; }
        public string QuestionAnswerValue { get; set; }
        public string QuestionAnswerValueAR { get; set; }
    }
}

/*
 * Describes one survey question: two title strings, QuestionTitle and QuestionTitleAR, an int
 * QuestionType code and a list of QuestionAnswer options.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.SurveyManagement
{
    public class Question
    {
        public long SurveyQuestionId { get; set; }
        public string QuestionTitle { get; set; }
        public string QuestionTitleAR { get; set; }
        public int QuestionType { get; set; }
        public List<QuestionAnswer> QuestionAnswers { get; set; }
    }
}

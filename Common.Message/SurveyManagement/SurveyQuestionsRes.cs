/*
 * Response holding a list of Question objects, each with its own QuestionAnswer options.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions;

namespace Common.Message.SurveyManagement
{
    public class SurveyQuestionsRes : ResponseBase
    {
        public List<Question> Questions { get; set; }
    }
}

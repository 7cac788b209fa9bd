/*
 * Three string constants whose values repeat their names. SurveyQuestionConstants holds the same
 * two action and controller values.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class SurveyConstants
    {
        public const string ActionName = "ActionName";
        public const string ControllerName = "ControllerName";
        public const string Title = "Title";
    }
}

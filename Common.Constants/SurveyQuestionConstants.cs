/*
 * Action and controller name constants, identical in value to those in SurveyConstants.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class SurveyQuestionConstants
    {
        public const string ActionName = "ActionName";
        public const string ControllerName = "ControllerName";
    }
}

/*
 * Declares no fields; the request carries only what RequestBase defines.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions;

namespace Common.Message.SurveyManagement
{
    public class SurveyQuestionsReq : RequestBase
    {
    }
}

/*
 * SMS log search request with no fields beyond TransformRequestBase.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.SMSLogMessages
{
    public class SearchSmsLogReq : TransformRequestBase
    {
    }
}

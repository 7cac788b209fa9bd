/*
 * Response adding a single UserName string to TransformResponseBase. It is null until assigned.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.UserMessages
{
    public class GenerateTerminalUserIdRes : TransformResponseBase
    {
        public string UserName { get; set; }
    }
}

/*
 * Response adding one int UserId to TransformResponseBase.
 */
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class ActivateUserRes : TransformResponseBase
    {
        public int UserId { get; set; }
    }
}

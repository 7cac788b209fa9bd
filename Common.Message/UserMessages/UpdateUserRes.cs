/*
 * Response adding one int UserId, the same shape as ActivateUserRes.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.UserMessages
{
    public class UpdateUserRes : TransformResponseBase
    {
        public int UserId { get; set; }
    }
}

/*
 * Request wrapping one UserProfile with a List of int named ApprovalModuleAccessList. Both are
 * null until assigned.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class SaveUserReq : TransformRequestBase
    {
        public List<int> ApprovalModuleAccessList { get; set; }
        public UserProfile User { get; set; }
    }
}

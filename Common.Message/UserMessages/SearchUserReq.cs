/*
 * Request with a UserName, a RequestFromUserType string, an optional BankId, PageIndex and
 * PageSize ints, and a UserStatusReport flag. The ints default to 0 and the flag to false.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class SearchUserReq : TransformRequestBase
    {
        public string RequestFromUserType { get; set; }
        public string UserName { get; set; }
        public long? BankId { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public bool UserStatusReport { get; set; }
    }
}

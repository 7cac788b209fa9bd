/*
 * Returns UserProfile rows in Users with a separate TotalCount, which need not equal the list's
 * length.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class SearchUserRes : TransformResponseBase
    {
        public int TotalCount { get; set; }
        public List<UserProfile> Users { get; set; }
    }
}

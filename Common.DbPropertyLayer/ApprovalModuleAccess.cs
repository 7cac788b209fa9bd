/*
 * Links a user to a pipeline operation, which is stored as an int.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ApprovalModuleAccess
    {
        public int PipelineOperation { get; set; }
        public int UserId { get; set; }
        public long Id { get; set; }
    }
}

/*
 * Shared response fields; an unset Success is 0, which reads as SuccessEnum.Success.
 */
using System.Collections.Generic;

namespace Framework.Definitions
{
    public class ResponseBase
    {
        public SuccessEnum Success { get; set; }
        public List<string> Errors { get; set; }
        public string ErrorTicket { get; set; }
    }
}

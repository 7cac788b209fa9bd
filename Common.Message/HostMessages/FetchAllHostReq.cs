/*
 * Transform request naming a bank by BankId, with two boolean flags alongside; flags left unset
 * read as false.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.HostMessages
{
    public class FetchAllHostReq : TransformRequestBase
    {
        public long BankId { get; set; }
        public bool IsGetway { get; set; }
        public bool IsMIGSMPGS { get; set; }
    }
}

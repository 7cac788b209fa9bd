/*
 * Response listing BankMDRExceptional records; the list stays null unless the handler fills it.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.BankMessages
{
    public class FetchBankMDRExceptionalRes : TransformResponseBase
    {
        public List<BankMDRExceptional> BankMDRExceptional { get; set; }
    }
}

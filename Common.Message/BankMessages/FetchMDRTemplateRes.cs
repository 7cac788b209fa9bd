/*
 * Response listing MDRTemplate rows; null unless the handler fills it.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.BankMessages
{
    public class FetchMDRTemplateRes : TransformResponseBase
    {
        public List<MDRTemplate> MDRTemplate { get; set; }
    }
}

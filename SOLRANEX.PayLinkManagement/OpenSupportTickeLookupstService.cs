using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages.PayLink;
using Common.Message.LookupMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.LookupManagement;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// What a support ticket of the request merchant names, as FetchLookup reads them: the request types and severities of the
    /// merchant's bank, and the merchant's terminals
    /// </summary>
    public class OpenSupportTickeLookupstService : MerchantAppOperationBase<OpenSupportTicketLookupsReq, OpenSupportTicketLookupsRes>
    {
        protected override void ExecuteInternal(OpenSupportTicketLookupsReq requestParameter, OpenSupportTicketLookupsRes responseParameter)
        {
            // Request and severity types are read for the bank only.
            responseParameter.RequestTypes = Lookup(LookupEntities.SupportTicketRequestType);
            responseParameter.SeverityTypes = Lookup(LookupEntities.SupportTicketSeverityType);
            // Only the terminal list is narrowed to the request merchant.
            responseParameter.Terminals = Lookup(LookupEntities.GetTerminalProblems, requestMerchant.MerchantRefId);
            responseParameter.Success = true;
        }

        private List<Lookup> Lookup(LookupEntities entity, int? merchantRefId = null)
        {
            // bankId is the request's. A null merchantRefId asks for the whole bank's entries.
            return new FetchLookup { AllowAnonymous = true }.ExecuteOperation(new FetchLookupReq { Entity = entity, BankId = bankId, MerchantRefId = merchantRefId }).Lookup;
        }
    }
}

/*
 * Voids one card payment or authorization of the request's merchant. MerchantTransaction finds the
 * payment from the system and network references, and VoidAuthTransactionBase sends the void under
 * the request terminal. The host's external id and the payment id then come back in the response.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.Framework.core;
using Framework.Core;
using Framework.Definitions;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Voids a card payment or authorization of the request's merchant: VoidAuthTransactionBase sends the void to its host.
    /// The secure hash also covers the system reference
    /// </summary>
    public class VoidAuthTransactionService : PayLinkCardOperationBase<VoidAuthTransactionReq, VoidAuthTransactionRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(VoidAuthTransactionReq requestParameter)
        {
            // Adds the system reference, as its decimal text, to the fields that the request's
            // secure hash is checked over.
            return new Dictionary<string, string> { { nameof(requestParameter.SystemReference), requestParameter.SystemReference.ToString() } };
        }

        protected override void ExecuteInternal(VoidAuthTransactionReq requestParameter, VoidAuthTransactionRes responseParameter)
        {
            var payment = MerchantTransaction(requestParameter.SystemReference, requestParameter.NetworkReference);
            var voided = new VoidAuthTransactionBase().ExecuteOperation(new VoidAuthTransactionBaseReq { TransactionId = (int)payment.ID, TerminalId = requestTerminal.TerminalId });
            if (voided.Success != SuccessEnum.Success)
            {
                // The first error that the void returned becomes the message; if there are no
                // errors, the non-success status name is used instead.
                throw new SOLRANEXBusinessException(voided.Errors?.FirstOrDefault() ?? voided.Success.ToString());
            }
            responseParameter.ExternalTxnId = voided.ExternalTxnId;
            responseParameter.SystemReference = payment.ID;
            responseParameter.Success = true;
        }
    }
}

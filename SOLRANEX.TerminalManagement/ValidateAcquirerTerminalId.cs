namespace SOLRANEX.TerminalManagement
{
    using Common.Constants;
    using Common.DbPropertyLayer;
    using Common.Exceptions;
    using Common.Message.TerminalMessages;
    using Framework.Core;
    using Framework.Definitions;
    using Framework.Definitions.Transform;
    using SOLRANEX.DBHelper;

    /// <summary>
    /// The Request/Response wrapper class that processes the validation of the acquirer terminal id
    /// </summary>
    public class ValidateAcquirerTerminalId : ValidateAcquirerTerminalId<ValidateAcquirerTerminalIdReq, ValidateAcquirerTerminalIdRes>
    {
    }

    /// <summary>
    /// The request / response transform class that processes the validation of the acquirer terminal id.
    /// </summary>
    /// <typeparam name="T">Represents the transform requests that are passed into the Process method, these object we be passed to the relevant methods that does the transaction</typeparam>
    /// <typeparam name="R">Defines the transform response to the caller side.The values assigned to this object will be deserialized and passed to the caller side</typeparam>
    public class ValidateAcquirerTerminalId<T, R> : TransformOperationBase<T, R>
                    where T : ValidateAcquirerTerminalIdReq, new()
                    where R : ValidateAcquirerTerminalIdRes, new()
    {
        /// <summary>
        /// A null or empty AcquirerTerminalId skips the check and succeeds.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (!string.IsNullOrEmpty(requestParameter.AcquirerTerminalId))
            {
                // The lookup is scoped to the request's bank, so the same acquirer id under
                // another bank is not found here.
                var terminal = TerminalDBHelper.GetTerminalByAcquirerTerminalId(requestParameter.AcquirerTerminalId, requestParameter.BankId);
                if (terminal != null)
                {
                    // An acquirer terminal id that already belongs to a terminal on a different
                    // node is a business error. A match on the same node passes.
                    if (terminal.NodeId != requestParameter.NodeId)
                        throw new SOLRANEXBusinessException(MwServerConstants.InvalidTerminalAquirerId);
                }
            }

            // Success is also returned when no terminal uses the acquirer id.
            responseParameter.Success = SuccessEnum.Success;
        }
    }   
}

namespace SOLRANEX.TerminalManagement
{
    using Common.DbPropertyLayer;
    using Common.Message.TerminalMessages;
    using Framework.Core;
    using Framework.Definitions;
    using Framework.Definitions.Transform;
    using SOLRANEX.DBHelper;

    /// <summary>
    /// The Request/Response wrapper class that processes the retrieving all the terminal type
    /// </summary>
    public class FetchAllTerminalType : FetchAllTerminalType<FetchAllTerminalTypeReq, FetchAllTerminalTypeRes>
    {
    }

    /// <summary>
    /// The request / response transform class that  processes the retrieving all the terminal type
    /// </summary>
    /// <typeparam name="T">Represents the transform requests that are passed into the Process method, these object we be passed to the relevant methods that does the transaction</typeparam>
    /// <typeparam name="R">Defines the transform response to the caller side.The values assigned to this object will be deserialized and passed to the caller side</typeparam>
    public class FetchAllTerminalType<T, R> : TransformOperationBase<T, R>
               where T : FetchAllTerminalTypeReq, new()
               where R : FetchAllTerminalTypeRes, new()
    {
        /// <summary>
        /// There is no request validation here, so every request goes straight to the helper with
        /// its InvetoryAllowed flag.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // InvetoryAllowed is passed unchanged to the helper. The list it returns is placed on
            // the response as is.
            responseParameter.TerminalTypes = TerminalTypeDBHelper.GetAllTerminalTypes(requestParameter.InvetoryAllowed);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

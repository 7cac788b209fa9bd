/*
 * Deletes an exchange rate by id after checking that it exists, answering InvalidRequest for an
 * unknown id.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.ExchangeRatesMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ExchangeRateManagement
{
    public class DeleteExchangeRate : DeleteExchangeRate<DeleteExchangeRateReq, DeleteExchangeRateRes>
    {
    }

    /// <summary>
    /// Removes an exchange rate
    /// </summary>
    public class DeleteExchangeRate<T, R> : TransformOperationBase<T, R>
        where T : DeleteExchangeRateReq, new()
        where R : DeleteExchangeRateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The lookup runs first so a missing id throws a business exception instead of
            // reaching the delete; Success is set only after the delete returns.
            if (ExchangeRateDBHelper.GetExchangeRate(requestParameter.Id) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            ExchangeRateDBHelper.DeleteExchangeRate(requestParameter.Id);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The financial transactions operations of the merchant app: a signed-in user of the request merchant reads its merchant's transactions
    /// and, an aggregator's user, its sub-merchants'
    /// </summary>
    public abstract class FinancialTransactionsOperationBase<T, R> : MerchantAppOperationBase<T, R>
        where T : PayLinkRequestBase, new()
        where R : PayLinkResponseBase, new()
    {
        protected override bool RequiresUser { get { return true; } }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            base.BeforeExecute(requestParameter, responseParameter);
            if (RequestUser.MerchantRefId != requestMerchant.MerchantRefId)
            {
                throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
            }
        }

        /// <summary>
        /// The user's merchant or sub-merchant that the filter names (none: the user's merchant)
        /// </summary>
        protected int FilterMerchant(string merchantId)
        {
            decimal id;
            if (string.IsNullOrWhiteSpace(merchantId) || !decimal.TryParse(merchantId, out id))
            {
                return requestMerchant.MerchantRefId;
            }
            var merchant = SOLRANEX.DBHelper.MerchantDBHelper.GetMerchantByMerchantId(id);
            if (merchant == null || !IsOwn(merchant.MerchantRefId))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
            }
            return merchant.MerchantRefId;
        }

        /// <summary>
        /// The merchant is the user's or one of its sub-merchants
        /// </summary>
        protected bool IsOwn(long? merchantRefId)
        {
            return merchantRefId == requestMerchant.MerchantRefId || SOLRANEX.DBHelper.MerchantDBHelper.GetMerchant(merchantRefId.GetValueOrDefault())?.AggregatorId == requestMerchant.MerchantRefId;
        }
    }
}

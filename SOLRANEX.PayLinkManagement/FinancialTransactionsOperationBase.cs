using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.Utilities;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The financial transactions operations of the bank's operations staff: a signed-in user of the request merchant's bank who is not
    /// a merchant's user
    /// </summary>
    public abstract class FinancialTransactionsOperationBase<T, R> : MerchantAppOperationBase<T, R>
        where T : PayLinkRequestBase, new()
        where R : PayLinkResponseBase, new()
    {
        protected override bool RequiresUser { get { return true; } }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            base.BeforeExecute(requestParameter, responseParameter);
            if (CheckUserLevel.IsMerchantLevel(RequestUser.UserType) || RequestUser.BankId != bankId)
            {
                throw new SOLRANEXNotAuthorizedException(MwServerConstants.Unauthorized);
            }
        }

        /// <summary>
        /// The bank's merchant that the filter names (0: all the bank's)
        /// </summary>
        protected int FilterMerchant(string merchantId)
        {
            decimal id;
            if (string.IsNullOrWhiteSpace(merchantId) || !decimal.TryParse(merchantId, out id))
            {
                return 0;
            }
            var merchant = SOLRANEX.DBHelper.MerchantDBHelper.GetMerchantByMerchantId(id);
            if (merchant == null || merchant.BankId != bankId)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotExistsError);
            }
            return merchant.MerchantRefId;
        }
    }
}

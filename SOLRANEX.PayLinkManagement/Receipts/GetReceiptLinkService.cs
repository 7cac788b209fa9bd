using System;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    public class GetReceiptLinkService : GetReceiptLinkService<GetReceiptLinkReq, GetReceiptLinkRes>
    {
    }

    /// <summary>
    /// The link of the customer receipt of a stored payment of the merchant (TransactionNotFound otherwise), as a sale's SMS
    /// writes it: the portal's root (BraroNiaRoot) and the payment's receipt token (ReceiptLongURLFormat), shortened where a
    /// URL-shortening service answers (ReceiptShortURLFormat). A payment stored without a token is given one
    /// </summary>
    public class GetReceiptLinkService<T, R> : PayLinkOperationBase<T, R>
        where T : GetReceiptLinkReq, new()
        where R : GetReceiptLinkRes, new()
    {
        protected override void ExecuteInternal(T requestParameter, R responseParameter)
        {
            var transaction = PayLinkPayments.GetMerchantTransaction(requestParameter.SystemReference, requestMerchant);
            if (string.IsNullOrWhiteSpace(transaction.ReceiptToken))
            {
                transaction.ReceiptToken = Guid.NewGuid().ToString("N");
                TransactionDBHelper.SaveTransaction(transaction);
            }
            string root = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BraroNiaRoot)?.TrimEnd('/');
            string longLink = string.Format(MwServerConstants.ReceiptLongURLFormat, root, transaction.ReceiptToken);
            string shortLink = UrlShortenerManager.GetShortUrl(longLink);
            responseParameter.ReceiptLink = string.IsNullOrWhiteSpace(shortLink) ? longLink : string.Format(MwServerConstants.ReceiptShortURLFormat, root, shortLink);
            responseParameter.Success = true;
        }
    }
}

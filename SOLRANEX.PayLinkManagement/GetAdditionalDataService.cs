using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using MeezaDigitalIntegrationAdapter.QRParser;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The additional data (EMVCo tag 62: bill number, mobile, store, loyalty number, reference, customer and terminal labels, purpose) of
    /// the QR code that paid the request merchant's transaction, read as the transaction search reads it
    /// </summary>
    public class GetAdditionalDataService : MerchantAppOperationBase<GetAdditionalDataReq, GetAdditionalDataRes>
    {
        protected override void ExecuteInternal(GetAdditionalDataReq requestParameter, GetAdditionalDataRes responseParameter)
        {
            var transaction = TransactionDBHelper.GetTransaction(requestParameter.TransactionId);
            // Another merchant's transaction is treated the same as a missing one, so a merchant
            // reads only its own data.
            if (transaction == null || transaction.MerchantRefId != requestMerchant.MerchantRefId)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);
            }
            var additionalData = QROrderDBHelper.GetQROrderByTransactionId(transaction.ID)?.AdditionalDataField;
            // With no QR order or an empty field, an empty template is returned. All leading '#'
            // characters are removed before parsing.
            responseParameter.AdditionalData = string.IsNullOrWhiteSpace(additionalData) ? new AdditionalDataFieldTemplate()
                : SOLRANEX.TransactionManagement.SearchTransaction.ComposeAdditionalDataFieldTemplate(Parser.ParseISO(additionalData.TrimStart('#')));
            responseParameter.Success = true;
        }
    }
}

namespace Common.Constants
{
    public class MOMOPayConstants
    {
        public enum MOMOPayTransactionType
        {
            oauth2V1Userinfo,
        CreateBCAuth,
        CreateKey,
        CreateOAuth2Token,
        CreateUser,
        GenerateOAuth2Token,
        GenerateToken,
        GetPayoutStatus,
        GetPayoutTransferStatus,
        GetRefundStatus,
        GetRequestToPayStatus,
        PayoutRequest,
        PayoutTransferRequest,
        RefundRequest,
        RequestToPayRequest,
        }

        public enum PartyIdTypeEnum
        {
        }

        public enum MoMoPayProduct
        {
        Collection,
        CollectionWithNewCapabilities,
        Disbursement,
        }
        public const string BCAuthorizeURL = "BCAuthorizeURL";
        public const string CreateAPIUserURL = "CreateAPIUserURL";
        public const string GenerateTokenURL = "GenerateTokenURL";
        public const string oauth2Token = "oauth2Token";
        public const string oauth2V1Userinfo = "oauth2V1Userinfo";
        public const string ProviderCallBackURL = "ProviderCallBackURL";
        public const string R2PURL = "R2PURL";
        public const string RefundStatusURL = "RefundStatusURL";
        public const string RefundURL = "RefundURL";
        public const string TransferStatusURL = "TransferStatusURL";
        public const string TransferURL = "TransferURL";
    }
}

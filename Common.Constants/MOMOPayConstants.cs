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
        Refund,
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
        public const string BCAuthorizeURL = "/collection/v1_0/bc-authorize";
        public const string CreateAPIUserURL = "/v1_0/apiuser";
        public const string GenerateTokenURL = "/collection/token/";
        public const string oauth2Token = "/collection/oauth2/token/";
        public const string oauth2V1Userinfo = "/collection/oauth2/v1_0/userinfo";
        public const string ProviderCallBackURL = "/momopay/callback/";
        public const string R2PURL = "/collection/v1_0/requesttopay";
        public const string RefundStatusURL = "/disbursement/v1_0/refund";
        public const string RefundURL = "/disbursement/v1_0/refund";
        public const string TransferStatusURL = "/disbursement/v1_0/transfer";
        public const string TransferURL = "/disbursement/v1_0/transfer";
    }
}

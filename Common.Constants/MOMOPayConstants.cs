/*
 * Gathers, nested in one class, the numbers and relative paths used for payment requests and their
 * callbacks. These include operation kinds, callback kinds and statuses, refund stages and
 * statuses, and service paths. Many members are aliases, so several names share one number. The
 * smaller enums take their numbers from MOMOPayCallBackType or MOMOPayCallBackStatus, so a stored
 * number means the same thing whichever of them reads it.
 */
namespace Common.Constants
{
    public class MOMOPayConstants
    {
        /// <summary>
        /// Base operations are numbered 0 (oauth2V1Userinfo) through 14 (RequestToPayRequest);
        /// every named member after RequestToPayRequest is an alias of one of them.
        /// </summary>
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
        /// <summary>
        /// The aliases map onto base numbers. Refund and TransferMoney are 11, and GetR2PStatus and
        /// ChkTransferFromMerchantReq are 7. Transfer, TransferAfterDelivery, TransferBalance and
        /// MerchantRefund are 12, and the transfer status names are 8. GetAccessToken and GetToken
        /// are 5, and GetUserInfo is 0.
        /// </summary>
        Refund = PayoutRequest,
        GetR2PStatus = GetPayoutStatus,
        ChkTransferFromMerchantReq = GetPayoutStatus,
        TransferMoney = PayoutRequest,
        Transfer = PayoutTransferRequest,
        TransferAfterDelivery = PayoutTransferRequest,
        TransferBalance = PayoutTransferRequest,
        GetTransferStatus = GetPayoutTransferStatus,
        GetWithdrawalStatus = GetPayoutTransferStatus,
        MERCHANT_TRANSFER = GetPayoutTransferStatus,
        CheckTransferLogisticStatus = GetPayoutTransferStatus,
        MerchantRefund = PayoutTransferRequest,
        MOMOPayCheckRefundStatus = GetRefundStatus,
        GenerateAuthenticationForCallBackRequest = CreateBCAuth,
        GetAccessToken = GenerateOAuth2Token,
        GetToken = GenerateOAuth2Token,
        GetUserInfo = oauth2V1Userinfo,
        }

        /// <summary>
        /// What a MoMo Pay callback request (MomoPayCallBackRequest.CallBackType, PendingRequest.CallBackType) waits for
        /// </summary>
        public enum MOMOPayCallBackType
        {
            /// <summary>
            /// Members are numbered from 0 in declaration order: R2P is 0, Refund 10,
            /// GenerateAuthenticationForCallBackRequest 14, AuthorizeMerchantInfo 15 and
            /// AuthorizeResetPassword 16. That leaves 17 free for MerchantToOVAPayment.
            /// </summary>
            R2P,
            TransferAfterDelivery,
            CommissionAmount,
            DeliveryTransaction,
            TransferLogisticFees,
            CheckTransferFromOVAOfferToMerchant,
            CheckTransferToOVAFromMerchant,
            OVAToMerchantTransfer,
            RefundTransfer,
            TransferCallBack,
            Refund,
            Transferamounttomerchant,
            Gurantee,
            SuspectGurantee,
            GenerateAuthenticationForCallBackRequest,
            // the merchant's authorization (bc-authorize) that MoMoPayRegister asks for: its callback reads the merchant's information
            // (GetMoMoPayMerchantInfo), and that which MoMoPayAuthorizeForResetPassword asks for: its callback lets the password be reset
            AuthorizeMerchantInfo,
            AuthorizeResetPassword,
            MerchantToOVAPayment = 17,
            /// <summary>
            /// Aliases reuse earlier numbers. RequestToPay and CheckStatus are 0,
            /// CheckTransferStatusAfterDelivery is 1 and CheckTransferLogisticStatus is 4.
            /// CheckTransferStatusAutoSettlement is 9 and RequestRefund is 10. A stored value
            /// cannot tell an alias from its base name.
            /// </summary>
            RequestToPay = R2P,
            CheckTransferStatusAfterDelivery = TransferAfterDelivery,
            CheckTransferStatusAutoSettlement = TransferCallBack,
            RequestRefund = Refund,
            CheckTransferLogisticStatus = TransferLogisticFees,
            CheckStatus = R2P, // a request to pay whose status is checked (CheckTxnStatusService)
        }

        /// <summary>
        /// Where a MoMo Pay callback request stands (MomoPayCallBackRequest.CallBackStatus, PendingRequest.CallBackStatus)
        /// </summary>
        public enum MOMOPayCallBackStatus
        {
            /// <summary>
            /// Base statuses are numbered 0 (Pending) through 14 (Refund), with Success at 2 and
            /// TokenFetched at 13.
            /// </summary>
            Pending,
            Received,
            Success,
            Failed,
            Settling,
            Completed,
            ERROR,
            PROCESSED,
            CallbackRequest,
            CallbackReturned,
            RemainingMerchantTransferAfterDelivery,
            ResendStatusRequest,
            RetriesReached,
            TokenFetched,
            Refund,
            /// <summary>
            /// Every alias from here equals Pending (0) or Success (2), so testing a status against
            /// Waiting is the same test as against Pending.
            /// </summary>
            InProgress = Pending,
            WaitForCallback = Pending,
            NEW = Pending,
            ToBeProcessed = Pending,
            Waiting = Pending,
            Initial = Pending,
            Init = Pending,
            Successfull = Success,
            Succesfull = Success,
            SuccessStatus = Success,
        }

        public enum CallBackType
        {
            /// <summary>
            /// The values come from MOMOPayCallBackType: CommissionAmount is 2 and
            /// DeliveryTransaction is 3, so both enums read a stored number the same way.
            /// </summary>
            CHECKTRANSFERCOMMISSIONAMOUNTSTATUS = MOMOPayCallBackType.CommissionAmount,
            CHECKTRANSFERDELIVERYAMOUNTSTATUS = MOMOPayCallBackType.DeliveryTransaction,
        }

        public enum WalletCallBackType
        {
            /// <summary>
            /// The commission amount is 2, logistic fees 4 and delivery 3, matching
            /// MOMOPayCallBackType.
            /// </summary>
            TransferCommissionAmount = MOMOPayCallBackType.CommissionAmount,
            TransferLogisticFees = MOMOPayCallBackType.TransferLogisticFees,
            TransferDeliveryAmount = MOMOPayCallBackType.DeliveryTransaction,
        }

        public enum CallBackEvents
        {
            Initial = MOMOPayCallBackStatus.Initial,
        }

        public enum CallBackStatusType
        {
            /// <summary>
            /// Init is 0 and TokenFetched is 13, copied from MOMOPayCallBackStatus.
            /// </summary>
            Init = MOMOPayCallBackStatus.Init,
            TokenFetched = MOMOPayCallBackStatus.TokenFetched,
        }

        public enum MoMoCallBackType
        {
            Refund = MOMOPayCallBackType.Refund,
        }

        /// <summary>
        /// Integer forms of two enum values: RequestInitiated is 0 (Pending) and
        /// GenerateAuthenticationForCallBackRequest is 14.
        /// </summary>
        public const int RequestInitiated = (int)MOMOPayCallBackStatus.Init;
        public const int GenerateAuthenticationForCallBackRequest = (int)MOMOPayCallBackType.GenerateAuthenticationForCallBackRequest;

        public enum MoMoRefundStageType
        {
            TokenGen,
            CallBackVerification,
        }

        public enum MoMoRefundStatusType
        {
            Success,
            Declined,
        }

        public enum MOMOPayRefundTxnStatus
        {
            Pending,
            Success,
            Fail,
            RemainingMerchantToOVA,
        }

        public enum MomoRefundStatus
        {
            PendingRefund,
            Success,
            Failed,
        }

        public enum MOMOPayStatus
        {
            Success,
            Exception,
        }

        public enum MOMOPayRefundHoldReason
        {
            DeliveryReasonToRefund = MomoPayTransferHoldRason.Refund,
        }

        public enum MOMOPayProcessCheckConstants
        {
            MoMoPayRefundMerchantProcessMessage = 1,
        }

        /// <summary>
        /// Declares no members, so its values come only from casts or from default, which is 0.
        /// </summary>
        public enum PartyIdTypeEnum
        {
        }

        public enum MoMoPayProduct
        {
        /// <summary>
        /// Products are numbered 0 to 2, from Collection to Disbursement.
        /// </summary>
        Collection,
        CollectionWithNewCapabilities,
        Disbursement,
        }
        /// <summary>
        /// Relative service paths. The collection paths cover tokens, bc-authorize, userinfo and
        /// request to pay; the disbursement paths cover refunds and transfers.
        /// </summary>
        public const string BCAuthorizeURL = "/collection/v1_0/bc-authorize";
        public const string CreateAPIUserURL = "/v1_0/apiuser";
        public const string GenerateTokenURL = "/collection/token/";
        public const string oauth2Token = "/collection/oauth2/token/";
        public const string oauth2V1Userinfo = "/collection/oauth2/v1_0/userinfo";
        public const string ProviderCallBackURL = "/momopay/callback/";
        public const string R2PURL = "/collection/v1_0/requesttopay";
        /// <summary>
        /// Each status path holds the same text as its request path, for refunds and for transfers;
        /// only the constant names differ.
        /// </summary>
        public const string RefundStatusURL = "/disbursement/v1_0/refund";
        public const string RefundURL = "/disbursement/v1_0/refund";
        public const string TransferStatusURL = "/disbursement/v1_0/transfer";
        public const string TransferURL = "/disbursement/v1_0/transfer";
    }
}

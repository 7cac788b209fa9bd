namespace Framework.Core
{
    public enum TransactionType
    {
        /// <summary>
        /// The values that follow are implicit, counting up from 2000. Inserting a member shifts
        /// every later value.
        /// </summary>
        ApplyMasterpassPayment = 2000,
        Benefit,
        BulkMerchantWithdrawal,
        CashOut,
        CashOutAtMerchant,
        CashOutInclusiveFee,
        CashOutWithCrossBank,
        Completion,
        CompletionRequest,
        cybersourceauth,
        DomesticFundTransferToWallet,
        MerchantWithdrawal,
        PointsRedeemCash,
        PreAuth,
        RefundRequest = PreAuth + 2, // 2015, as before Purchase became the sale's id
        /// <summary>
        /// Counting resumes from 2015, so RefundTransactionApproved is 2016 and Inquiry is 2022. No
        /// member has 2014.
        /// </summary>
        RefundTransactionApproved,
        SaleMoto,
        UPG_Kiosk,
        UPG_PG,
        WithdrawalAtATM,
        AddValue,
        Inquiry,
        // the ids of TransactionTypeLookup that these name, as in Common.Constants.TransactionType
        Sale = 1,
        /// <summary>
        /// Purchase and Sale share 1, so turning 1 back into a name may give either one.
        /// </summary>
        Purchase = Sale, // TransactionTypeLookup.Purchase: the sale (ExecuteTransaction's CyberSource Auth)
        Refund = 2,
        ReturnTransaction = Refund,
        RefundOffline = 19,
        // the request to pay's type, as the TransactionTypes table holds it
        R2P = 3000,
    }
}

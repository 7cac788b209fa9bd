/*
 * Declares the shared enum value sets and a rectangle struct for the utilities namespace, used
 * wherever settlement, transaction, report or notification types are stored or compared as
 * numbers. Several enums give one number more than one name, so comparisons and stored values
 * cannot tell those names apart. The numeric values, not the names, are what persist, so existing
 * members must keep their numbers.
 */
using System.Runtime.InteropServices;

namespace SOLRANEX.Utilities
{
    /// <summary>
    /// Specify settlement types
    /// </summary>
    public enum SettlementType
    {
        DTF = 0,
        ClearingFile = 1,
        SubscriptionDTF = 2,
        SVAReport = 3,
        BillingTransaction = 4,
        BillingSubscription = 5,
        DTFDomestic = 6,
        /// <summary>
        /// ALLTypes holds 100, well apart from the specific types 0 to 6, so a range check over 0–6
        /// leaves it out.
        /// </summary>
        ALLTypes = 100,
    } //end enum settlement type

    /// <summary>
    /// Rect structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct Rect
    {
        /// <summary>
        /// Four 32-bit ints in declared order with 4-byte packing give a 16-byte struct with no
        /// padding, matching a native left, top, right, bottom rectangle when marshalled.
        /// </summary>
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    } //end struct Rect

    /// <summary>
    /// Transaction action value
    /// </summary>
    public enum TransactionAction
    {
        DR = 0,
        CR = 1,
        /// <summary>
        /// Debit and Reject equal DR (0), and Credit and Approved equal CR (1), so a switch cannot
        /// list two of these names as separate cases.
        /// </summary>
        Debit = DR,
        Credit = CR,
        Reject = DR,
        Approved = CR
    }

    /// <summary>
    /// Specify transaction type lookup
    /// </summary>
    public enum TransactionTypeLookup
    {
        Sale = 1,
        Refund = 2,
        VoidSale = 3,
        VoidRefund = 4,
        WalletSale = 6,
        M2MSend = 7,
        M2MReceive = 8,
        DepositSend = 9,
        DepositReceive = 10,
        Reversal = 11,
        P2MRefund = 12,
        M2MRefundSend = 13,
        M2MRefundReceive = 14,
        mVisaP2M = 15,
        mVisaP2MRefund = 16,
        SaleMeeza = 17,
        RefundMeeza = 18,
        OfflineRefundMeeza = 19,
        Cash = 20,
        /// <summary>
        /// These are separate values 21 and 22, not aliases of SaleMeeza (17) and RefundMeeza (18).
        /// </summary>
        _SaleMeeza = 21,
        _RefundMeeza = 22,
        Authorize = 23,
        Capture = 24,
        VoidAuthorize = 25,
        AuthorizeCapture = 26,
        ATMCashOut = 27,
        ATMCashIn = 28,
        ATMCashOutReceiveReversal = 29,
        Authorisation = 30,
        DisputeDebit = 31,
        DisputeCredit = 32,
        MeezaPreauthorization = 33,
        MeezaPreauthorizationCompletion = 34,
        SaleWithInstallment = 35,
        CashCollection = 36,
        SalePoint = 37,
        VoidPoint = 38,
        mVisaP2MReversal = 39,
        BenefitSale = 40,
        BenefitVoid = 41,
        BenefitRefund = 42,
        /// <summary>
        /// Numbering jumps from 42 to 320, 500 and then 997 upward.
        /// </summary>
        UploadBatch = 320,
        Settlement = 500,
        AggregatorAdjustment = 997,
        AggregatorCommission = 998,
        AutomaticWithdrawal = 999,
        ManualWithdrawal = 1000,
        SaleMOTO = 1001,
        SaleSVA = 1002,
        WalletPaymentTrxn = 1003,
        PartialWalletPaymentTrxn = 1004,
        PartialRefund = 1005,
        BillPaymentPartialRefund = 1006,
        CashRequest = 1007,
        CashWalletTransfer = 1008,
        CashWalletDeposite = 1009,
        Void = 1010,
        ConsumerPresented = 1011,
        CASH_OUT = 1012,
        /// <summary>
        /// Each alias from here shares its target's number, e.g. Purchase equals Sale (1) and
        /// Withdrawal equals ManualWithdrawal (1000), so ToString may return either name.
        /// </summary>
        Cashout = CASH_OUT,
        Purchase = Sale,
        Void_Sale = VoidSale,
        Sales_Void = VoidSale,
        Payment_Link = 1013,
        Payment_Link_Refund = 1014,
        DebitDirect = DisputeDebit,
        CreditDirect = DisputeCredit,
        CashIn = ATMCashIn,
        Desposit = DepositSend,
        Withdrawal = ManualWithdrawal,
        TopUpSettlement = 1015,
        TopUpSettlementAdjusment = 1016,
        MerchantGenerated_TopUpSettlement = 1017,
        NonFinancial = 1018,
        FinancialRequest = 1019
    } //end enum transaction type lookup

    /// <summary>
    /// Specify report type
    /// </summary>
    public enum ReportType
    {
        Merchant = 0,
        Transaction = 1,
        Both = 2,
    } //end enum report type


    public enum NotificationType
    {
        ConfirmPaymentOrder = 0,
        InitiateOrder = 1,
        SendReceipt = 2
    } //end enum notification type

} //end namespace

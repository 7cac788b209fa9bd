/*
 * Converts payment transaction identifiers between three numbering schemes: a message type with a
 * processing code, a lookup id keyed by display name, and a ledger transaction code paired with a
 * credit or debit action. Most methods read message type pairs. MapTransactionType turns a lookup
 * id back into a pair. The SumTotalNet and Count methods group lookup ids into card, Meeza, mVisa,
 * cash and dispute totals. The class is static and holds no state, so its methods can be called in
 * any order.
 */
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;

namespace SOLRANEX.Utilities
{
    public static class TransactionTypeUtility
    {
        /// <summary>
        /// Builds a display label from a message type and processing code. The two ecommerce checks
        /// run first, so a message that matches them never reaches the plain 200 branches. An MT200
        /// message counts as ecommerce only when messageFormat equals the member name that
        /// MessageFormat.ECommerce.ToString() produces. A comparison with a null id or code is
        /// false, so null input falls through to the empty string. For 400, MT600 and MT610, only
        /// the message type is checked. isOffline affects only the ecommerce refund label.
        /// </summary>
        public static string WrapTransactionType(int? transactionTypeId, int? ProcessingCode, bool isOffline = false
            , string messageFormat = null)
        {
            if ((transactionTypeId == MessageTypeConstants.MT100 || (transactionTypeId == MessageTypeConstants.MT200 && !string.IsNullOrWhiteSpace(messageFormat) && messageFormat == MessageFormat.ECommerce.ToString())) && ProcessingCode == 0)
                return "Sale ECommerce";

            // For example, an ecommerce message with code 200000 and isOffline true gives Offline
            // Refund ECommerce. An ecommerce message with any code other than 0 or 200000 falls on
            // to the checks below.
            if ((transactionTypeId == MessageTypeConstants.MT100 || (transactionTypeId == MessageTypeConstants.MT200 && !string.IsNullOrWhiteSpace(messageFormat) && messageFormat == MessageFormat.ECommerce.ToString())) && ProcessingCode == 200000)
                if (isOffline)
                    return "Offline Refund ECommerce";
                else
                    return "Refund ECommerce";
            // for non ecommerce
            if (transactionTypeId == 200 && ProcessingCode == 0)
                return "Sale";
            else if (transactionTypeId == 200 && ProcessingCode == 2000)
                return "Sale with Installments";
            else if (transactionTypeId == 200 && ProcessingCode == 20000)
                return "Void Sale";
            else if (transactionTypeId == 200 && ProcessingCode == 200000)
                return "Refund";
            else if (transactionTypeId == 200 && ProcessingCode == 220000)
                return "Void Refund";
            else if (transactionTypeId == 220 && ProcessingCode == 0)
                return "Sale Point";
            else if (transactionTypeId == 220 && ProcessingCode == 20000)
                return "Void Point";
            else if (transactionTypeId == 400)
                return "Reversal";

            else if (transactionTypeId == 1000 && ProcessingCode == 0)
                return "Manual Withdrawal";

            else if (transactionTypeId == 999 && ProcessingCode == 0)
                return "Automatic Withdrawal";
            // Meeza MT700
            else if (transactionTypeId == MessageTypeConstants.MT700)
            {
                // An MT700 code outside PC0 to PC9 leaves this block without returning. The
                // remaining else-if branches are then skipped, so it ends at the final empty
                // string.
                if (ProcessingCode == ProcessingCodeConstants.PC0)
                    return "Meeza Digital Receive (P)";
                else if (ProcessingCode == ProcessingCodeConstants.PC1)
                    return "Cash Out";
                else if (ProcessingCode == ProcessingCodeConstants.PC2)
                    return "Cash In";
                else if (ProcessingCode == ProcessingCodeConstants.PC3)
                    return "Meeza Digital Send";
                else if (ProcessingCode == ProcessingCodeConstants.PC4)
                    return "Meeza Digital Receive (M)";
                else if (ProcessingCode == ProcessingCodeConstants.PC5)
                    return "Deposit Send";
                else if (ProcessingCode == ProcessingCodeConstants.PC6)
                    return "Deposit Receive";
                else if (ProcessingCode == ProcessingCodeConstants.PC7)
                    return "Meeza Digital Refund";
                else if (ProcessingCode == ProcessingCodeConstants.PC8)
                    return "Meeza Digital Refund(M)";
                else if (ProcessingCode == ProcessingCodeConstants.PC9)
                    return "M2M Refund Receive";

            }

            // mVisa MT600
            else if (transactionTypeId == MessageTypeConstants.MT600)
                return "mVisa P2M";

            else if (transactionTypeId == MessageTypeConstants.MT610)
                return "mVisa P2M Refund";

            else if (transactionTypeId == MessageTypeConstants.MT300 && ProcessingCode == ProcessingCodeConstants.PC0)
                return "Cash";

            // Unrecognized Transaction
            return string.Empty;

        }

        /// <summary>
        /// Returns true only for these pairs: card refund (200, 200000); MT700 with PC7, PC8 or
        /// PC9; MT610; and 100 with 200000. Every other pair gives false, including void refund
        /// (200, 220000) and null or unknown input. This set is narrower than IsRefundTranaction,
        /// which also counts void sale, void point, cash in and Meeza sends, so the two methods are
        /// not interchangeable.
        /// </summary>
        public static bool TransactionIsRefund(int? transactionTypeId, int? ProcessingCode)
        {
            if ((transactionTypeId == 200 || transactionTypeId == 220) && ProcessingCode == 0)
                return false;

            else if ((transactionTypeId == 200 || transactionTypeId == 220) && ProcessingCode == 20000)
                return false;

            else if (transactionTypeId == 200 && ProcessingCode == 200000)
                return true;
            else if (transactionTypeId == MessageTypeConstants.MT700)
            {
                // Within MT700, PC1 and PC2 match neither list, and neither do codes above PC9.
                // They leave the block and reach the final false.
                if (ProcessingCode == ProcessingCodeConstants.PC0
                    || ProcessingCode == ProcessingCodeConstants.PC3
                    || ProcessingCode == ProcessingCodeConstants.PC4
                    || ProcessingCode == ProcessingCodeConstants.PC5
                    || ProcessingCode == ProcessingCodeConstants.PC6)
                {
                    return false;
                }
                else if (ProcessingCode == ProcessingCodeConstants.PC7
                        || ProcessingCode == ProcessingCodeConstants.PC8
                        || ProcessingCode == ProcessingCodeConstants.PC9)
                {
                    return true;
                }
            }
            else if (transactionTypeId == MessageTypeConstants.MT600)
                return false;

            else if (transactionTypeId == MessageTypeConstants.MT610)
                return true;

            else if (transactionTypeId == 100)
            {
                // For message type 100, a code other than 0 or 200000, including null, leaves this
                // block and ends at the final false.
                if (ProcessingCode == 0)
                    return false;
                else if (ProcessingCode == 200000)
                    return true;
            }

            else if (transactionTypeId == MessageTypeConstants.MT300
                && ProcessingCode == ProcessingCodeConstants.PC0)
                return false;

            // Unrecognized Transaction
            return false;

        }

        /// <summary>
        /// Returns a new dictionary from display name to lookup id on each call, so a caller can
        /// edit its copy freely. MapTransactionType switches on these ids, and the Sum and Count
        /// methods group them. They are not the ledger codes from MapTransactionAction: there 36 is
        /// a sale, while here 36 is Cash Collection. The collection initializer adds keys one at a
        /// time, so a duplicate name here would throw ArgumentException on every call.
        /// </summary>
        public static Dictionary<string, int> TransactionTypeLookupList()
        {
            return new Dictionary<string, int>
            {
                { "Sale", 1 },
                { "Refund", 2 },
                { "Void Sale", 3 },
                { "Void Refund", 4 },
                { "Meeza Digital Receive (P)", 6 },
                { "Meeza Digital Refund", 12 },
                { "Meeza Digital Send", 7 },
                { "Meeza Digital Receive (M)", 8 },
                { "Meeza Digital Refund(M)", 13 },
                { "Meeza Authorization", 33 },
                { "Meeza Completion", 34 },
                { "M2M Refund Receive", 14 },
                { "Deposit Send", 9 },
                { "Deposit Receive", 10 },
                { "Reversal", 11 },
                { "mVisa P2M", 15 },
                { "mVisa P2M Reversal", 39 },
                { "mVisa P2M Refund", 16 },
                { "Sale meeza", 17 },
                { "Refund meeza", 18 },
                { "Offline Refund meeza", 19 },
                { "Authorize Sale", 23 },
                { "Capture Sale", 24 },
                { "Void Authorize", 25 },
                { "Authorize Capture", 26 },
                { "Cash", 20 },
                { "Cash Collection", 36 },
                { "ATM CashOut", 27 },
                { "Dispute Credit", 32 },
                { "Dispute Debit", 31 },
                { "ATM CashIn", 28 },
                { "ATM CashOut Reversal", 29 },
                { "Aggregator Commission", 998 },
                { "Sale with Installments", 35 },
                { "Sale MOTO", 1001 },
                { "Sale Point", 37 },
                { "Void Point", 38 },
                { "Benefit Sale", 40 }
            };
        }

        /// <summary>
        /// Builds the same name-to-id map with the two withdrawal entries added. Their ids, 999 and
        /// 1000, equal the message type ids that WrapTransactionType labels as automatic and manual
        /// withdrawals. This map leaves out Cash, Cash Collection and Sale MOTO. It also spells id
        /// 25 as VoidAuthorize without a space, so a name lookup has to use the list the name came
        /// from.
        /// </summary>
        public static Dictionary<string, int> TransactionTypeAddWithdrawalLookupList()
        {
            return new Dictionary<string, int>
            {
                { "Sale", 1 },
                { "Sale with Installments", 35 },
                { "Refund", 2 },
                { "Void Sale", 3 },
                { "Void Refund", 4 },
                { "Meeza Digital Receive (P)", 6 },
                { "Meeza Digital Refund", 12 },
                { "Meeza Digital Send", 7 },
                { "Meeza Digital Receive (M)", 8 },
                { "Meeza Digital Refund(M)", 13 },
                { "Meeza Authorization", 33 },
                { "Meeza Completion", 34 },
                { "M2M Refund Receive", 14 },
                { "Deposit Send", 9 },
                { "Deposit Receive", 10 },
                { "Reversal", 11 },
                { "mVisa P2M", 15 },
                { "mVisa P2M Reversal", 39 },
                { "mVisa P2M Refund", 16 },
                { "Sale meeza", 17 },
                { "Refund meeza", 18 },
                { "Offline Refund meeza", 19 },
                { "Authorize Sale", 23 },
                { "Capture Sale", 24 },
                { "VoidAuthorize", 25 },
                { "Authorize Capture", 26 },
                { "ATM CashOut", 27 },
                { "ATM CashIn", 28 },
                { "Automatic Withdrawal", 999 },
                { "Manual Withdrawal", 1000 },
                { "Dispute Credit", 32 },
                { "Dispute Debit", 31 },
                { "Aggregator Commission", 998 },
                { "ATM CashOut Reversal", 29 },
                { "Sale Point", 37 },
                { "Void Point", 38 },
                { "Benefit Sale", 40 }
            };
        }

        /// <summary>
        /// Writes the message type and processing code for a lookup id through the ref parameters.
        /// It returns true in every case, so the result carries no success signal. An id of zero or
        /// below changes nothing. A positive id with no case, such as 23 or 999, leaves
        /// messageTypeID and proccesingcode as the caller passed them but still clears isOffline.
        /// Example: id 19 sets 100, 200000 and isOffline true, and IsRefundTranaction(100, 200000)
        /// then returns true.
        /// </summary>
        public static bool MapTransactionType(int lookUpId, ref int messageTypeID,
            ref int? proccesingcode, ref bool? isOffline)
        {
            if (lookUpId > 0)
            {
                // Cleared before the switch so that only the ecommerce refund and cash cases below
                // give it a value. Every other positive id reports null.
                isOffline = null;
                switch (lookUpId)
                {
                    case 1: messageTypeID = 200;
                        proccesingcode = 0; break;
                    case 35: messageTypeID = 200;
                        proccesingcode = 2000; break;
                    case 2: messageTypeID = 200;
                        proccesingcode = 200000; break;
                    case 3: messageTypeID = 200;
                        proccesingcode = 20000; break;
                    case 4: messageTypeID = 200;
                        proccesingcode = 220000; break;
                    case 37: messageTypeID = 220;
                        proccesingcode = 0; break;
                    case 38: messageTypeID = 220;
                        proccesingcode = 20000; break;
                    // Reversal sets only the message type; the processing code keeps the caller's
                    // value. WrapTransactionType labels any 400 as Reversal regardless of code.
                    case 11: messageTypeID = 400;
                        break;
                    case 6: messageTypeID = MessageTypeConstants.MT700;
                        proccesingcode = ProcessingCodeConstants.PC0; break;
                    case 12: messageTypeID = MessageTypeConstants.MT700;
                        proccesingcode = ProcessingCodeConstants.PC7; break;
                    case 7: messageTypeID = MessageTypeConstants.MT700;
                        proccesingcode = ProcessingCodeConstants.PC3; break;
                    case 8: messageTypeID = MessageTypeConstants.MT700;
                        proccesingcode = ProcessingCodeConstants.PC4; break;
                    case 13: messageTypeID = MessageTypeConstants.MT700;
                        proccesingcode = ProcessingCodeConstants.PC8; break;
                    case 14: messageTypeID = MessageTypeConstants.MT700;
                        proccesingcode = ProcessingCodeConstants.PC9; break;
                    case 9: messageTypeID = MessageTypeConstants.MT700;
                        proccesingcode = ProcessingCodeConstants.PC5; break;
                    case 10: messageTypeID = MessageTypeConstants.MT700;
                        proccesingcode = ProcessingCodeConstants.PC6; break;
                    // The mVisa pairs carry a null processing code. IsRefundTranaction lets MT610
                    // past its null-code guard, and MapTransactionAction and WrapTransactionType
                    // check only the message type for MT600 and MT610.
                    case 15: messageTypeID = MessageTypeConstants.MT600;
                        proccesingcode = null; break;
                    case 16: messageTypeID = MessageTypeConstants.MT610;
                        proccesingcode = null; break;
                    case 17: messageTypeID = 100;
                        proccesingcode = 0; break;
                    case 18:
                        messageTypeID = 100; proccesingcode = 200000;
                        isOffline = false;
                        break;
                    case 19: messageTypeID = 100;
                        proccesingcode = 200000; isOffline = true; break;
                    case 20: messageTypeID = MessageTypeConstants.MT300;
                        proccesingcode = ProcessingCodeConstants.PC0;
                        isOffline = false; break;
                    // Cash Collection maps to MT300 with PC2. WrapTransactionType labels only
                    // MT300 with PC0 (as Cash), so this pair gets an empty string there.
                    case 36: messageTypeID = MessageTypeConstants.MT300;
                        proccesingcode = ProcessingCodeConstants.PC2;
                        isOffline = false; break;
                }
            }
            return true;
        }

        /// <summary>
        /// Computes the signed total of amount, fee and tip for one row. Only rows with a
        /// responseCode present and equal to zero count. Ids 23 and 25 (Authorize Sale and Void
        /// Authorize in the lookup lists) also return 0. A null fee or tip counts as zero, but a
        /// null amount makes the sum null through lifted decimal arithmetic. Example: amount 100,
        /// fee 2.5, tip null and isRefund true give (100 + 2.5 + 0) * -1 = -102.5.
        /// </summary>
        public static decimal? SumTotalNet(decimal? amount, decimal? feeAmount, decimal? tipAmount, int transactionTypeId, int? responseCode, bool isRefund)
        {
            if (responseCode.HasValue && responseCode.Value == 0 && transactionTypeId != 23 && transactionTypeId != 25)
            {
                // The sign applies to the whole sum, so fee and tip are reversed along with the
                // amount.
                int sign = -1;
                return (isRefund) ? (((amount + (feeAmount ?? 0)) + (tipAmount ?? 0)) * sign)
                    : ((amount + (feeAmount ?? 0)) + (tipAmount ?? 0));
            }

            // Declined, unanswered and authorization rows contribute 0, not null.
            return 0;
        }

        //3- Card
        public static decimal? SumTotalNetCardTransactions(decimal? amount, decimal? feeAmount, decimal? tipAmount, int transactionTypeId)
        {
            // Card
            if (transactionTypeId == 1 || transactionTypeId == 4
                || transactionTypeId == 17 || transactionTypeId == 21
                || transactionTypeId == 24 || transactionTypeId == 26
                || transactionTypeId == 35 || transactionTypeId == 37)
            {
                // Card ids in this group add amount plus fee and tip as a positive value. The
                // group includes 4, Void Refund in the lookup lists. Example: id 35 with amount
                // 50, fee 1 and tip null gives 51.
                return (amount + (feeAmount ?? 0)) + (tipAmount ?? 0);
            }
            else if (transactionTypeId == 3 || transactionTypeId == 2
                || transactionTypeId == 18 || transactionTypeId == 22
                || transactionTypeId == 19 || transactionTypeId == 38)
            {
                // Void Sale (3), Refund (2) and the Meeza ecommerce refunds 18 and 19 are negated.
                // Example: id 3 with amount 50 and fee 1 gives -51.
                int sign = -1;
                return ((amount + (feeAmount ?? 0)) + (tipAmount ?? 0)) * sign;
            }
            // Any id outside both groups adds 0. This includes 23 and 25, which
            // CountCardTransactions still counts.
            return 0;
        }

        //3- Card
        public static bool CountCardTransactions(int transactionTypeId)
        {
            // Card
            if (transactionTypeId == 1 || transactionTypeId == 4
                || transactionTypeId == 17 || transactionTypeId == 21
                || transactionTypeId == 24 || transactionTypeId == 26
                || transactionTypeId == 35 || transactionTypeId == 37
                || transactionTypeId == 3 || transactionTypeId == 2
                || transactionTypeId == 18 || transactionTypeId == 22
                || transactionTypeId == 19 || transactionTypeId == 38
                || transactionTypeId == 23 || transactionTypeId == 25)
            {
                // The counted set is both signed groups of SumTotalNetCardTransactions plus 23 and
                // 25. A card count can therefore include rows that add 0 to the card total.
                return true;
            }
            // Meeza, mVisa, cash, dispute and withdrawal ids are not card rows.
            return false;

        }

        //4- Meeza
        public static decimal? SumTotalNetTahweelTransactions(decimal? amount, decimal? feeAmount, decimal? tipAmount, int transactionTypeId)
        {

            // Tahweel
            if (transactionTypeId == 6 || transactionTypeId == 8 || transactionTypeId == 14
                || transactionTypeId == 10 || transactionTypeId == 28 || transactionTypeId == 29)
            {
                // Receipts, deposits received, M2M Refund Receive, ATM CashIn and ATM CashOut
                // Reversal (per the lookup lists) add positively. A null amount gives null.
                return (amount + (feeAmount ?? 0)) + (tipAmount ?? 0);
            }
            else if (transactionTypeId == 12 || transactionTypeId == 7 || transactionTypeId == 13
                || transactionTypeId == 9 || transactionTypeId == 27)
            {
                // Meeza refunds, sends, Deposit Send and ATM CashOut (27) are negated. Example: id
                // 7 with amount 200 and fee 3 gives -203.
                int sign = -1;
                return ((amount + (feeAmount ?? 0)) + (tipAmount ?? 0)) * sign;
            }

            // Ids outside both Meeza groups add 0.
            return 0;

        }

        //4- Meeza
        public static bool CountTahweelTransactions(int transactionTypeId)
        {

            // Tahweel
            if (transactionTypeId == 6 || transactionTypeId == 8 || transactionTypeId == 14
                || transactionTypeId == 10 || transactionTypeId == 28 || transactionTypeId == 29 || transactionTypeId == 12
                || transactionTypeId == 7 || transactionTypeId == 13
                || transactionTypeId == 9 || transactionTypeId == 27)
            {
                // The count covers exactly the union of the two signed groups in
                // SumTotalNetTahweelTransactions. A new Meeza id has to go into both methods to
                // keep count and total in step.
                return true;
            }

            return false;

        }

        //5- MVisa
        public static decimal? SumTotalNetmVisaTransactions(decimal? amount, decimal? feeAmount, decimal? tipAmount, int transactionTypeId)
        {

            // mVisa
            if (transactionTypeId == 15)
            {
                // Id 15, mVisa P2M, adds positively.
                return (amount + (feeAmount ?? 0)) + (tipAmount ?? 0);
            }
            else if (transactionTypeId == 16)
            {
                // Id 16, mVisa P2M Refund, is negated. Example: amount 30 with no fee or tip gives
                // -30.
                int sign = -1;
                return ((amount + (feeAmount ?? 0)) + (tipAmount ?? 0)) * sign;
            }

            // Every other id adds 0 to the mVisa total.
            return 0;

        }

        //6- Cash
        public static decimal? SumTotalNetCashTransactions(decimal? amount, decimal? feeAmount, decimal? tipAmount, int transactionTypeId)
        {

            // Cash
            if (transactionTypeId == 20 || transactionTypeId == 36)
            {
                // Cash has no negative group; Cash (20) and Cash Collection (36) both add
                // positively.
                return (amount + (feeAmount ?? 0)) + (tipAmount ?? 0);
            }

            return 0;

        }

        //7- Dispute
        public static decimal? SumTotalNetDisputeTransactions(decimal? amount, decimal? feeAmount, decimal? tipAmount, int transactionTypeId)
        {

            // Dispute
            if (transactionTypeId == 32)
            {
                // Id 32, Dispute Credit, adds positively.
                return (amount + (feeAmount ?? 0)) + (tipAmount ?? 0);
            }
            else if (transactionTypeId == 31)
            {
                // Id 31, Dispute Debit, is negated. Example: amount 80 gives -80.
                int sign = -1;
                return ((amount + (feeAmount ?? 0)) + (tipAmount ?? 0)) * sign;
            }

            return 0;

        }

        //5- MVisa
        public static bool CountmVisaTransactions(int transactionTypeId)
        {

            // mVisa
            if (transactionTypeId == 15 || transactionTypeId == 16)
            {
                // The mVisa count uses the same two ids as SumTotalNetmVisaTransactions.
                return true;
            }
            return false;

        }

        //6- Cash
        public static bool CountCashTransactions(int transactionTypeId)
        {

            // Cash
            if (transactionTypeId == 20 || transactionTypeId == 36)
            {
                // The cash count uses the same two ids as SumTotalNetCashTransactions.
                return true;
            }
            return false;

        }

        //7- Dispute
        public static bool CountDisputeTransactions(int transactionTypeId)
        {

            // Dispute
            if (transactionTypeId == 32 || transactionTypeId == 31)
            {
                // The dispute count uses the same two ids as SumTotalNetDisputeTransactions.
                return true;
            }
            return false;

        }

        /// <summary>
        /// Decides whether a refund may be offered for an original transaction given by lookup id.
        /// The checks run in order, and the first failing one returns false: the multi-refund rule
        /// for rows already refunded, the fully-refunded check, the same-day rule for ecommerce,
        /// and the list of refundable types. Example: isRefunded true, multi-refund enabled,
        /// totalAmount 100, totalAmountRefunded 40, id 1 and a non-ecommerce format pass every
        /// check and return true.
        /// </summary>
        public static bool RefundEnabled(int transactionTypeId, bool isRefunded, bool enableMultiRefundTransactionPerBank,
            decimal totalAmount, decimal totalAmountRefunded, MessageFormat messageFormat, DateTime? txnDate = null)
        {
            if (isRefunded)
            {
                // A row marked refunded may be refunded again only if the bank allows multiple
                // refunds and some amount is already recorded as refunded. Ids 14, 10 and 15 are
                // refused once marked refunded.
                if (totalAmountRefunded == 0 || !enableMultiRefundTransactionPerBank || transactionTypeId == 14 || transactionTypeId == 10 || transactionTypeId == 15)
                {
                    return false;
                }
            }
            // check if refund amount is not less than original:
            if (totalAmount == totalAmountRefunded)
            {
                // Refuses once the refunded total equals the original total. A row with
                // totalAmount 0 and nothing refunded also stops here, since 0 equals 0.
                return false;
            }
            // check for Debit transactions in ecommerce if transaction is not return false
            if (messageFormat == MessageFormat.ECommerce)
            {
                // Ecommerce transactions can be refunded only on the local calendar day given by
                // DateTime.Now. Only the date parts are compared, and a missing txnDate refuses
                // the refund.
                if (!txnDate.HasValue || txnDate.Value.Date != DateTime.Now.Date)
                {
                    return false;
                }
            }
            // Among Meeza and mVisa ids, only 8, 6 and 15 are refundable. Id 15 gets here only
            // when not yet refunded, because the first check rejects it otherwise.
            if (transactionTypeId == 8) // Meeza Digital Receive (M)
                return true;
            if (transactionTypeId == 6) // Meeza Digital Receive (P)
                return true;
            if (transactionTypeId == 15) // mVisa P2M
                return true;
            // card
            if (transactionTypeId == 1 || transactionTypeId == 4 || transactionTypeId == 17 || transactionTypeId == 21
                || transactionTypeId == 24 || transactionTypeId == 26 || transactionTypeId == 35 || transactionTypeId == 23
                || transactionTypeId == 34 || transactionTypeId == 37 || transactionTypeId == 33)
                return true;

            // Any other id is not refundable, including Meeza refunds, cash, dispute and
            // withdrawal ids.
            return false;
        }

        /// <summary>
        /// Overload that discards the ledger transaction code and returns only the credit or debit
        /// action.
        /// </summary>
        public static TransactionAction MapTransactionAction(int transactionTypeId, int? processingCode)
        {
            int transactionCode;
            return MapTransactionAction(transactionTypeId, processingCode, out transactionCode);
        }
        /// <summary>
        /// Maps a message type and processing code to a credit or debit action and a ledger
        /// transaction code. The checks for 200, and for 100 with code 0, are independent ifs that
        /// each return; they run before the else-if chain that starts at the void refund check.
        /// These codes are a separate numbering from the lookup ids. Unmatched pairs end with code
        /// -1 and CR. These include 220 pairs, MT700 codes outside the listed constants, and null
        /// codes except for MT600 and MT610.
        /// </summary>
        public static TransactionAction MapTransactionAction(int transactionTypeId, int? processingCode, out int transactionCode)
        {
            // Card
            if (transactionTypeId == 200 && processingCode == 0)
            {
                //Sale
                transactionCode = 36;
                return TransactionAction.CR;

            }
            if (transactionTypeId == 200 && processingCode == 2000)
            {
                //Sale 
                transactionCode = 36;
                return TransactionAction.CR;

            }
            // Codes 200200 and 200400 are recognized only here; WrapTransactionType gives them an
            // empty label.
            if (transactionTypeId == 200 && processingCode == 200200)
            {
                //Void Capture 
                transactionCode = 40;
                return TransactionAction.CR;
            }
            if (transactionTypeId == 200 && processingCode == 200400)
            {
                //Void Cancel 
                transactionCode = 41;
                return TransactionAction.CR;
            }
            if (transactionTypeId == 100 && processingCode == 0)
            {
                //Sale 
                transactionCode = 36;
                return TransactionAction.CR;
            }
            // Void sale and refund are debits. Void refund below is a credit.
            if (transactionTypeId == 200 && processingCode == 20000)
            {
                //Void Sale 
                transactionCode = 37;
                return TransactionAction.DR;
            }
            if (transactionTypeId == 200 && processingCode == 200000)
            {
                //Refund 
                transactionCode = 38;
                return TransactionAction.DR;
            }
            if (transactionTypeId == 200 && processingCode == 220000)
            {
                //Void Refund 
                transactionCode = 39;
                return TransactionAction.CR;
            }

            // Meeza tahweel
            else if (transactionTypeId == MessageTypeConstants.MT700)
            {
                // Within MT700, receipts, Cash Out and Meeza Completion are credits. Sends, Cash
                // In, Deposit Send, refunds and Meeza Authorization are debits. Codes 21 and 24
                // are reused below for mVisa P2M and its refund.
                if (processingCode == ProcessingCodeConstants.PC0)
                {
                    //Meeza Digital Receive (P) 
                    transactionCode = 21;
                    return TransactionAction.CR;
                }
                if (processingCode == ProcessingCodeConstants.PC1)
                {
                    //Cash Out
                    transactionCode = 30;
                    return TransactionAction.CR;
                }
                if (processingCode == ProcessingCodeConstants.PC2)
                {
                    //Cash In
                    transactionCode = 27;
                    return TransactionAction.DR;
                }
                if (processingCode == ProcessingCodeConstants.PC3)
                {
                    //Meeza Digital Send
                    transactionCode = 22;
                    return TransactionAction.DR;
                }
                if (processingCode == ProcessingCodeConstants.PC4)
                {
                    //Meeza Digital Receive (M)
                    transactionCode = 23;
                    return TransactionAction.CR;
                }
                if (processingCode == ProcessingCodeConstants.PC5)
                {
                    //Deposit Send
                    transactionCode = 31;
                    return TransactionAction.DR;
                }
                if (processingCode == ProcessingCodeConstants.PC6)
                {
                    //Deposit Receive
                    transactionCode = 32;
                    return TransactionAction.CR;
                }
                if (processingCode == ProcessingCodeConstants.PC7)
                {
                    //Meeza Digital Refund
                    transactionCode = 24;
                    return TransactionAction.DR;
                }
                if (processingCode == ProcessingCodeConstants.PC8)
                {
                    //Meeza Digital Refund (M)
                    transactionCode = 25;
                    return TransactionAction.DR;
                }
                if (processingCode == ProcessingCodeConstants.PC9)
                {
                    //M2M Refund Receive
                    transactionCode = 26;
                    return TransactionAction.CR;
                }
                if (processingCode == ProcessingCodeConstants.PC13)
                {
                    //Meeza Authorization
                    transactionCode = 34;
                    return TransactionAction.DR;
                }
                if (processingCode == ProcessingCodeConstants.PC14)
                {
                    //Meeza Completion
                    transactionCode = 33;
                    return TransactionAction.CR;
                }
                if (processingCode == ProcessingCodeConstants.PC15)
                {
                    //Benefit Sale
                    transactionCode = 35;
                    return TransactionAction.CR;
                }
            }
            else if (transactionTypeId == MessageTypeConstants.MT600)
            {
                //mVisa P2M 
                transactionCode = 21;
                return TransactionAction.CR;
            }
            else if (transactionTypeId == MessageTypeConstants.MT610)
            {
                //mVisa P2M Refund 
                transactionCode = 24;
                return TransactionAction.DR;
            }
            else if (transactionTypeId == 100 && processingCode == 0)
            {
                //Meeza Sale ECommerce
                transactionCode = 36;
                return TransactionAction.CR;
            }
            else if (transactionTypeId == 100 && processingCode == 200000)
            {
                //Meeza Refund ECommerce
                transactionCode = 38;
                return TransactionAction.DR;
            }

            // A -1 code marks an unrecognized pair. The CR returned with it does not mean the pair
            // was recognized.
            transactionCode = -1;
            return TransactionAction.CR;
        }

        /// <summary>
        /// Returns true for the card refund and for void sale, void point, Meeza cash in, Meeza
        /// Digital Send, Deposit Send, both Meeza refunds, MT610, and the ecommerce refund (100
        /// with 200000). Every other pair gives false.
        /// </summary>
        public static bool IsRefundTranaction(int transactionTypeId, int? processingCode)
        {
            bool result = false;
            // A null processing code returns false at once, except for MT610, whose check below
            // ignores the code. MT600 with a null code therefore gives false.
            if (!processingCode.HasValue && transactionTypeId != MessageTypeConstants.MT610)
            {
                return result;
            }

            if ((transactionTypeId == 200 && processingCode == 200000)  // Card Refund
                || (transactionTypeId == 200 && processingCode == 20000)// Void Sale
                || (transactionTypeId == 220 && processingCode == 20000)// Void Point
                || (transactionTypeId == MessageTypeConstants.MT700 && processingCode == ProcessingCodeConstants.PC2) // Cash In
                || (transactionTypeId == MessageTypeConstants.MT700 && processingCode == ProcessingCodeConstants.PC3) // Meeza Digital Send 
                || (transactionTypeId == MessageTypeConstants.MT700 && processingCode == ProcessingCodeConstants.PC5) // Deposit Send 
                || (transactionTypeId == MessageTypeConstants.MT700 && processingCode == ProcessingCodeConstants.PC7) // Meeza Digital Refund
                || (transactionTypeId == MessageTypeConstants.MT700 && processingCode == ProcessingCodeConstants.PC8) // Meeza Digital Refund (M)
                || transactionTypeId == MessageTypeConstants.MT610 //mVisa P2M Refund
                || (transactionTypeId == 100 && processingCode == 200000)) //Meeza Ecommerce Refund
            {
                result = true;
            }

            return result;
        }
        /// <summary>
        /// Converts a service code string into the processing code constant that the MT700 checks
        /// use. Matching is exact and case-sensitive, so "0" or " 00" does not match. Several
        /// service codes share one constant: "03" and "04" give PC4, "05" and "07" give PC6, and
        /// "09" and "10" give PC9.
        /// </summary>
        public static int GetProcessingCode(string serviceCode)
        {
            switch (serviceCode)
            {
                case "00":
                    return ProcessingCodeConstants.PC0;
                case "01":
                    return ProcessingCodeConstants.PC1;
                case "02":
                    return ProcessingCodeConstants.PC2;
                case "12":
                    return ProcessingCodeConstants.PC3;
                case "03":
                case "04":
                    return ProcessingCodeConstants.PC4;
                case "06":
                    return ProcessingCodeConstants.PC5;
                case "05":
                case "07":
                    return ProcessingCodeConstants.PC6;
                case "08":
                    return ProcessingCodeConstants.PC7;
                case "11":
                    return ProcessingCodeConstants.PC8;
                case "09":
                case "10":
                    return ProcessingCodeConstants.PC9;
                case "13":
                    return ProcessingCodeConstants.PC13;
                case "14":
                    return ProcessingCodeConstants.PC14;
                case "15":
                    return ProcessingCodeConstants.PC15;

            }

            // Any unlisted code throws SOLRANEXSystemException with InvalidServiceCode instead of
            // returning a default. This includes null, because a switch on a null string matches
            // no case.
            throw new SOLRANEXSystemException(PWMSCommunicatorConstants.InvalidServiceCode);
        }

        /// <summary>
        /// Maps a lookup id to a bank notification type name for the eight ids listed. Null and
        /// every other id return null, so callers get null for types that have no bank notification
        /// name.
        /// </summary>
        public static string MapToBankNotificationTransactionType(int? txnTypeId)
        {
            switch (txnTypeId)
            {
                case 1:
                    return BankNotificationManagementConstants.Sale;
                case 2:
                    return BankNotificationManagementConstants.Refund;
                case 24:
                    return BankNotificationManagementConstants.Capture;
                case 25:
                    return BankNotificationManagementConstants.VoidAuth;
                case 15:
                    return BankNotificationManagementConstants.P2M;
                case 12:
                    return BankNotificationManagementConstants.RefundP2M;
                case 3:
                    return BankNotificationManagementConstants.Void;
                case 4:
                    return BankNotificationManagementConstants.VoidRefund;
                default:
                    return null;
            }
        }
    }
}

/*
 * Turns payment result codes into readable text. Four independent lookups cover the transaction
 * response code, the card security code (CSC) result, the address verification (AVS) result and
 * the verification status. Each lookup first handles a missing value, then a case-insensitive
 * "Unsupported" where it applies, then an exact, case-sensitive switch whose default returns an
 * "unable to determine" message. The transaction and verification lookups return texts from the
 * ErrorMessages resources, while the CSC and AVS lookups return fixed English strings.
 */
using System;
using Common.Constants.Resources;

namespace SOLRANEX.Utilities
{
    public static class PaymentCodesHelper
    {
        /// <summary>
        /// Maps a transaction response code to an ErrorMessages text. Null, the empty string and
        /// the word "null" in any letter case all give AuthenticationFailed. A blank such as " " is
        /// not caught here and reaches the switch default.
        /// </summary>
        public static string GetTxnResponseCodeDescription(string TxnResponseCode)
        {
            string result = "";

            if (TxnResponseCode == null
                || string.Compare(TxnResponseCode, "null", true) == 0
                || TxnResponseCode.Equals(""))
            {
                // This is the same AuthenticationFailed text that GetVerStatusDescription returns
                // for blank input.
                result = ErrorMessages.AuthenticationFailed;
            }
            else
            {
                // Matching is exact and case-sensitive, so "a" is not treated like "A" and returns
                // UnableToDetermined. Codes "2" and "9" share the BankDeclinedTransaction text.
                switch (TxnResponseCode)
                {
                    // The literal question mark is a code of its own, separate from the unmatched
                    // default below.
                    case "?":
                        result = ErrorMessages.ResponseUnknown;
                        break;
                    // "100" is matched as a whole string and is unrelated to code "1", which gives
                    // TransactionDeclined.
                    case "100":
                        result = ErrorMessages.BusinessError;
                        break;
                    // "0" is the only code mapped to TransactionSuccessful. Every other code,
                    // including unknown ones, yields a failure or status text.
                    case "0":
                        result = ErrorMessages.TransactionSuccessful;
                        break;
                    case "1":
                        result = ErrorMessages.TransactionDeclined;
                        break;
                    case "2":
                        result = ErrorMessages.BankDeclinedTransaction;
                        break;
                    case "3":
                        result = ErrorMessages.NoReplyFromBank;
                        break;
                    case "4":
                        result = ErrorMessages.ExpiredCard;
                        break;
                    case "5":
                        result = ErrorMessages.InsufficientFunds;
                        break;
                    case "6":
                        result = ErrorMessages.ErrorCommunicatingBank;
                        break;
                    case "7":
                        result = ErrorMessages.PaymentServerError;
                        break;
                    case "8":
                        result = ErrorMessages.TransactionTypeNotSupported;
                        break;
                    case "9":
                        result = ErrorMessages.BankDeclinedTransaction;
                        break;
                    // A code with extra characters, such as "0 " or "10", matches none of these
                    // cases and falls to the default.
                    case "A":
                        result = ErrorMessages.TransactionAborted;
                        break;
                    case "B":
                        result = ErrorMessages.TransactionBlocked;
                        break;
                    case "C":
                        result = ErrorMessages.TransactionCancelled;
                        break;
                    case "D":
                        result = ErrorMessages.DeferredTransaction;
                        break;
                    case "E":
                        result = ErrorMessages.IssuerReturnedReferralResponse;
                        break;
                    case "F":
                        result = ErrorMessages.ThreeDSecureAuthenticationFailed;
                        break;
                    case "I":
                        result = ErrorMessages.CardSecurityCodeVerificationFailed;
                        break;
                    case "L":
                        result = ErrorMessages.ShoppingTransactionLocked;
                        break;
                    case "N":
                        result = ErrorMessages.CardholderNotEnrolledAuthScheme;
                        break;
                    case "P":
                        result = ErrorMessages.TransactionBeingProcessed;
                        break;
                    case "R":
                        result = ErrorMessages.TransactionNotProcessed;
                        break;
                    case "S":
                        result = ErrorMessages.DuplicateSessionID;
                        break;
                    case "T":
                        result = ErrorMessages.AddressVerificationFailed;
                        break;
                    case "U":
                        result = ErrorMessages.CardSecurityCodeFailed;
                        break;
                    case "V":
                        result = ErrorMessages.AddressVerificationFailedAndCardSecurityCodeFailed;
                        break;
                    default:
                        result = ErrorMessages.UnableToDetermined;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Maps a CSC result code to a fixed English description rather than a resource text. Null
        /// or empty input returns "null response". "Unsupported" is compared without regard to
        /// case, while the single-letter codes must match exactly.
        /// </summary>
        public static string GetCSCDescription(string CSCResultCode)
        {
            string result = "";

            // The null test comes first, so Equals is never called on null.
            if (CSCResultCode != null && !CSCResultCode.Equals(""))
            {
                if (string.Compare(CSCResultCode, "Unsupported", true) == 0)
                {
                    result = "CSC not supported or there was no CSC data provided";
                }
                else
                {
                    //Merchant should treat a CSC result code of "N" or "P" as a failed transaction.
                    switch (CSCResultCode)
                    {
                        // For example, "M" gives "Exact code match", but "m" is not matched and
                        // gives "Unable to be determined".
                        case "M":
                            result = "Exact code match";
                            break;
                        case "S":
                            result = "Merchant has indicated that CSC is not present on the card (MOTO situation)";
                            break;
                        case "P":
                            result = "Code not processed";
                            break;
                        case "U":
                            result = "Card issuer is not registered and/or certified";
                            break;
                        case "N":
                            result = "Code invalid or not matched";
                            break;
                        default:
                            result = "Unable to be determined";
                            break;
                    }
                }
            }
            else
            {
                // Reached for both null and empty input, so a missing code gives text instead of
                // an exception.
                result = "null response";
            }

            return result;
        }

        /// <summary>
        /// Maps an AVS result code the same way as GetCSCDescription. Null or empty gives "null
        /// response", "Unsupported" in any case gives the not-supported text, and everything else
        /// goes through an exact switch.
        /// </summary>
        public static string GetAVSDescription(string AVSResultCode)
        {
            string result = "";

            if (AVSResultCode != null && !AVSResultCode.Equals(""))
            {
                if (string.Compare(AVSResultCode, "Unsupported", true) == 0)
                {
                    result = "AVS not supported or there was no AVS data provided";
                }
                else
                {
                    switch (AVSResultCode)
                    {
                        // X and Y differ only in ZIP length, 9 versus 5 digits. W and Z are the
                        // matching pair where only the ZIP matched.
                        case "X":
                            result = "Exact match - address and 9 digit ZIP/postal code";
                            break;
                        case "Y":
                            result = "Exact match - address and 5 digit ZIP/postal code";
                            break;
                        case "S":
                            result = "Service not supported or address not verified (international transaction)";
                            break;
                        case "G":
                            result = "Issuer does not participate in AVS (international transaction)";
                            break;
                        case "A":
                            result = "Address match only";
                            break;
                        case "W":
                            result = "9 digit ZIP/postal code matched, Address not Matched";
                            break;
                        case "Z":
                            result = "5 digit ZIP/postal code matched, Address not Matched";
                            break;
                        case "R":
                            result = "Issuer system is unavailable";
                            break;
                        case "U":
                            result = "Address unavailable or not verified";
                            break;
                        case "E":
                            result = "Address and ZIP/postal code not provided";
                            break;
                        case "N":
                            result = "Address and ZIP/postal code not matched";
                            break;
                        // The digit "0" is a code of its own here, distinct from the letter "O",
                        // which falls to the default.
                        case "0":
                            result = "AVS not requested";
                            break;
                        default:
                            result = "Unable to be determined";
                            break;
                    }
                }
            }
            else
            {
                // Gives the same fallback text as the CSC lookup for missing input.
                result = "null response";
            }

            return result;
        }

        /// <summary>
        /// Maps a verification status to an ErrorMessages text. Unlike the transaction lookup,
        /// whitespace-only input counts as missing and gives AuthenticationFailed. The word "null"
        /// is not special-cased here and reaches the switch default.
        /// </summary>
        public static string GetVerStatusDescription(string VerStatus)
        {
            string result = "";

            if (!string.IsNullOrWhiteSpace(VerStatus))
            {

                // Checked before the switch, so any casing of "Unsupported" gives
                // AuthenticationNotSupported.
                if (string.Compare(VerStatus, "Unsupported", true) == 0)
                {
                    result = ErrorMessages.AuthenticationNotSupported;
                }
                else
                {
                    //Merchants should not treat payment transactions that return
                    //these status codes as a failed transaction, but should decide whether
                    //to proceed based on their risk management policies.
                    switch (VerStatus)
                    {
                        // Only "Y" maps to CardholderAuthenticated. "I" reuses the
                        // PaymentServerError text that transaction code "7" also returns.
                        case "Y":
                            result = ErrorMessages.CardholderAuthenticated;
                            break;
                        case "E":
                            result = ErrorMessages.CardholderNotEnrolled;
                            break;
                        case "N":
                            result = ErrorMessages.CardholderNotVerified;
                            break;
                        case "U":
                            result = ErrorMessages.IssuerSystemError;
                            break;
                        case "F":
                            result = ErrorMessages.DataSuppliedInvalid;
                            break;
                        case "A":
                            result = ErrorMessages.MerchantDSAuthenticationFailed;
                            break;
                        case "D":
                            result = ErrorMessages.DSCommunicationFailed;
                            break;
                        case "C":
                            result = ErrorMessages.CardTypeNotSupportedAuthentication;
                            break;
                        case "S":
                            result = ErrorMessages.IssuerResponseInvalid;
                            break;
                        case "P":
                            result = ErrorMessages.IssuerParsingError;
                            break;
                        case "I":
                            result = ErrorMessages.PaymentServerError;
                            break;
                        // Unmatched statuses, including lower-case letters, return
                        // UnableToDetermined, the same default as the transaction lookup.
                        default:
                            result = ErrorMessages.UnableToDetermined;
                            break;
                    }
                }
            }
            else
            {
                result = ErrorMessages.AuthenticationFailed;
            }

            return result;
        }
    }
}

/*
 * Holds the texts of business errors as string constants. The first five carry readable sentences.
 * The rest carry their own identifiers as values, so a caller that receives one gets a key rather
 * than a sentence.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class BusinessExceptionConstants
    {
        /// <summary>
        /// These five constants hold the sentence itself, so a caller can show them unchanged.
        /// </summary>
        public const string ErrorSendingPassword = "The password could not be sent.";
        public const string PasswordAlreadyUsedBefore = "The password was used before.";
        public const string PasswordNotMatched = "The passwords differ.";
        public const string SetUserNameAndPassword = "Enter the user name and password.";
        public const string UserHasNoEmail = "The user has no e-mail address.";
        /// <summary>
        /// From here on, each value repeats the constant's name exactly. A caller that shows one of
        /// these directly shows the identifier, not a readable sentence. Renaming a constant
        /// without changing its value breaks that match.
        /// </summary>
        public const string DeleteTerminalAtTahweelError = "DeleteTerminalAtTahweelError";
        public const string DeleteMerchantAtTahweelError = "DeleteMerchantAtTahweelError";
        public const string InvalidChangeIsSetmVisaBinRange = "InvalidChangeIsSetmVisaBinRange";
        public const string InvalidMerchanyInterval = "InvalidMerchanyInterval";
        public const string IsTokenizedTerminalError = "IsTokenizedTerminalError";
        public const string MerchantHasBalanceShouldBeWithdrawalFirst = "MerchantHasBalanceShouldBeWithdrawalFirst";
        public const string RelatedDigitalQRTerminalEnablemVisa = "RelatedDigitalQRTerminalEnablemVisa";
        public const string SubMerchantRelatedToAggregatorMerchantChangeIsAggregator = "SubMerchantRelatedToAggregatorMerchantChangeIsAggregator";
        public const string SubMerchantRelatedToAggregatorMerchantDelete = "SubMerchantRelatedToAggregatorMerchantDelete";
        public const string SubMerchantRelatedToMerchantDelete = "SubMerchantRelatedToMerchantDelete";
        public const string TerminalRelatedToOneMerchant = "TerminalRelatedToOneMerchant";
        public const string TokenizationResponseError = "TokenizationResponseError";
        public const string UpdateMerchantAtTahweelError = "UpdateMerchantAtTahweelError";
        public const string InvalidRequest = "InvalidRequest";
        public const string InvalidUserName = "InvalidUserName";
        public const string InvalidFeesId = "InvalidFeesId";
        public const string InvalidTransactionId = "InvalidTransactionId";
    }
}

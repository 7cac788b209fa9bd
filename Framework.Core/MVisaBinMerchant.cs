/*
 * Assigns a bank account number to a merchant or terminal and returns its record id, the plain
 * number and a shorter merchant account id. Execute first looks for an account already linked to
 * the merchant or terminal. If none is found, it picks a number source: the bank's general pool, a
 * new aggregator range, or the range of an existing aggregator. It then reuses a temporary account
 * from that source or builds a new number as bank BIN + two-digit range + five-digit sequence +
 * Luhn check digit. New numbers are stored encrypted and checked for duplicates before saving. The
 * whole search-and-allocate step runs under a static lock, so callers of the same closed type in
 * one process never compute the same next sequence at once.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using System;

namespace Framework.Core
{
    /// <summary>
    /// Non-generic form of the operation, closed over the standard request and response message
    /// types.
    /// </summary>
    public class MVisaBinMerchant : MVisaBinMerchant<MVisaBinMerchantReq, MVisaBinMerchantRes>
    {
    }
    /// <summary>
    /// Generic form so derived request or response types can reuse the allocation logic; T and R
    /// need parameterless constructors.
    /// </summary>
    public class MVisaBinMerchant<T, R> : TransformOperationBase<T, R>
           where T : MVisaBinMerchantReq, new()
           where R : MVisaBinMerchantRes, new()
    {

        /// <summary>
        /// Rejects a null request or a BankId below 1 before Execute runs, since every allocation
        /// path is scoped to a bank.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null || requestParameter.BankId < 1)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        /// <summary>
        /// Being static in a generic class, one lock object exists per T/R pair, so it serialises
        /// allocation only among operations with the same type arguments in this process.
        /// </summary>
        static object _look = new object();
        protected override void Execute(T requestParameter, R responseParameter)
        {
            lock (_look)
            {
                // Loaded only when MerchantRefId is positive; the terminal path and the aggregator
                // checks further down both depend on it.
                Merchant merchant = null;
                // Ends up holding the merchant whose range is used for numbering: an explicit
                // aggregator, the merchant's own aggregator, or the merchant itself when it
                // carries its own range.
                Merchant merchantAggregator = null;



                if (requestParameter.MerchantRefId != null && requestParameter.MerchantRefId > 0)
                {
                    merchant = MerchantDBHelper.GetMerchant(requestParameter.MerchantRefId.Value);
                    if (merchant != null)
                    {
                        // For a merchant request, an account already linked to the merchant wins,
                        // and its stored number is decrypted and returned without allocating.
                        if (merchant.mVisaAccountId.HasValue && requestParameter.IsMerchant)
                        {
                            var account = mVisaAccountDBHelper.GetmVisaAccount(merchant.mVisaAccountId.Value);
                            if (account != null && !string.IsNullOrWhiteSpace(account.AccountId))
                            {
                                responseParameter.NewId = account.Id;
                                responseParameter.NewmVisaAccountId = RC4DataEncryption.DecryptData(account.AccountId);
                                responseParameter.NewMerchantAccountId = GetMerchantAccountId(responseParameter.NewmVisaAccountId);
                                return;
                            }
                        }
                        // Second chance for a merchant request: an account recorded for this
                        // merchant and terminal pair.
                        if (requestParameter.IsMerchant && requestParameter.TerminalNodeId != null)
                        {
                            var account = mVisaAccountDBHelper.GetmVisaAccountByMerchantRefIdAndTerminalNodeId(merchant.MerchantRefId, requestParameter.TerminalNodeId.Value);
                            if (account != null && !string.IsNullOrWhiteSpace(account.AccountId))
                            {
                                responseParameter.NewId = account.Id;
                                responseParameter.NewmVisaAccountId = RC4DataEncryption.DecryptData(account.AccountId);
                                responseParameter.NewMerchantAccountId = GetMerchantAccountId(responseParameter.NewmVisaAccountId);
                                return;
                            }
                        }
                    }
                }



                // Terminal requests are resolved only when a merchant was loaded above; without a
                // positive MerchantRefId this block is skipped and allocation follows.
                if (requestParameter.TerminalNodeId != null && !requestParameter.IsMerchant)
                {
                    var terminal = TerminalDBHelper.GetTerminal(requestParameter.TerminalNodeId.Value);
                    if (terminal != null && merchant != null)
                    {

                        // The terminal's linked account is reused only if the terminal is
                        // registered under this merchant, so it is not returned for a different
                        // merchant.
                        if (terminal.mVisaAccountId.HasValue && TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(terminal.NodeId, merchant.MerchantRefId) != null)
                        {

                            var account = mVisaAccountDBHelper.GetmVisaAccount(terminal.mVisaAccountId.Value);
                            if (account != null && !string.IsNullOrWhiteSpace(account.AccountId))
                            {
                                responseParameter.NewId = account.Id;
                                responseParameter.NewmVisaAccountId = RC4DataEncryption.DecryptData(account.AccountId);
                                responseParameter.NewMerchantAccountId = GetMerchantAccountId(responseParameter.NewmVisaAccountId);
                                return;
                            }
                        }


                        // Fallback lookup by merchant and terminal node, used when the terminal
                        // has no usable linked account.
                        var randomAccount = mVisaAccountDBHelper.GetmVisaAccountByMerchantRefIdAndTerminalNodeId(merchant.MerchantRefId, terminal.NodeId);
                        if (randomAccount != null && !string.IsNullOrWhiteSpace(randomAccount.AccountId))
                        {
                            responseParameter.NewId = randomAccount.Id;
                            responseParameter.NewmVisaAccountId = RC4DataEncryption.DecryptData(randomAccount.AccountId);
                            responseParameter.NewMerchantAccountId = GetMerchantAccountId(responseParameter.NewmVisaAccountId);
                            return;
                        }

                    }
                }


                // With no BIN configured for the bank, nothing below runs and the response is
                // returned unfilled.
                string bankBIN = GetMVisaBank(requestParameter.BankId);
                int nextRange = 0;
                int nextSequence = 0;


                if (!string.IsNullOrWhiteSpace(bankBIN))
                {

                    // True means the number comes from the bank's general pool; the aggregator
                    // checks below set it false and set it back to true when no usable aggregator
                    // range is found.
                    bool isNextBLock = true;

                    long result = 0;
                    // Repeats only while a save returns a negative id and a sequence was chosen;
                    // each pass reads the latest stored account again.
                    do
                    {


                        // Aggregator-style numbering applies when the request or the loaded
                        // merchant asks for its own range or names an aggregator.
                        if (requestParameter.IsSetmVisaBinRange || requestParameter.AggregatorMerchantRefId != null ||
                             (merchant != null && (merchant.AggregatorId != null || merchant.IsSetmVisaBinRange)))
                        {
                            //Next Block
                            isNextBLock = false;
                            //looking for aggregator;
                            if (requestParameter.AggregatorMerchantRefId != null)
                            {
                                // An explicitly named aggregator is used only if it exists and has
                                // its own range; otherwise the request falls back to the bank
                                // pool.
                                var data = MerchantDBHelper.GetMerchant(requestParameter.AggregatorMerchantRefId.Value);
                                if (data != null && data.IsSetmVisaBinRange)
                                {
                                    merchantAggregator = data;
                                }
                                else
                                {
                                    isNextBLock = true;
                                }
                            }
                            else
                            {
                                // With no aggregator in the request, the merchant's own aggregator
                                // is checked the same way.
                                if (merchant != null && merchant.AggregatorId != null)
                                {
                                    merchantAggregator = MerchantDBHelper.GetMerchant(merchant.AggregatorId.Value);
                                    if (merchantAggregator == null || !merchantAggregator.IsSetmVisaBinRange)
                                    {
                                        isNextBLock = true;
                                    }
                                }
                                else if (merchant != null && merchant.IsSetmVisaBinRange)
                                {
                                    // A merchant with its own range and no aggregator numbers from
                                    // its own range.
                                    merchantAggregator = merchant;
                                }
                            }


                        }

                        if (isNextBLock)
                        {
                            // A temporary account left for the bank is handed out as is, with its
                            // stored merchant account id decrypted rather than derived.
                            var mVisaAccountTemp = mVisaAccountDBHelper.GetTempByBank(requestParameter.BankId);
                            if (mVisaAccountTemp != null)
                            {
                                responseParameter.NewId = mVisaAccountTemp.Id;
                                responseParameter.NewmVisaAccountId = RC4DataEncryption.DecryptData(mVisaAccountTemp.AccountId);
                                responseParameter.NewMerchantAccountId = RC4DataEncryption.DecryptData(mVisaAccountTemp.MerchantAccountId);
                                return;
                            }


                            // The bank's last allocated account gives the current range and
                            // sequence; with none, both stay 0 and the first number is range 00,
                            // sequence 00001.
                            var lastmVisaAccount = mVisaAccountDBHelper.GetLastmVisaAccountByBank(requestParameter.BankId);
                            if (lastmVisaAccount != null)
                            {
                                nextRange = lastmVisaAccount.mVisaRange;
                                nextSequence = lastmVisaAccount.mVisaSequence;
                            }
                            // Roll-over of a full range: range 12 at sequence 99999 moves to range
                            // 13, sequence 1. The bank pool stops at range 49; at or past it
                            // nothing is allocated and the method returns.
                            if (nextSequence == 99999)
                            {
                                if (nextRange >= 49)
                                {
                                    //Not Found Range.
                                    return;
                                }
                                else
                                {
                                    nextRange = nextRange + 1;
                                    nextSequence = 0;
                                }
                            }
                            nextSequence = nextSequence + 1;
                        }
                        else
                        {
                            // A request that asks for its own range and names no aggregator gets a
                            // whole new range and becomes a new aggregator.
                            if (requestParameter.IsSetmVisaBinRange && requestParameter.AggregatorMerchantRefId == null)
                            {
                                // The true argument selects a temporary account matching this
                                // aggregator case rather than the plain pool lookup above.
                                var mVisaAccountTemp = mVisaAccountDBHelper.GetTempByBank(requestParameter.BankId, true);
                                if (mVisaAccountTemp != null)
                                {
                                    responseParameter.NewId = mVisaAccountTemp.Id;
                                    responseParameter.NewmVisaAccountId = RC4DataEncryption.DecryptData(mVisaAccountTemp.AccountId);
                                    responseParameter.NewMerchantAccountId = RC4DataEncryption.DecryptData(mVisaAccountTemp.MerchantAccountId);
                                    return;
                                }
                                //Aggreagtor
                                var lastmVisaAccount = mVisaAccountDBHelper.GetLastmVisaAccountAggregatorByBank(requestParameter.BankId);
                                // Aggregator ranges run from 50 to 99: with no aggregator account
                                // yet, 0 becomes 49 and then 50; after range 57 the next is 58; at
                                // 99 nothing is allocated.
                                if (lastmVisaAccount != null)
                                {
                                    nextRange = lastmVisaAccount.mVisaRange;
                                }
                                if (nextRange == 0)
                                {
                                    nextRange = 49;
                                }
                                else if (nextRange == 99)
                                {
                                    return;
                                }
                                nextRange = nextRange + 1;
                                // nextSequence is still 0 here, so a new aggregator always starts
                                // at sequence 00001 of its range.
                                nextSequence = nextSequence + 1;
                            }
                            else if (merchantAggregator != null)
                            {

                                // Member numbers share the aggregator's range, read from the
                                // aggregator's own account; without that account nextSequence
                                // stays 0 and nothing is generated.
                                if (merchantAggregator.mVisaAccountId.HasValue)
                                {
                                    var lastmVisaAccount = mVisaAccountDBHelper.GetmVisaAccount(merchantAggregator.mVisaAccountId.Value);
                                    if (lastmVisaAccount != null)
                                    {
                                        nextRange = lastmVisaAccount.mVisaRange;
                                        // A temporary account inside the aggregator's range is
                                        // reused before a new sequence is taken.
                                        var mVisaAccountTemp = mVisaAccountDBHelper.GetTempByBank(requestParameter.BankId, false, nextRange);
                                        if (mVisaAccountTemp != null)
                                        {
                                            responseParameter.NewId = mVisaAccountTemp.Id;
                                            responseParameter.NewmVisaAccountId = RC4DataEncryption.DecryptData(mVisaAccountTemp.AccountId);
                                            responseParameter.NewMerchantAccountId = RC4DataEncryption.DecryptData(mVisaAccountTemp.MerchantAccountId);
                                            return;
                                        }


                                        // The last account in the range gives the sequence to
                                        // continue from; at 99999 the range is full and nothing is
                                        // allocated.
                                        var laststmVisaAccount = mVisaAccountDBHelper.GetLastmVisaAccountAggregatorByBankAndmVisaRange(requestParameter.BankId, nextRange);
                                        if (laststmVisaAccount != null)
                                        {
                                            nextSequence = laststmVisaAccount.mVisaSequence;
                                            if (nextSequence == 99999)
                                            {
                                                return;
                                            }
                                            nextSequence = nextSequence + 1;
                                        }
                                    }
                                }
                            }
                        }



                        // A zero sequence means no source produced a number, so no account is
                        // built.
                        if (!string.IsNullOrWhiteSpace(bankBIN) && nextSequence > 0)
                        {
                            // With an eight-digit BIN 12345678, range 3 and sequence 42, this
                            // yields 123456780300042, fifteen digits before the check digit.
                            string accountId = string.Format("{0}{1}{2}",
                                bankBIN, nextRange.ToString("D2"), nextSequence.ToString("D5"));
                            // For 123456780300042 the Luhn sum is 45, so the check digit is 5 and
                            // the full number is 1234567803000425.
                            string checkDigit = GetLuhnCheckDigit(accountId);
                            string newMVisaAccountId = accountId + checkDigit;
                            // Derived from the finished number: 1234567803000425 gives 12345678
                            // plus 3000425.
                            string newMerchantAccountId = GetMerchantAccountId(newMVisaAccountId);

                            // The encrypted form is what the store holds, so the duplicate check
                            // and the save both use it.
                            string newMVisaAccountId_Encrypted = RC4DataEncryption.EncryptData(newMVisaAccountId);

                            // An existing identical number aborts with a business exception
                            // instead of saving a second copy.
                            if (!mVisaAccountDBHelper.IsFoundmVisaAccount(newMVisaAccountId_Encrypted))
                            {
                                // Saved as permanent, tagged with range and sequence so later
                                // calls can continue numbering from it.
                                result = mVisaAccountDBHelper.SavemVisaAccount(new mVisaAccount()
                                {
                                    BankId = requestParameter.BankId,
                                    IsMerchant = requestParameter.IsMerchant,
                                    mVisaRange = nextRange,
                                    mVisaSequence = nextSequence,
                                    MerchantAccountId = RC4DataEncryption.EncryptData(newMerchantAccountId),
                                    AccountId = newMVisaAccountId_Encrypted,
                                    MerchantRefId = requestParameter.MerchantRefId,
                                    TerminalNodeId = requestParameter.TerminalNodeId,
                                    IsTemp = false
                                });
                            }
                            else
                            {
                                throw new Common.Exceptions.SOLRANEXBusinessException("Invalid mVisa Account");
                            }


                            // The save result becomes the returned id; a negative value also makes
                            // the loop try again.
                            responseParameter.NewId = result;
                            responseParameter.NewmVisaAccountId = newMVisaAccountId;
                            responseParameter.NewMerchantAccountId = newMerchantAccountId;


                        }

                    } while (result < 0 && (!string.IsNullOrWhiteSpace(bankBIN) && nextSequence > 0));



                }

            }
        }

        /// <summary>
        /// Returns the first eight characters followed by the rest parsed as a number, which drops
        /// leading zeros, so 1234567800000017 becomes 1234567817. Returns null for values of eight
        /// characters or fewer, or when the rest does not parse as a long.
        /// </summary>
        private string GetMerchantAccountId(string accountId)
        {
            if (!string.IsNullOrWhiteSpace(accountId) && accountId.Length > 8)
            {
                var bin = accountId.Substring(0, 8);
                var serial = accountId.Substring(8);
                long serialnumber = 0;
                if (long.TryParse(serial, out serialnumber))
                {
                    return bin + serialnumber.ToString("0");
                }
            }
            return null;
        }
        /// <summary>
        /// Reports whether a plain account number already exists by checking its encrypted form;
        /// blank input returns false without a lookup.
        /// </summary>
        private static bool IsFoundMVisaAccountId(string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                return false;
            }
            return mVisaAccountDBHelper.IsFoundmVisaAccount(

                    RC4DataEncryption.EncryptData(accountId));
        }

        /// <summary>
        /// Reads the bank's BIN from the cached bank configuration; a missing configuration or
        /// blank BIN both give null.
        /// </summary>
        private static string GetMVisaBank(long bankId)
        {
            var bankConfigruation = CacheManager.Instance.GetBankConfiguration(bankId);
            if (bankConfigruation != null && !string.IsNullOrWhiteSpace(bankConfigruation.mVisaBin))
            {
                return bankConfigruation.mVisaBin;
            }
            return null;
        }

        /// <summary>
        /// Computes a Luhn check digit for a digit string and returns null for blank input. A
        /// 16-character input is treated as already holding a check digit, which is dropped first.
        /// Doubling starts at the rightmost digit because the result is appended to the right, and
        /// doubled values above 9 lose 9. Subtracting 48 turns each character '0' to '9' into its
        /// value, so the input must contain only digits. A sum of 40 gives "0" and a sum of 45
        /// gives "5".
        /// </summary>
        private static string GetLuhnCheckDigit(string number)
        {
            if (!string.IsNullOrWhiteSpace(number))
            {
                if (number.Length == 16)
                {
                    number = number.Remove(number.Length - 1);
                }
                int sum = 0;
                bool alternate = true;
                char[] nNum = number.ToCharArray();
                for (int i = nNum.Length - 1; i >= 0; i--)
                {
                    int j = ((int)nNum[i]) - 48;
                    if (alternate)
                    {
                        j *= 2;
                        if (j > 9)
                        {
                            j -= 9;
                        }
                    }
                    sum += j;
                    alternate = !alternate;
                }

                if (sum % 10 == 0)
                    return "0";
                return (10 - (sum % 10)).ToString();

            }
            return null;

        }

    }
}

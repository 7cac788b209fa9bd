/*
 * Generates a new, unused mVisa account id for a bank. The bank's cached configuration supplies
 * the mVisa BIN, but only when digital QR and mVisa are both enabled. Without a BIN, the response
 * sets BankNotmVisaBin and still reports Success. Otherwise random 10-digit suffixes are drawn
 * until BIN plus suffix, RC4-encrypted, is not found among stored accounts. The response then
 * returns the zero-padded form as AccountId and the form without leading zeros as
 * MerchantAccountId.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using System;

namespace SOLRANEX.MerchantManagement
{
    public class mVisaAccount
        : mVisaAccount<mVisaAccountReq, mVisaAccountRes>
    { }
    public class mVisaAccount<T, R>
    : TransformOperationBase<T, R> where T : mVisaAccountReq, new() where R : mVisaAccountRes, new()
    {


        /// <summary>
        /// One Random instance is shared by all instances of this type and seeded from the current
        /// millisecond; the lock below serialises access to it.
        /// </summary>
        static System.Random random = new Random(DateTime.Now.Millisecond);

        protected override void ValidateRequest(T requestParameter)
        {
            // A non-positive BankId throws before any lookup.
            if (requestParameter.BankId <= 0)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidBankId);
            }
            return;
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {

            Bank bank = BankDBHelper.GetBank(requestParameter.BankId);
            {
                string bin = null;



                BankConfiguration bankConfiguration = CacheManager.Instance.GetBankConfiguration(requestParameter.BankId);

                if (bankConfiguration != null && bankConfiguration.IsDigQR == true && bankConfiguration.DigQR_IsmVisa == true)
                {
                    bin = bankConfiguration.mVisaBin;
                }
                if (string.IsNullOrWhiteSpace(bin))
                {
                    responseParameter.BankNotmVisaBin = true;
                    responseParameter.Success = SuccessEnum.Success;
                    return;
                }

                // The per-bank count only feeds the limit check on the first loop pass; after
                // that, each pass replaces it with a random draw.
                long nextUniqueNumber = MerchantDBHelper.GetCountMvisaAccountByBank(requestParameter.BankId);
                string accountId = string.Empty;

                string uniqueAccountId = string.Empty;

                bool isUnique = false;

                while (isUnique == false)
                {
                    // When the value equals 9999999999, this returns Success without setting
                    // AccountId.
                    if (nextUniqueNumber.ToString() == "9999999999") // reach max number of acceptable mVisa accounts
                    {
                        responseParameter.Success = SuccessEnum.Success;
                        return;
                    }
                    lock (random)
                    {
                        // Next(0, int.MaxValue) yields 0 to 2147483646; padding to ten digits and
                        // parsing back gives the same number.
                        nextUniqueNumber = long.Parse(random.Next(0, int.MaxValue).ToString("D10"));
                    }
                    // Zero-padded to ten digits, e.g. 42 becomes "0000000042".
                    uniqueAccountId = nextUniqueNumber.ToString("D10");
                    accountId = string.Format("{0}{1}", bin, uniqueAccountId);

                    // The candidate is encrypted before the lookup because stored ids are compared
                    // in encrypted form; a collision makes the loop draw again.
                    isUnique = !mVisaAccountDBHelper.IsFoundmVisaAccount(RC4DataEncryption.EncryptData(accountId));
                }

                responseParameter.AccountId = accountId;
                // With BIN "123456" and suffix "0000000042", AccountId is "1234560000000042" and
                // MerchantAccountId is "12345642".
                responseParameter.MerchantAccountId = string.Format("{0}{1}", bin, long.Parse(uniqueAccountId));


                responseParameter.Success = SuccessEnum.Success;
                return;


            }






        }

    }
}

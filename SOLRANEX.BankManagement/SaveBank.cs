/*
 * Validates the bank before anything is written: a code and name must be given, a positive id must
 * name a stored bank, and no other bank may hold the code. It then saves the bank, its
 * configuration and its data transfer file destination in one transaction. The configuration and
 * the destination each take the id of the bank's stored row. The cached configuration list is
 * changed only after that transaction commits, so a failed save leaves the cache as it was.
 */
using System;
using System.Transactions;
using Common.Constants;
using Common.Exceptions;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class SaveBank : SaveBank<SaveBankReq, SaveBankRes>
    {
    }

    /// <summary>
    /// Adds or changes a bank, with its configuration (one row a bank) and its data transfer file destination where given
    /// (the SFTP password stored RC4-encrypted, as YallaBill's FetchBank decrypts it; kept where none is given)
    /// </summary>
    public class SaveBank<T, R> : TransformOperationBase<T, R>
        where T : SaveBankReq, new()
        where R : SaveBankRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var bank = requestParameter.Bank;
            if (bank == null || string.IsNullOrWhiteSpace(bank.Code) || string.IsNullOrWhiteSpace(bank.Name))
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            if (bank.Id > 0 && BankDBHelper.GetBank(bank.Id) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidBankId);
            }
            var sameCode = BankDBHelper.GetBankByCode(bank.Code);
            // A bank may keep its own code: saving bank 5 with code "X" finds bank 5 itself and
            // passes, while a new bank (id 0) asking for "X" fails.
            if (sameCode != null && sameCode.Id != bank.Id)
            {
                throw new SOLRANEXBusinessException("This bank code is already used by another bank!");
            }
            if (bank.Id <= 0)
            {
                // A negative id counts as a new bank and is stored as 0; only a new bank gets an
                // insertion date.
                bank.Id = 0;
                bank.InsertionDate = DateTime.Now;
            }

            var bankConfiguration = requestParameter.BankConfiguration;
            using (var scope = new TransactionScope(TransactionScopeOption.Required))
            {
                responseParameter.Id = BankDBHelper.SaveBank(bank);
                if (bankConfiguration != null)
                {
                    var storedConfiguration = CacheManager.Instance.GetBankConfiguration(bank.Id);
                    // The stored row's id, read from the cache, makes the save change that row
                    // instead of adding a second one for the bank; it is 0 where the cache holds
                    // none.
                    bankConfiguration.Id = storedConfiguration != null ? storedConfiguration.Id : 0;
                    bankConfiguration.BankId = bank.Id;
                    BankDBHelper.SaveBankConfiguration(bankConfiguration);
                }
                var dataTransferFile = requestParameter.DataTransferFile;
                if (dataTransferFile != null)
                {
                    var storedDataTransferFile = DataTransferFileDbHelper.GetDataTransferFileByBankId(bank.Id);
                    dataTransferFile.Id = storedDataTransferFile != null ? storedDataTransferFile.Id : 0;
                    dataTransferFile.BankId = bank.Id;
                    // Only a given password is encrypted; a null or empty one goes to the save as
                    // it is.
                    if (!string.IsNullOrEmpty(dataTransferFile.SftpPassword))
                    {
                        dataTransferFile.SftpPassword = Security.RC4DataEncryption.EncryptData(dataTransferFile.SftpPassword);
                    }
                    DataTransferFileDbHelper.SaveDataTransferFile(dataTransferFile);
                }
                scope.Complete();
            }

            // Reached only once the scope has committed; where the cached list was never loaded
            // nothing is changed, and the lock keeps the remove and add together against other
            // code locking the same list.
            if (bankConfiguration != null && CacheManager.Instance.BankConfigurationlist != null)
            {
                lock (CacheManager.Instance.BankConfigurationlist)
                {
                    CacheManager.Instance.BankConfigurationlist.RemoveAll(c => c.BankId == bank.Id);
                    CacheManager.Instance.BankConfigurationlist.Add(bankConfiguration);
                }
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

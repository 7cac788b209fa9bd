/*
 * Validates an installment BIN: the BIN must not be blank, its bank must exist, and a positive id
 * must name a stored row. It then trims the BIN and rejects it where another row of the same bank
 * already holds it. Otherwise it saves the BIN and answers with the id the save returns.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.InstallmentBinMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class SaveInstallmentBin : SaveInstallmentBin<SaveInstallmentBinReq, SaveInstallmentBinRes>
    {
    }

    /// <summary>
    /// Adds or changes an installment BIN of a bank (a BIN once a bank)
    /// </summary>
    public class SaveInstallmentBin<T, R> : TransformOperationBase<T, R>
        where T : SaveInstallmentBinReq, new()
        where R : SaveInstallmentBinRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var installmentBin = requestParameter.InstallmentBin;
            if (installmentBin == null || string.IsNullOrWhiteSpace(installmentBin.Bin))
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            if (BankDBHelper.GetBank(installmentBin.BankId) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidBankId);
            }
            // A positive id must name a stored BIN; zero or below saves a new one.
            if (installmentBin.Id > 0 && InstallmentBinDBHelper.GetInstallmentBin(installmentBin.Id) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // Trimmed before the duplicate lookup and the save, so " 123456" and "123456" count as
            // the same BIN of the bank.
            installmentBin.Bin = installmentBin.Bin.Trim();
            var sameBin = InstallmentBinDBHelper.GetInstallmentBinByBin(installmentBin.Bin, installmentBin.BankId);
            // A BIN may stay on its own row: the match is the row itself when the ids agree, as
            // when an existing BIN is saved unchanged.
            if (sameBin != null && sameBin.Id != installmentBin.Id)
            {
                throw new SOLRANEXBusinessException("This BIN already used before with this bank!");
            }
            responseParameter.Id = InstallmentBinDBHelper.SaveInstallmentBin(installmentBin);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

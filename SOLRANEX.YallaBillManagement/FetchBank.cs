using Common.Constants;
using Common.Message.YallaBillMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.YallaBillManagement
{
    public class FetchBank : FetchBank<FetchBankReq, FetchBankRes>
    {
    }

    public class FetchBank<T, R> : YallaBillOperationBase<T, R>
       where T : FetchBankReq, new()
       where R : FetchBankRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (requestParameter.BankId > 0)
            {
                responseParameter.Bank = BankDBHelper.GetBank(requestParameter.BankId);
            }
            else if (!string.IsNullOrWhiteSpace(requestParameter.BankCode))
            {
                responseParameter.Bank = BankDBHelper.GetBankByCode(requestParameter.BankCode);
            }
            else
            {
                responseParameter.Bank = BankDBHelper.GetBankByName(requestParameter.BankName);
            }

            var bankId = responseParameter.Bank != null && responseParameter.Bank.Id > 0 ? responseParameter.Bank.Id : requestParameter.BankId;
            var smsTemplateKey = requestParameter.TransactionType.ToEnum<TransactionTypeEnum>()== TransactionTypeEnum.SALE ? ConfParameterConstants.TransactionSMSTemplate : ConfParameterConstants.TransactionSMSTemplateVoid;
            var smsTemplate = ConfParamDBHelper.GetConfParameterByParamKey(bankId, smsTemplateKey);
            if (smsTemplate == null)
            {

                smsTemplate = new Common.DbPropertyLayer.ConfParameter();
                smsTemplate.BankId = bankId;
                smsTemplate.ParamKey= smsTemplateKey;
                smsTemplate.ParamValue =SysConfigurationManager.GetConfParameterValue(smsTemplateKey, bankId);
            }
            responseParameter.SMSTemplate = smsTemplate;
            if (responseParameter.Bank != null && responseParameter.Bank.Id > 0)
            {

                responseParameter.IsMDRExceptional = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsMDRExceptional, responseParameter.Bank.Id);
                var tahweelScheme = TahweelSchemeDBHelper.GetTahweelSchemeByBankId(responseParameter.Bank.Id);
                if (tahweelScheme != null && tahweelScheme.Id > 0)
                {
                    responseParameter.BankTahweelScheme = tahweelScheme;
                }

                var bankConfig = CacheManager.Instance.GetBankConfiguration(responseParameter.Bank.Id);
                if (bankConfig != null && bankConfig.Id > 0)
                {
                    responseParameter.BankConfiguration = bankConfig;
                    responseParameter.mVisaBin = bankConfig.mVisaBin;
                }
                var dataTransferFile = DataTransferFileDbHelper.GetDataTransferFileByBankId(responseParameter.Bank.Id);
                if (dataTransferFile != null)
                {
                    if (!string.IsNullOrWhiteSpace(dataTransferFile.SftpPassword))
                    {
                        dataTransferFile.SftpPassword = Security.RC4DataEncryption.DecryptData(dataTransferFile.SftpPassword);
                    }
                    responseParameter.DataTransferFile = dataTransferFile;
                }
                responseParameter.BankOnusBinList = BankBinOnusDBHelper.GetBankOnusBinByBankId(responseParameter.Bank.Id);
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Post;
        }
    }
}

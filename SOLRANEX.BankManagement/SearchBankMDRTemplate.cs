using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class SearchBankMDRTemplate : SearchBankMDRTemplate<SearchBankMDRTemplateReq, SearchBankMDRTemplateRes>
    {
    }

    /// <summary>
    /// The MDR templates of the bank, of the terminal type and of a name holding the text, each when asked, with their count
    /// </summary>
    public class SearchBankMDRTemplate<T, R> : TransformOperationBase<T, R>
        where T : SearchBankMDRTemplateReq, new()
        where R : SearchBankMDRTemplateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.BankMDRTemplates = BankMDRTemplateDBHelper.SearchBankMDRTemplates(requestParameter.BankId, requestParameter.TerminalTypeId,
                string.IsNullOrWhiteSpace(requestParameter.Name) ? null : requestParameter.Name.Trim());
            responseParameter.TotalCount = responseParameter.BankMDRTemplates.Count;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

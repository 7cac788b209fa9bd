/*
 * Searches wallets by merchant reference, branch or bank and returns them with the QR code sizes
 * used for code tags. It can also write a CSV export. ValidateRequest fails only when all three
 * filters are null. Execute runs the search, decrypts account IDs and reads the QR size settings
 * inside a Task. It waits for that task unless IsForExport is set. In export mode the task calls
 * the inherited CallGetAndSaveExportFile after the response is filled, while Execute sets Success
 * immediately. GetExportFile maps each wallet to one CSV row.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SOLRANEX.MerchantManagement
{
    public class GetParentChildWallet : GetParentChildWallet<GetParentChildWalletReq, GetParentChildWalletRes>
    {
    }

    public class GetParentChildWallet<T, R> : TransformOperationBase<T, R>
        where T : GetParentChildWalletReq, new() where R : GetParentChildWalletRes, new()
    {

        /// <summary>
        /// Report name used for this operation's export file.
        /// </summary>
        public override string ReportFileName => "CodeTagReport";
        protected override void ValidateRequest(T requestParameter)
        {
            // Any single non-null filter among MerchantRefId, MerchantBranchId and BankId lets the
            // request through.
            if (requestParameter.MerchantRefId == null)
            {
                if (requestParameter.MerchantBranchId == null)
                {
                    if (requestParameter.BankId == null)
                    {
                        // The error message joins all three invalid-field messages because all
                        // three filters were missing.
                        var message = $"{MwServerConstants.InvalidMerchantRefId} , {MwServerConstants.InvalidMerchantBranchId} , {MwServerConstants.InvalidBankId}";
                        throw new SOLRANEXSystemException(message);
                    }
                }
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            Task task = Task.Run(() =>
            {
                responseParameter.ListWallets = WalletAccountDBHelper.GetParentChildWalletSearch(requestParameter);

                if (responseParameter.ListWallets != null && responseParameter.ListWallets.Any())
                {
                    // TotalCount is read from the first row, so every row is expected to carry the
                    // same search-wide count.
                    responseParameter.TotalCount = responseParameter.ListWallets.First().TotalCount;

                    foreach (var wallet in responseParameter.ListWallets.Where(s => !string.IsNullOrWhiteSpace(s.mVisaAccountId)))
                    {
                        // Only non-blank account IDs are decrypted. The decrypted value replaces
                        // the stored one in the response.
                        wallet.mVisaAccountId = RC4DataEncryption.DecryptData(wallet.mVisaAccountId);
                    }
                }
                // Defaults of 400 and 10 apply when a setting is blank, not an integer or not
                // positive. A value of "0" or "abc" keeps 400, while "250" gives 250.
                int TempQRCodeHeight = 400;
                var QRCodeHeight = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.CodeTagQRHeight);
                if (!string.IsNullOrWhiteSpace(QRCodeHeight) && int.TryParse(QRCodeHeight, out int height) && height > 0)
                {
                    TempQRCodeHeight = height;
                }

                int TempQRCodeWidth = 10;
                var QRCodeWidth = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.CodeTagQRWidth);
                if (!string.IsNullOrWhiteSpace(QRCodeWidth) && int.TryParse(QRCodeWidth, out int width) && width > 0)
                {
                    TempQRCodeWidth = width;
                }
                responseParameter.CodeTagQRHeight = TempQRCodeHeight;
                responseParameter.CodeTagQRWidth = TempQRCodeWidth;

                // The export runs after decryption and sizing, so the file sees plaintext account
                // IDs.
                if (requestParameter.IsForExport)
                {
                    CallGetAndSaveExportFile(requestParameter, responseParameter);
                }
            });

            // Export calls do not wait, so the response is returned before the file is written.
            if(!requestParameter.IsForExport)
            {
                task.Wait();
            }

            responseParameter.Success = Framework.Definitions.SuccessEnum.Successful;
        }
        public override StringBuilder GetExportFile(T requestParameter, R responseParameter)
        {
            // Scheme_MID falls back to "002" followed by the mobile number when MerchantIdTahweel
            // is blank. Rows with Id above 0 are typed Parent or Child by IsParent. Other rows are
            // typed by mVisaMerchantTerminal: true gives "Merchant mVisa ID", false gives
            // "Terminal mVisa ID", and null gives an empty string. The deploy date is quoted
            // because its format contains commas, which keeps it in one CSV field.
            var data = responseParameter.ListWallets.Select(h => new
            {
                h.TerminalId,
                Terminal_Name = h.Name.UnicodeSpecialCharacters() ?? string.Empty,
                Scheme_MID = string.IsNullOrWhiteSpace(h.MerchantIdTahweel) ? $"002{h.MobileNumber}" : h.MerchantIdTahweel,
                Type = h.Id > 0 ? (!h.IsParent ? "Child" : "Parent")
                    : (h.mVisaMerchantTerminal.HasValue ?
                        (h.mVisaMerchantTerminal.GetValueOrDefault() ? "Merchant mVisa ID" : "Terminal mVisa ID") : "")
                , h.mVisaAccountId,
                TerminalCreationDT = h.DeployDate.HasValue ? "\"" + h.DeployDate.Value.ToString("dddd, MMMM d,yyyy h:mm:ss tt") + "\"" : string.Empty,
            });
            var StrBuilder = new StringBuilder();
            StrBuilder.AppendLine($"Terminal_Id,Terminal_Name,Scheme_MID,Type,mVisa_AccountId,TerminalCreationDT");
            // The header line is always present, even when there are no wallets.
            if (data.Any() && data.ToList().Count > 0)
            {
                int i = 0;
                foreach (var data_value in data)
                {
                    i++;
                    // Every account ID, empty ones included, is written with a leading apostrophe.
                    // Other fields, such as the terminal name, are not quoted.
                    StrBuilder.AppendLine($"{data_value.TerminalId},{data_value.Terminal_Name},{data_value.Scheme_MID},{data_value.Type},{"'" + data_value.mVisaAccountId},{data_value.TerminalCreationDT}");
                }
            }

            return StrBuilder;
        }
    }
}

/*
 * Copies the request merchant's profile fields into the response and adds two lookups: the bank's
 * name by bankId and the terminals assigned to the merchant.
 */
using System.Linq;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The request merchant's account as the merchant app shows it: its names, address, contact, category, bank and terminals
    /// </summary>
    public class FetchMerchantDetailsService : MerchantAppOperationBase<FetchMerchantDetailsReq, FetchMerchantDetailsRes>
    {
        protected override void ExecuteInternal(FetchMerchantDetailsReq requestParameter, FetchMerchantDetailsRes responseParameter)
        {
            responseParameter.MerchantId = requestMerchant.MerchantId.ToString("0");
            responseParameter.MerchantName = requestMerchant.MerchantName;
            responseParameter.MerchantNameAr = requestMerchant.MerchantNameAr;
            responseParameter.Address1 = requestMerchant.Address1;
            responseParameter.ContactPersonPhone = requestMerchant.ContactPersonPhone;
            responseParameter.CategoryCodeId = requestMerchant.CategoryCodeId;
            // A missing bankId is read as 0, and a bank that is not found gives a null name
            // instead of an error.
            responseParameter.BankName = BankDBHelper.GetBank(bankId.GetValueOrDefault())?.Name;
            responseParameter.IsMoMoPay = requestMerchant.IsMoMoPay;
            // Null is passed for the two other parameters of GetAssignedMerchantTerminals. Each
            // terminal id is formatted with "0", so it has no decimals.
            responseParameter.Terminals = MerchantDBHelper.GetAssignedMerchantTerminals(requestMerchant.MerchantRefId, null, null)
                .Select(t => new MerchantAppTerminal { TerminalId = t.TerminalId.ToString("0"), Name = t.Name, TerminalTypeId = (int?)t.TerminalTypeId, NodeId = t.NodeId }).ToList();
            responseParameter.Success = true;
        }
    }
}

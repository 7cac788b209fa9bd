/*
 * Decides whether a merchant and terminal may transact on a requested channel, reporting the
 * answer through IsValid on a new response. A missing merchant or terminal ends the check with
 * IsValid left as constructed. So do an inactive bank channel, inactive terminals or a terminal
 * whose status is not active. Other terminal types, and the web and API channels, pass at once. A
 * SoftPOS atomic wallet terminal on another channel passes only through an active linked DigQR
 * terminal or a UPG merchant.
 */
using Common.Message.Framework.core;
using Common.Constants;
using Common.Exceptions;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;


namespace Framework.Core
{
    public class CheckActivityMerchantAndTerminal : CheckActivityMerchantAndTerminal<CheckActivityMerchantAndTerminalReq, CheckActivityMerchantAndTerminalRes>
    {
    }
    public class CheckActivityMerchantAndTerminal<T, R> : SOLRANEXOperationBase<T, R>
            where T : CheckActivityMerchantAndTerminalReq, new()
            where R : CheckActivityMerchantAndTerminalRes, new()

    {
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();

            if ((requestParameter.CurrentMerchant == null) || (requestParameter.CurrentTerminal == null))
            {
                return response;
            }

            FetchMerchantChannel fmc = new FetchMerchantChannel();

            // Loads the merchant's channel flags; the bank and terminals flags gate every later
            // rule.
            FetchMerchantChannelRes respfmc = fmc.ExecuteOperation(new FetchMerchantChannelReq { Merchant = requestParameter.CurrentMerchant });

            if (!respfmc.IsBankActive || !respfmc.IsTerminalsActive
                || requestParameter.CurrentTerminal.Status != (int)Status.ACTIVE)
            {
                return response;
            }
            // Only a SoftPOS atomic wallet terminal on a channel other than Web, APIWeb or
            // APIMobile falls through to the checks below.
            if (requestParameter.CurrentTerminal.TerminalTypeId != (int)TerminalTilesType.SoftPOS_AtomicWallet
                || requestParameter.CheckForChannel == TransactionChannel.Web
                || requestParameter.CheckForChannel == TransactionChannel.APIWeb
                || requestParameter.CheckForChannel == TransactionChannel.APIMobile)
            {
                response.IsValid = true;
                return response;
            }

            if (requestParameter.CurrentTerminal.DigQRNodeId != null)
            {
                // A missing or inactive DigQR terminal leaves IsValid unchanged, so the UPG test
                // below can still grant it.
                var digqrTerminal = TerminalDBHelper.GetTerminal((int)requestParameter.CurrentTerminal.DigQRNodeId);
                if (digqrTerminal != null && digqrTerminal.Status == (int)Status.ACTIVE)
                    response.IsValid = true;
            }

            // A UPG merchant is accepted even when no active DigQR terminal was found.
            if (requestParameter.CurrentMerchant.IsUPG == true)
            {
                response.IsValid = true;
            }

            return response;
        }
    }
}

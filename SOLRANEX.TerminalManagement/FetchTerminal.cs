/*
 * Loads a terminal by node id and copies its bank id into the response. When the caller asks for
 * allowed merchants, it fills in related data from many DB helpers: merchant links, whether the
 * terminal can be deleted, bank name, e-mail, and type-specific details. Those details are serial
 * and template for two device types, and wallet and decrypted mVisa account data for TahweelPay.
 * For detail views it adds app version, a status label and joined merchant and branch names. A
 * lookup that returns null leaves its field unset, and success is reported even when no terminal
 * is found.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using System;
using System.Linq;

namespace SOLRANEX.TerminalManagement
{
    public class FetchTerminal : FetchTerminal<FetchTerminalReq, FetchTerminalRes>
    {
    }
    public class FetchTerminal<T, R> : TransformOperationBase<T, R>
        where T : FetchTerminalReq, new()
        where R : FetchTerminalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Terminal = TerminalDBHelper.GetTerminal(requestParameter.NodeId);
            // BankId is copied whenever the terminal exists, whether or not merchants were
            // requested.
            if (responseParameter.Terminal != null)
            {
                responseParameter.BankId = responseParameter.Terminal.BankId;
            }
            
            // Everything below depends on IncludeAllowedMerchants; without it only Terminal and
            // BankId are filled.
            if (responseParameter.Terminal != null && requestParameter.IncludeAllowedMerchants)
            {
                responseParameter.TerminalMerchants = TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(responseParameter.Terminal.NodeId);

                // vPOS configuration is loaded only when the environment name resource equals the
                // Production enum name and the terminal type is VPOSALite. It is filtered by node
                // id alone, with the other three filters passed as null.
                if (Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName.Equals(EnvironmentName.Production.ToString())
                    && responseParameter.Terminal != null && responseParameter.Terminal.TerminalTypeId == Convert.ToInt32(TerminalTypes.VPOSALite))
                {
                    responseParameter.vposTerminalConfig = VposTerminalConfigDBHelper.GetVposTerminalConfig(new System.Nullable<long>((long)responseParameter.Terminal.NodeId), null, null, null);
                }

                // Takes the first link flagged IsPrimary. With no links or no primary link the
                // result is null, the PayLink test below fails, and CanBeDeleted becomes true.
                var primaryMerchant = responseParameter.TerminalMerchants?.FirstOrDefault(m => m.IsPrimary);

                if ((primaryMerchant?.IsPayLink == true) && (responseParameter.Terminal.TerminalTypeId == Convert.ToInt32(TerminalTypes.PayLink)))
                {
                    var result = CountDBHelper.GetEntityCount(CountEntities.AllowedMerchantTerminal, 0, 0
                  , 0, Convert.ToInt32(primaryMerchant.MerchantRefId),null, null, null, 103);

                    // A PayLink terminal whose primary merchant is PayLink can be deleted only
                    // when the count shows more than one such row. A count of 2 allows it, while 1
                    // or a null result does not.
                    if (result != null && result.Count > 1)
                    {
                        responseParameter.CanBeDeleted = true;
                    }
                    else
                    {
                        responseParameter.CanBeDeleted = false;
                    }
                }
                else
                {
                    responseParameter.CanBeDeleted = true;
                }

                // A missing BankId becomes 0 through GetValueOrDefault, and BankName is set only
                // if a bank matches.
                var bank = BankDBHelper.GetBank(responseParameter.Terminal.BankId.GetValueOrDefault());
                if (bank != null)
                {
                    responseParameter.BankName = bank.Name;
                }

                if (!string.IsNullOrWhiteSpace(responseParameter.Terminal.TerminalEmail))
                { 
                    responseParameter.TerminalEmail = responseParameter.Terminal.TerminalEmail; 
                }

                // STOREOne and FullPinPad terminals take their serial number from the linked
                // inventory record and their template name from the terminal template.
                if (responseParameter.Terminal.TerminalTypeId == Convert.ToInt32(TerminalTypes.STOREOne) || responseParameter.Terminal.TerminalTypeId == Convert.ToInt32(TerminalTypes.FullPinPad))
                {
                    var inventoryObj = InventoryTerminalDBHelper.GetInventoryTerminalByNodeId(responseParameter.Terminal.NodeId);
                    if (inventoryObj != null)
                    {
                        responseParameter.TerminalSerial = inventoryObj.SerialNumber;
                    }

                    var terminalTemplateObj = TerminalTemplateDBHelper.GetTerminalTemplate(Convert.ToInt64(responseParameter.Terminal.TerminalTemplateId));
                    if (terminalTemplateObj != null)
                    {
                        responseParameter.TerminalTemplateName = terminalTemplateObj.TemplateName; 
                    }
                }
                else if (responseParameter.Terminal.TerminalTypeId == Convert.ToInt32(TerminalTypes.TahweelPay))
                {
                    if (responseParameter.Terminal.WalletAccountId != null)
                    {
                        var walletAccountObj = WalletAccountDBHelper.GetWalletAccountById(responseParameter.Terminal.WalletAccountId.Value);

                        if (walletAccountObj != null)
                        {
                            responseParameter.NotificationNumber = walletAccountObj.MobileNumber;
                            responseParameter.MeezaId = walletAccountObj.MerchantIdTahweel;
                        }
                    }
                    if (responseParameter.Terminal.mVisaAccountId != null)
                    {
                        var mVISAAccountObj = mVisaAccountDBHelper.GetmVisaAccount(responseParameter.Terminal.mVisaAccountId.Value);
                        if (mVISAAccountObj != null)
                        {
                            // Blank account ids become null instead of being passed to RC4
                            // decryption. The decrypted values overwrite the fields on the fetched
                            // object, which is then returned as is.
                            mVISAAccountObj.AccountId = string.IsNullOrWhiteSpace(mVISAAccountObj.AccountId) ? null : RC4DataEncryption.DecryptData(mVISAAccountObj.AccountId);
                            mVISAAccountObj.MerchantAccountId = string.IsNullOrWhiteSpace(mVISAAccountObj.MerchantAccountId) ? null : RC4DataEncryption.DecryptData(mVISAAccountObj.MerchantAccountId);
                            responseParameter.TerminalmVisaAccount = mVISAAccountObj;
                        }
                    }
                }

                // Only an explicit true turns on the detail-view extras.
                if (requestParameter.IsFromDetails == true)
                {
                    if (responseParameter.Terminal != null && responseParameter.Terminal.ApplicationVersionId != null)
                    {
                        var appVer = ApplicationVersionsDBHelper.GetApplicationVersion(responseParameter.Terminal.ApplicationVersionId.Value);
                        if (appVer != null)
                        {
                            responseParameter.AppName = appVer.VersionNo;
                        }
                    }

                    // Status becomes a label: the Inactive value gives Inactive, the Active value
                    // gives Active, and any other value is reported as Expired.
                    if (responseParameter.Terminal.Status == Convert.ToInt32(TerminalStatus.Inactive))
                        responseParameter.TerminalStatusName = TerminalStatus.Inactive.ToString();
                    else
                        responseParameter.TerminalStatusName = responseParameter.Terminal.Status != Convert.ToInt32(TerminalStatus.Active) ? TerminalStatus.Expired.ToString() : TerminalStatus.Active.ToString();

                    // Names are appended with a comma after each one, and the final comma is
                    // removed after the loop, so merchants A and B yield "A,B".
                    if (responseParameter.TerminalMerchants != null && responseParameter.TerminalMerchants.Count > 0)
                    {
                        foreach (var item in responseParameter.TerminalMerchants)
                        {
                            var merchant = MerchantDBHelper.GetMerchant(Convert.ToInt64(item.MerchantRefId), false);
                            if (merchant != null)
                            {
                                // Every linked merchant's name is added here, not only the primary
                                // merchant's.
                                responseParameter.PrimaryMerchantName += merchant.MerchantName + ",";
                            }

                            if (item.MerchantBranchId != null)
                            {
                                var merchantBranch = MerchantBranchDBHelper.GetMerchantBranch(item.MerchantBranchId.Value);
                                if (merchantBranch != null)
                                {
                                    responseParameter.MerchantBranchsName += merchantBranch.Name + ",";
                                }
                            }
                        }

                        // The DigiQR name, formatted as terminal id, a hyphen, then name, is set
                        // only inside this block. It stays unset when the terminal has no merchant
                        // links.
                        if (responseParameter.Terminal.DigQRNodeId != null)
                        {
                            var digiQrTerminal = TerminalDBHelper.GetTerminal(responseParameter.Terminal.DigQRNodeId.GetValueOrDefault());

                            if (digiQrTerminal != null)
                            {
                                responseParameter.DigiQRTerminalName = digiQrTerminal.TerminalId.ToString() + "-" + digiQrTerminal.Name;
                            }
                        }

                        // The null checks skip trimming when nothing was appended. Each append
                        // ends with a comma, so removing the last character drops the trailing
                        // one.
                        if (responseParameter.PrimaryMerchantName != null)
                        { responseParameter.PrimaryMerchantName = responseParameter.PrimaryMerchantName.Remove(responseParameter.PrimaryMerchantName.Length - 1); }

                        if (responseParameter.MerchantBranchsName != null)
                        { responseParameter.MerchantBranchsName = responseParameter.MerchantBranchsName.Remove(responseParameter.MerchantBranchsName.Length - 1); }
                    }
                }
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

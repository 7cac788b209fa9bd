/*
 * Turns the user's device into a deployed terminal of the request's merchant in three calls. It
 * saves the serial as inventory, draws a new terminal id, then deploys that inventory item. The
 * order is required: DeployTerminal needs the inventory id, which is read back by serial and
 * exists only once the save succeeded. ThrowOnErrors stops the chain at the first failed step.
 * bankId, merchantChannel and requestMerchant come from the base class.
 */
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.TerminalMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using SOLRANEX.TerminalManagement;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The signed-in user's device becomes a terminal of the request merchant, as a bank deploys one: its serial an inventory
    /// terminal of the merchant's bank (SaveInventoryTerminal), deployed with the next terminal id on the default template (DeployTerminal),
    /// which makes its terminal user
    /// </summary>
    public class RegisterTerminalService : MerchantAppOperationBase<RegisterTerminalReq, RegisterTerminalRes>
    {
        /// <summary>
        /// RequestUser supplies the acting user id for every call and the fallback contact details.
        /// </summary>
        protected override bool RequiresUser { get { return true; } }

        protected override void CheckRequiredFields(RegisterTerminalReq requestParameter)
        {
            // The serial number is both the inventory key and the later lookup key, so it cannot
            // be missing.
            Require(requestParameter.SerialNumber, "SerialNumber");
        }

        protected override void ExecuteInternal(RegisterTerminalReq requestParameter, RegisterTerminalRes responseParameter)
        {
            // A type of zero or below falls back to MobilePOS, and that same type is used for both
            // the inventory item and the terminal.
            var terminalType = requestParameter.TerminalTypeId > 0 ? requestParameter.TerminalTypeId : (int)TerminalTypes.MobilePOS;
            ThrowOnErrors(new SaveInventoryTerminal { AllowAnonymous = true }.ExecuteOperation(new SaveInventoryTerminalReq
            {
                CurrentUserId = RequestUser.UserId,
                UserId = RequestUser.UserId,
                InventoryTerminal = new InventoryTerminal { SerialNumber = requestParameter.SerialNumber, TerminalTypeId = terminalType, BankId = bankId, StatusId = (int)InventoryItemStatus.Stock }
            }));
            // The new id's Maxvalue becomes both the deployed terminal's id and the id returned to
            // the caller.
            var terminalId = new NewTerminalId { AllowAnonymous = true }.ExecuteOperation(new NewTerminalIdReq { CurrentUserId = RequestUser.UserId }).Maxvalue;
            // The empty arrays leave the primary merchant as the only merchant, with no branches.
            // The name falls back to the serial and the contact to the user. The card, Tahweel and
            // mVisa flags copy the merchant channel's permissions.
            var deployed = new DeployTerminal { AllowAnonymous = true }.ExecuteOperation(new DeployTerminalReq
            {
                CurrentUserId = RequestUser.UserId,
                PrimaryMerchantRefId = requestMerchant.MerchantRefId,
                InventoryId = InventoryTerminalDBHelper.GetInventoryTerminalBySerialNumber(requestParameter.SerialNumber).Id,
                AllowedMerchants = new string[0],
                MerchantsBranch = new string[0],
                FullName = requestParameter.FullName ?? RequestUser.FullName,
                Phone = requestParameter.Phone ?? RequestUser.Phone,
                Terminal = new Terminal { TerminalId = terminalId, Name = requestParameter.TerminalName ?? requestParameter.SerialNumber, TerminalTypeId = terminalType, BankId = bankId, TerminalTemplateId = 1,
                    IsCard = merchantChannel.IsAllowCard, IsTahweel = merchantChannel.IsAllowTahweel, IsMVisa = merchantChannel.IsAllowmVisa }
            });
            ThrowOnErrors(deployed);
            responseParameter.TerminalId = terminalId.ToString("0");
            responseParameter.NodeId = deployed.NodeId;
            responseParameter.TerminalUserName = deployed.TerminalUserName;
            responseParameter.Success = true;
        }

        /// <summary>
        /// Turns a failed answer into a business exception that carries its first error, or
        /// InvalidRequest where Errors is null or empty.
        /// </summary>
        private static void ThrowOnErrors(ResponseBase answer)
        {
            if (answer.Success != SuccessEnum.Success)
            {
                throw new SOLRANEXBusinessException(answer.Errors?.FirstOrDefault() ?? MwServerConstants.InvalidRequest);
            }
        }
    }
}

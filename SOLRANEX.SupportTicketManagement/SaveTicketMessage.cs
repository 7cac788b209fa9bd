/*
 * Stores a message on a support ticket and then, when a bank can be resolved, sends notifications
 * about the ticket. The bank comes from the posting user's profile unless the message carries its
 * own bankId, which wins. The ticket is reloaded to supply merchant, request type and terminal
 * details for SendSupportTicketNotifications. With no bank or no ticket, the message is saved but
 * nothing is sent.
 */
using Common.Message.SupportTicketMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using Framework.Definitions.Transform;
using System;
using Common.DbPropertyLayer;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.SupportTicketManagement
{
    public class SaveTicketMessage : SaveTicketMessage<SaveTicketMessageReq, SaveTicketMessageRes>
    {
    }
    public class SaveTicketMessage<T, R> : TransformOperationBase<T, R>
        where T : SaveTicketMessageReq, new()
        where R : SaveTicketMessageRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.MerchantRequestMessageId = MerchantRequestMessageDBHelper.SaveMerchantRequestMessage(requestParameter.MerchantRequestMessage);

            // Success is set before the notification steps, so any exception thrown there comes
            // after the message is already stored.
            responseParameter.Success = Framework.Definitions.SuccessEnum.Yes;

            long? bankId = null;
            UserProfile profile = null;
            if (requestParameter.MerchantRequestMessage.UserId.HasValue)
            {
                // HasValue was checked just above, so the conversion always gets a number; this
                // profile also supplies the creator name later.
                profile = UserProfileDBHelper.GetUserProfile(Convert.ToInt64(requestParameter.MerchantRequestMessage.UserId), false);
                bankId = profile.BankId;
            }

            if (requestParameter.MerchantRequestMessage.bankId.HasValue)
            {
                bankId = requestParameter.MerchantRequestMessage.bankId;
            }

            if (bankId.HasValue)
            {
                Common.DbPropertyLayer.SearchSupportTicket req = MerchantRequestsDBHelper.GetMerchantRequest(requestParameter.MerchantRequestMessage.MerchantRequestId);
                if (req != null)
                {
                    bool isHandled = req.IsHandled.GetValueOrDefault();
                    String ticketId = requestParameter.MerchantRequestMessage.MerchantRequestId.ToString();
                    // The custom format "0" writes the id as plain digits with no group
                    // separators.
                    String merchantId = req.MerchantId.ToString("0");
                    String merchantName = req.MerchantName;
                    String messageDetails = requestParameter.MerchantRequestMessage.MessageDetails;
                    String reqestType = req.RequestTypeName;
                    int merchantRefId = req.MerchantRefId;
                    int merchantNodeId = req.TerminalNodeId;
                    // Request type names, in English and Arabic, are matched against the ticket's
                    // type with ToLower on both sides, so letter case does not matter.
                    List<string> requiresTerminalId = new List<string>();
                    requiresTerminalId.Add("Paper rolls request");
                    requiresTerminalId.Add("طلب لفات الورق");
                    requiresTerminalId.Add("Broken terminal");
                    requiresTerminalId.Add("ماكينة مكسورة");
                    requiresTerminalId.Add("Offline POS Temrinal");
                    requiresTerminalId.Add("ماكينة غير متصلة");
                    requiresTerminalId.Add("Terminal problem");
                    requiresTerminalId.Add("مشكلة فى الماكينة");
                    // The password request names join the list only when the message does not come
                    // from the merchant app.
                    if (requestParameter.IsFromMerchantApp == false)
                    {
                        requiresTerminalId.Add("Forget Password");
                        requiresTerminalId.Add("نسيت كلمة المرور");
                    }

                    String terminalId = null;
                    if (string.IsNullOrWhiteSpace(reqestType) == false &&
                        requiresTerminalId.Any(s => s.ToString().ToLower() == reqestType.ToLower()))
                    {
                        terminalId = req.TerminalId.ToString();
                    }
                    if (string.IsNullOrWhiteSpace(terminalId))
                    {
                        terminalId = req.TerminalId.ToString();
                    }
                    // Without a profile, that is with no UserId on the message, the creator is
                    // sent as an empty string. Otherwise it reads "UserName-FullName".
                    string createUser = string.Empty;
                    if (profile != null)
                    {
                        createUser = string.Format("{0}-{1}", profile.UserName, profile.FullName);
                    }
                    base.SendSupportTicketNotifications(isHandled, ticketId, bankId.Value, merchantId, merchantName, messageDetails, reqestType, terminalId, requestParameter.IsFromMerchantApp, createUser, merchantRefId, merchantNodeId);
                }
            }
        }
    }
}

/*
 * Saves a merchant request after checking that its terminal belongs to the calling user. The
 * user's profile type picks which terminal lookup is run, and the profile's bank narrows it. The
 * terminal node id must appear among the lookup values before the request is written. A branch id
 * on the request then replaces the merchant reference before saving.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.LookupMessages;
using Common.Message.SupportTicketMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Definitions.Transform;
using SOLRANEX.DBHelper;
using System.Linq;

namespace SOLRANEX.SupportTicketManagement
{
    public class SaveSupportTicket : SaveSupportTicket<SaveSupportTicketReq, SaveSupportTicketRes>
    {
    }
    public class SaveSupportTicket<T, R> : TransformOperationBase<T, R>
        where T : SaveSupportTicketReq, new()
        where R : SaveSupportTicketRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            int? userId = requestParameter.CurrentUserId;
            // A missing CurrentUserId is read as 0 by GetValueOrDefault.
            UserProfile profile = UserProfileDBHelper.GetUserProfile(userId.GetValueOrDefault(), false);

            FetchLookupReq req = new FetchLookupReq();
            req.Entity = LookupEntities.GetTerminalComboByUserId;

            // User types not matched below keep the GetTerminalComboByUserId entity, with no
            // merchant or branch filter set.
            if (profile.UserType == SystemUserType.Agent.ToString() ||
                profile.UserType == SystemUserType.MerchantAgent.ToString() ||
                profile.UserType == SystemUserType.MerchantSubAgent.ToString() ||
                profile.UserType == SystemUserType.SubAggregator.ToString())
            {
                FetchLookupReq newReq = new FetchLookupReq();
                newReq.Entity = LookupEntities.GetTerminalProblems;
                // A profile without a merchant reference sends 0.
                newReq.MerchantRefId = profile.MerchantRefId ?? 0;
                req = newReq;
            }
            else if (profile.UserType == SystemUserType.MerchantBranch.ToString())
            {
                req =
                    new FetchLookupReq()
                    {
                        Entity = LookupEntities.GetMerchantBranchTerminalProblems,
                        MerchantBranchId = profile.MerchantBranchId ?? 0
                    };
            }
            else if (profile.UserType == SystemUserType.Admin.ToString())
            {
                req =
                    new FetchLookupReq()
                    {
                        Entity = LookupEntities.GetMasterAdminTerminalProblems
                    };
            }
            else if (profile.UserType == SystemUserType.SystemUser.ToString())
            {
                req =
                    new FetchLookupReq()
                    {
                        Entity = LookupEntities.GetSystemUserTerminalProblems
                    };
            }
            // This runs after the type branches because they replace req with a new object, so a
            // bank set earlier would be lost.
            if (profile.BankId.HasValue)
            {
                req.BankId = profile.BankId.GetValueOrDefault();
            }
            // The lookup items' Value strings are compared with the terminal node id as text, e.g.
            // node 42 must appear as "42". If none matches, the exception stops the operation
            // before anything is saved.
            if (LookupDBHelper.GetLookup(req.Entity,
                                  req.BankId,
                                  req.MerchantRefId,
                                  req.MerchantBranchId,
                                  req.CountryId,
                                  req.StateId,
                                  req.TerminalTypeId,
                                  req.InvetoryAllowed,
                                  req.SupportChannel,
                                  req.Language,
                                  req.IsSuspend,
                                  req.mVisaBin,
                                  req.IsAggregator, null, null)
                    .Any(x => x.Value == requestParameter.MerchantRequest.TerminalNodeId.ToString()) == false)
            {
                throw new Common.Exceptions.SOLRANEXBusinessException("This terminal is not related to this merchant");
            }
            if (requestParameter.MerchantRequest != null)
            {
                // When a branch is given and found, its merchant reference overwrites the one sent
                // by the caller, so the ticket is tied to the branch's merchant. An unknown branch
                // keeps the sent value.
                if (requestParameter.MerchantRequest.MerchantBranchId.HasValue)
                {
                    SearchMerchantBranch branch = MerchantBranchDBHelper.GetMerchantBranch(requestParameter.MerchantRequest.MerchantBranchId.Value);
                    if (branch != null)
                    {
                        requestParameter.MerchantRequest.MerchantRefId = branch.MerchantRefId;
                    }
                }
            }
            // The id returned by the save is passed back to the caller.
            responseParameter.MerchantRequestId = MerchantRequestsDBHelper.SaveMerchantRequest(requestParameter.MerchantRequest);

            responseParameter.Success = Framework.Definitions.SuccessEnum.Yes;
        }
    }
}

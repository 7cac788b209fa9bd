/*
 * Checks a bank group and passes it to GroupCategoryCodeDbHelper.SaveBankGroup, returning the id
 * that comes back.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.GroupCategoryCodeMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.GroupCategoryCodeManagement
{
    public class SaveGroup : SaveGroup<SaveGroupReq, SaveGroupRes>
    {
    }

    /// <summary>
    /// Adds or changes a bank's group; its category codes take its settlement days (AddAutoSettlementTxnService reads them there)
    /// </summary>
    public class SaveGroup<T, R> : TransformOperationBase<T, R>
        where T : SaveGroupReq, new()
        where R : SaveGroupRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var group = requestParameter.Group;
            if (group == null)
            {
                // A missing group is a system error; the checks after it raise business errors.
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            // The bank is checked even for an existing group, so a group whose bank cannot be
            // found is not saved.
            if (BankDBHelper.GetBank(group.BankId) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidBankId);
            }
            // A positive id must name a stored group of the same bank: group 12 stored under bank
            // 1 but sent with BankId 2 fails, so a group cannot be moved to another bank here.
            if (group.Id > 0)
            {
                var storedGroup = GroupCategoryCodeDbHelper.GetBankGroup(group.Id);
                if (storedGroup == null || storedGroup.BankId != group.BankId)
                {
                    throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
                }
            }
            responseParameter.Id = GroupCategoryCodeDbHelper.SaveBankGroup(group);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}

/*
 * Returns the stored system preference for a bank. When the bank has none, it creates a default
 * preference, saves it, and returns that with its new Id.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.SysPrefrencesMessages;
using Framework.Core;
using System;
using SOLRANEX.DBHelper;

namespace SysPrefrenceModule
{
    public class FetchSysPrefrence : FetchSysPrefrence<FetchSysPrefrenceReq, FetchSysPrefrenceRes>
    {
    }

    public class FetchSysPrefrence<T, R> : TransformOperationBase<T, R>
         where T : FetchSysPrefrenceReq, new()
         where R : FetchSysPrefrenceRes, new()
     {
         protected override bool IgnoreCheckMaintenanceMode
         {
             get
             {
                 return true;
             }
         }

         protected override void ValidateRequest(T requestParameter)
         {
             // A missing BankId is rejected here, because both the lookup and the default record
             // are keyed by bank.
             if (requestParameter.BankId == null)
                 throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
         }

         protected override void Execute(T requestParameter, R responseParameter)
         {
             responseParameter.Prefrence = SystemPrefrencesDBHelper.GetSystemPrefrenceForBank(requestParameter.BankId);
             
             if (responseParameter.Prefrence == null)
             {
                 // The default record has threshold 10 with ActivityIsCount on, and a window from
                 // 30 days before now up to now, both read from the local clock.
                 responseParameter.Prefrence = new SystemPrefrence
                                                   {
                                                       ActivityTransactionThreshold = 10,
                                                       ActivityIsCount = true,
                                                       BankId = requestParameter.BankId,
                                                       DateFrom = DateTime.Now.AddDays(-30),
                                                       DateTo = DateTime.Now,
                                                   };
                    // The Id returned by the save is written back so that the response refers to
                    // the new row.
                    responseParameter.Prefrence.Id = SystemPrefrencesDBHelper.SaveSystemPrefrence(responseParameter.Prefrence);
             }

             responseParameter.Success= Framework.Definitions.SuccessEnum.Success;
     }
    }
}

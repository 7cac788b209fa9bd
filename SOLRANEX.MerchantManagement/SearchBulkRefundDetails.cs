/*
 * Returns one page of detail rows for a bulk refund file together with its master record, the
 * total row count, and a rough run-time estimate of about four seconds per row spread across the
 * configured save threads.
 */
using Common.Constants;
using Framework.Manager;
using SOLRANEX.DBHelper;
using Common.Message.MerchantMessages;
using Framework.Core;
using System;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    public class SearchBulkRefundDetails : SearchBulkRefundDetails<SearchBulkRefundDetailsReq, SearchBulkRefundDetailsRes>
    {

    }

    public class SearchBulkRefundDetails<T, R> : TransformOperationBase<T, R>
           where T : SearchBulkRefundDetailsReq, new()
           where R : SearchBulkRefundDetailsRes, new()
    {


        #region Protected Methods

        protected override void Execute(T requestParameter, R responseParameter)
        {
            double TotalCount = 0;
            responseParameter.BulkRefundDetails = BulkRefundDetailsDBHelper.SearchBulkRefundDetails(requestParameter);
           
            responseParameter.BulkRefundMaster = BulkRefundMasterDBHelper.GetBulkRefundMaster(requestParameter.BulkRefundMasterId);
            if (responseParameter.BulkRefundDetails.Count > 0)
            {
                // Every row carries the overall match count, so the first row's value is the
                // total.
                TotalCount = responseParameter.BulkRefundDetails.First().TotalCount;

                string threadSaveCountStr = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreadCountBulkRefundSave);
                double threadSaveCount = 0;
                Double.TryParse(threadSaveCountStr, out threadSaveCount);
                if (threadSaveCount > 0 && TotalCount>1)
                {
                    // Example: 100 rows and 5 threads give round(20.4) = 20 rounds, times 4 s = 80
                    // s, shown as "01 Mins,20 Seconds".
                    var estimate = Math.Round((TotalCount/ threadSaveCount)+0.4);
                    responseParameter.ExepectedExecutionTime = string.Format("{0:00} Mins,{1:00} Seconds", (int)TimeSpan.FromSeconds(estimate * 4).TotalMinutes, TimeSpan.FromSeconds(estimate * 4).Seconds);
                }
                else
                {
                    // With no usable thread setting or a single row, each row counts as 4 seconds
                    // in sequence.
                    responseParameter.ExepectedExecutionTime = string.Format("{0:00} Mins,{1:00} Seconds", (int)TimeSpan.FromSeconds(TotalCount * 4).TotalMinutes, TimeSpan.FromSeconds(TotalCount * 4).Seconds);
                }

                
            }
              
            // With no rows the total stays 0 and no estimate is set.
            responseParameter.TotalCount = (int)TotalCount;
        }
        #endregion
    }

}

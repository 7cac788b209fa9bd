namespace SOLRANEX.MerchantManagement
{
    using Common.DbPropertyLayer;
    using Common.Message.MerchantMessages;
    using SOLRANEX.DBHelper;
    using System;
    using System.Linq;

    /// <summary>
    /// Contains the message classes needed to do execute the <see cref="SearchBulkR2PDetails"/> operation. 
    /// </summary>
    public class SearchBulkR2PDetails : SearchBulkR2PDetails<SearchBulkR2PDetailsReq, SearchBulkR2PDetailsRes>
    {
    }

    /// <summary>
    /// Contains the transformation code needed to do execute the <see cref="SearchBulkR2PDetails"/> operation.
    /// </summary>
    /// <typeparam name="T">The type of the request object.</typeparam>
    /// <typeparam name="R">The type of the response object.</typeparam>
    public class SearchBulkR2PDetails<T, R> : Framework.Core.TransformOperationBase<T, R>
     where T : Common.Message.MerchantMessages.SearchBulkR2PDetailsReq, new()
     where R : Common.Message.MerchantMessages.SearchBulkR2PDetailsRes, new()
    {
        /// <summary>
        /// Implement this method to add the business logic of the operation.
        /// Executes the operation.
        /// </summary>
        /// <param name="requestParameter">The parameters of the operation.</param>
        /// <param name="responseParameter">The response parameters that the operation should populate.</param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Stays 0 when the search returns no rows. TotalCount is then 0 and
            // ExepectedExecutionTime is left unset.
            double count = 0;
            responseParameter.BulkR2PDetails = BulkR2PDetailsDBHelper.SearchBulkR2PDetails(requestParameter);
            responseParameter.BulkR2PMaster = BulkR2PMasterDBHelper.GetBulkR2PMaster(requestParameter.BulkR2PMasterId);

            if (responseParameter.BulkR2PDetails.Count > 0)
            {
                // The first row's TotalCount is used as the total for the whole search, not the
                // number of rows returned.
                count = responseParameter.BulkR2PDetails.First().TotalCount;

                string confValue = Framework.Manager.SysConfigurationManager.GetConfParameterValue(Common.Constants.ConfParameterConstants.ThreadCountBulkR2PSave);
                double maxThreads = 0;
                // A missing or non-numeric setting leaves maxThreads at 0, which selects the
                // per-row estimate below.
                double.TryParse(confValue, out maxThreads);

                if (maxThreads > 0 && count > 1)
                {
                    // Rows per thread, with 0.4 added before rounding so most partial batches
                    // count as a whole one, at 4 seconds each. Example: 100 rows over 8 threads
                    // gives 12.5 + 0.4 = 12.9, rounded to 13, which is 52 seconds.
                    var expectedExecTime = Math.Round((count / maxThreads) + 0.4);
                    responseParameter.ExepectedExecutionTime = FormatExecutionTime(expectedExecTime * 4);
                }
                else
                {
                    // Without a usable thread count, or with a single row, every row is costed at
                    // 4 seconds.
                    responseParameter.ExepectedExecutionTime = FormatExecutionTime(count * 4);
                }
            }

            // The cast truncates any fraction of the double.
            responseParameter.TotalCount = (int)count;
        }

        /// <summary>
        /// Gives whole minutes and leftover seconds, each padded to two digits. For example, 130
        /// seconds gives "02 Mins,10 Seconds".
        /// </summary>
        private static string FormatExecutionTime(double seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:00} Mins,{1:00} Seconds", (int)time.TotalMinutes, time.Seconds);
        }
    }
}

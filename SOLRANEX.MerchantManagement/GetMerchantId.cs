/*
 * Picks a random merchant ID inside a per-bank configured range and books it so it is not handed
 * out twice. The range bounds come from configuration for the request's BankId. A candidate is
 * drawn and checked against the cached merchant list, then the cache is asked to book it. A taken
 * or unbookable candidate is replaced by a fresh draw, for at most 101 attempts. If every attempt
 * fails, the method returns without setting MerchantId or Success.
 */
using Common.Constants;
using Common.Message.MerchantMessages;
using Framework.Core;
using Framework.Manager;
using System;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    public class GetNewMerchantId : GetMerchantId<GetNewMerchantIdReq, GetNewMerchantIdRes>
    {
    }

    public class GetMerchantId<T, R> : TransformOperationBase<T, R>
        where T : GetNewMerchantIdReq, new() where R : GetNewMerchantIdRes, new()
    {
        /// <summary>
        /// One Random is shared by all calls, seeded from the current millisecond (0–999), so every
        /// draw must go through _look.
        /// </summary>
        private static readonly Random getrandom = new Random(DateTime.Now.Millisecond);
        private static readonly object _look = new object();
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // A missing or unparsable bound is left at 0 by TryParse; both bounds at 0 always
            // yield candidate 0.
            double.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MerchantIdsFrom, requestParameter.BankId), out double MinMid);
            double.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MerchantIdsTo, requestParameter.BankId), out double MaxMid);
            int i = 0;
            decimal merchantId;
            // NextDouble is below 1, so candidates fall in [MinMid, MaxMid). For example, MinMid
            // 1000, MaxMid 2000 and a draw of 0.25 give floor(1250.0) = 1250.
            lock (_look) merchantId = (decimal)Math.Floor(getrandom.NextDouble() * (MaxMid - MinMid) + MinMid);
            var existing = CacheManager.Instance.MerchantList.FirstOrDefault(s => s.MerchantId == merchantId);
            lock (_look)
            {             
                // i runs from 0 to 100 inclusive, giving 101 attempts in total.
                while ( i <= 100)
                {
                    if (existing != null)
                    {
                        merchantId = (decimal)Math.Floor(getrandom.NextDouble() * (MaxMid - MinMid) + MinMid);
                        existing = CacheManager.Instance.MerchantList.FirstOrDefault(s => s.MerchantId == merchantId);
                    }
                    else
                    {

                        // A candidate that is not in MerchantList may still be refused here, such
                        // as when it is already booked. It is then redrawn instead of returned.
                        if(CacheManager.Instance.AddNewBookedMerchantId(merchantId))
                        {
                            responseParameter.MerchantId = merchantId;
                            return;
                        }
                        merchantId = (decimal)Math.Floor(getrandom.NextDouble() * (MaxMid - MinMid) + MinMid);
                        existing = CacheManager.Instance.MerchantList.FirstOrDefault(s => s.MerchantId == merchantId);
                    }
                    i++;
                }
            }
        }
    }
}

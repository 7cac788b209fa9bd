/*
 * Draws a random terminal id within the configured range and books it in the cache so it is not
 * handed out twice. Execute checks each candidate against the cached terminal ids, asks the cache
 * to book it when absent, and draws again when it is taken or refused, all under one static lock.
 */
namespace SOLRANEX.TerminalManagement
{
    using System;
    using System.Linq;
    using Common.Constants;
    using Common.Message.TerminalMessages;
    using Framework.Core;
    using Framework.Definitions;
    using Framework.Definitions.Transform;
    using Framework.Manager;

    /// <summary>
    /// The request / response wrapper class that processes the generation and booking of a new terminal id.
    /// </summary>

    public class NewTerminalId : NewTerminalId<NewTerminalIdReq, NewTerminalIdRes>
    {
    }

    /// <summary>
    /// The request / response transform class that processes the generation and booking of a new terminal id.
    /// </summary>
    public class NewTerminalId<T, R> : TransformOperationBase<T, R>
               where T : NewTerminalIdReq, new()
               where R : NewTerminalIdRes, new()
    {
        /// <summary>
        /// Static, so one lock is shared by every instance of this closed generic type.
        /// </summary>
        private static readonly object obj = new object();

        private static readonly Random random = new Random();

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Holds the draw, the lookup and the booking together so two requests cannot both find
            // the same id free.
            lock (obj)
            {
                double MinValue = TerminalModuleConstants.TerminalIdsFrom;
                double MaxValue = TerminalModuleConstants.TerminalIdsTo;
                decimal newterminalId;
                // NextDouble is below 1, so the value lies in [MinValue, MaxValue); with 1000 to
                // 2000 and a draw of 0.25 this gives 1250.
                newterminalId = (decimal)Math.Floor(random.NextDouble() * (MaxValue - MinValue) + MinValue);

                // FirstOrDefault yields 0 when the id is not cached, so a positive currentId means
                // the candidate is taken.
                var currentId = CacheManager.Instance.TerminalIDsList.FirstOrDefault(s => s == newterminalId);

                // Set before the search, so it stays Success whatever the loop finds.
                responseParameter.Success = SuccessEnum.Success;
                int loop = 0;
                do
                {

                    if (currentId > 0)
                    {

                        newterminalId = (decimal)Math.Floor(random.NextDouble() * (MaxValue - MinValue) + MinValue);
                        currentId = CacheManager.Instance.TerminalIDsList.FirstOrDefault(s => s == newterminalId);
                    }
                    else
                    {
                        if (CacheManager.Instance.AddNewBookedTerminalId(newterminalId))
                        {
                            responseParameter.Maxvalue = newterminalId;
                            break;
                        }
                        else
                        {
                            newterminalId = (decimal)Math.Floor(random.NextDouble() * (MaxValue - MinValue) + MinValue);
                            currentId = CacheManager.Instance.TerminalIDsList.FirstOrDefault(s => s == newterminalId);
                        }
                    }
                    // loop runs 0 through 100, so at most 101 candidates are tried; if none is
                    // booked, Maxvalue keeps its default.
                    loop++;
                } while (loop <= 100);
            }
        }
    }
}
